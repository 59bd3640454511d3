/*
 * Presents one channel of a dataset's readings as a read-only list of alarm flags, with one item
 * per reading. Each item is computed on access and nothing is cached. The indexer turns every met
 * threshold of that channel's value into Low or High and combines them with bitwise OR.
 * Enumeration and CopyTo both read through the indexer. The setter and every other adding,
 * removing or searching member throws NotSupportedException.
 */
namespace LORRIRIA.Reports
{
    using Alarms;
    using VelleNix;
    using static VelleNix.Device;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Allows the Dataset to be easily enumerated as a list of alarms.
    /// Each reading in the dataset is an item in the list. The new type,
    /// AlarmTypes, determines which (if any) alarm was met by the reading.
    /// </summary>
    public class AlarmList : IList<AlarmTypes>
    {
        /// <summary>
        /// Nothing here checks these values; a channel index outside a reading's ChannelValues only
        /// fails when that item is read.
        /// </summary>
        private readonly Dataset _dataset;
        private readonly int _channelIndex;

        public AlarmList(Dataset dataset, int channelIndex)
        {
            _dataset = dataset;
            _channelIndex = channelIndex;
        }

        #region Dataset List Wrapper

        public int Count
        {
            get { return _dataset.Readings.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public AlarmTypes this[int index]
        {
            get
            {
                // DefaultIfEmpty is needed because Aggregate without a seed throws on an empty
                // sequence. A reading with no met thresholds yields None, one with a Low and a
                // High threshold yields Low | High, and threshold types other than Low or High add
                // None.
                return _dataset.Readings[index].ChannelValues[_channelIndex].MetAlarmThresholds
                     .Select(a =>
                     {
                         switch (a.Type)
                         {
                             case ReadingAlarmThresholdType.Low:
                                 return AlarmTypes.Low;
                             case ReadingAlarmThresholdType.High:
                                 return AlarmTypes.High;
                             default:
                                 return AlarmTypes.None;
                         }
                     }).DefaultIfEmpty(AlarmTypes.None).Aggregate((a, b) => a | b);
            }
            set { throw new NotSupportedException(); }
        }

        public int IndexOf(AlarmTypes item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, AlarmTypes item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Add(AlarmTypes item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(AlarmTypes item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(AlarmTypes[] array, int arrayIndex)
        {
            // Items are taken from index 0 until the array is filled from arrayIndex to its end,
            // so the array length decides the count. For example, a length-5 array with arrayIndex
            // 2 receives items 0, 1 and 2.
            for (int i = 0; i < array.Length-arrayIndex; i++)
            {
                array[i + arrayIndex] = this[i];
            }
        }

        public bool Remove(AlarmTypes item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<AlarmTypes> GetEnumerator()
        {
            // Count is reread on each pass, and each item is recomputed from the dataset as it is
            // yielded.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
