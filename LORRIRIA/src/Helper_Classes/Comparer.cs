/*
 * Tracks the single value shared by every item in a sequence of structs, or null when the items
 * differ or there are none, and reports whether a recalculation changed it. For example, [3, 3, 3]
 * gives 3, [3, 4] gives null, and an empty sequence also gives null.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA.Helper_Classes
{
    public class Comparer<T> where T : struct
    {
        private T? _value;

        public T? Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public bool Recalculate(IEnumerable<T> values)
        {
            T? oldValue = Value;

            // Nullable Equals treats two nulls as equal, so going from null to null reports no
            // change.
            Value = GetValue(values);

            //return true if value changed
            return !(oldValue.Equals(Value));
        }

        /// <summary>
        /// Returns the value shared by all items, or null if the items differ
        /// </summary>
        private static T? GetValue(IEnumerable<T> values)
        {
            T? sharedValue = default(T?);

            foreach (T loopValue in values)
            {
                T? nullableT = new T?(loopValue);

                if (!sharedValue.HasValue)
                {
                    sharedValue = nullableT;
                }
                else
                {
                    // Uses T's own Equals; the loop stops at the first mismatch.
                    if (sharedValue.Value.Equals(nullableT.Value))
                    {
                        continue;
                    }
                    else
                    {
                        return default(T?);
                    }
                }
            }

            return sharedValue;
        }
    }
}
