/*
 * Compares two byte arrays element by element, returning true only when both have the same length
 * and identical bytes; a null argument throws ArgumentNullException.
 */
using System;

namespace DeviceComm
{
    internal static class ArrayItemsSequenceSearcher
    {
        internal static bool ByteArraySequenceEqual(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                throw new ArgumentNullException();
            }

            // The same reference is equal without looping, and different lengths fail before any
            // byte is indexed.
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
    }
}
