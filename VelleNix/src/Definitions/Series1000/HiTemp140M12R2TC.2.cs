/*
 * Defines a two-channel logger on the second-revision base: a TMP117 channel limited to -40 to 140
 * at index 0 and a thermocouple channel at index 1, whose lengths add up to the reading length.
 * Trigger settings are always on, a thermocouple-type parameter is added after the base table, the
 * trigger is bound to the thermocouple channel, and every reading's status is reported OK.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.Attributes;
using VelleNix.Definitions.Series1000.Carts;

namespace VelleNix.Definitions.Series1000
{
    [PowerModeConstraint(255, 0x4)]
    [LabelingConstraints(false, @"^([0-9A-Z\-]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, null, null, null)]
    [BootloaderConstraints("VelleNix.Definitions.Series1000.BootloaderPR1000", 312, 2008)]
    internal class HiTemp140M12R2TC : Device1000SeriesR2
    {
        protected override bool HasTriggerSettings => true;

        protected override void InitializeName()
        {
            Name = "HiTemp140-M12-R2-TC";
            Description = "Thermocouple Temperature Logger R2";
        }

        protected override void DefineChannels()
        {
            var tMPChannel = new TMP117TemperatureChannel("Analog In2");
            tMPChannel.SetSensorRange(-40, 140);
            // Assigned for the first channel, then added to for the second, so the total is the
            // sum of both; lengths 2 and 3 give 5.
            ReadingByteLength = tMPChannel.Length;
            MeasurementChannels.Add(tMPChannel);

            var typeTCChannel = new Type4ThermocoupleChannel(null, "Thermocouple");
            ReadingByteLength += typeTCChannel.Length;
            MeasurementChannels.Add(typeTCChannel);
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_M12;
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Added after the base call, so it joins the full base table; Features.UsesTCLowMVCal
            // is passed through as it stands.
            ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(110, Features.UsesTCLowMVCal);
        }

        protected override void SetTriggerConfigParameter()
        {
            // Uses index 1, so DefineChannels must keep the thermocouple second; channel 0's
            // HasTrigger is not touched here.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(201, 18, MeasurementChannels[1]);
            MeasurementChannels[1].HasTrigger = true;
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] bytes, int numberOfReportingChannels, int index)
        {
            // Returns OK whatever the bytes hold, so no reading gets a non-OK status from them.
            return ReadingStatus.OK;
        }
    }
}
