/*
 * Holds a math channel of type T and a sequence of dataset view states, both set once at
 * construction and exposed read-only to derived view models.
 */
using System.Collections.Generic;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class MathChannelVM<T> : VelleNix.Helpers.NotifyPropertyChangedBase, IMathChannelVM<T> where T : ViewStateMathChannel
    {
        private readonly T mathChannel;
        private readonly IEnumerable<DatasetViewState> channels;
        /// <summary>
        /// Neither argument is checked for null, and the sequence is kept by reference, so
        /// ReportChannels shows later changes made to it.
        /// </summary>
        public MathChannelVM(T mathChannel, IEnumerable<DatasetViewState> channels)
        {
            this.mathChannel = mathChannel;
            this.channels = channels;
        }

        public T MathChannel
        {
            get
            {
                return mathChannel;
            }
        }
                
        public IEnumerable<DatasetViewState> ReportChannels
        {
            get
            {
                return channels;
            }
        }
    }
}
