using System;
using VelleNix.Configuration;
using MTCommon;
using VelleNix.Units;

namespace VelleNix.Devices
{
    /// <summary>
    /// Range structure to describe sensing range of a product.
    /// </summary>
    public class DeviceRangeSelection
    {
        /// <summary>
        /// Every field is set once in the constructor, so a selection never changes after it is
        /// built.
        /// </summary>
        readonly Range _SensorRange;
        readonly Unit _Unit;
        readonly int _ResolutionBits;
        readonly double _Resolution;
        /// <summary>
        /// Absolute range, kept separate from the sensing range above.
        /// </summary>
        readonly Range _AbsoluteRange;
        /// <summary>
        /// Identifier of this range selection on the device.
        /// </summary>
        readonly byte _Id;

        /// <inheritdoc/>
        internal DeviceRangeSelection(Range sensorRange, Range absoluteRange, int resolutionBits, double resolution, Unit units, byte id)
        {
            _SensorRange = sensorRange;
            _AbsoluteRange = absoluteRange;
            _ResolutionBits = resolutionBits;
            _Resolution = resolution;
            _Unit = units;
            _Id = id;
        }

        /// <summary>
        /// Gets the associated sensing range.
        /// </summary>
        public Range SensorRange
        {
            get { return _SensorRange; }
        }

        /// <summary>
        /// Gets the unit multipliers.
        /// </summary>
        public Unit Unit
        {
            get
            {
                return _Unit;
            }
        }

        /// <summary>
        /// Gets the absolute range of this range.
        /// </summary>
        internal Range AbsoluteRange
        {
            get { return _AbsoluteRange; }
        }

        /// <summary>
        /// Gets the associated range ID.
        /// </summary>
        internal byte Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Gets the associated bit resolution.
        /// </summary>
        internal int ResolutionBits
        {
            get
            {
                return _ResolutionBits;
            }
        }

        /// <summary>
        /// Gets the associated resolution.
        /// </summary>
        internal double Resolution
        {
            get
            {
                return _Resolution;
            }
        }

        /// <summary>
        /// Override for ToString.
        /// </summary>
        /// <returns>Maximum Sensor Range</returns>
        public override string ToString()
        {
            // Label text only; the range limits and unit are not changed here.
            string value;
            // A range symmetric about zero prints its maximum twice with a minus sign, e.g. -10 to
            // 10 V becomes "[-10 V-10 V]".
            if (SensorRange.Minimum == -SensorRange.Maximum)
                value = string.Format("[-{0} {1}-{0} {1}]", SensorRange.Maximum, Unit.Label);
            else
                value = string.Format("[{0} {2}-{1} {2}]", SensorRange.Minimum, SensorRange.Maximum, Unit.Label);

            return value;
        }
    }
}
