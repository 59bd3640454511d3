using System;
using System.Collections.Generic;

namespace MTCommon.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items with the first of each key only, in their order.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (TSource item in source)
            {
                if (seen.Add(keySelector(item)))
                    yield return item;
            }
        }

        /// <summary>
        /// True when every item equals the first (by its Equals); true for an empty sequence.
        /// </summary>
        public static bool AllElementsEqualC<T>(this IEnumerable<T> source)
        {
            var comparer = EqualityComparer<T>.Default;
            bool first = true;
            T firstItem = default(T);
            foreach (T item in source)
            {
                if (first)
                {
                    firstItem = item;
                    first = false;
                }
                else if (!comparer.Equals(firstItem, item))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
