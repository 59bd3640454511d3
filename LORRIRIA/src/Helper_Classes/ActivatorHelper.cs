/*
 * Creates one instance each of T and of every non-abstract subclass of T declared in T's own
 * assembly, using their public parameterless constructors, and returns them sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace LORRIRIA.Helper_Classes
{
    internal static class ActivatorHelper
    {
        #region Public Methods
            
        public static IList<T> Activate<T>() where T : class, IComparable
        {
            // Get the types contained by the assembly
            var arrayTypes = Assembly.GetAssembly(typeof(T)).GetTypes();

            // Passing null arguments makes Activator look for a public parameterless constructor,
            // so a matching type without one makes the call throw.
            var outputList = new List<T>(
                arrayTypes
                    .Where(t => (t == typeof(T) || t.IsSubclassOf(typeof(T)))
                        && !t.IsAbstract)
                    .Select(t => Activator.CreateInstance(
                        t, BindingFlags.Instance | BindingFlags.Public, null, null,
                        Thread.CurrentThread.CurrentCulture) as T));

            // The order comes from T's own CompareTo implementation.
            outputList.Sort();

            return outputList;
        }

        #endregion Public Methods
    }
}
