using System;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Event arguments for when the graph range is changed
    /// </summary>
    public class GraphRangeChangedEventArgs : EventArgs
    {
        public GraphRangeChangedEventArgs(VelleNix.Units.Unit unit)
        {
            Unit = unit;
        }

        /// <summary>
        /// Only the constructor sets this; a null unit is stored unchecked.
        /// </summary>
        public VelleNix.Units.Unit Unit { get; private set; }
    }

    /// <summary>
    /// Event arguments for when the data selection is changed
    /// </summary>
    public class GraphSelectionChangedEventArgs : EventArgs
    {
        public GraphSelectionChangedEventArgs(int index)
        {
            Index = index;
        }

        /// <summary>
        /// The index is passed through without any range check.
        /// </summary>
        public int Index { get; private set; }
    }
}
