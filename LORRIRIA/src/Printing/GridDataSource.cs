/*
 * Holds several item collections together with a column start index and a column count. The
 * constructor makes the collection list start empty instead of null.
 */
using System.Collections.Generic;

namespace LORRIRIA.Printing
{
    public class GridDataSource<T>
    {
        public GridDataSource()
        {
            ItemsSources = new List<IEnumerable<T>>();
        }

        public List<IEnumerable<T>> ItemsSources { get; set; }
        public int ColumnStartIndex { get; set; }
        public int ColumnCount { get; set; }
    }
}
