namespace VelleNix
{
    using System;
    using MTCommon;
    using VelleNix.Channels;

    internal class Process101A : Device_BoardR
    {
        /// <summary>
        /// Initializes the Name and Description properties
        /// </summary>
        protected override void InitializeName()
        {
            Name = "PROCESS-101A";
            Description = "PROCESS-101A";
        }

        /// <summary>
        /// Generates the full name for the <see cref="Device_Base"/>.
        /// </summary>
        /// <returns>A filename-friendly identifier for the <see cref="Device_Base"/>.</returns>
        protected override string GenerateFullName()
        {
            // Only the first channel feeds the full name, so DefineChannels must have added it
            // before this runs; an empty collection throws here.
            Range range = MeasurementChannels[0].SensorRange;
            // With a range maximum of 100 and unit label "mA" this yields "PROCESS-101A_100_mA";
            // the value is meant to be usable as a file name.
            return string.Format(@"{0}_{1}_{2}",
                Name, range.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Defines all <see cref="VelleNix.Channel"/> objects and adds them to the <see cref="VelleNix.Devices.MeasurementChannels"/> collection
        /// </summary>
        protected override void DefineChannels()
        {
            // The channel is built from the model subtype, so the subtype must be known before
            // channels are defined.
            Channel process = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            // Set if this device's channels have engineering units
            process.HasEngineeringUnits = Features.HasEngineeringUnits;

            // Set the length of data that should be read from the reading buffer.
            ReadingByteLength = process.Length;

            //Add to the measurement channels collection
            MeasurementChannels.Add(process);
        }
        
        /// <summary>
        /// Initializes a list containing the supported reading rates for the <see cref="Device_Base"/>
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // The value is seconds per reading: 0.25 s gives four readings per second.
            LoadReadingRates(0.25); // 4 Hz
        }
    }
}
