/*
 * Defines a single-channel event logger named WeatherLog on the standard 64 device base. It has
 * one event channel that supports engineering units and no calibration bytes. Its default unit
 * shows "Status" with a gain of 0.01.
 */
using System.Diagnostics.CodeAnalysis;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
    internal class Event101 : Device_Standard64
    {
        internal Event101(ModelInformation modelInformation)
            : base(modelInformation)
        {
            // Its channel takes engineering units, kept at 40 as a Bridge110 keeps them.
            Features.HasEngineeringUnits = true;
        }

        protected override void InitializeName()
        {
            Name = "WeatherLog";
            Description = "WeatherLog";
            DefaultID = "WL101";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        protected override void DefineChannels()
        {
            var eventChannel = new EventChannel { HasEngineeringUnits = true };
            // The reading length is taken from the only channel, so each reading is exactly one
            // channel's bytes.
            ReadingByteLength = eventChannel.Length;
            MeasurementChannels.Add(eventChannel);
            // No calibration data is kept for this device.
            CalibrationByteLength = 0;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            // Index 0 relies on the single event channel added in DefineChannels, and the unit is
            // turned on at the same time it is given a default.
            EngineeringUnitStatus.Enabled = true;
            MeasurementChannels[0].EngineeringUnit = new Units.EngineeringUnit(false)
            {
                Description = "WeatherLog",
                Label = "Status",
                Gain = 0.01,
                Offset = 0
            };
        }
    }
}
