using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon;
using static VelleNix.Device;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101QB model.
    /// </summary>
    internal class Pulse101A22 : Device101A22Series
    {

        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495601);
            Description = h.A(379495621);
        }

        /// <summary>
        /// Initializes the real time features.
        /// </summary>
        protected override void InitializeRealtimeFeatures()
        {
            // The pulse model never has alarms and always uses engineering units, whatever the
            // passed flag says.
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        /// <summary>
        /// Initializes the alarm features.
        /// </summary>
        protected override void InitializeAlarmFeatures(bool hasAlarm)
        {
            Features.AlarmFeatures.HasAlarm = false;
        }

        /// <summary>
        /// Initializes the engineering units feature.
        /// </summary>
        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            PulseChannel value = new PulseChannel(Endianness.LittleEndian);
            value.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = value.Length;
            MeasurementChannels.Add(value);
        }

        /// <summary>
        /// Decodes the error status.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] data, int index, int count)
        {
            // The status bytes are ignored, so every reading is OK.
            return ReadingStatus.OK;
        }
    }
}
