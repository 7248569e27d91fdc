/*
 * Moves a pooled projectile on the horizontal plane and resolves what it hits. 2D positions (x, y)
 * map onto world (x, z), and height is kept. ResetProjectile must run first: it sets the owner,
 * the position and the collision mask, and it clears both callbacks. Each physics step,
 * FixedUpdate moves the projectile in a straight line, lets an orbit or a fixed offset around
 * Parent override that, moves the rigidbody, and then casts along the segment it travelled. Target
 * hits and other hits go to separate handlers, which bounce the projectile, report through the
 * collision callback, call subclass hooks and despawn it.
 */
using BulletEngine;
using ObjectPool;
using UnityEngine;

public abstract class ProjectileBase : SpawnableBehaviour, ISwordTarget, IBullet
{
    /// <summary>
    /// Optional; when it is unassigned, Visible always reports true.
    /// </summary>
    [SerializeField]
    private GameObject view;

    /// <summary>
    /// Set in Awake; Size and _ResetScale measure and restore scale relative to this value.
    /// </summary>
    private Vector3 initialScale_;
    private IBullet parent_;

    /// <summary>
    /// Only when this is true does a sword hit kill the projectile.
    /// </summary>
    public bool isSwordHittable = false;
    /**
     * Last position for physics 3D.
     */
    private Vector3 lastPosition_;
    public float baseSpeed = 5;
    public float direction = 0;
    public float damage = 1;
    public float acceleration = 0;
    public float speed = 1;
    /// <summary>
    /// Number of non-target bounces allowed; currentBounceIdx_ counts the bounces used since the
    /// last ResetProjectile.
    /// </summary>
    public int bounceCount = 0;
    public bool invincible = false;
    public float orbitalAngle = 0;
    public float orbitalDistance = 0;
    public float orbitalSpeed = 0;
    public Vector2 deltaPosition = Vector2.zero;
    /// <summary>
    /// Applied only when Size is assigned; ResetProjectile sets it back to 1.
    /// </summary>
    public float sizeScaler = 1;

    private Rigidbody rigidbody_ = null;
    private GameObject owner_ = null;
    private SphereCollider sphereCollider_ = null;
    private int currentBounceIdx_ = 0;
    private float lastCollisionTime_ = -1;
    private ColliderOwnerLinker colliderOwnerLinker_ = null;
    public ColliderOwnerLinker ColliderOwnerLinker
    {
        get
        {
            return colliderOwnerLinker_;
        }
    }

    /// <summary>
    /// Fired once from OnDespawned and then cleared.
    /// </summary>
    private event DeadCallback deadCallback_ = null;


    private event CollisionCallback collisionCallback_ = null;


    /**
     * Layer mask except what its colliders belong to.
     */
    private int collisionLayerMask_ = 0;


    /// <summary>
    /// Needs a Rigidbody and a SphereCollider on the same object; the scale recorded here is the
    /// baseline for Size.
    /// </summary>
    void Awake()
    {
        rigidbody_ = GetComponent<Rigidbody>();
        sphereCollider_ = GetComponent<SphereCollider>();
        colliderOwnerLinker_ = GetComponent<ColliderOwnerLinker>();
        initialScale_ = transform.localScale;
        lastPosition_ = rigidbody_.position;
    }

    public IBullet Parent
    {
        get{ return parent_; }
        set{ parent_ = value; }
    }

    #region IBullet implementation

    public Vector2 Position
    {
        get{ return lastPosition_.ToVector2Position(); }
        // Replaces only x and z of the stored position, so height is kept; the rigidbody is not
        // moved until FixedUpdate or ApplyTransformImmediately runs.
        set
        {
            var position = lastPosition_;
            position.x = value.x;
            position.z = value.y;
            lastPosition_ = position;
        }
    }

    public Vector3 Position3D
    {
        get { return lastPosition_; }
    }

    public float Direction
    {
        get{ return direction; }
        set{ direction = value; }
    }

    public float Damage
    {
        get{ return damage; }
        set{ damage = value; }
    }

    public float Acceleration
    {
        get{ return acceleration; }
        set{ acceleration = value; }
    }

    public float Speed
    {
        get{ return speed; }
        set{ speed = value; }
    }

    public float Size
    {
        // Ratio of the current x scale to the initial x scale. For example, with initial scale 1
        // and sizeScaler 2, setting Size to 1.5 gives scale 3, and reading Size then returns 3.
        get
        {
            var scale = transform.localScale;
            return scale.x / initialScale_.x;
        }
        set{ transform.localScale = initialScale_ * sizeScaler * value; }
    }

    public int Bounce
    {
        get{ return bounceCount; }
        set{ bounceCount = value; }
    }

    public bool Invincible
    {
        get{ return invincible; }
        set{ invincible = value; }
    }

