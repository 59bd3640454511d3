using System.Linq;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Helper class for download message.
    /// Holds the dataset of a download and whether it is complete.
    /// </summary>
    public class DeviceDownloadStatus
    {
        /// <summary>
        /// Plain holder with no change notification; readers must poll IsComplete.
        /// </summary>
        private bool _isComplete;
        private VelleNix.Dataset _dataset;


        /// <summary>
        /// Gets or sets the dataset from being downloaded.
        /// </summary>
        public VelleNix.Dataset Dataset
        {
            get { return _dataset; }
            set { _dataset = value; }
        }

        /// <summary>
        /// Gets or sets a flag to indicate if this mesage is complete
        /// </summary>
        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }
    }
}
