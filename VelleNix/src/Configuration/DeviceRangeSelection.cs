/*
 * Holds one selectable measurement range for a device as an immutable value. It stores the sensor
 * and absolute ranges, the resolution in bits and as a number, the engineering unit and a byte id,
 * all fixed at construction. Only the sensor range and unit are public; the rest is internal.
 * ToString turns the sensor range and the unit label into display text.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Configuration
{
    public class DeviceRangeSelection
    {
        private readonly Range _sensorRange;

        private readonly Range _absoluteRange;

        private readonly int _resolutionBits;

        private readonly double _resolution;

        private readonly Unit _engUnitType;

        private readonly byte _id;

        public Range SensorRange
        {
            get
            {
                return this._sensorRange;
            }
        }

        public Unit Unit
        {
            get
            {
                return this._engUnitType;
            }
        }

        internal Range AbsoluteRange
        {
            get
            {
                return this._absoluteRange;
            }
        }

        internal byte Id
        {
            get
            {
                return this._id;
            }
        }

        internal int ResolutionBits
        {
            get
            {
                return this._resolutionBits;
            }
        }

        internal double Resolution
        {
            get
            {
                return this._resolution;
            }
        }

        /// <summary>
        /// Arguments are stored as given, with no checks.
        /// </summary>
        internal DeviceRangeSelection(Range sensorRange, Range absRange, int resolutionBits, double resolution, Unit engUnitType, byte id)
        {
            this._sensorRange = sensorRange;
            this._absoluteRange = absRange;
            this._resolutionBits = resolutionBits;
            this._resolution = resolution;
            this._engUnitType = engUnitType;
            this._id = id;
        }

        public override string ToString()
        {
            Range sensorRange = this.SensorRange;
            // A range symmetric about zero prints only its maximum: -10 to 10 gives "10" plus the
            // label. Any other range prints both ends: 0 to 10 gives "0 to 10" plus the label. A
            // range from 0 to 0 counts as symmetric and prints "0".
            if (sensorRange.Minimum == -this.SensorRange.Maximum)
            {
                return string.Format("{0} {1}", this.SensorRange.Maximum, this.Unit.Label);
            }
            return string.Format("{0} to {1} {2}", this.SensorRange.Minimum, this.SensorRange.Maximum, this.Unit.Label);
        }
    }
}
