/*
 * Abstract base pairing one math channel of type T with a sequence of dataset view states, both
 * fixed at construction and exposed only through getters.
 */
using MTCommon;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class MathChannelVM<T> : NotifyPropertyChangedBase, IMathChannelVM<T>
        where T : ViewStateMathChannel
    {
        private readonly T _MathChannel;
        private readonly IEnumerable<DatasetViewState> _ReportChannels;
        /// <summary>
        /// Stores both arguments as given, without null checks or copying.
        /// </summary>
        public MathChannelVM(T mathChannel, IEnumerable<DatasetViewState> channels)
        {
            _MathChannel = mathChannel;
            _ReportChannels = channels;
        }

        public T MathChannel { get => _MathChannel; }
        public IEnumerable<DatasetViewState> ReportChannels { get => _ReportChannels; }

    }
}
