/*
 * Holds small internal helpers. One classifies exceptions as critical, one tests whether a
 * character is in a fixed ASCII set, and one refuses to run when the entry assembly's public key
 * token differs from this library's.
 */
using System;
using System.Reflection;
using System.Threading;

namespace VelleNix
{
    internal static class Utils
    {
        internal static bool IsCriticalException(this Exception ex)
        {
            // The check uses is, so subclasses of these three types also count as critical.
            return ex is OutOfMemoryException
                || ex is ThreadAbortException
                || ex is AccessViolationException;
        }

        internal static bool IsSafe(char ch)
        {
            // The range checks are ASCII only, so accented or other non-ASCII letters and digits
            // fall through to false.
            if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
            {
                return true;
            }

            switch (ch)
            {
                case '!':
                case '\'':
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '_':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Throws unless the entry assembly carries the same public key token as the assembly
        /// containing Range.
        /// </summary>
        internal static void CheckAccess()
        {
            byte[] libraryToken = typeof(Range).Assembly.GetName().GetPublicKeyToken();
            byte[] entryToken = Assembly.GetEntryAssembly().GetName().GetPublicKeyToken();
            // Any difference reported by the sequence comparison ends in NotSupportedException.
            if (!global::DeviceComm.ArrayItemsSequenceSearcher.ByteArraySequenceEqual(libraryToken, entryToken))
            {
                throw new NotSupportedException(StringTable.Get(-1943339677));
            }
        }
    }
}
