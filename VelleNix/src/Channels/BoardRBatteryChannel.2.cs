/*
 * Diagnostic battery-voltage channel read from one byte, in volts, at 0.01 V steps starting at 1.5
 * V.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BoardRBatteryChannel : Channel
    {
        public BoardRBatteryChannel() : base(h.A(379490757))
        {
            Length = 1;
            Resolution = 0.01;
            AbsoluteRange = new Range(1.5, 4);
            DisplayUnit = SensorUnit = Unit.GetUnitFromBase(UnitBase.Volts);
            IsDiagnostic = true;
        }

        internal override double TranslateBytesToReading(byte[] data, int offset)
        {
            // Each byte count adds 0.01 V: byte 50 gives 2.0 V, and byte 250 gives the 4 V range
            // top.
            return (data[offset] / 100.0) + 1.5;
        }
    }
}
