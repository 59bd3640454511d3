using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// QuadVolt2000
    /// </summary>
    class QuadVolt2000 : MultichannelR4Device
    {
        internal QuadVolt2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "QuadVolt2000";
            Description = "Volt";

            TotalChannels = 4;

            DefaultID = "AE0 14 0900";
        }

        /// <summary>
        /// Sets the full name of the model.
        /// </summary>
        /// <returns>A string containing the full model name</returns>
        protected override string GenerateFullName()
        {
            // Unlike QuadProcess2000, the unit label comes from channel 0's own sensor unit, so it
            // follows whatever the subtype selects.
            return string.Format(Resources.AE014211, Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Defines the specific measuring channels supported by this model (voltage 
        /// inputs) and adds them to the collection of measuring channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Cleared before summing, so with four channels of length L the reading is 4 × L
            // bytes.
            ReadingByteLength = 0;
            NameableChannels = 0;

            for (int i = 0; i < TotalChannels; ++i)
            {
                // The whole subtype goes to every channel, so all four share one input range.
                Channel channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
                channel.Nameable = true;
                channel.IsNumbered = true;
                channel.Number = i + 1;
                NameableChannels++;
                channel.HasEngineeringUnits = Features.HasEngineeringUnits;

                channel.CanBeDisabled = true;
                ReadingByteLength += channel.Length;

                MeasurementChannels.Add(channel);
            }
        }
    }
}
