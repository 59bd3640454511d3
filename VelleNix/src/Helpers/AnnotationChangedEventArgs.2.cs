/*
 * Carries the index of the channel whose annotation changed, through read-only ChannelIndex.
 */
using System;

namespace VelleNix.Helpers
{
    class AnnotationChangedEventArgs : EventArgs
    {
        private readonly int _index;

        public AnnotationChangedEventArgs(int index)
        {
            _index = index;
        }

        public int ChannelIndex => _index;
    }
}
