using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// What a grid paginator prints: the rows, the columns, and the columns repeated on every page.
    /// </summary>
    public interface IGridPrintSource<T>
    {
        ReadOnlyCollection<PropertyDescription> Properties { get; }

        ReadOnlyCollection<PropertyDescription> ReoccurringProperties { get; }

        IList<T> DataObject { get; }
    }
}
