namespace VelleNix.Helpers
{
    /// <summary>
    /// Progress of the running device operation: how far it is out of its total.
    /// </summary>
    public class ProgressData
    {
        public int Total { get; set; }

        public int Progress { get; set; }

        public void Reset()
        {
            Total = 0;
            Progress = 0;
        }
    }
}
