/*
 * Describes a wind recorder with one wind channel. It sets real-time features and turns off
 * engineering units, and it leaves the constructor and reading rates to the base class.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class Wind101A : Device_BoardR
    {
        protected override void InitializeName()
        {
            Name = "Wind-101A";
            Description = "Autonomous Wind Data Recorder";
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(15 * 60, 1, true);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }

        protected override void DefineChannels()
        {
            Channel WindChannel = new WindChannel();
            // The reading size is the length of this single channel, assigned rather than added.
            ReadingByteLength = WindChannel.Length;
            MeasurementChannels.Add(WindChannel);
        }
    }
}
