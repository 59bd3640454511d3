/*
 * Describes the board-based voltage logger. It adds one enhanced voltage channel built from the
 * full subtype, and the channel supports engineering units only when the device features do. It
 * loads reading rates with 0.25, and its full name uses the channel's own sensor unit label
 * instead of a fixed choice between volts and millivolts.
 */
using System.Drawing;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    class Volt101A : Device_BoardR
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            Name = "HwVolt";
            Description = "Voltage Data Logger";
        }

        protected override string GenerateFullName()
        {
            double dFullScale = this.MeasurementChannels[0].SensorRange.Maximum;

            return string.Format("{0} ({1:0.###} {2})", this.Name, dFullScale, this.MeasurementChannels[0].SensorUnit.Label);
        }

        #endregion

        #region Initialization

        protected override void IntializeSupportedReadingRates()
        {
            this.LoadReadingRates(0.25);
        }

        protected override void DefineChannels()
        {
            // Unlike Volt101, the whole subtype is passed here, not just its low four bits.
            Channel chanMain = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            chanMain.HasEngineeringUnits = this.Features.HasEngineeringUnits;

            this.ReadingByteLength = chanMain.Length;
            this.MeasurementChannels.Add(chanMain);
        }

        #endregion
    }
}
