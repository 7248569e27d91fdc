/*
 * Debug and bounds helpers for List<T>. One joins each element's ToString with a trailing newline
 * and writes "null" for null entries. The other checks that an index lies within 0..Count-1.
 */
using System.Collections.Generic;
using System.Text;

public static class ListExtensions
{
    public static string ToPrettyString<T>(this List<T> list)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < list.Count; ++i)
        {
            var obj = list[i];
            if (ReferenceEquals(obj, null))
            {
                sb.Append("null\n");
                continue;
            }

            sb.Append(obj.ToString()).Append('\n');
        }
        return sb.ToString();
    }


    public static bool IsGoodIdx<T>(this List<T> list, int index)
    {
        return 0 <= index && index < list.Count;
    }
}
