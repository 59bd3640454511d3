using System;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// A view state's annotations, keyed by the index of the point they belong to.
    /// </summary>
    [Serializable]
    public class AnnotationDictionary : ObservableDictionary<int, VSAnnotation>
    {
    }
}
