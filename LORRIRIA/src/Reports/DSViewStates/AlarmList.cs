/*
 * Presents one channel of a dataset as a read-only list of alarm flags, with one entry per
 * reading, computed on each access rather than stored. The indexer maps each met threshold on that
 * reading's channel value to High or Low and ORs the results together, so a reading past both
 * thresholds carries both flags. Count, enumeration and CopyTo all go through that indexer. Every
 * member that would change or search the list throws NotSupportedException.
 */
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using static VelleNix.Device;
using LORRIRIA.Reports.Alarms;

namespace LORRIRIA.Reports.DSViewStates
{
    public class AlarmList : IList<AlarmTypes>
    {
        private Dataset _dataset = null;
        private int _channelIndex;

        public AlarmList(Dataset dataset, int channelIndex)
        {
            _dataset = dataset;
            _channelIndex = channelIndex;
        }

        #region IList<AlarmTypes> Members

        /// <summary>
        /// Reads the dataset's reading count on every call, so the list follows the dataset as it
        /// grows or shrinks.
        /// </summary>
        public int Count => _dataset.Readings.Count;

        public bool IsReadOnly => true;

        public AlarmTypes this[int index]
        {
            get
            {
                var alarms = _dataset.Readings[index].ChannelValues[_channelIndex].MetAlarmThresholds.Select(
                    tuple =>
                    {
                        switch (tuple.Type)
                        {
                            case ReadingAlarmThresholdType.High:
                                return AlarmTypes.High;
                            case ReadingAlarmThresholdType.Low:
                                return AlarmTypes.Low;
                            default:
                                return AlarmTypes.None;
                        }
                    });
                // Aggregate throws on an empty sequence, so a reading with no met thresholds
                // returns None directly.
                return alarms.Any() ?  alarms.Aggregate((a, b) => a | b): AlarmTypes.None;
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public int IndexOf(AlarmTypes item)
        {
            throw new System.NotSupportedException();
        }

        public void Insert(int index, AlarmTypes item)
        {
            throw new System.NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region ICollection<AlarmTypes> Members

        public void Add(AlarmTypes item)
        {
            throw new System.NotSupportedException();
        }

        public void Clear()
        {
            throw new System.NotSupportedException();
        }

        public bool Contains(AlarmTypes item)
        {
            throw new System.NotSupportedException();
        }

        public void CopyTo(AlarmTypes[] array, int arrayIndex)
        {
            // Copies only as many entries as fit after arrayIndex and stops at the array's end
            // instead of throwing. For example, with Count 10, an array length of 8 and arrayIndex
            // 3, readings 0 to 4 are copied.
            for (int i = 0; i < array.Length - arrayIndex && i < Count; i++)
            {
                array[i + arrayIndex] = this[i];
            }
        }

        public bool Remove(AlarmTypes item)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region IEnumerable<AlarmTypes> Members

        public IEnumerator<AlarmTypes> GetEnumerator()
        {
            // Re-reads Count on each step and recomputes each entry, so readings added during
            // enumeration are included.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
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
