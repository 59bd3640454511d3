/*
 * Describes a one-channel pulse logger with engineering units always on, alarms always off and
 * fixed realtime features. Every reading status is reported as OK.
 */
using MTCommon;
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Pulse101A22 : Device101A22Series
    {
        internal Pulse101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Pulse101A22Name;
            Description = Resources.Pulse101A22Description;
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void InitializeAlarmFeatures(bool hasAlarm)
        {
            Features.AlarmFeatures.HasAlarm = false;
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            // Sets the flag that DefineChannels copies onto the channel and that the base loader
            // tests before adding engineering-unit parameters at 111.
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var channel = new PulseChannel(Endianness.LittleEndian);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;

            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
        /// <summary>
        /// Status bytes are ignored, so every reading is OK.
        /// </summary>
        protected override Device.ReadingStatus DecodeStatusBytes(byte[] b, int c, int d)
        {
            return Device.ReadingStatus.OK;
        }
    }
}
