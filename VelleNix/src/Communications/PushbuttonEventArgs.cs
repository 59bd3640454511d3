using System;

namespace VelleNix.Communications
{
    /// <summary>
    /// Provides data for a pushbutton event.
    /// </summary>
    internal sealed class PushbuttonEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned once in the constructor and exposed read-only, so every handler of one event
        /// sees the same ID. Any int is accepted; no range is checked.
        /// </summary>
        private int _pushbuttonID;

        /// <summary>
        /// Initializes a new instance of the PushbuttonEventArgs class.
        /// </summary>
        /// <param name="pushbuttonID">Pushbutton ID.</param>
        public PushbuttonEventArgs(int pushbuttonID)
        {
            MakePushbuttonID(pushbuttonID);
        }

        /// <summary>
        /// Gets the pushbutton ID.
        /// </summary>
        public int PushbuttonID
        {
            get { return _pushbuttonID; }
        }

        /// <summary>
        /// Creates the PushbuttonID value.
        /// </summary>
        /// <param name="PushbuttonID">The PushbuttonID value to set.</param>
        private void MakePushbuttonID(int PushbuttonID)
        {
            _pushbuttonID = PushbuttonID;
        }
    }
}