    public bool Visible
    {
        get
        {
            if (view == null)
                return true;
            return view.activeSelf;
        }
        set
        {
            if (view != null)
                view.SetActive(value);
        }
    }

    public float OrbitalAngle
    {
        get{ return orbitalAngle; }
        set{ orbitalAngle = value; }
    }

    public float OrbitalDistance
    {
        get{ return orbitalDistance; }
        set{ orbitalDistance = value; }
    }

    public float OrbitalSpeed
    {
        get{ return orbitalSpeed; }
        set{ orbitalSpeed = value; }
    }

    public Vector2 DeltaPosition
    {
        get{ return deltaPosition; }
        set{ deltaPosition = value; }
    }

    void IBullet.AddDeadCallbackOnce(DeadCallback callback)
    {
        // Removing before adding keeps at most one subscription of the same delegate, so
        // registering it twice does not make it fire twice.
        deadCallback_ -= callback;
        deadCallback_ += callback;
    }

    void IBullet.AddCollisionCallback(CollisionCallback callback)
    {
        collisionCallback_ -= callback;
        collisionCallback_ += callback;
    }

    /// <summary>
    /// Moves the rigidbody to the resolved position at once, instead of waiting for a physics step.
    /// It uses the same precedence as FixedUpdate: the delta offset first, then the orbit, and
    /// otherwise the stored position.
    /// </summary>
    void IBullet.ApplyTransformImmediately()
    {
        var position = lastPosition_.ToVector2Position();

        if (ShouldUseDeltaPosition()) {
            position = ComputePositionWithDelta();
        } else if (ShouldUseOrbitalPosition()) {
            position = ComputePositionWithOrbital();
        }

        var position3d = lastPosition_;
        position3d.x = position.x;
        position3d.z = position.y;
        rigidbody_.position = position3d;
        lastPosition_ = position3d;
    }

    public GameObject GetOwner()
    {
        return owner_;
    }

    /// <summary>
    /// The target is ignored, so every target takes the same damage.
    /// </summary>
    public float GetDamage(IProjectileTarget target)
    {
        return damage;
    }

    public Vector3 GetDirection()
    {
        return MathHelper.AngleToVector3(direction);
    }

    public void MultiplyScale(float scale)
    {
        // Replaces any earlier factor; the change takes effect only at the next Size assignment.
        sizeScaler = scale;
    }

    #endregion

    public void Kill()
    {
        OnProjectileKilled();
        Despawn();
    }

    /// <summary>
    /// Until this runs, the collision mask is 0 and the casts find nothing. Register callbacks
    /// after this call, because it clears them. Setting lastRaycastPosition_ to the start position
    /// keeps the first sweep from starting at the previous use's location.
    /// </summary>
    public void ResetProjectile(GameObject owner, Vector3 position3d, float direction)
    {
        owner_ = owner;
        deadCallback_ = null;
        collisionCallback_ = null;
        collisionLayerMask_ = Layers.GetCollisionMask(gameObject.layer);
        rigidbody_.position = position3d;
        lastRaycastPosition_ = position3d;
        lastPosition_ = position3d;
        currentBounceIdx_ = 0;
        lastCollisionTime_ = -1;
        sizeScaler = 1;

        this.direction = direction;
        _ApplyDirection(direction);
    }

    void FixedUpdate()
    {
        var deltaTime = Time.deltaTime;
        var currentPosition3d = Position3D;
        var position = Position;
        // Later steps override earlier ones: a delta offset wins over an orbit, and an orbit wins
        // over straight travel, although the orbit angle still advances.
        position = _ApplyDirectionMovement(position, deltaTime);
        position = _ApplyOrbitalMovement(position, deltaTime);
        position = _ApplyDeltaPositionMovement(position, deltaTime);
        Position = position;
        // Acceleration is applied after the move, so it first changes the distance of the next
        // step.
        speed += acceleration * deltaTime;

        var nextPosition3d = currentPosition3d;
        nextPosition3d.x = position.x;
        nextPosition3d.z = position.y;
        rigidbody_.MovePosition(nextPosition3d);

        // The cast runs from the previous step's start to this step's start. That is the position
        // the physics scene holds before MovePosition takes effect.
        ProcessCollision(lastRaycastPosition_, currentPosition3d);
        lastRaycastPosition_ = currentPosition3d;

        // Reapplied every step because a bounce in ProcessCollision may have changed direction.
        _ApplyDirection(direction);
    }

