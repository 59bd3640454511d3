/*
 * A base class for math channels fed by exactly one dataset channel. Dataset and ChannelIndex read
 * the first stored entry. Subclasses implement DoCalculation(startIndex), which gets called in two
 * ways: incrementally from the current value count when points arrive, or from 0 after the stored
 * results are cleared.
 */
using VelleNix;
using VelleNix.Units;
using LORRIRIA.Properties;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SingleMathChannel : ViewStateMathChannel
    {
        protected SingleMathChannel()
        {
        }

        protected SingleMathChannel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }


        /// <summary>
        /// A limit of one input lets Dataset and ChannelIndex simply take the first stored entry.
        /// </summary>
        public override int MaxAllowedChannels => 1;
        public Dataset Dataset => _Datasets.FirstOrDefault();
        public int ChannelIndex
        {
            get { return channelIndices.FirstOrDefault(); }
        }
        
        protected abstract void DoCalculation(int startIndex);

        /// <summary>
        /// With no dataset attached the length is 0; otherwise it is the dataset's full reading
        /// count.
        /// </summary>
        protected override int GetSetLength()
        {
            Dataset dataset = Dataset;
            if (dataset == null)
                return 0;

            return dataset.Readings.Count;
        }
        protected override void OnDataPointAdded(Dataset sender, DataPointsAddedEventArgs e)
        {
            // The existing value count is passed as the start, so only readings after those
            // already calculated get processed.
            DoCalculation(_values.Count);
        }
        protected override void ClearAndRecalculate()
        {
            // Values, times and statuses are all cleared together before a full recalculation from
            // index 0.
            _values.Clear();
            times.Clear();
            status.Clear();
            DoCalculation(0);
        }
    }
}
