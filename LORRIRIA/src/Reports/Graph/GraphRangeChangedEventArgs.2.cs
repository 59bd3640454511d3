namespace LORRIRIA.Reports.Graph
{
    using System;
    using VelleNix.Units;
    
    /// <summary>A collection of arguments for the <see cref="MTGraph.GraphRangeChanged"/> event.</summary>
    public class GraphRangeChangedEventArgs : EventArgs
    {
        /// <summary>Creates a new <see cref="GraphRangeChangedEventArgs"/> from the specified <see cref="Unit"/>.</summary>
        public GraphRangeChangedEventArgs(Unit unit)
            : base()
        {
            // Set only here and read-only afterwards.
            Unit = unit;
        }

        /// <summary>Gets the new Unit.</summary>
        public Unit Unit { get; private set; }
    }
}
