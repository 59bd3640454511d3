/*
 * Reports the magnitude of a three-axis vector built from X, Y and Z readings, offsets and gains
 * that callers set through properties, ignoring the byte buffer passed in. The constructor moves
 * the range minimums to zero, and converting a reading back to bytes throws.
 */
using System;

using VelleNix.Data;

namespace VelleNix.Channels
{
    /// <include file="Resources/InternalDocumentation.xml" path="InternalDoc/CalculatedVectorSumShockChannel/*"/>
    internal class CalculatedVectorSumShockChannel : UnsignedShockChannel
    {
        /// <include file="Resources/InternalDocumentation.xml" path="InternalDoc/CalculatedVectorSumShockChannel/vectorSumShockChannel/*"/>
        internal CalculatedVectorSumShockChannel(int factoryScaledDecimalPlaces, Endianness endianness, string description) : base(factoryScaledDecimalPlaces, endianness, unitsType: null, description: description)
        {
            // A square-root magnitude is never negative, so each range keeps the base class
            // maximum but starts at zero.
            var xAbsoluteRange = AbsoluteRange;
            this.AbsoluteRange = new MTCommon.Range(0, xAbsoluteRange.Maximum);

            var xSensorRange = SensorRange;
            this.SensorRange = new MTCommon.Range(0, xSensorRange.Maximum);
        }

        #region Scaling Factors

        /// <summary>
        /// Each axis keeps its raw value, offset and gain, which must be set before a reading is
        /// taken.
        /// </summary>
        private double xValue;
        private double xOffset;
        private double xGain;

        internal double XValue { get { return xValue; } set { xValue = value; } }
        internal double XOffset { get { return xOffset; } set { xOffset = value; } }
        internal double XGain { get { return xGain; } set { xGain = value; } }

        private double yValue;
        private double yOffset;
        private double yGain;

        internal double YValue { get { return yValue; } set { yValue = value; } }
        internal double YOffset { get { return yOffset; } set { yOffset = value; } }
        internal double YGain { get { return yGain; } set { yGain = value; } }

        private double zValue;
        private double zOffset;
        private double zGain;

        internal double ZValue { get { return zValue; } set { zValue = value; } }
        internal double ZOffset { get { return zOffset; } set { zOffset = value; } }
        internal double ZGain { get { return zGain; } set { zGain = value; } }

        #endregion

        /// <exclude />
        internal override double TranslateBytesToReading(byte[] factoryScaledBytes, int start)
        {
            // Each axis is scaled as (value - offset) / gain, then combined as a Euclidean norm.
            // For example, with offsets 0, gains 1, and values 3, 4, 0, the result is 5. A zero
            // gain yields infinity, or NaN when the value equals the offset.
            return Math.Sqrt(Math.Pow((XValue - XOffset) / XGain, 2f) + Math.Pow((YValue - YOffset) / YGain, 2f) + Math.Pow((ZValue - ZOffset) / ZGain, 2f));
        }

        /// <exclude />
        internal override byte[] TranslateReadingToBytes(byte[] factoryScaledBytes, double readingValue, int start)
        {
            // One magnitude cannot be split back into three axis values.
            throw new NotSupportedException();
        }
    }
}
