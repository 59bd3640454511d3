/*
 * Carries one reading to event handlers, who can read it but not replace it.
 */
using System;

namespace VelleNix
{
    public class DataPointAddedEventArgs : EventArgs
    {
        private Device.ReadingValue value;

        public Device.ReadingValue Value
        {
            get { return value; }
            private set { this.value = value; }
        }
    }
}
