/*
 * Combines one channel from each of several datasets into a single computed series.
 * ClearAndRecalculate and OnDataPointAdded set a reading counter per dataset and pass them to
 * CalculatePoints. CalculatePoints walks the inputs in timestamp order, taking the earliest
 * pending timestamp at each step. For each input it asks GetLinearValue or GetValueLast, chosen by
 * AveragingMode, for the value at that moment. The values go to the abstract DoCalculation, and
 * each non-NaN result is stored through AddPoint in the inherited value, time and status
 * collections, which are then trimmed to the length from GetSetLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using VelleNix;
using static VelleNix.Device;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public abstract class DSViewStateMultiMathChannel
        : ViewStateMathChannel
    {
        private AveragingMode _AveragingMode;


        /// <summary>
        /// Interpolation is the default mode; setting it through the property can raise
        /// notifications and set Modified, so Modified is cleared afterwards to leave a new
        /// instance unmodified.
        /// </summary>
        public DSViewStateMultiMathChannel()
        {
            AveragingMode = AveragingMode.Interpolation;
            Modified = false;
        }

        protected DSViewStateMultiMathChannel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the value that GetObjectData stores under the same key; Modified is reset as
            // in the parameterless constructor.
            this.AveragingMode = (AveragingMode)info.GetValue("AveragingMode", typeof(AveragingMode));
            Modified = false;
        }

        public AveragingMode AveragingMode
        {
            get
            {
                return _AveragingMode;
            }

            set
            {
                // Assigning the current mode returns here, so no notifications are raised and
                // Modified is left unchanged.
                if (value == _AveragingMode)
                    return;

                _AveragingMode = value;
                OnPropertyChanged("AveragingMode");
                OnUnitChanged();
                Modified = true;
            }
        }

        public override int MaxAllowedChannels
        {
            get
            {
                // No upper limit on how many input datasets this channel accepts.
                return Int32.MaxValue;
            }
        }

        protected override void OnDataPointAdded(VelleNix.Dataset sender, VelleNix.DataPointsAddedEventArgs e)
        {
            // Start positions per dataset; entries for null datasets stay at zero and are skipped.
            var indices = new int[Datasets.Count];

            // With nothing computed yet there is no last time to resume from, so a full
            // recalculation is done instead.
            if (times.Count == 0)
            {
                ClearAndRecalculate();
                return;
            }

            // Adding one tick makes the search below skip the reading already used for the last
            // stored point. Example: a last stored time of 10:00:05 with readings at 10:00:00,
            // 10:00:05 and 10:00:10 leaves the index at 2.
            DateTime currentDT = times.Last();
            currentDT = currentDT.AddTicks(1);
            DateTime currentDTUtc = currentDT.ToUniversalTime();

            for (int i = 0; i < indices.Length; i++)
            {
                if (Datasets[i] == null)
                    continue;

                while (indices[i] < Datasets[i].Readings.Count)
                {
                    currentDT = Datasets[i].Readings[indices[i]].TimeStamp;

                    if (currentDT.ToUniversalTime() < currentDTUtc)
                        indices[i]++;
                    else
                        break;
                }
            }

            // recalculate the new points
            CalculatePoints(indices, times.Count, GetSetLength());
        }

        protected override int GetSetLength()
        {
            // With no datasets there is nothing to count; with one, each of its readings forms a
            // point, and a null entry gives 0.
            if (Datasets.Count == 0)
                return 0;
            else if (Datasets.Count == 1)
                return Datasets[0]?.Readings.Count ?? 0;

            // Interpolation needs two readings, so any non-null input with fewer than two yields
            // an empty set.
            if (Datasets.Any(a => (a != null) && (a.Readings.Count < 2)))
                return 0;

            if (!_Datasets.Any(a => a != null))
                return 0;

            var count = 0;
            // The overlap window runs from the latest first timestamp to the earliest last
            // timestamp.
            var minDTMUtc = _Datasets.Where(a => a != null).Max(a => a.Readings[0].TimeStamp.ToUniversalTime());
            var maxDTMUtc = _Datasets.Where(a => a != null).Min(a => a.Readings.Last().TimeStamp.ToUniversalTime());

            // Counts the distinct UTC timestamps of all inputs inside the window. Example: A at 0,
            // 10, 20, 30 s and B at 5, 15, 25, 35 s give a window of 5 to 30 s and six points: 5,
            // 10, 15, 20, 25, 30.
            count = _Datasets.Where(a => (a != null))
                .SelectMany(a => a.Time.Select(e => e.ToUniversalTime()))
                .Where(a => (a >= minDTMUtc) && (a <= maxDTMUtc))
                .Distinct()
                .Count();

            return count;
        }

        /// <summary>
        /// Unit used to convert the readings of the input at index; here every input gets the
        /// channel's own Unit, and derived types may override it per input.
        /// </summary>
        protected virtual Unit GetUnit(int index)
        {
            return Unit;
        }

        /// <summary>
        /// The caller passes the earliest pending timestamp as currentDT, so each counter points at
        /// a reading at or after it.
        /// </summary>
        private void GetLinearValue(double[] calcValues, ReadingStatus[] readingStatuses, int[] counters, DateTime currentDT)
        {
            var currentDTUtc = currentDT.ToUniversalTime();

            for (int i = 0; i < counters.Length; i++)
            {
                var dataset = Datasets[i];
                if (dataset == null)
                {
                    // Null inputs contribute NaN.
                    calcValues[i] = double.NaN;
                    continue;
                }

                var channelIndex = channelIndices[i];
                var channel = dataset.Device.Channels[channelIndex];

                var counter = counters[i];

                var unit = GetUnit(i);

                var dp = ViewStateBase.GetPrecisionResolution(channel.SensorUnit, channel, unit, dataset.Device.ReadingRate.Seconds);

                DateTime dTM;
                // An exact timestamp match uses the reading itself and advances the counter, which
                // moves the walk forward.
                if (dataset.Time[counter].ToUniversalTime() == currentDTUtc)
                {
                    calcValues[i] = DatasetConversionHelper.ConvertSingleReading(counter, dataset, channelIndex, unit, dp.AsDouble());

                    readingStatuses[i] = dataset.Readings[counter].ChannelValues[channelIndex].Status;

                    counters[i]++;
                }
                else
                {
                    // With no previous reading (counter 0) nothing is written, so the slot keeps
                    // the value it held from the prior step.
                    if (counter > 0)
                    {
                        int startCounter = counter - 1;
                        int endCounter = counter;

                        var startReading = dataset.Readings[startCounter];
                        var endReading = dataset.Readings[endCounter];

                        dTM = startReading.TimeStamp;
                        DateTime startDTM = dTM.ToUniversalTime();

                        dTM = endReading.TimeStamp;
                        DateTime endDTM = dTM.ToUniversalTime();

                        // Fraction of the way from the previous reading to the next one. Example:
                        // 20 at 10:00:00 and 30 at 10:00:10 with currentDT 10:00:04 give a ratio
                        // of 0.4 and a value of 24.
                        double ratio = ((currentDTUtc - startDTM).TotalSeconds / (endDTM - startDTM).TotalSeconds);

                        var startStatus = startReading.ChannelValues[channelIndex].Status;
                        var endStatus = endReading.ChannelValues[channelIndex].Status;

                        //Get y values
                        var startValue = DatasetConversionHelper.ConvertSingleReading(startCounter, dataset, channelIndex, unit, dp.AsDouble());
                        var endValue = DatasetConversionHelper.ConvertSingleReading(endCounter, dataset, channelIndex, unit, dp.AsDouble());

                        calcValues[i] = startValue + (endValue - startValue) * ratio;
                        // The counter is not advanced, so the next reading stays pending for a
                        // later step; the result is Missing only if both ends are Missing.
                        readingStatuses[i] = DetermineReadingStatus(startStatus, endStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same walk as GetLinearValue, but between readings it holds the previous
        /// reading's value and status instead of interpolating.
        /// </summary>
        private void GetValueLast(double[] calcValues, ReadingStatus[] readingStatuses, int[] counters, DateTime currentDT)
        {
            var currentDTUtc = currentDT.ToUniversalTime();

            for (int i = 0; i < counters.Length; i++)
            {
                var dataset = Datasets[i];
                if (dataset == null)
                {
                    calcValues[i] = double.NaN;
                    continue;
                }

                var index = channelIndices[i];
                var channel = dataset.Device.Channels[index];

                var counter = counters[i];

                var unit = GetUnit(i);
                var dp = ViewStateBase.GetPrecisionResolution(channel.SensorUnit, channel, unit, dataset.Device.ReadingRate.Seconds);

                if (dataset.Time[counter].ToUniversalTime() == currentDTUtc)
                {
                    calcValues[i] = DatasetConversionHelper.ConvertSingleReading(counter, dataset, index, unit, dp.AsDouble());
                    readingStatuses[i] = dataset.Readings[counter].ChannelValues[index].Status;
                    counters[i]++;
                }
                // append the last value to channel
                else
                {
                    if (counter > 0)
                    {
                        calcValues[i] = DatasetConversionHelper.ConvertSingleReading(counter - 1, dataset, index, unit, dp.AsDouble());
                        readingStatuses[i] = dataset.Readings[counter - 1].ChannelValues[index].Status;
                    }
                }
            }
        }

        /// <summary>
        /// Returns Missing only when every given status is Missing, an empty list included; any
        /// other mix counts as Valid.
        /// </summary>
        private ReadingStatus DetermineReadingStatus(params ReadingStatus[] statuses)
        {
            if (statuses.All(a => a == ReadingStatus.Missing))
            {
                return ReadingStatus.Missing;
            }

            return ReadingStatus.Valid;
        }

        /// <summary>
        /// Full recalculation that writes points from output index 0.
        /// </summary>
        private void CalculatePoints(int setLength, int[] counters)
        {
            CalculatePoints(counters, 0, setLength);
        }

        /// <summary>
        /// Steps through the inputs from the given counters, writes points from position index
        /// onward, then trims the stored collections to setLength.
        /// </summary>
        private void CalculatePoints(int[] counters, int index, int setLength)
        {
            double returnValue;

            // Reused for every step, so a slot not written in a step keeps its earlier value.
            var varIndices = new double[Datasets.Count];

            var readingStatus = new ReadingStatus[Datasets.Count];

            DateTime currentDt;

            double? lastValue = null;
            while (true)
            {

                // get the min date of all datasets that are 
                // also still within range
                currentDt = DateTime.MaxValue;
                for (int i = 0; i < counters.Length; i++)
                {
                    if (Datasets[i] == null)
                        continue;

                    // Stops as soon as any non-null input runs out of readings, so the output ends
                    // with the shortest input.
                    if (counters[i] >= Datasets[i].Readings.Count)
                    {
                        currentDt = DateTime.MaxValue;
                        break;
                    }

                    if (currentDt > Datasets[i].Time[counters[i]])
                        currentDt = Datasets[i].Time[counters[i]];
                }

                // Also reached when every input is null.
                if (currentDt == DateTime.MaxValue)
                    break;

                switch (AveragingMode)
                {
                    case AveragingMode.ValueLast:
                        GetValueLast(varIndices, readingStatus, counters, currentDt);
                        break;

                    case AveragingMode.Interpolation:
                        GetLinearValue(varIndices, readingStatus, counters, currentDt);
                        break;
                }

                // One value per dataset slot, in Datasets order.
                returnValue = DoCalculation(varIndices);

                if (!double.IsNaN(returnValue))
                {
                    // A point that follows a NaN result is marked Missing, flagging where a gap
                    // ended; NaN results are not stored and use no index.
                    var readingStatusCalc = lastValue.HasValue && double.IsNaN(lastValue.Value) ? ReadingStatus.Missing : DetermineReadingStatus(readingStatus);
                    AddPoint(returnValue, readingStatusCalc, currentDt, index++);
                }

                lastValue = returnValue;
            }

            // status is keyed by point index; entries past setLength left from an earlier, longer
            // calculation are removed along with extra values and times.
            foreach (var key in status.Keys.Where(a => a >= setLength).ToArray())
                status.Remove(key);

            while (_values.Count > setLength)
            {
                _values.RemoveAt(_values.Count - 1);
                times.RemoveAt(times.Count - 1);
            }
        }

        protected override void ClearAndRecalculate()
        {
            // With no inputs or no overlap, all stored points are cleared.
            if (Datasets.Count == 0 || GetSetLength() == 0)
            {
                _values.Clear();
                times.Clear();
                status.Clear();
                return;
            }

            var counters = new int[Datasets.Count];

            // Each counter is moved to its first reading at or after the latest first timestamp.
            // Example: A starting at 10:00:00 and B at 10:00:07 put A's counter on its first
            // reading at or after 10:00:07.
            var maxdtm = _Datasets.Where(a => a != null)
                .Max(a => a.Readings[0].TimeStamp.ToUniversalTime());

            for (int i = 0; i < counters.Length; i++)
            {
                if (Datasets[i] == null)
                    continue;

                while (counters[i] < Datasets[i].Readings.Count && Datasets[i].Readings[counters[i]].TimeStamp.ToUniversalTime() < maxdtm)
                {
                    counters[i]++;
                }
            }

            CalculatePoints(GetSetLength(), counters);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The deserialization constructor reads the value back under this key.
            info.AddValue("AveragingMode", this.AveragingMode);
        }

        public override bool IsSimilarTo(ViewStateMathChannel other)
        {
            // If other is not a DSViewStateMultiMathChannel, the cast yields null and the mode
            // comparison is false.
            return base.IsSimilarTo(other) && AveragingMode == ((other as DSViewStateMultiMathChannel)?.AveragingMode);
        }

        /// <summary>
        /// Combines one value per input, with NaN for null inputs, into the channel value; a NaN
        /// result drops that timestamp.
        /// </summary>
        protected abstract double DoCalculation(IList<double> values);
    }
}
