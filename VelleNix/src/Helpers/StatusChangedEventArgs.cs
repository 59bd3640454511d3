/*
 * Carries a status string with an event, fixed at construction and read-only afterward.
 */
using System;

namespace VelleNix.Helpers
{
    public class StatusChangedEventArgs : EventArgs
    {
        private readonly string _status;

        public StatusChangedEventArgs(string status)
        {
            _status = status;
        }

        public string Status => _status;
    }
}
