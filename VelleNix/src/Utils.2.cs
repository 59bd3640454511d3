using SyleLio;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VelleNix
{
    internal static class Utils
    {
        /// <summary>
        /// Checks if the given exception is critical and NOT recoverable
        /// </summary>
        /// <param name="ex">exception to check</param>
        /// <returns>bool determining the severity of the exception</returns>
        internal static bool IsCriticalException(this Exception ex)
        {
            // Only these three exception types count as unrecoverable. Callers can use this to
            // rethrow them instead of swallowing them.
            return (ex is OutOfMemoryException || ex is ThreadAbortException || ex is AccessViolationException);
        }

        /// <summary>
        /// Determines if given character is safe to be added to a path
        /// </summary>
        /// <param name="b">character</param>
        /// <returns>boolean representing whether or not the given character is safe for a path</returns>
        internal static bool IsSafe(char b)
        {
            // Only ASCII letters and digits pass here. Accented and other non-ASCII letters fall
            // through and are rejected.
            if (((b >= 'a') && (b <= 'z')) || ((b >= 'A') && (b <= 'Z')) || ((b >= '0') && (b <= '9')))
                return true;
            // Exactly these eight marks are also allowed. Space, slashes, colon and every other
            // character are refused.
            switch (b)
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
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CheckAccess()
        {
            Range r = new Range();
            // 1. check pk on decl type
            // 2. check pk on callstack's entry assembly
            if (!((Assembly)r.GetType().Assembly).GetName().GetPublicKeyToken().ByteArraySequenceEqual(((Assembly)Assembly.GetEntryAssembly()).GetName().GetPublicKeyToken()))
                throw new NotSupportedException();
        }
    }
}
