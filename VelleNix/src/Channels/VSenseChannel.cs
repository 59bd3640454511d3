/*
 * Reads an unsigned 16-bit diagnostic value and turns it into a voltage-unit reading flagged as
 * diagnostic.
 */
using VelleNix.Properties;
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// Class VSenseChannel.
    /// Implements the <see cref="VelleNix.Channels.Channel" />
    /// </summary>
    /// <seealso cref="VelleNix.Channels.Channel" />
    internal class VSenseChannel : Channel
    {
        public VSenseChannel() :
            base(ResourceStringHelper.LookUpResource(Resources.VSenseChannelNameString))
        {
            Length = 2;
            Resolution = 0.000001;
            AbsoluteRange = new MTCommon.Range(0.5, 1);
            DisplayUnit = SensorUnit = Unit.GetUnitFromBase(UnitBase.Volts);
            IsDiagnostic = true;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int startIndex)
        {
            // BitConverter reads in the machine's byte order. Raw 0 gives y = 0.25 and a result of
            // 0.333. Raw 65535 gives y just under 0.5 and a result just under 1.
            double y = (double)(((BitConverter.ToUInt16(bytes, startIndex) / 2d) + 32768) / 131072.0);
            return y / (1 - y);
        }
    }
}
