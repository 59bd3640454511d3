/*
 * Describes a HiTemp140 logger by overriding setup hooks of Device_1000R_HT. The name depends on
 * the revision major number, the channels and reading length on subtype bits, and trigger support
 * on the revision minor number. Trigger setup adds an 18-byte settings parameter at offset 184
 * tied to the first channel, and a 4-byte little-endian trigger count at offset 202 when the
 * trigger feature is present.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Features;
using VelleNix.Properties;

using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
	/// Class representing a HiTemp140 Datalogger.
	/// </summary>
    internal class HT140
        : Device_1000R_HT
    {
        #region Properties

        /// <summary>
        /// Checks if this device has trigger settings.
        /// </summary>
        protected override bool HasTriggerSettings
        {
            get 
            {
                // Revision minor 0 means no trigger settings; any higher minor enables them.
                return ModelInformation.Revision.Minor > 0; 
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Initializes the Name.
        /// </summary>
        protected override void InitializeName()
        {
            // Majors 4, 6 and 8 give the FD name; every other major falls back to the A name.
            if (ModelInformation.Revision.Major == 4 || ModelInformation.Revision.Major == 6 || ModelInformation.Revision.Major == 8)
            {
                Name = "HiTemp140-FD";
            }
            else
            {
                Name = "HiTemp140-A";
            }

            Description = $"{ServerSettings.Creator.Signature}095";
        }

        /// <summary>
        /// Initializes the Icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.HiTemp140_icon;
        }

        /// <summary>
        /// Loads ConfigParameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Only added when the feature is present, so the TriggerCount key is absent otherwise.
            if (Features.TriggerFeatures.HasTrigger)
            {
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(202, 4, Endianness.LittleEndian);
            }
        }

        /// <summary>
        /// Sets the TriggerSettings Configuration Parameter for the CalShift board.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            // Indexes MeasurementChannels[0], so the channel list must already be filled when this
            // runs.
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(184, 18, MeasurementChannels[0]);
            MeasurementChannels[0].HasTrigger = true;
        }

        /// <summary>
        /// Defines the Channels the device measures.
        /// </summary>
        protected override void DefineChannels()
        {
            var ch = new RealTempRTDChannel("Temperature");
            // Subtype bit 6 set caps the RTD range at 260, otherwise 350; the lower bound stays
            // -200.
            var upper = ModelInformation.Subtype.BitTest(6) ? 260 : 350;
            ch.SetSensorRange(-200, upper);

            // Assigned rather than added, so the reading length restarts from the RTD channel and
            // grows with each added channel.
            ReadingByteLength = ch.Length;

            MeasurementChannels.Add(ch);
            if (ModelInformation.Subtype.BitTest(7))
            {
                var intCh = new LTC2484InternalVPTATTemperatureChannel("Temperature");
                intCh.SetSensorRange(-40, 200);

                ReadingByteLength += intCh.Length;

                MeasurementChannels.Add(intCh);
            }
        }
        #endregion
    }
}
