/*
 * Computes a shock reading as the Euclidean magnitude of three axis values, each corrected by
 * subtracting its offset and dividing by its gain. Callers set the nine axis inputs through the
 * properties before asking for a reading, and the byte buffer and index passed to the translation
 * are ignored. The constructor keeps each inherited range's maximum but sets its minimum to zero,
 * because a magnitude is never negative. Converting a reading back to bytes is not supported.
 */
using System;
using MTCommon;

namespace VelleNix.Channels
{
    internal class CalculatedVectorSumShockChannel : UnsignedShockChannel
    {
        /// <summary>
        /// All nine inputs start at zero, so with the default gains every term is 0/0 and the
        /// reading is NaN until the gains are set.
        /// </summary>
        private double xValue;
        private double xOffset;
        private double xGain;
        private double yValue;
        private double yOffset;
        private double yGain;
        private double zValue;
        private double zOffset;
        private double zGain;

        internal CalculatedVectorSumShockChannel(int byteCount, Endianness endianness, string name) : base(byteCount, endianness, null, name)
        {
            Range absoluteRange = AbsoluteRange;
            base.AbsoluteRange = new Range(0, absoluteRange.Maximum);
            Range sensorRange = SensorRange;
            base.SensorRange = new Range(0, sensorRange.Maximum);
        }

        internal double XValue
        {
            get { return xValue; }
            set { xValue = value; }
        }
        internal double XOffset
        {
            get { return xOffset; }
            set { xOffset = value; }
        }
        internal double XGain
        {
            get { return xGain; }
            set { xGain = value; }
        }
        internal double YValue
        {
            get { return yValue; }
            set { yValue = value; }
        }
        internal double YOffset
        {
            get { return yOffset; }
            set { yOffset = value; }
        }
        internal double YGain
        {
            get { return yGain; }
            set { yGain = value; }
        }
        internal double ZValue
        {
            get { return zValue; }
            set { zValue = value; }
        }
        internal double ZOffset
        {
            get { return zOffset; }
            set { zOffset = value; }
        }
        internal double ZGain
        {
            get { return zGain; }
            set { zGain = value; }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // For example, X=3, offset 1, gain 2 gives 1; if the Y and Z terms each give 2, the
            // result is sqrt(1+4+4)=3. A zero gain gives an infinite or NaN reading rather than an
            // exception.
            return Math.Sqrt(Math.Pow((XValue - XOffset) / XGain, 2) + Math.Pow((YValue - YOffset) / YGain, 2) + Math.Pow((ZValue - ZOffset) / ZGain, 2));
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // Any attempt to write this channel's value back into a byte buffer throws.
            throw new NotSupportedException();
        }
    }
}
