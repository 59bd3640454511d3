using VelleNix.Channels;
using ByteExtends = MTCommon.Extensions.BinaryExtensions;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    /// <summary>
    /// QuadProcess2000
    /// </summary>
    class QuadProcess2000 : MultichannelR4Device
    {
        internal QuadProcess2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "QuadProcess2000";
            Description = "Process";
            // DefineChannels loops over TotalChannels, so it must be set before channels are
            // defined.
            TotalChannels = 4;

            DefaultID = Resources.AE014600;

        }

        /// <summary>
        /// Sets the full name of the model.
        /// </summary>
        /// <returns>A string containing the full model name</returns>
        protected override string GenerateFullName()
        {
            // Reads channel 0, so channels must already be defined. The unit label is always
            // milliamperes, not taken from the channel.
            return string.Format(Resources.AE014211, Name, MeasurementChannels[0].SensorRange.Maximum, Milliamperes.Instance.Label);
        }

        /// <summary>
        /// Defines the specific measuring channels supported by this model (process 
        /// inputs) and adds them to the collection of measuring channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Both counters are cleared and then summed, so with four channels of length L the
            // reading is 4 × L bytes and NameableChannels ends at 4.
            ReadingByteLength = 0;
            NameableChannels = 0;

            for (int i = 0; i < TotalChannels; ++i)
            {
                // The whole subtype goes to every channel, so all four channels are built alike.
                Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
                channel.Nameable = true;
                channel.IsNumbered = true;
                channel.Number = i + 1;
                NameableChannels++;
                channel.CanBeDisabled = true;
                channel.HasEngineeringUnits = Features.HasEngineeringUnits;
                ReadingByteLength += channel.Length;

                MeasurementChannels.Add(channel);
            }
        }
    }
}
