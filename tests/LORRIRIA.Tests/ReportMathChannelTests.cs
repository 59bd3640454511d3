using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The math channels: the rule each multi-channel one applies to its inputs' values at one instant, how it
    /// lines up inputs read at other times, and a sterilization channel's running lethality. Inputs join as
    /// AddDataset joins them, less its choice of unit, which reads the user's unit preferences (WPF brushes).
    /// </summary>
    public class ReportMathChannelTests
    {
        private sealed class Abs : DSViewStateMathAbs { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Average : DSViewStateMathAverage { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Delta : DSViewStateMathDelta { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class StdDev : DSViewStateMathStandardDeviation { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Max : DSViewStateMaxChannel { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Min : DSViewStateMinChannel { public double Of(params double[] v) => DoCalculation(v); }

        private sealed class Sub : DSViewStateSubChannel
        {
            public Sub(AveragingMode mode, params Dataset[] inputs)
            {
                AveragingMode = mode;
                foreach (var set in inputs)
                {
                    _Datasets.Add(set);
                    channelIndices.Add(0);
                    set.DataPointsAdded += set_DataPointAdded;
                }
                ViewBaseUnit = Unit = inputs[0].Device.Channels[0].SensorUnit;
            }
        }

        private sealed class F0 : F0SterilizationSingleMathChannel
        {
            public F0(Dataset input)
            {
                _Datasets.Add(input);
                channelIndices.Add(0);
            }
        }

        private static Dataset Readings(int firstSecond, params double[] values)
            => Readings(Device.CreateVirtualDevice(Device.DeviceModel.Temp101A), firstSecond, values);

        // Every channel of the device reads the same value at each instant.
        private static Dataset Readings(Device device, int firstSecond, params double[] values)
        {
            var start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(firstSecond);
            var readings = values.Select((v, i) => new Device.ReadingValue(device.Channels.Select(c => new Device.ReadingData(v)).ToList(), start.AddSeconds(10 * i))).ToList();
            return new Dataset(device, new Device.ReadingRateInfo(10), readings);
        }

        [Fact]
        public void EachMathChannelCombinesItsInputs()
        {
            // the magnitude of 3 and -4, whatever their signs
            Assert.Equal(5, new Abs().Of(3, -4));
            Assert.Equal(2, new Average().Of(1, 2, 3));
            Assert.Equal(7, new Delta().Of(-2, 5, 1));
            // population standard deviation: 2, 4, 4, 4, 5, 5, 7, 9 gives 2
            Assert.Equal(2, new StdDev().Of(2, 4, 4, 4, 5, 5, 7, 9), 10);
            Assert.Equal(5, new Max().Of(-2, 5, 1));
            Assert.Equal(-2, new Min().Of(-2, 5, 1));
        }

        [Fact]
        public void InputsReadAtOtherTimesAreInterpolatedOrHeldOverTheirOverlap()
        {
            // A at 0, 10, 20 s; B at 5 and 15 s: points at 5, 10 and 15 s
            var a = Readings(0, 20, 30, 40);
            var b = Readings(5, 10, 10);
            var interpolated = new Sub(AveragingMode.Interpolation, a, b);
            Assert.Equal(new double[] { 15, 20, 25 }, interpolated.Values.Select(v => v.Value));
            Assert.Equal(new[] { 5, 10, 15 }, interpolated.Time.Select(t => (int)(t - a.Time[0]).TotalSeconds));
            Assert.Equal(new double[] { 10, 20, 20 }, new Sub(AveragingMode.ValueLast, a, b).Values.Select(v => v.Value));
        }

        [Fact]
        public void AMathChannelOverLoggingInputsFillsInOnceEachInputHasTwoReadings()
        {
            // A at 0, 10, 20 s; B's first reading at 5 s, its second arriving at 15 s
            var a = Readings(0, 20, 30, 40);
            var b = Readings(5, 10);
            var sub = new Sub(AveragingMode.Interpolation, a, b);
            Assert.Empty(sub.Values);

            b.AddReading(new Device.ReadingValue(new List<Device.ReadingData> { new Device.ReadingData(10) }, a.Time[0].AddSeconds(15)));

            Assert.Equal(new double[] { 15, 20, 25 }, sub.Values.Select(v => v.Value));
        }

        [Fact]
        public void RelativeHumidityOnAFixedPressureIgnoresAPressureChannelLeftInItsSlot()
        {
            var dry = Readings(0, 25, 25);
            var wet = Readings(0, 18, 18);
            var fixedOnly = new RHMathChannel();
            fixedOnly.AssignDataset(dry, 0, 0);
            fixedOnly.AssignDataset(wet, 0, 1);

            // a logger read half an atmosphere; the user picked it, then went back to the fixed value
            var pressureDevice = Device.CreateVirtualDevice(Device.DeviceModel.PRHTemp101);
            int p = Enumerable.Range(0, pressureDevice.Channels.Count).First(i => pressureDevice.Channels[i].SensorUnit.Type == VelleNix.Units.UnitType.AbsolutePressure);
            double half = VelleNix.Units.PascalsA.Instance.Convert(50662.5, pressureDevice.Channels[p].SensorUnit);
            var rh = new RHMathChannel();
            rh.AssignDataset(dry, 0, 0);
            rh.AssignDataset(wet, 0, 1);
            rh.PressureSource = PressureSource.Channel;
            rh.AssignDataset(Readings(pressureDevice, 0, half, half), p, 2);
            var onChannel = rh.Values.Select(v => v.Value).ToArray();
            rh.PressureSource = PressureSource.Value;

            Assert.NotEqual(fixedOnly.Values.Select(v => v.Value), onChannel);
            Assert.Equal(fixedOnly.Values.Select(v => v.Value), rh.Values.Select(v => v.Value));
        }

        [Fact]
        public void LethalityRunsUpFromEachRiseAboveTheMinimumTemperature()
        {
            // 1 for each 10 s interval whose cooler end is at 120 °C, nothing below 100 °C
            var f0 = new F0(Readings(0, 90, 120, 120, 90, 120)) { Tref = 120, trefSeconds = 10 };
            Assert.Equal(new double[] { 0, 1, 1, 0 }, f0.Values.Select(v => Math.Round(v.Value, 9)));
        }

        [Fact]
        public void AnInputWithoutAReadingMakesTheResultUnknown()
        {
            // an input whose dataset is missing enters as NaN
            Assert.True(double.IsNaN(new Average().Of(1, double.NaN)));
            Assert.True(double.IsNaN(new Abs().Of(3, double.NaN)));
        }

        private static T SavedAndLoaded<T>(T channel)
        {
            var formatter = new BinaryFormatter(SerializerHelper.GetSurrogateSelector(null), new StreamingContext(StreamingContextStates.Persistence));
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, channel);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void ASavedMathChannelLoadsBackWithItsSettings()
        {
            // each kind the report stores is rebuilt through its own deserialization constructor
            Assert.Equal(AveragingMode.ValueLast, SavedAndLoaded(new DSViewStateSubChannel { AveragingMode = AveragingMode.ValueLast }).AveragingMode);
            Assert.IsType<DSViewStateMathAverage>(SavedAndLoaded(new DSViewStateMathAverage()));
            Assert.Equal(120, SavedAndLoaded(new F0SterilizationSingleMathChannel { Tref = 120 }).Tref);
            Assert.Equal(600, SavedAndLoaded(new A0SterilizationSingleMathChannel()).trefSeconds);
        }
    }
}
