/*
 * Describes the Process-101 current-loop logger on top of Device_Standard64. It defines a single
 * current channel chosen by the model subtype and places its gain and offset calibration. It also
 * supplies default calibration and engineering-unit values, with engineering units turned on both
 * for the device and for its channel.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    internal class Process101 : Device_Standard64
    {
        internal Process101(ModelInformation modelInformation)
            : base(modelInformation)
        {
            // Its channel takes engineering units, kept at 40 as a Bridge110 keeps them.
            Features.HasEngineeringUnits = true;
        }

        #region Overrides

        protected override void InitializeName()
        {
            Name = "Process-101";
            Description = "Current Loop Data Logger";
            DefaultID = Resources.Process;
        }

        protected override string GenerateFullName()
        {
            // The full name always uses the milliampere label, whatever unit the channel may
            // carry.
            return String.Format("{0} {1}{2}", Name, MeasurementChannels[0].SensorRange.Maximum, Milliamperes.Instance.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        protected override void DefineChannels()
        {
            // The low four bits of the subtype select the current range; the channel decodes
            // big-endian readings and uses two-point calibration.
            Channel channel = new CurrentChannel((int)this.ModelInformation.Subtype & 0xF, Endianness.BigEndian, new CalCalcTwoPoint(), Resources.StandardCurrent);
            channel.HasEngineeringUnits = true;

            // Sets the byte size that each stored reading is assumed to have.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int start)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(start, ConfigParameters);
            // The gain is at the start of the calibration block and the offset two bytes later,
            // both big-endian.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA(start + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(start, Endianness.BigEndian));
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        protected override void InitializeDefaultCalibration()
        {
            // Index 0 holds the offset and index 1 the gain, matching the order in which
            // DefineCalibration adds them.
            CalibrationInfo cal = MeasurementChannels[0].Calibration;
            cal[0] = -0.0005;     //offset
            cal[1] = 0.9995;      //gain
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // The default engineering unit has empty description and label text, a gain of 0.875
            // and an offset of -3.5.
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = "",
                Label = "",
                Gain = 0.875,
                Offset = -3.5
            };
        }
        #endregion Overrides
    }
}
