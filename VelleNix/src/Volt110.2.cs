/*
 * A variant of Volt101 that keeps its channel, reading rates and full-name logic. It changes the
 * name, icon, minimum packet size, calibration parameter types and default engineering units.
 */
using VelleNix.Units;
using VelleNix.Properties;
using System.Drawing;
using VelleNix.Channels;

namespace VelleNix
{
    class Volt110 : Volt101
    {
        #region Initialize Name and Icon
        internal Volt110(ModelInformation modelInfo) : base(modelInfo)
        {
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            // The base call sets Description, which stays as it is; Name is then replaced.
            base.InitializeName();
            this.Name = "Volt110";
            this.DefaultID = "HwVolt";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }
        #endregion
        #region Initialization

        protected override void DefineCalibration(int nData)
        {
            this.MeasurementChannels[0].Calibration = new CalibrationInfo(nData, this.ConfigParameters);
            // Uses the same byte layout as Volt101, with the offset two bytes after the gain, but
            // with the type C parameter classes.
            this.MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(nData + 2, Endianness.BigEndian));
            this.MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(nData, Endianness.BigEndian));

        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            this.EngineeringUnitStatus.Enabled = true;

            // The gain is 100, where Volt101 uses 10, and the label marks readings as volts times
            // ten.
            this.MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = "Volts x 10",
                Label = "V x 10",
                Gain = 100.0,
                Offset = 0.0
            };
        }

        #endregion
    }
}
