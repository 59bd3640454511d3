/*
 * Carries the integer index of a graph selection change; the parameterless constructor leaves
 * Index at zero.
 */
using System;

namespace LORRIRIA.Reports.Graph
{
    public class GraphSelectionChangedEventArgs : EventArgs
    {
        public GraphSelectionChangedEventArgs()
        {
        }

        public GraphSelectionChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }
}
