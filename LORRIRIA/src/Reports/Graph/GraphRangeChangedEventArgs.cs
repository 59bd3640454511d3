namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Event data for a graph range change, carrying the graphed Unit.
    /// </summary>
    public class GraphRangeChangedEventArgs : System.EventArgs
    {
        #region Fields (1) 

        /// <summary>
        /// Backing field for Unit; only this class can assign it.
        /// </summary>
        private VelleNix.Units.Unit dmu;
        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Gets or sets the Unit being graphed.
        /// </summary>
        /// <value>
        /// The Unit.
        /// </value>
        public VelleNix.Units.Unit Unit { get { return dmu; } private set { dmu = value; } }
        #endregion Properties 
    }
}
