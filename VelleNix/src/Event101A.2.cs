/*
 * Configures the Event101A device on Device_BoardR with its name and description, reading rates
 * loaded with 0.25, and real-time features built from 900, 1 and true. It has a single event
 * channel and no calibration bytes.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Event processing down to 250 milliseconds and supports downloading data as it is recorded (realtime)
    /// </summary>
    internal class Event101A : Device_BoardR
    {
        protected override void InitializeName()
        {
            Name = ModelNames.Event101A;
            Description = Resources.HID_Vendor;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            // Engineering-unit support on the channel is read from Features at this moment, so
            // Features must already hold its final value when channels are defined.
            Channel measure = new EventChannel { HasEngineeringUnits = Features.HasEngineeringUnits };

            ReadingByteLength = measure.Length;
            MeasurementChannels.Add(measure);

            CalibrationByteLength = 0;
        }
    }
}
