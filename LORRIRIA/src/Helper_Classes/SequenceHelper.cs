/*
 * Small null-checked replacements for common LINQ checks on arrays and lists: emptiness tests,
 * first-element-or-default lookups and a byte-by-byte array comparison. Every method throws
 * ArgumentNullException on a null argument instead of returning a default.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Simple checks on arrays and lists.
    /// </summary>
    internal static class SequenceHelper
    {
        internal static bool ArrayAny<T>(T[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException();
            }

            return array.Length != 0;
        }

        internal static bool ListAny<T>(List<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException();
            }

            return list.Count != 0;
        }

        /// <summary>
        /// An empty array gives default(T). For reference types that is null, so the caller cannot
        /// tell it apart from an array whose first element is null.
        /// </summary>
        internal static T ArrayFirstOrDefault<T>(T[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException();
            }

            if (array.Length == 0)
            {
                return default(T);
            }

            return array[0];
        }

        internal static bool ByteArraySequenceEqual(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                throw new ArgumentNullException();
            }

            // The same reference counts as equal without a scan. Otherwise, unequal lengths fail
            // before the loop, so {1,2} against {1,2,3} returns false at once.
            if (first == second)
            {
                return true;
            }

            if (first.Length != second.Length)
            {
                return false;
            }

            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        internal static T ListFirstOrDefault<T>(List<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException();
            }

            if (list.Count <= 0)
            {
                return default(T);
            }

            return list[0];
        }
    }
}
