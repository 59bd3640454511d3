/*
 * The base for math channels that take one source channel, plus a list adapter over a dataset's
 * per-reading status. The single source is the first held dataset and channel index, and derived
 * values are rebuilt from reading 0 or extended from the count already stored. Subclasses supply
 * DoCalculation, which fills the value, time and status lists.
 */
using VelleNix;
using VelleNix.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SingleMathChannel : ViewStateMathChannel
    {
        protected abstract void DoCalculation(int startIndex);

        public override int MaxAllowedChannels
        {
            get { return 1; }
        }

        public Dataset Dataset
        {
            // Null when no dataset is held.
            get { return _Datasets.FirstOrDefault(); }
        }

        public int ChannelIndex
        {
            // 0 when no index is held, so this is only meaningful with a dataset present.
            get { return channelIndices.FirstOrDefault(); }
        }

        protected override int GetSetLength()
        {
            // The output length follows the source's reading count, and is 0 with no source.
            return (this.Dataset == null) ? 0 : this.Dataset.Readings.Count;
        }

        protected override void OnDataPointAdded(Dataset sender, DataPointsAddedEventArgs e)
        {
            // The number of stored values is the start index, so only new readings are processed.
            this.DoCalculation(_values.Count);
        }

        protected override void ClearAndRecalculate()
        {
            // All three lists are cleared together, so DoCalculation(0) rebuilds them in step.
            this._values.Clear();
            this.times.Clear();
            this.status.Clear();

            this.DoCalculation(0);
        }
    }

    /// <summary>
    /// Exposes one channel's reading statuses as a read-only list, read live from the dataset
    /// without copying.
    /// </summary>
    public class StatusIterator : IList<ReadingStatus>
    {
        Dataset _parent;
        int _channel;

        public StatusIterator(Dataset parent, int channel)
        {
            this._parent = parent;
            this._channel = channel;
        }

        public int IndexOf(ReadingStatus item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, ReadingStatus item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public ReadingStatus this[int index]
        {
            get
            {
                // Each access reads the current reading, so later readings show up at once.
                return this._parent.Readings[index].ChannelValues[this._channel].Status;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public void Add(ReadingStatus item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(ReadingStatus item)
        {
            // Scans every reading's status for this channel.
            return (from val in this._parent.Readings
                    select val.ChannelValues[this._channel].Status).Contains(item);
        }

        public void CopyTo(ReadingStatus[] array, int arrayIndex)
        {
            for (int i = 0; i < array.Length - arrayIndex; i++)
            {
                array[i + arrayIndex] = this[i];
            }
        }

        public int Count
        {
            // Count follows the dataset, so enumeration covers readings added before it starts.
            get { return this._parent.Readings.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(ReadingStatus item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<ReadingStatus> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
