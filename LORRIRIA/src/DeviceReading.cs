/*
 * Holds a reading's time, a serial string and an index as a plain mutable value type whose
 * properties read and write the backing fields directly; a default instance has DateTime.MinValue,
 * a null serial and index 0.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Readings retrieved from a device and manipulated to display.
    /// </summary>
    internal struct DeviceReading
    {
        private DateTime _time;
        private string _serial;
        private int _index;

        internal DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        internal string Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }

        internal int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    };
}
