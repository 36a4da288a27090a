/*
 * Extension methods that return a new Vector3 keeping only the named components and zeroing the
 * rest. For (1,2,3), XZ gives (1,0,3) and Y gives (0,2,0), while XYZ keeps all three.
 */
using UnityEngine;

public static class VectorExtensions
{
  public static Vector3 X(this Vector3 vec)
  {
    return new Vector3(vec.x, 0f, 0f);
  }

  public static Vector3 Y(this Vector3 vec)
  {
    return new Vector3(0f, vec.y, 0f);
  }

  public static Vector3 Z(this Vector3 vec)
  {
    return new Vector3(0f, 0f, vec.z);
  }

  public static Vector3 XY(this Vector3 vec)
  {
    return new Vector3(vec.x, vec.y, 0f);
  }

  public static Vector3 XZ(this Vector3 vec)
  {
    return new Vector3(vec.x, 0f, vec.z);
  }

  public static Vector3 YZ(this Vector3 vec)
  {
    return new Vector3(0f, vec.y, vec.z);
  }

  public static Vector3 XYZ(this Vector3 vec)
  {
    return new Vector3(vec.x, vec.y, vec.z);
  }

}
