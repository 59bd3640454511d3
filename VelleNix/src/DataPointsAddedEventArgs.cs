using System;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// The readings just added to the end of a <see cref="Dataset"/>.
    /// </summary>
    public class DataPointsAddedEventArgs : EventArgs
    {
        public DataPointsAddedEventArgs(IList<Device.ReadingValue> values)
        {
            Values = values;
        }

        public IList<Device.ReadingValue> Values { get; private set; }
    }
}
