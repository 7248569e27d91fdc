using UnityEngine;

/// <summary>
/// A tile position. Built from floats it rounds to the nearest tile, since the values come out of
/// matrix maths and may be a little off or negative.
/// </summary>
public class IntVector2
{
  public int x;
  public int y;

  public IntVector2(int x, int y)
  {
    this.x = x;
    this.y = y;
  }
  public IntVector2(float x, float y) : this(Mathf.RoundToInt(x), Mathf.RoundToInt(y)) { }
  public IntVector2(Vector2 v) : this(v.x, v.y) { }

  public Vector3 ToVector3XZ() { return new Vector3(x, 0f, y); }
  public static IntVector2 FromVector3XZ(Vector3 v) { return new IntVector2(v.x, v.z); }

  public static IntVector2 operator +(IntVector2 a, IntVector2 b) { return new IntVector2(a.x + b.x, a.y + b.y); }
  public static IntVector2 operator -(IntVector2 a, IntVector2 b) { return new IntVector2(a.x - b.x, a.y - b.y); }
}

public class IntVector3
{
  public int x;
  public int y;
  public int z;

  public IntVector3(Vector3 v)
  {
    x = Mathf.RoundToInt(v.x);
    y = Mathf.RoundToInt(v.y);
    z = Mathf.RoundToInt(v.z);
  }
}
