using System.Collections.Generic;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Generic class that is used to compare types, and determine if
    /// they are the same.
    /// </summary>
    public class TypeComparer<T> where T : class
    {
        /// <summary>
        /// Property for the passed in Value.
        /// </summary>
        public T Value { get; private set; }

        /// <summary>
        /// Returns true if a value changed during execution, else false.
        /// </summary>
        public bool Recalculate(IEnumerable<T> values)
        {
            var current = Value;
            Value = GetValue(values);
            return current != Value;
        }

        private static T GetValue(IEnumerable<T> values)
        {
            T value = null;
            bool first = true;
            foreach (var item in values)
            {
                if (first)
                {
                    value = item;
                    first = false;
                }
                if (!Equals(value, item))
                {
                    return null;
                }
            }
            return value;
        }
    }
}
