/*
 * Defines a voltage logger on the BoardR base that supports only its own board revision. It names
 * itself Volt101, builds one enhanced voltage channel from the full subtype, and requests reading
 * rates with a limit of 0.25.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class Volt101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Volt101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        #region Methods

        protected override void InitializeName()
        {
            Name = "Volt101";
            Description = "Volt DAQ Logger";
        }

        protected override string GenerateFullName()
        {
            const string DEVICE_NAME_FORMAT = "{0}-{1}{2}";

            // The name, the sensor maximum and the sensor unit's label are joined, so a maximum of
            // 30 yields "Volt101-30" followed by that label.
            return string.Format(DEVICE_NAME_FORMAT, Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void DefineChannels()
        {
            // Unlike the masked subtype in Volt101, the whole subtype is passed here.
            Channels.Channel ch1 = new Channels.EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // The channel copies the device-level engineering-unit flag, so the two always agree.
            ch1.HasEngineeringUnits = Features.HasEngineeringUnits;

            ReadingByteLength = ch1.Length;
            MeasurementChannels.Add(ch1);
        }
        #endregion
    }
}
