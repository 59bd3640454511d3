/*
 * Defines the thermocouple M12 logger on the R2 base with two channels: an internal temperature
 * sensor at index 0 and a thermocouple at index 1. Trigger settings are always on and the trigger
 * watches the thermocouple. A thermocouple-type setting at offset 110 is added on top of the base
 * configuration layout, and status bytes are not decoded.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140M12R2TC : Device1000SeriesR2
    {
        internal HiTemp140M12R2TC(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(1, 0, 0))
        {
        }

        #region Properties
        protected override bool HasTriggerSettings => true;
        #endregion

        #region Method Overrides
        protected override void InitializeName()
        {
            Name = "HiTemp140-M12-TC";
            Description = "High Pressure/High Temperature Bluetooth Logger for thermocouple, M12 type";
        }

        protected override void DefineChannels()
        {
            Channel measurementChannel = new TMP117TemperatureChannel("Internal Temperature");
            // The internal sensor's range is limited to -40 through 140.
            measurementChannel.SetSensorRange(-40, 140);
            ReadingByteLength = measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);

            // The thermocouple length is added to the internal channel's, so one reading holds
            // both channels in this order.
            measurementChannel = new Type4ThermocoupleChannel(null, "Thermocouple");
            ReadingByteLength += measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_M12;
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Added after the base call so the full R2 layout is already in place.
            ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(110, Features.UsesTCLowMVCal);
        }

        protected override void SetTriggerConfigParameter()
        {
            // Overrides the base choice of channel 0, so the 18-byte trigger block at 201 uses the
            // thermocouple at index 1, which must already exist.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(201, 18, new Channel[] { MeasurementChannels[1] });
            MeasurementChannels[1].HasTrigger = true;
        }

        protected override Device.ReadingStatus DecodeStatusBytes(byte[] rawStatusBytes, int id, int startTime)
        {
            return Device.ReadingStatus.OK;
        }
        #endregion
    }
}
