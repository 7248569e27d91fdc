/*
 * Runtime context for a tree of task instances. It holds the bullet the tasks act on, the
 * sequencer that spawns and removes bullets, and a stack of variable scopes. A subcontext for a
 * spawned bullet starts with the parent's variables merged into one scope of its own, and
 * SetVariable only touches this context's own scopes. Reads check built-in "self." names first,
 * then the scopes from newest to oldest. ComputeDirection turns an angle plus a DirectionType into
 * an absolute heading in degrees and remembers the last one fired, for Sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BulletEngine {

public sealed class TaskContext
{
    /// <summary>
    /// Result of a variable search: the context whose scope list holds the name, and the index of
    /// that scope.
    /// </summary>
    private sealed class TaskContextAndVariableMapIdx
    {
        public TaskContext context;
        public int variableMapIdx;

        public TaskContextAndVariableMapIdx(TaskContext context, int variableMapIdx)
        {
            this.context = context;
            this.variableMapIdx = variableMapIdx;
        }
    }

    public TaskContext parentContext = null;
    public IBullet bullet = null;
    public IBulletSequencer sequencer = null;

    /// <summary>
    /// Stack of scopes. A null slot is an empty scope whose dictionary is only created on the first
    /// write.
    /// </summary>
    private List<Dictionary<string, NumericValue>> variableMapList_ = new List<Dictionary<string, NumericValue>>();

    private float lastDirection_ = 0;
    /// <summary>
    /// Tells a real last direction of 0 apart from none. Sequence falls back to Relative until a
    /// bullet is fired or LastDirection is assigned.
    /// </summary>
    private bool lastDirectionSet_ = false;

    public TaskContext(TaskContext parentContext, IBullet bullet, IBulletSequencer sequencer)
    {
        this.parentContext = parentContext;
        this.bullet = bullet;
        this.sequencer = sequencer;

        // Stays -1 until assigned through StartTime, which ElapsedTimeInContext subtracts from
        // Time.time.
        StartTime = -1;

        _InitVariables(parentContext, bullet, sequencer);
    }

    public float LastDirection
    {
        get => lastDirection_;
        set
        {
            lastDirection_ = value;
            lastDirectionSet_ = true;
        }
    }

    /// <summary>
    /// EraseBullet sets bullet to null, so this turns false once the context's bullet is removed.
    /// </summary>
    public bool IsAlive => (bullet != null);
    public float DeltaTime { get; set; }
    public float StartTime { get; set; }

    public float ElapsedTimeInContext => Time.time - StartTime;

    public TaskContext CreateSubcontext(IBullet newBullet)
    {
        TaskContext context = new TaskContext(this, newBullet, sequencer);
        // Copied so that Sequence in the child continues from the parent's last shot. If the
        // parent fired at 30, a child Sequence of 10 fires at 40.
        context.lastDirection_ = lastDirection_;
        context.lastDirectionSet_ = lastDirectionSet_;
        return context;
    }

    public bool CreateVariable(string name, float value)
    {
        // Writes to the innermost scope, creating its dictionary if the slot is null. A name
        // already there is left as is and false is returned, but the same name in an outer scope
        // is shadowed.
        Dictionary<string, NumericValue> varMap = _GetOrCreateVariableMap(-1);
        if (varMap.ContainsKey(name))
        {
            return false;
        }

        varMap[name] = value;
        return true;
    }

    public bool DestroyVariable(string name)
    {
        // Only the innermost scope is checked, so a name held by an outer scope is not removed.
        Dictionary<string, NumericValue> varMap = _GetOrCreateVariableMap(-1);
        if (varMap.ContainsKey(name) == false)
        {
            return false;
        }

        varMap.Remove(name);
        return true;
    }

    public void PushVariableMap()
    {
        variableMapList_.Add(null);
    }

    public void PopVariableMap()
    {
        // Must be paired with PushVariableMap. It drops the newest scope and everything declared
        // in it.
        variableMapList_.RemoveAt(variableMapList_.Count - 1);
    }

    public float GetVariable(string name)
    {
        // Built-in names are checked first, so a variable named "self.Speed" can never shadow the
        // bullet's speed.
        if (_NeedCheckSelfVariable(name))
        {
            return _GetSelfVariable(name);
        }

        TaskContextAndVariableMapIdx contextAndVariableMapIdx = _FindContextHasVariable(name);
        if (contextAndVariableMapIdx == null)
        {
            // An unknown name yields NaN, and every comparison with NaN except != is false.
            return float.NaN;
        }

        // The entry is evaluated against this context, so an expression-valued entry reads the
        // requesting context's state.
        return contextAndVariableMapIdx.context.variableMapList_[contextAndVariableMapIdx.variableMapIdx][name].GetValue(this);
    }

    public bool SetVariable(string name, float value)
    {
        // Only names that already exist are updated, in the innermost scope holding them. The
        // float becomes a NumericValue through implicit conversion and replaces whatever was
        // stored.
        TaskContextAndVariableMapIdx contextAndVariableMapIdx = _FindContextHasVariable(name);
        if (contextAndVariableMapIdx == null)
        {
            return false;
        }

        contextAndVariableMapIdx.context.variableMapList_[contextAndVariableMapIdx.variableMapIdx][name] = value;
        return true;
    }

    public IBullet CreateBullet(string bulletType, DirectionType directionType, float direction)
    {
        direction = ComputeDirection(directionType, direction);

        // The new bullet spawns at this context's bullet, so the context must have one here.
        IBullet newBullet = sequencer.CreateBullet(bulletType, bullet.Position3D, direction);
        if (newBullet != null)
        {
            newBullet.Parent = bullet;
            // Recorded only when a bullet was created, so a failed spawn does not move the
            // Sequence base.
            lastDirection_ = direction;
            lastDirectionSet_ = true;
        }

        return newBullet;
    }

    public void EraseBullet()
    {
        // Calling it again after the bullet is erased does nothing.
        if(bullet == null)
        {
            return;
        }

        sequencer.RemoveBullet(bullet);

        bullet = null;
    }

    public float ComputeDirection(DirectionType directionType, float direction)
    {
        if (directionType == DirectionType.Relative)
        {
            return ComputeDirection_Relative(direction);
        }

        if (directionType == DirectionType.Sequence)
        {
            return ComputeDirection_Sequence(direction);
        }

        if (directionType == DirectionType.Aim)
        {
            return ComputeDirection_Aim(direction);
        }

        // Any other type is taken as absolute and returned unchanged.
        return direction;
    }

    private void _InitVariables(TaskContext parentContext, IBullet bullet, IBulletSequencer sequencer)
    {
        if (parentContext != null)
        {
            // With a parent, this first scope receives the parent's scopes merged from oldest to
            // newest, so an inner definition overwrites an outer one with the same name. The final
            // push is the context's own empty scope.
            PushVariableMap();

            Dictionary<string, NumericValue> varMap = _GetOrCreateVariableMap(-1);

            foreach (Dictionary<string, NumericValue> map in parentContext.variableMapList_)
            {
                if (map == null)
                {
                    continue;
                }

                foreach (KeyValuePair<string, NumericValue> it in map)
                {
                    varMap[it.Key] = it.Value;
                }
            }
        }

        PushVariableMap();
    }

    /// Variables

    private bool _NeedCheckSelfVariable(string name)
    {
        // "self.Speed" is 10 characters with '.' at index 4, so it is built-in. "self.x" is only 6
        // characters and goes to the ordinary lookup.
        return name.Length > 4 + 2 && name[4] == '.' && name.Substring(0, 4) == "self";
    }

    private float _GetSelfVariable(string name)
    {
        if (name == "self.DeltaTime")
        {
            return DeltaTime;
        }
        else if (name == "self.ElapsedTime")
        {
            return ElapsedTimeInContext;
        }
        else if (name == "self.Acceleration")
        {
            return bullet.Acceleration;
        }
        else if (name == "self.Bounce")
        {
            return bullet.Bounce;
        }
        else if (name == "self.Direction")
        {
            return bullet.Direction;
        }
        else if (name == "self.Invincible")
        {
            return bullet.Invincible ? 1 : 0;
        }
        else if (name == "self.Position.x")
        {
            return bullet.Position.x;
        }
        else if (name == "self.Position.y")
        {
            return bullet.Position.y;
        }
        else if (name == "self.Size")
        {
            return bullet.Size;
        }
        else if (name == "self.Speed")
        {
            return bullet.Speed;
        }
        // An unknown self field throws, unlike an unknown variable, which returns NaN.
        throw new Exception(String.Format("_GetSelfVariable error : {0} is unknown field", name));
    }

    private Dictionary<string, NumericValue> _GetOrCreateVariableMap(int idx)
    {
        if (idx < 0)
        {
            // Negative indexes count from the end: -1 with 3 slots gives 2.
            idx += variableMapList_.Count;
        }

        if (variableMapList_[idx] == null)
        {
            variableMapList_[idx] = new Dictionary<string, NumericValue>();
        }
        return variableMapList_[idx];
    }

    private TaskContextAndVariableMapIdx _FindContextHasVariable(string name)
    {
        // Searched from newest to oldest, so the innermost scope wins.
        for (int i = variableMapList_.Count - 1; i >= 0; i--)
        {
            Dictionary<string, NumericValue> varMap = variableMapList_[i];
            if (varMap == null)
            {
                continue;
            }

            if (varMap.ContainsKey(name) == false)
            {
                continue;
            }

            return new TaskContextAndVariableMapIdx(this, i);
        }

        return null;
    }

    /// Private methods

    private float ComputeDirection_Relative(float direction)
    {
        if (bullet == null)
        {
            return direction;
        }
        // The offset is added to the bullet's heading. Without a bullet, the offset is used as an
        // absolute angle.
        return bullet.Direction + direction;
    }

    private float ComputeDirection_Sequence(float direction)
    {
        if (lastDirectionSet_ == false)
        {
            return ComputeDirection_Relative(direction);
        }
        return lastDirection_ + direction;
    }

    private float ComputeDirection_Aim(float direction)
    {
        if (bullet == null)
        {
            return direction;
        }

        Vector2 position = bullet.Position;
        Vector2 target = sequencer.GetPlayerPosition();
        Vector2 directionVector = (target - position).normalized;
        // When the player is exactly at the bullet, the direction is zero and 0 is returned
        // without the offset.
        if(directionVector.sqrMagnitude <= 0)
        {
            return 0;
        }

        // A bullet at (0,0) with the player at (0,5) gives 90, and an offset of 15 gives 105.
        float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;
        return angle + direction;
    }
}

}  // namespace BulletEngine
