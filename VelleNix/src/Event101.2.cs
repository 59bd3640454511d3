/*
 * Defines the Event101 device: its name, description, default ID and icon, and reading rates
 * loaded with 0. It has a single event channel that carries engineering units and sets the reading
 * size, with no calibration bytes. Its default unit scales readings by 0.01 with no offset.
 */
using VelleNix.Channels;
using VelleNix.Units;
using VelleNix.Properties;

namespace VelleNix
{
    internal class Event101 : Device_Standard64
    {
        protected override void InitializeName()
        {
            Name = ModelNames.Event101;
            Description = Resources.HID_Waterproof;
            DefaultID = Resources.HID_Default_ID;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        protected override void DefineChannels()
        {
            Channel measure = new EventChannel { HasEngineeringUnits = true };

            // The reading size is exactly the one channel's length.
            ReadingByteLength = measure.Length;
            MeasurementChannels.Add(measure);

            CalibrationByteLength = 0;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            // Indexing channel 0 requires DefineChannels to have added the channel first; with an
            // empty list this line throws.
            EngineeringUnitStatus.Enabled = true;
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = "Channel 1",
                Label = "Tx/Rx",
                Gain = 0.01,
                Offset = 0.00
            };
        }
    }
}
