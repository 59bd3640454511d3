namespace LORRIRIA.Reports.Graph
{
    using System;
    
    /// <summary>A collection of arguments for the <see cref="MTGraph.GraphSelectionChanged"/> event.</summary>
    public class GraphSelectionChangedEventArgs : EventArgs
    {
        /// <summary>Creates a new <see cref="GraphSelectionChangedEventArgs"/> from the specified index.</summary>
        public GraphSelectionChangedEventArgs(int index)
            : base()
        {
            // Stored as given. No range check is made here.
            Index = index;
        }

        /// <summary>Gets the new Index.</summary>
        public int Index { get; private set; }
    }
}
