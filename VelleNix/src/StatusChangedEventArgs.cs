using System;

namespace VelleNix
{
    /// <summary>
    /// Class to hold event arguments pertaining to a status change event.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        private String _status;

        /// <summary>
        /// Parameterized constructor for <see cref="StatusChangedEventArgs"/>
        /// </summary>
        /// <param name="status">Status string.</param>
        public StatusChangedEventArgs(String status)
        {
            // The status string is stored as given; null is not rejected.
            _status = status;
        }

        /// <summary>
        /// Status string sent from device.
        /// </summary>
        public String Status
        {
            get { return _status; }
        }
    }
}
