/*
 * Defines a single-channel bridge-input device on Device_Standard64. The constructor widens the
 * address fields for large memories and turns on engineering units and wraparound. DefineChannels
 * builds one big-endian bridge channel, and its length sets the reading size. DefineCalibration
 * attaches two IEEE parameters, which the default calibration and engineering-unit hooks then
 * fill.
 */
using VelleNix.Channels;
using VelleNix.Properties;
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix
{
    internal class Bridge110 : Device_Standard64
    {
        internal Bridge110(ModelInformation modelInfo) : base(modelInfo)
        {
            // Two address bytes reach only 65536 bytes, so larger memories use three address bytes
            // and a one-byte wrap field.
            if (ModelInformation.Memory > 65536u)
            {
                AddressByteLength = 3;
                WrapByteLength = 1;
            }
            Features.HasEngineeringUnits = true;
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            Name = h.A(379490390);
            Description = h.A(379490377);
            DefaultID = h.A(379490356);
        }

        protected override string GenerateFullName()
        {
            // The sensor maximum is multiplied by 1000, so a maximum of 0.05 prints as 50 beside
            // the millivolt label.
            return string.Format(h.A(379490406), Name, MeasurementChannels[0].SensorRange.Maximum * 1000.0,
                Millivolts.Instance.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineChannels()
        {
            // Only the low four bits of the subtype reach BridgeChannel, so a subtype of 0x23
            // passes 3.
            Channel bridgeChannel = new BridgeChannel((int)ModelInformation.Subtype & 15, Endianness.BigEndian, new CalCalcTwoPoint());
            bridgeChannel.HasEngineeringUnits = true;
            ReadingByteLength = bridgeChannel.Length;
            MeasurementChannels.Add(bridgeChannel);
        }

        protected override void DefineCalibration(int address)
        {
            Endianness endianness = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(address, ConfigParameters);
            // Index 0 is stored at address + 4 and index 1 at address, which is the order the
            // defaults below rely on.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(address + 4, endianness, 0.0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(address, endianness, 1.0));
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.0);
        }

        protected override void InitializeDefaultCalibration()
        {
            MeasurementChannels[0].Calibration[0] = -0.0005;
            MeasurementChannels[0].Calibration[1] = 0.9995;
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = h.A(379490423),
                Label = h.A(379490423),
                Gain = 0.04,
                Offset = 0.0
            };
        }
    }
}
