/*
 * Wraps an index into the range 0 to count-1, so -1 with a count of 4 gives 3.
 */
using UnityEngine;

public class ListUtil : MonoBehaviour
{
  public static int RoundIndex(int index, int count)
  {
    return (index % count + count) % count;
  }
}
