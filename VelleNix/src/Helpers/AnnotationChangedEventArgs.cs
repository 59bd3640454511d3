/*
 * Event arguments carrying a channel index, set once in the constructor and read-only afterwards.
 */
using System;


namespace VelleNix.Helpers
{
    internal class AnnotationChangedEventArgs : EventArgs
    {
        private readonly int channelIndex;
        public AnnotationChangedEventArgs(int channelIndex)
        {
            this.channelIndex = channelIndex;
        }

        public int ChannelIndex
        {
            get { return channelIndex; }
        }
    }
}
