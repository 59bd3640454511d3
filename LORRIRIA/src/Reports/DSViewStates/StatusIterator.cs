/*
 * Presents the status of one channel across every reading of a dataset as a list of ReadingStatus
 * values. Only the dataset and channel index are stored, and the indexer, Contains, CopyTo and
 * enumeration all read through to the dataset's readings at the time of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using VelleNix.Device;

namespace LORRIRIA.Reports.DSViewStates
{
    public class StatusIterator : IList<ReadingStatus>
    {
        private Dataset _parent;
        private int _channel;

        public StatusIterator(Dataset parent, int channel)
        {
            _parent = parent;
            _channel = channel;
        }

        #region IList<ReadingStatus> Members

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
            // The index picks the reading and _channel picks the channel value within it, so index
            // 3 with channel 1 returns the status of the second channel value in the fourth
            // reading.
            get { return _parent.Readings[index].ChannelValues[_channel].Status; }
            set { throw new NotImplementedException(); }
        }

        #endregion

        #region ICollection<ReadingStatus> Members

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
            // Projects each reading's status for this channel and compares with default equality,
            // stopping at the first match.
            return _parent.Readings.Select(val => val.ChannelValues[_channel].Status).Contains(item);
        }

        public void CopyTo(ReadingStatus[] array, int arrayIndex)
        {
            // Copies only what fits: with 5 readings, an array of length 4 and arrayIndex 1, it
            // writes 3 statuses into slots 1 to 3 and does not throw.
            for (int i = 0; i < Math.Min(Count, array.Length - arrayIndex); i++)
                array[i + arrayIndex] = this[i];
        }

        /// <summary>
        /// One status per reading, so the length follows the dataset's reading count.
        /// </summary>
        public int Count
        {
            get { return _parent.Readings.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(ReadingStatus item)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable<ReadingStatus> Members

        public IEnumerator<ReadingStatus> GetEnumerator()
        {
            // Count is re-read on each pass, and each status is fetched only when the caller
            // advances.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        #endregion
        
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
