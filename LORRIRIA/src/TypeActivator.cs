using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Each matching type needs a public parameterless constructor, or CreateInstance throws.
/// </summary>
static class TypeActivator
{
    /// <summary>
    /// Gets all non-abstract types in the assembly of T which are T or derive from it, and creates an instance of each type, returned as T.
    /// The list is sorted via IComparable.
    /// </summary>
    /// <typeparam name="T">Type to find derived classes from</typeparam>
    /// <returns>List containing an instance of each class</returns>
    public static IList<T> Activate<T>() where T : class, IComparable
    {
        Type[] derivedTypes = Assembly.GetAssembly(typeof(T)).GetTypes();
        var instances = derivedTypes.Where((t => (t == typeof(T) || t.IsSubclassOf(typeof(T))) && t.IsAbstract != true))
                    .Select(t => Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public, null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as T);

        List<T> returnList = new List<T>(instances);
        // Sort uses T's IComparable, so the order of the list depends on T's comparison and not on
        // the order of the types in the assembly.
        returnList.Sort();
        return returnList;
    }
}
