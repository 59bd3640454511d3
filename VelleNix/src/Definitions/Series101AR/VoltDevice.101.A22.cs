using VelleNix.Channels;
using MTCommon;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AA and 101AF models.
    /// </summary>
    internal class Volt101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495434);
            Description = h.A(379495425);
        }

        /// <summary>
        /// Generates the full name.
        /// </summary>
        /// <returns></returns>
        protected override string GenerateFullName()
        {
            // The sensor maximum and unit come from channel 0.
            return string.Format(h.A(379490406), Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <inheritdoc />
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The subtype selects the voltage channel variant; the full name reads its range.
            VelleNix.Channels.Channel channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
