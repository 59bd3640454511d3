/*
 * Wraps a private list of reading values so outside code can index, count and enumerate readings,
 * while only code in this assembly can add them.
 */
using System.Collections.Generic;
using System.Collections;

namespace VelleNix
{
    public class ReadingList : IEnumerable<Device.ReadingValue>
    {
        private List<Device.ReadingValue> readings = new List<Device.ReadingValue>();

        internal ReadingList()
        {
        }

        /// <summary>
        /// AddRange copies the elements, so later changes to the source sequence do not affect this
        /// list.
        /// </summary>
        internal ReadingList(IEnumerable<Device.ReadingValue> list)
        {
            readings.AddRange(list);
        }

        internal void AddRange(IEnumerable<Device.ReadingValue> list)
        {
            readings.AddRange(list);
        }

        internal void Add(Device.ReadingValue r)
        {
            readings.Add(r);
        }

        public Device.ReadingValue this[int index]
        {
            get
            {
                return readings[index];
            }
        }

        public int Count
        {
            get
            {
                return readings.Count;
            }
        }


        /// <summary>
        /// Hands out the list's own enumerator, so an internal Add during enumeration makes the
        /// next MoveNext throw.
        /// </summary>
        public IEnumerator<Device.ReadingValue> GetEnumerator()
        {
            return readings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return readings.GetEnumerator();
        }
    }
}
