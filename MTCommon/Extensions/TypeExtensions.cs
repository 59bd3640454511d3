using System;

namespace MTCommon.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// True when the type is <paramref name="other"/> or derives from it.
        /// </summary>
        public static bool IsClassOrSubclassOf(this Type type, Type other)
        {
            return type == other || type.IsSubclassOf(other);
        }
    }
}
