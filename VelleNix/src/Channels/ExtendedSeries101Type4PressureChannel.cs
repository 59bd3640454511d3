/*
 * Overrides the pressure subtype decoding for this Type4 variant, mapping subtype bits to a unit
 * and a ReferenceRange/ReferenceValue pair. The low bits first pick absolute or gage PSI. The
 * range code in bits 2–5 then picks the scale. Three codes switch to inches of water. Codes not
 * listed throw.
 */
using System.Diagnostics.CodeAnalysis;

// ReSharper disable once CheckNamespace
namespace VelleNix.Channels
{
    [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "Default Format Provider Acceptable in Emp")]
    internal class ExtendedSeries101Type4PressureChannel : Type4PressureChannel
    {
        #region Overridden Methods

        protected override void TranslatePressureSubtype(int subtype)
        {
            Units.Unit sensorUnit;

            // Low-bit code 3 has no unit and throws ArgumentOutOfRangeException.
            switch (subtype & 0x3)
            {
                case 0:
                    sensorUnit = DisplayUnit = Units.PSIA.Instance;
                    break;
                case 1:
                case 2:
                    sensorUnit = Units.PSIG.Instance;
                    DisplayUnit = Units.PSIG.Instance;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Sub Channel not defined");
            }
            SensorUnit = sensorUnit;

            // Example: subtype 29 has low bits 1 (PSIG) and range code 7, which gives
            // ReferenceRange 100 and ReferenceValue 100/1.2 ≈ 83.33.
            switch ((subtype >> 2) & 0xF)
            {
                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;
                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;
                case 7:
                    ReferenceRange = 100;
                    ReferenceValue = (100.0 / 1.2);
                    break;
                case 12:
                    // This check reads the SensorUnit assigned above, so that assignment must come
                    // first. Codes 12–14 throw unless that unit's Type is GagePressure.
                    if (SensorUnit.Type != Units.UnitType.GagePressure) throw new System.NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = DisplayUnit = Units.InchesWaterG.Instance;
                    ReferenceRange = 2;
                    ReferenceValue = (10.0 / 1.2);
                    break;
                case 13:
                    if (SensorUnit.Type != Units.UnitType.GagePressure) throw new System.NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = DisplayUnit = Units.InchesWaterG.Instance;
                    ReferenceRange = 5;
                    ReferenceValue = (20.0 / 1.2);
                    break;
                case 14:
                    if (SensorUnit.Type != Units.UnitType.GagePressure) throw new System.NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = DisplayUnit = Units.InchesWaterG.Instance;
                    ReferenceRange = 10;
                    ReferenceValue = (25.0 / 1.2);
                    break;
                default:
                    throw new System.NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
            }
        }

        #endregion Overridden Methods
    }
}