    private Vector2 _ApplyDirectionMovement(Vector2 position, float dt)
    {
        var directionVector = MathHelper.AngleToVector(direction);
        // For example, speed 1 and baseSpeed 5 with dt 0.02 move the projectile 0.1 units. Speed
        // 20 gives 100, which is capped to 50, so the move is 1 unit.
        var actualSpeed = Mathf.Min(speed * baseSpeed, 50);
        var nextPosition = position + directionVector * actualSpeed * dt;
        return nextPosition;
    }
    private Vector2 _ApplyOrbitalMovement(Vector2 position, float dt)
    {
        if (ShouldUseOrbitalPosition()) {
            // For example, orbitalSpeed 90 with dt 0.02 advances the angle by 1.8 per step.
            var angleDelta = orbitalSpeed * dt;
            orbitalAngle += angleDelta;
            var nextPosition = ComputePositionWithOrbital();
            return nextPosition;
        }
        return position;
    }
    private Vector2 _ApplyDeltaPositionMovement(Vector2 position, float dt)
    {
        if (ShouldUseDeltaPosition()) {
            var nextPosition = ComputePositionWithDelta();
            return nextPosition;
        }
        return position;
    }

    private void _ApplyDirection(float direction)
    {
        transform.forward = MathHelper.AngleToVector3(direction);
    }

    private bool ShouldUseOrbitalPosition()
    {
        return parent_ != null && orbitalDistance > 0;
    }

    private Vector2 ComputePositionWithOrbital()
    {
        var localPosition = MathHelper.AngleToVector(orbitalAngle) * orbitalDistance;
        var nextPosition = parent_.Position + localPosition;
        return nextPosition;
    }

    private bool ShouldUseDeltaPosition()
    {
        return parent_ != null && deltaPosition.sqrMagnitude > 0;
    }

    private Vector2 ComputePositionWithDelta()
    {
        var nextPosition = parent_.Position + deltaPosition;
        return nextPosition;
    }

    /**
     * Raycast/Linecast and Collider won't be both changed on one fixed frame, so use any slightly bigger collider to do collision detection.
     */
    private void ProcessCollision(Vector3 position, Vector3 nextPosition)
    {
        var vector = nextPosition - position;
        var direction = vector.normalized;
        var distance = vector.magnitude;
        var scale = transform.lossyScale;
        var rayOrigin = position;

        // Extending the cast by 10% catches surfaces that lie just beyond the travelled segment.
        var distanceSlightlyDilated = distance * 1.1f;
        var collisionProcessed = false;

        // Only visible projectiles sweep for targets. The ray fallback hands hits to
        // OnCollisionWithNonTarget, which skips the hero and enemy layers, so invisible
        // projectiles never hit targets.
        if (Visible) {
            // For example, a collider radius of 0.5 with lossy scale (2, 1, -3) gives a sweep
            // radius of 1.5.
            var maxScale = Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            var radius = sphereCollider_.radius * maxScale;

            Collider hitCollider = null;
            CollisionHit collisionHit = default(CollisionHit);
            var target = _SphereCastProjectileTarget(rayOrigin, radius, direction, distanceSlightlyDilated, out hitCollider, out collisionHit);
            if (target != null) {
                OnCollisionWithTarget(target, hitCollider, collisionHit);
                collisionProcessed = true;
            }
        }

        // Also reached when the sweep hit a non-target, so that object is tested again with a thin
        // ray.
        if (!collisionProcessed) {
            RaycastHit hit;
            var didHit = Physics.Raycast(rayOrigin, direction, out hit, distanceSlightlyDilated, collisionLayerMask_, QueryTriggerInteraction.Ignore);
            if (!didHit)
                return;
            var hitCollider = hit.collider;
            var collisionHit = CollisionHit.FromRaycastHit(direction, hit);
            OnCollisionWithNonTarget(hitCollider, collisionHit);
        }
    }

