/*
 * Configures a Type4 pressure channel with two-point calibration from a packed subtype integer.
 * The constructors pass the description "Pressure" to the base class. The subtype translation sets
 * the sensor and display units and the reference range and value.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix.Channels
{
internal class PR2000Type4PressureChannel : Type4PressureChannel
{
    /// <summary>
    /// Defaults to little-endian byte order when no endianness is given.
    /// </summary>
    internal PR2000Type4PressureChannel(int subtype)
        : this(subtype, Endianness.LittleEndian)
    {
    }

    internal PR2000Type4PressureChannel(int subtype, Endianness endianness)
        : base(subtype, endianness, new CalCalcTwoPoint(), "Pressure")
    {
    }

    /// <summary>
    /// Decodes the packed value as two fields. The unit is assigned before the range code is
    /// checked, so an unsupported range code throws after SensorUnit and DisplayUnit have already
    /// changed.
    /// </summary>
    protected override void TranslatePressureSubtype(int value)
    {
        Unit pressureConfiguredUnit = null;
        // Bits 0–1 pick the unit: 0 selects PSIA, 1 and 2 both select PSIG, and 3 throws.
        int pressureUnitType = value & 0x03;
        switch (pressureUnitType)
        {
            case 0:
                pressureConfiguredUnit = DisplayUnit = PSIA.Instance;
                this.SensorUnit = PSIA.Instance;
                break;
            case 2:
            case 1:
                pressureConfiguredUnit = DisplayUnit = SensorUnit = PSIG.Instance;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }

        // Bits 2–5 hold the range code. Example: value 0x1C gives unit bits 0 (PSIA) and range
        // code (0x1C >> 2) & 0xF = 7, so ReferenceRange 100 and ReferenceValue 100.
        int subtype = (value >> 2) & 0xF;
        switch (subtype)
        {
            case 0x3:
                ReferenceRange = 15.0;
                ReferenceValue = 100.0;
                break;
            case 0x4:
                ReferenceRange = 30.0;
                ReferenceValue = 100.0;
                break;
            case 0x7:
                ReferenceRange = 100.0;
                ReferenceValue = 100.0;
                break;
            case 0x9:
                ReferenceRange = 200.0;
                ReferenceValue = 100.0;
                break;
            case 0xA:
                ReferenceRange = 300.0;
                ReferenceValue = 100.0;
                break;
            case 0xB:
                ReferenceRange = 500.0;
                ReferenceValue = 100.0;
                break;
            case 0xC:
                ReferenceRange = 1000.0;
                ReferenceValue = 100.0;
                break;
            // Code 0xE is the only listed code with ReferenceValue 150; every other listed code
            // uses 100.
            case 0xE:
                ReferenceRange = 5000.0;
                ReferenceValue = 150.0;
                break;
            // Codes 0–2, 5, 6, 8, 0xD and 0xF reach this branch and are rejected.
            default:
                throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
        }
    }
}
}
