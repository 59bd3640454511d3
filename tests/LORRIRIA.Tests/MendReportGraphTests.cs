using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Reports.DSViewStates;
using VelleNix;
using VelleNix.Units;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Report math channels computed as the report computes them: one over inputs still logging, and the
    /// relative humidity channel on a fixed pressure.
    /// </summary>
    public class MendReportGraphTests
    {
        /// <summary>A subtraction channel whose inputs join as AddDataset joins them, less its choice of unit.</summary>
        private sealed class LiveSub : DSViewStateSubChannel
        {
            public LiveSub(params Dataset[] inputs)
            {
                foreach (var set in inputs)
                {
                    _Datasets.Add(set);
                    channelIndices.Add(0);
                    set.DataPointsAdded += set_DataPointAdded;
                }
                ViewBaseUnit = Unit = inputs[0].Device.Channels[0].SensorUnit;
            }
        }

        private static readonly DateTime Start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static List<Device.ReadingValue> Readings(int firstSecond, int channels, params double[] values)
            => values.Select((v, i) => new Device.ReadingValue(Enumerable.Range(0, channels).Select(c => new Device.ReadingData(v)).ToList(), Start.AddSeconds(firstSecond + 10 * i))).ToList();

        private static Dataset Set(Device.DeviceModel model, int firstSecond, params double[] values)
        {
            var device = Device.CreateVirtualDevice(model);
            return new Dataset(device, new Device.ReadingRateInfo(10), Readings(firstSecond, device.Channels.Count, values));
        }

        [Fact]
        public void AMathChannelOverLoggingInputsFillsInOnceEachInputHasTwoReadings()
        {
            // A at 0, 10, 20 s; B's first reading at 5 s, its second arriving at 15 s
            var a = Set(Device.DeviceModel.Temp101A, 0, 20, 30, 40);
            var b = Set(Device.DeviceModel.Temp101A, 5, 10);
            var sub = new LiveSub(a, b);
            Assert.Empty(sub.Values);

            b.AddReadings(Readings(15, b.Device.Channels.Count, 10));

            Assert.Equal(new double[] { 15, 20, 25 }, sub.Values.Select(v => v.Value));
        }

        [Fact]
        public void RelativeHumidityOnAFixedPressureIgnoresAPressureChannelLeftInItsSlot()
        {
            var dry = Set(Device.DeviceModel.Temp101A, 0, 25, 25);
            var wet = Set(Device.DeviceModel.Temp101A, 0, 18, 18);
            var fixedOnly = new RHMathChannel();
            fixedOnly.AssignDataset(dry, 0, 0);
            fixedOnly.AssignDataset(wet, 0, 1);

            // a logger read half an atmosphere; the user picked it, then went back to the fixed value
            var pressureDevice = Device.CreateVirtualDevice(Device.DeviceModel.PRHTemp101);
            int p = Enumerable.Range(0, pressureDevice.Channels.Count).First(i => pressureDevice.Channels[i].SensorUnit.Type == UnitType.AbsolutePressure);
            double half = PascalsA.Instance.Convert(50662.5, pressureDevice.Channels[p].SensorUnit);
            var pressure = new Dataset(pressureDevice, new Device.ReadingRateInfo(10), Readings(0, pressureDevice.Channels.Count, half, half));
            var rh = new RHMathChannel();
            rh.AssignDataset(dry, 0, 0);
            rh.AssignDataset(wet, 0, 1);
            rh.PressureSource = PressureSource.Channel;
            rh.AssignDataset(pressure, p, 2);
            var onChannel = rh.Values.Select(v => v.Value).ToArray();
            rh.PressureSource = PressureSource.Value;

            Assert.NotEqual(fixedOnly.Values.Select(v => v.Value), onChannel);
            Assert.Equal(fixedOnly.Values.Select(v => v.Value), rh.Values.Select(v => v.Value));
        }
    }
}
