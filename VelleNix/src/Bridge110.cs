/*
 * Describes a one-channel bridge device. The constructor widens addressing for larger memory and
 * turns on wraparound and engineering units. The override hooks then supply the name, icon,
 * channel, a two-point big-endian calibration, the reading rates, and the default calibration and
 * units.
 */
using VelleNix.Channels;
using VelleNix.Units;
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for the Bridge110.
    /// cal1 = Gain1
    /// cal0 = Gain0
    /// </summary>
    internal class Bridge110 : Device_Standard64
    {
        internal Bridge110(ModelInformation info) : base(info)
        {
            // Devices with more than 0x1_0000 bytes of memory use three address bytes and a
            // one-byte wrap field; smaller ones keep the inherited lengths.
            if (ModelInformation.Memory > 0x1_0000)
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
            Name = "Bridge110";
            Description = "Bridge";
            DefaultID = "Bridge101A";
        }

        protected override string GenerateFullName()
        {
            // The sensor range maximum is multiplied by 1000 before the millivolt label; e.g. a
            // maximum of 0.05 shows as 50.
            return string.Format("{0} (Fsr = {1}{2})", this.Name, MeasurementChannels[0].SensorRange.Maximum * 1000, VelleNix.Units.Millivolts.Instance.Label);
        }

        protected override void InitializeIcon()
        {
            this.Icon = Properties.Resources._110;
        }

        protected override void DefineChannels()
        {
            // The low four bits of the subtype go to the channel, e.g. subtype 0x23 gives 3; the
            // reading length then follows that channel.
            MeasurementChannels.Add(new BridgeChannel((int)ModelInformation.Subtype & 15, Endianness.BigEndian, new CalCalcTwoPoint()) { HasEngineeringUnits = true });
            ReadingByteLength = MeasurementChannels[0].Length;
        }

        protected override void DefineCalibration(int calStartAddress)
        {
            Endianness endianness = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(calStartAddress, ConfigParameters);
            // Parameter 0 is read four bytes past calStartAddress (default 0.0), parameter 1 at
            // calStartAddress itself (default 1.0).
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calStartAddress + 4, endianness, 0.0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calStartAddress, endianness, 1.0));
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo calibrationInfo = MeasurementChannels[0].Calibration;
            calibrationInfo[0] = -0.0005; // 1000mV (Range) / 2^16 (Precision)/2
            calibrationInfo[1] = 0.9995;
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false) { Description = "mV", Label = "mV", Gain = 0.040, Offset = 0 };
        }
    }
}
