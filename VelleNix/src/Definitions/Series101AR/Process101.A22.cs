/*
 * Defines a single-channel model whose channel type is built from the model subtype. Its full name
 * is formatted from the device name and that channel's sensor maximum and unit label, and its
 * reading-rate list is loaded with 0.25.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AVA model.
    /// </summary>
    internal class Process101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495569);
            Description = h.A(379495587);
        }

        /// <summary>
        /// Generates the full name.
        /// </summary>
        /// <returns></returns>
        protected override string GenerateFullName()
        {
            // This indexes MeasurementChannels[0], so DefineChannels must have run first.
            // Otherwise the list lookup fails.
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
            Channels.Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // ReadingByteLength is assigned with = rather than +=, so this single channel sets the
            // whole reading length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
