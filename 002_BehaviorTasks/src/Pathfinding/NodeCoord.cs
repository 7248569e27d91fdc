/*
 * Integer grid coordinate used as a key in GridGraph's hash sets and dictionaries, and compared by
 * value on both fields.
 */
using UnityEngine;

namespace Pathfinding {
public struct NodeCoord : System.IEquatable<NodeCoord>
{
    public int x;
    public int y;
    
    public static NodeCoord Create(int x, int y)
    {
        return new NodeCoord{x=x,y=y};
    }
    
    public NodeCoord AddX(int dx)
    {
        // Works on a copy of the struct, so the original is unchanged and the shifted coordinate
        // is returned.
        var temp = this;
        temp.x += dx;
        return temp;
    }
    
    public NodeCoord AddY(int dy)
    {
        var temp = this;
        temp.y += dy;

        return temp;
    }
    
    public override string ToString()
    {
        return string.Format("NodeCoord: {0}, {1}", x, y);
    }
    
    public override int GetHashCode()
    {
        // Mirrored coordinates such as (1, 2) and (2, 1) share a hash value, and Equals tells them
        // apart.
        return x.GetHashCode() ^ y.GetHashCode();
    }

    public override bool Equals(object other)
    {        
        // Null or any other type gives false.
        if (!(other is NodeCoord))
            return false;

        return Equals((NodeCoord)other);
    }
    
    public bool Equals(NodeCoord other)
    {
        return (x == other.x) && (y == other.y);
    }
}
}
