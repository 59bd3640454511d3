using System;
using System.Linq;
using LoggerDevice;
using VelleNix.Communications;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// The start of several loggers with one set of settings, and the calibration wizard's
    /// reset-then-write, on stand-in loggers.
    /// </summary>
    public class DeviceStartTests
    {
        private static Device Attach(string id, string serialNumber, int address, out LoggerStream stream)
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101);
            logger.ID = id;
            logger.SerialNumber = serialNumber;
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = (uint)address;
            stream = new LoggerStream(logger);
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = stream };
            return device;
        }

        [Fact]
        public void LoggersStartedWithTheFirstOnesSettingsKeepTheirOwnIDAndSerialNumber()
        {
            LoggerStream stream;
            Device first = Attach("FRIDGE", "1111111", 0, out stream);
            Device second = Attach("FREEZ", "2222222", 0, out stream);

            // The start dialog's settings are a clone of the first logger, given to each as a copy.
            Device template = first.Clone();
            template.SetStartDelay(120);
            foreach (Device device in new[] { first, second })
            {
                device.Start(false, template.Clone());
            }

            Assert.Equal("FRIDGE", first.ID);
            Assert.Equal("1111111", first.SerialNumber);
            Assert.Equal("FREEZ", second.ID);
            Assert.Equal("2222222", second.SerialNumber);
            Assert.Equal(120, ((TimeConfigParameter)second.ConfigParameters[ConfigTypes.StartDelay]).Value, 0);
        }

        [Fact]
        public void CalibrationAfterTheResetWritesTheEnteredOffsetToTheEmptiedLogger()
        {
            LoggerStream stream;
            Device device = Attach("LAB", "3333333", 6, out stream);

            // As the calibration wizard does: the reset first, then the entered values, written as entered.
            device.Reset();
            device.MeasurementChannels[0].Calibration[0] = 0.5;
            device.WriteCalibration(DateTime.Today);

            // The reset's write of the zero write address comes before the calibration.
            int calibration = stream.Frames.FindIndex(f => f[0] == (byte)COMCommand.WriteCalibration);
            byte resetCommand = (byte)device.ConfigParameters[ConfigTypes.Address].AssociatedCommand;
            Assert.InRange(stream.Frames.FindIndex(f => f.Count > 1 && f[0] == resetCommand && f.Skip(1).All(b => b == 0)), 0, calibration - 1);
            Device entered = Device.CreateVirtualDevice(Device.DeviceModel.Temp101);
            CalibrationInfo offset = entered.MeasurementChannels[0].Calibration;
            offset[0] = 0.5;
            Assert.Equal(entered.Configuration.Skip(offset.Location).Take(offset.ByteLength), stream.Frames[calibration].Skip(1).Take(offset.ByteLength));
        }
    }
}
