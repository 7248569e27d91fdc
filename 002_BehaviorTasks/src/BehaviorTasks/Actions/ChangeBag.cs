/*
 * Behavior Designer action that, in one update, either sets one counter of the HeroBag or adds to
 * it, then succeeds. The counter is bombs, keys, beat coins or golds, chosen by variable. op picks
 * SET or ADD. The task fails when no HeroBag exists on the game object or its children.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

[TaskCategory("Nightmare/Bag")]
public sealed class ChangeBag: Action {
    public enum VariableType {
        BOMB,
        KEY,
        BEAT_COIN,
        GOLD
    };

    public enum OpType {
        SET,
        ADD
    };

    public VariableType variable;
    public OpType op;
    public SharedInt value;

    private HeroBag bag_ = null;

    public override void OnAwake() {
        bag_ = gameObject.GetComponentInChildren<HeroBag>();
    }

    public override TaskStatus OnUpdate() {
        if(bag_ == null) {
            return TaskStatus.Failure;
        }

        // Each case passes the bag's reactive field to _ApplyValue, which writes its Value.
        switch(variable) {
            case VariableType.BOMB:
                _ApplyValue(op, bag_.bombs, value.Value);
                break;
            case VariableType.KEY:
                _ApplyValue(op, bag_.keys, value.Value);
                break;
            case VariableType.BEAT_COIN:
                _ApplyValue(op, bag_.beatCoins, value.Value);
                break;
            case VariableType.GOLD:
                _ApplyValue(op, bag_.golds, value.Value);
                break;
            default:
                // Only reachable when an out-of-range number is cast to the enum.
                throw new System.Exception("unknown variable type");
        }

        return TaskStatus.Success;
    }

    /// <summary>
    /// ADD with a negative value subtracts. This method applies no bounds of its own.
    /// </summary>
    private void _ApplyValue(OpType op, ReactiveValue.IntReactiveValue target, int value) {
        switch(op) {
            case OpType.SET:
                target.Value = value;
                break;
            case OpType.ADD:
                target.Value += value;
                break;
            default:
                throw new System.Exception("unknown op type");
        }
    }
}

} // namespace BehaviorTasks.Actions
