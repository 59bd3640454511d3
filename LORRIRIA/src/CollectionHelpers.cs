using System;
using System.Collections.Generic;

internal static class CollectionHelpers
{
    internal static bool ArrayAny<T>(this T[] array)
    {
        if (array == null) { throw new ArgumentNullException(); }
        return array.Length != 0;
    }

    internal static bool ListAny<T>(this List<T> list)
    {
        if (list == null) { throw new ArgumentNullException(); }
        return list.Count != 0;
    }

    internal static T ArrayFirstOrDefault<T>(T[] array)
    {
        if (array == null) { throw new ArgumentNullException(); }
        // An empty array yields default(T), such as null for reference types or 0 for int, so
        // callers cannot tell an empty array from one whose first element is the default.
        return array.Length > 0 ? array[0] : default;
    }

    internal static bool ByteArraySequenceEqual(this byte[] first, byte[] second)
    {
        if (first == null || second == null)
        {
            throw new ArgumentNullException();
        }

        // The same array reference on both sides returns true without comparing any elements.
        if (first == second)
        {
            return true;
        }
        else if (first.Length != second.Length)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
        }
        return true;
    }

    internal static T ListFirstOrDefault<T>(this List<T> list)
    {
        if (list == null) { throw new ArgumentNullException(); }
        return list.Count > 0 ? list[0] : default;
    }
}
