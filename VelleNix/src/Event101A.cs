/*
 * Defines the EverTemp640 event logger on the board R base. It is limited to its own revision,
 * with real-time support and a single event channel. That channel takes its engineering-unit
 * support from the device features instead of fixing it.
 */
using VelleNix.Channels;
using System.Diagnostics.CodeAnalysis;
using VelleNix.Properties;

namespace VelleNix
{
    internal class Event101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Event101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "EverTemp640";
            Description = "EverTemp640";
        }

        protected override void IntializeSupportedReadingRates()
        {
            // The value here is 0.25, where Event101 loads 0.
            LoadReadingRates(0.25);
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            var eventChannel = new EventChannel();
            // This copies whatever the base set in Features, unlike Event101, which forces
            // engineering units on.
            eventChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = eventChannel.Length;
            MeasurementChannels.Add(eventChannel);
            // No calibration data is kept for this device.
            CalibrationByteLength = 0;
        }
    }
}
