/*
 * Maps a comparison operator chosen as data onto the sign of IComparable.CompareTo, so it works
 * with any comparable type.
 */
using UnityEngine;

public class ComparisonOpUtil : MonoBehaviour
{
    public enum OpType
    {
        EQUAL,        // ==
        NOT_EQUAL,    // !=
        LESS,        // <
        GREATER,    // >
        LESS_EQUAL,    // <=
        GREATER_EQUAL,// >=
    }
    
    public static bool Compare<T>(OpType op, T a, T b) where T : System.IComparable
    {
        // Only the sign of CompareTo matters. Compare(LESS, 2, 5) gets a negative result and
        // returns true; GREATER_EQUAL on 5 and 5 gets 0 and returns true.
        var result = a.CompareTo(b);
        
        switch(op)
        {
        case OpType.EQUAL:            return result == 0;
        case OpType.NOT_EQUAL:        return result != 0;
        case OpType.LESS:            return result < 0;
        case OpType.GREATER:        return result > 0;
        case OpType.LESS_EQUAL:        return result <= 0;
        case OpType.GREATER_EQUAL:    return result >= 0;

        default:
            throw new System.Exception("unknown op type");
        }
    }
}
