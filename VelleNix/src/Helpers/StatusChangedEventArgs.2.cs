/*
 * Carries a status string as event data, set once at construction and exposed read-only.
 */
using System;

namespace VelleNix.Helpers
{
    public class StatusChangedEventArgs : EventArgs
    {
        private string status;

        public StatusChangedEventArgs(string status)
        {
            this.status = status;
        }

        public string Status { get => this.status; }
    }
}
