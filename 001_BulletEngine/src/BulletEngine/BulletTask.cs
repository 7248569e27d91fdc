/*
 * Describes one bullet to spawn as a bundle of settings. The constructor fills in defaults through
 * _Init. Chained Set* calls each replace one or more properties and return the same object.
 * CreateTaskInstance then hands the finished description, with a run context, to a
 * BulletTaskInstance. The properties have private setters, so only this class's own methods change
 * them after construction. The copy constructor lets a configured template be duplicated and then
 * adjusted without changing the template's own properties.
 */
using UnityEngine;
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class BulletTask : Task
    {
        /// <summary>
        /// With no arguments this gives a relative direction of 0; every other property comes from
        /// the defaults in _Init.
        /// </summary>
        public BulletTask(
            DirectionType directionType = DirectionType.Relative,
            NumericValue direction      = null
        ) {
            _Init(directionType, direction);
        }

        /// <summary>
        /// Copies all nineteen properties one by one and does not call _Init. A property added to
        /// this class must therefore be added both here and in _Init, or copies will leave it at
        /// the type's default. The Task-typed properties end up referring to the same sub-task
        /// objects as the source.
        /// </summary>
        public BulletTask(BulletTask copyFrom) {
            DirectionType       = copyFrom.DirectionType;
            Direction           = copyFrom.Direction;
            BulletType          = copyFrom.BulletType;
            Damage              = copyFrom.Damage;
            Acceleration        = copyFrom.Acceleration;
            Speed               = copyFrom.Speed;
            Size                = copyFrom.Size;
            Bounce              = copyFrom.Bounce;
            Invincible          = copyFrom.Invincible;
            Visible             = copyFrom.Visible;
            OrbitalAngle        = copyFrom.OrbitalAngle;
            OrbitalDistance     = copyFrom.OrbitalDistance;
            OrbitalSpeed        = copyFrom.OrbitalSpeed;
            DeltaPosition       = copyFrom.DeltaPosition;
            SubTask             = copyFrom.SubTask;
            HeroCollisionTask   = copyFrom.HeroCollisionTask;
            EnemyCollisionTask  = copyFrom.EnemyCollisionTask;
            WallCollisionTask   = copyFrom.WallCollisionTask;
            ObjectCollisionTask = copyFrom.ObjectCollisionTask;
        }

        //--------
        // Getter / Setter
        public DirectionType  DirectionType       { get; private set; }
        /// <summary>
        /// The first constructor never leaves this null, because _Init turns a null direction into
        /// 0.
        /// </summary>
        public NumericValue   Direction           { get; private set; }
        /// <summary>
        /// Stays null until SetBulletType is called.
        /// </summary>
        public string         BulletType          { get; private set; }
        public NumericValue   Damage              { get; private set; }
        public NumericValue   Acceleration        { get; private set; }
        public NumericValue   Speed               { get; private set; }
        public NumericValue   Size                { get; private set; }
        public NumericValue   Bounce              { get; private set; }
        public   bool         Invincible          { get; private set; }
        public   bool         Visible             { get; private set; }
        public   NumericValue OrbitalAngle        { get; private set; }
        public   NumericValue OrbitalDistance     { get; private set; }
        public   NumericValue OrbitalSpeed        { get; private set; }
        public   Vector2Value DeltaPosition       { get; private set; }
        public   Task         SubTask             { get; private set; }
        /// <summary>
        /// Each of the four collision tasks defaults to null. They can be set one at a time or all
        /// together through SetAllCollisionTasks.
        /// </summary>
        public Task           HeroCollisionTask   { get; private set; }
        public Task           EnemyCollisionTask  { get; private set; }
        public Task           WallCollisionTask   { get; private set; }
        public Task           ObjectCollisionTask { get; private set; }

        //--------
        public BulletTask SetBulletType(string bulletType) {
            BulletType = bulletType;
            return this;
        }

        public BulletTask SetDamage(NumericValue damage) {
            Damage = damage;
            return this;
        }

        public BulletTask SetAcceleration(NumericValue acceleration) {
            Acceleration = acceleration;
            return this;
        }

        public BulletTask SetSpeed(NumericValue speed) {
            Speed = speed;
            return this;
        }

        public BulletTask SetSize(NumericValue size) {
            Size = size;
            return this;
        }

        public BulletTask SetBounce(NumericValue bounce) {
            Bounce = bounce;
            return this;
        }

        /// <summary>
        /// The argument defaults to true, so SetInvincible() alone turns invincibility on.
        /// SetVisible below has no default and always needs an explicit value.
        /// </summary>
        public BulletTask SetInvincible(bool invincible = true) {
            Invincible = invincible;
            return this;
        }

        public BulletTask SetVisible(bool visible) {
            Visible = visible;
            return this;
        }

        public BulletTask SetOrbitalAngle(NumericValue orbitalAngle) {
            OrbitalAngle = orbitalAngle;
            return this;
        }

        public BulletTask SetOrbitalDistance(NumericValue orbitalDistance) {
            OrbitalDistance = orbitalDistance;
            return this;
        }

        public BulletTask SetOrbitalSpeed(NumericValue orbitalSpeed) {
            OrbitalSpeed = orbitalSpeed;
            return this;
        }

        public BulletTask SetDeltaPosition(Vector2Value deltaPosition) {
            DeltaPosition = deltaPosition;
            return this;
        }

        public BulletTask SetSubTask(Task subTask) {
            SubTask = subTask;
            return this;
        }

        /// <summary>
        /// Puts one shared task object into all four collision slots. A specific setter called
        /// afterwards replaces only its own slot, but calling this after a specific setter
        /// overwrites that slot again, so call order matters.
        /// </summary>
        public BulletTask SetAllCollisionTasks(Task collisionTask) {
            HeroCollisionTask   = collisionTask;
            WallCollisionTask   = collisionTask;
            EnemyCollisionTask  = collisionTask;
            ObjectCollisionTask = collisionTask;
            return this;
        }

        public BulletTask SetHeroCollisionTask(Task collisionTask) {
            HeroCollisionTask = collisionTask;
            return this;
        }

        public BulletTask SetEnemyCollisionTask(Task collisionTask) {
            EnemyCollisionTask = collisionTask;
            return this;
        }

        public BulletTask SetWallCollisionTask(Task collisionTask) {
            WallCollisionTask = collisionTask;
            return this;
        }

        public BulletTask SetObjectCollisionTask(Task collisionTask) {
            ObjectCollisionTask = collisionTask;
            return this;
        }

        //--------
        public override TaskInstance CreateTaskInstance(TaskContext context) {
            // The task is only a description. Each call builds a new BulletTaskInstance bound to
            // the given context and to this object.
            return new BulletTaskInstance(context, this);
        }

        //--------
        private void _Init(
            DirectionType directionType,
            NumericValue direction
        ) {
            // A null direction, which is the constructor's default, becomes 0 through
            // NumericValue's conversion from a number.
            if (direction == null) direction = 0;

            DirectionType       = directionType;
            Direction           = direction;
            BulletType          = null;
            // Defaults are damage, speed and size of 1, visible and not invincible. Acceleration,
            // bounce, orbital values and delta position are all zero, and there is no sub-task or
            // collision task.
            Damage              = 1;
            Acceleration        = 0;
            Speed               = 1;
            Size                = 1;
            Bounce              = 0;
            Invincible          = false;
            Visible             = true;
            OrbitalAngle        = 0;
            OrbitalDistance     = 0;
            OrbitalSpeed        = 0;
            DeltaPosition       = Vector2.zero;
            SubTask             = null;
            HeroCollisionTask   = null;
            EnemyCollisionTask  = null;
            WallCollisionTask   = null;
            ObjectCollisionTask = null;
        }
    }
}
