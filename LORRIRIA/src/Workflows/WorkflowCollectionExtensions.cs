using System.Collections.Generic;

namespace LORRIRIA.Workflows
{
    /// <summary>
    /// Adds a workflow's edited triggers and actions back into its lists.
    /// </summary>
    internal static class WorkflowCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order, so a list that watches its items sees each.
        /// </summary>
        internal static void AddMany<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