    /// <summary>
    /// SphereCast misses colliders that already overlap the sphere at its origin, so an overlap
    /// query covers that case. Returns null when the hit has no rigidbody or no IProjectileTarget;
    /// the out values may still be set in that case.
    /// </summary>
    private IProjectileTarget _SphereCastProjectileTarget(Vector3 rayOrigin, float radius, Vector3 direction, float distance, out Collider hitCollider, out CollisionHit collisionHit)
    {
        hitCollider = null;
        collisionHit = default(CollisionHit);

        RaycastHit hit;
        if (Physics.SphereCast(rayOrigin, radius, direction, out hit, distance, collisionLayerMask_, QueryTriggerInteraction.Ignore)) {
            hitCollider = hit.collider;
            var otherRigidbody = hit.rigidbody;
            if (otherRigidbody == null)
                return null;
            var target = otherRigidbody.GetComponent<IProjectileTarget>();

            collisionHit = CollisionHit.FromRaycastHit(direction, hit);
            return target;
        }
        else {
            var hitCount = Physics.OverlapSphereNonAlloc(rayOrigin, radius, hitColliders_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
            if (hitCount <= 0)
                return null;
            // Only the first buffered overlap is examined.
            hitCollider = hitColliders_[0];
            var otherRigidbody = hitCollider.attachedRigidbody;
            if (otherRigidbody == null)
                return null;
            var target = otherRigidbody.GetComponent<IProjectileTarget>();
            if (target == null)
                return null;

            // An overlap query gives no contact normal, so the normal is approximated from the
            // collider's bounds center toward the cast origin.
            var hitNormal = (rayOrigin - hitCollider.bounds.center).normalized;
            collisionHit = CollisionHit.Create(direction, rayOrigin, hitNormal);
            return target;
        }
    }

    private Vector3 lastRaycastPosition_ = Vector3.zero;
    /// <summary>
    /// Fixed buffer for OverlapSphereNonAlloc; any overlaps beyond three are dropped.
    /// </summary>
    private Collider[] hitColliders_ = new Collider[3];

    private void OnCollisionWithTarget(IProjectileTarget target, Collider other, CollisionHit hitInfo)
    {
        // A refused attack does nothing at all: no callback, no damage and no despawn.
        if (!target.CanBeAttacked(this))
            return;
        HandleCollisionCallback(other, hitInfo);

        target.OnAttackedByProjectile(this);
        OnHitTarget(other, hitInfo, target);

        // Invincible projectiles pass through targets and keep flying.
        if (!invincible)
            Despawn();
    }

    private void OnCollisionWithNonTarget(Collider other, CollisionHit hitInfo)
    {
        var otherGameObject = other.gameObject;
        var layer = otherGameObject.layer;

        // Hero and enemy hits are handled only by the target sweep, so ray hits on those layers
        // are ignored.
        if (layer == Layers.HeroLayer || layer == Layers.EnemyLayer || layer == Layers.EnemyCorrectionLayer)
            return;

        HandleCollisionCallback(other, hitInfo);

        // For example, with bounceCount 2 the first two hits reflect the projectile and the third
        // ends it.
        var wantsToBounce = currentBounceIdx_ < bounceCount;
        if (wantsToBounce) {
            currentBounceIdx_++;
            direction = MathHelper.Vector3ToAngle(hitInfo.reflDir);
            // Moving to the hit point makes the next step travel along the reflection from the
            // surface.
            Position = hitInfo.point.ToVector2Position();
        }
        else {
            OnHitObject(other, hitInfo);

            // Walls stop even invincible projectiles.
            if (!invincible || layer == Layers.WallLayer)
                Despawn();
        }
    }

    private void HandleCollisionCallback(Collider other, CollisionHit hitInfo)
    {
        if (collisionCallback_ == null)
            return;

        // Do not report exact projectile position.
        const float normalOffset = 0.6f;
        // Offsetting by 0.6 along the normal reports a point outside the surface.
        var point = hitInfo.point + hitInfo.normal * normalOffset;
        // Do not report real reflection direction because its normal MUST be outward.
        var reflAngle = MathHelper.Vector3ToAngle(hitInfo.reflDir);
        var layer = other.gameObject.layer;
        var objectType = ObjectType.Others;
        if (layer == Layers.HeroLayer)
            objectType = ObjectType.Hero;
        else if (layer == Layers.EnemyLayer)
            objectType = ObjectType.Enemy;
        else if (layer == Layers.WallLayer)
            objectType = ObjectType.Wall;
        
        // Passes the direction field as it was before any bounce, because this runs before the
        // bounce updates it. EnemyCorrectionLayer and unlisted layers are reported as Others.
        collisionCallback_(objectType, point, direction, reflAngle);
    }

    void ISwordTarget.OnAttackedBySword(HeroSword sword)
    {
        if (!isSwordHittable)
            return;

        Kill();
    }

    public sealed override void OnSpawned()
    {
        // Restores the scale before the subclass hook, so Size changes from an earlier use do not
        // carry over.
        _ResetScale();
        OnProjectileSpawned();
    }

    public sealed override void OnBeforeDespawn()
    {
        OnProjectileBeforeDespawn();
    }

    public sealed override void OnDespawned()
    {
        OnProjectileDespawned();
        if (deadCallback_ != null) {
            deadCallback_();
            // Cleared after firing, so a later despawn of the reused instance does not call it
            // again.
            deadCallback_ = null;
        }
    }

    private void _ResetScale()
    {
        transform.localScale = initialScale_;
    }

    protected virtual void OnHitTarget(Collider other, CollisionHit hitInfo, IProjectileTarget target)
    {
    }

    protected virtual void OnHitObject(Collider other, CollisionHit hitInfo)
    {
    }

    protected virtual void OnProjectileSpawned()
    {
    }

    protected virtual void OnProjectileBeforeDespawn()
    {
    }

    protected virtual void OnProjectileDespawned()
    {
    }

    protected virtual void OnProjectileKilled()
    {
    }
}
