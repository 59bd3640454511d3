/*
 * Describes a single-channel voltage logger: its name, icon, one big-endian external voltage
 * channel, calibration parameters read from the configuration data, default calibration and
 * default engineering units. The overrides after DefineChannels all index channel 0, so
 * DefineChannels must add that channel before they run. GenerateFullName then reads that channel's
 * sensor range to build the displayed name.
 */
using System.Drawing;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    class Volt101 : Device_Standard64
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            Name = "Volt101";
            Description = "Voltage Data Logger";
            DefaultID = "HwVolt";
        }

        protected override string GenerateFullName()
        {
            double dFullScale = this.MeasurementChannels[0].SensorRange.Maximum;

            // Ranges below one volt are shown in millivolts, so a maximum of 0.5 prints as 500
            // with the millivolt label.
            if (dFullScale < 1.0)
                return string.Format("{0} ({1:0.###} {2})", this.Name, (dFullScale * 1000.0), Millivolts.Instance.Label);

            return string.Format("{0} ({1:0.###} {2})", this.Name, dFullScale, Volts.Instance.Label); 
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        #endregion
    
        #region Initialization

        protected override void DefineChannels()
        {
            // Only the low four bits of the subtype select the channel; a subtype of 0x23 gives 3.
            Channel chanMain = new StandardVoltageChannel((int)ModelInformation.Subtype & 15, Endianness.BigEndian, new CalCalcTwoPoint(),
                "External");
            chanMain.HasEngineeringUnits = true;

            // The reading length equals this channel's length because it is the only channel.
            this.ReadingByteLength = chanMain.Length;
            this.MeasurementChannels.Add(chanMain);
        }

        protected override void DefineCalibration(int nData)
        {
            this.MeasurementChannels[0].Calibration = new CalibrationInfo(nData, this.ConfigParameters);
            // The offset sits two bytes after the gain at nData, and it is added first, which
            // matches the indexes used in InitializeDefaultCalibration: 0 for the offset and 1 for
            // the gain.
            this.MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA(nData + 2, Endianness.BigEndian));
            this.MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(nData, Endianness.BigEndian));
        }

        protected override void IntializeSupportedReadingRates()
        {
            this.LoadReadingRates(0.0);
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo calMain = this.MeasurementChannels[0].Calibration;

            calMain[0] = -0.0005; //Offset
            calMain[1] = 0.9995; //Gain
        }
       
        protected override void InitializeDefaultEngineeringUnits()
        {
            this.EngineeringUnitStatus.Enabled = true;

            this.MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = "External",
                Label = "V",
                Gain = 10.0,
                Offset = 0.0
            };
        }
        #endregion
    }
}
