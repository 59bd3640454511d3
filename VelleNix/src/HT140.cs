/*
 * Sets up a HiTemp140 on top of Device_1000R_HT by overriding its setup hooks. The revision's
 * major number picks the name, and the minor number decides trigger settings. The trigger count
 * parameter is added only when trigger features report a trigger. Subtype bits set the RTD
 * channel's upper limit and whether a second temperature channel is added.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Represents a HiTemp140 device.
    /// </summary>
    internal class HT140 : Device_1000R_HT
    {
        internal HT140(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal HT140(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
            : base(modelInformation, supportedRevisions)
        {
        }

        /// <summary>
        /// Gets whether this device has Trigger Settings.
        /// </summary>
        protected override bool HasTriggerSettings
        {
            // Minor revision 0 has no trigger settings; any higher minor revision has them.
            get { return this.ModelInformation.Revision.Minor > 0; }
        }

        /// <summary>
        /// Initialize the device name and device description.
        /// </summary>
        protected override void InitializeName()
        {
            // Majors 4, 6 and 8 get the MAGA prefix; e.g. major 6 with iteration 2 gives
            // MAGAHT140v2, while major 5 gives HT140v2.
            if (this.ModelInformation.Revision.Major == 4 || this.ModelInformation.Revision.Major == 6 || this.ModelInformation.Revision.Major == 8)
                Name = "MAGAHT140v" + ModelInformation.Revision.Iteration;
            else
                Name = "HT140v" + ModelInformation.Revision.Iteration;
            Description = "HiTemp140";
        }

        /// <summary>
        /// Loads the device icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.HiTemp140_icon;
        }

        /// <summary>
        /// Loads the default configuration parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // This runs after the base parameters load, so the indexer assignment replaces any
            // base entry under this key. The entry sits at offset 202, is 4 bytes long and is
            // little-endian.
            if (Features.TriggerFeatures.HasTrigger)
                this.ConfigParameters[VelleNix.Configuration.ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(202, 4, Endianness.LittleEndian);
        }

        /// <summary>
        /// Sets trigger configuration parameter.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            // The trigger settings take 18 bytes at offset 184 and cover only the first
            // measurement channel, which is then flagged as having a trigger.
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(184, 18, new Channel[] { MeasurementChannels[0] });
            MeasurementChannels[0].HasTrigger = true;
        }

        /// <summary>
        /// Define this device's channels.
        /// </summary>
        protected override void DefineChannels()
        {
            var masterChannel = new RealTempRTDChannel("TEMP");

            // Subtype bit 6 clear gives an upper limit of 350; set gives 260.
            var hitemp = !this.ModelInformation.Subtype.BitTest(6) ? 350.0 : 260.0;

            masterChannel.SetSensorRange(-200, hitemp);

            // ReadingByteLength ends up as the sum of the lengths of every channel added below.
            ReadingByteLength = masterChannel.Length;
            MeasurementChannels.Add(masterChannel);

            // Subtype bit 7 adds a second channel, also named TEMP, ranged -40 to 200.
            if (this.ModelInformation.Subtype.BitTest(7))
            {
                var tempChannel = new LTC2484InternalVPTATTemperatureChannel("TEMP");
                tempChannel.SetSensorRange(-40, 200);

                ReadingByteLength += tempChannel.Length;
                MeasurementChannels.Add(tempChannel);
            }
        }
    }
}
