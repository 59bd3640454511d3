using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Units convert to and from their base unit; the registry finds each unit by its base.
    /// </summary>
    public class UnitConversionTests
    {
        [Fact]
        public void Temperature_CelsiusAndFahrenheitConvertBothWays()
        {
            Assert.Equal(212, TemperatureC.Instance.Convert(100, TemperatureF.Instance), 6);
            Assert.Equal(-40, TemperatureF.Instance.Convert(-40, TemperatureC.Instance), 6);
            Assert.Equal(0, TemperatureF.Instance.Convert(32, TemperatureC.Instance), 6);
        }

        [Fact]
        public void Pressure_PsiAndKilopascalsConvertBothWays()
        {
            Assert.Equal(101.325, PSIA.Instance.Convert(14.6959488, KilopascalsA.Instance), 3);
            Assert.Equal(14.6959488, KilopascalsA.Instance.Convert(101.325, PSIA.Instance), 3);
        }

        [Fact]
        public void Humidity_PercentRHIsWaterActivityTimesHundred()
        {
            Assert.Equal(0.5, HumidityRH.Instance.Convert(50, WaterActivity.Instance), 6);
            Assert.Equal(75, WaterActivity.Instance.Convert(0.75, HumidityRH.Instance), 6);
        }

        [Fact]
        public void Resistance_AnRtdReadingConvertsToTemperature()
        {
            // The RTD method an RTD channel passes (not a thermistor's coefficients)
            Assert.Equal(100, TempOhms.Instance.Convert(138.5055, TemperatureC.Instance, ResistanceConversionMethod.Rtd), 2);
        }

        [Fact]
        public void Registry_FindsUnitsByTheirBase()
        {
            Assert.Same(TemperatureF.Instance, Unit.GetUnitFromBase(UnitBase.DegreesF));
            Assert.Same(PSIA.Instance, Unit.GetUnitFromBase(UnitBase.PSIA));
            Assert.Same(WaterActivity.Instance, Unit.GetUnitFromBase(UnitBase.WaterActivity));
        }

        [Fact]
        public void EngineeringUnit_CopiedByTheFormatter_RecomputesGainAndOffsetWhenAScalePointIsEdited()
        {
            var unit = new EngineeringUnit(Volts.Instance);
            unit.ReferenceUnitScale.High = 20;
            unit.ReferenceUnitScale.Low = 4;
            unit.EngineeringUnitScale.High = 100;
            Assert.Equal(6.25, unit.Gain, 9);
            Assert.Equal(-25, unit.Offset, 9);

            EngineeringUnit copy;
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, unit);
                stream.Position = 0;
                copy = (EngineeringUnit)formatter.Deserialize(stream);
            }

            copy.ReferenceUnitScale.Low = 0;
            Assert.Equal(5, copy.Gain, 9);
            Assert.Equal(0, copy.Offset, 9);
        }

        // A rate unit read back from a saved file (a graph's display unit) can be copied, and the
        // copy converts as the saved unit does.
        [Fact]
        public void ARateUnitReadBackFromAFileCanBeCopied()
        {
            var saved = (RateUnit)RateUnit.GetRateUnitFromTime(TemperatureC.Instance, 60);
            RateUnit loaded;
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, saved);
                stream.Position = 0;
                loaded = (RateUnit)formatter.Deserialize(stream);
            }

            RateUnit copy = loaded.Clone();

            Assert.Equal(loaded.Gain, copy.Gain);
            Assert.Equal(loaded.Offset, copy.Offset);
            Assert.Equal(loaded.Label, copy.Label);
        }
    }

    /// <summary>
    /// A configuration parameter reads and writes its bytes in the device's byte order.
    /// </summary>
    public class ConfigurationParameterByteOrderTests
    {
        [Fact]
        public void BigEndianParameter_ReadsHighByteFirst_AndWritesItBack()
        {
            var parameter = new WrapConfigParameter(0, 2, Endianness.BigEndian);
            parameter.Update(new byte[] { 0x01, 0x02 });
            Assert.Equal(0x0102, parameter.Value);

            parameter.Value = 0x0A0B;
            Assert.Equal(new byte[] { 0x0A, 0x0B }, parameter.ConfigBytes);
        }

        [Fact]
        public void LittleEndianParameter_ReadsLowByteFirst_AndWritesItBack()
        {
            var parameter = new TriggerCountConfigParameter(0, 4, Endianness.LittleEndian);
            parameter.Update(new byte[] { 0x01, 0x02, 0x00, 0x00 });
            Assert.Equal(0x0201, parameter.Value);

            parameter.Value = 0x0A0B;
            Assert.Equal(new byte[] { 0x0B, 0x0A, 0x00, 0x00 }, parameter.ConfigBytes);
        }

        [Fact]
        public void AwakeTime_ReadsItsThreeBytes_NotTheStopDateAfterThem()
        {
            // The 1000-series layout: awake time at 52 to 54, the stop date from 55.
            var bytes = new byte[64];
            bytes[52] = 0x10;
            bytes[53] = 0x0E;
            bytes[55] = 0xFF;
            var collection = new ConfigParameterCollection(bytes);
            var awake = new AwakeTimeConfigParameter(52);
            collection[ConfigTypes.AwakeTime] = awake;

            Assert.Equal(System.TimeSpan.FromHours(1), awake.AwakeTime);
        }

        [Fact]
        public void LoRaAlarmSettings_CloneHoldsAThresholdEditedSinceTheLastWrite()
        {
            var alarms = new VelleNix.Configuration.LoRa.LoRaAlarmSettingsConfigurationParameter(0);
            alarms.Value[0].HighThreshold = 25f;

            var clone = (VelleNix.Configuration.LoRa.LoRaAlarmSettingsConfigurationParameter)alarms.Clone();
            Assert.Equal(25f, clone.Value[0].HighThreshold);
        }
    }

    /// <summary>
    /// Two-point and offset calibrations correct a reading, and undo the correction.
    /// </summary>
    public class CalibrationTests
    {
        private static CalibrationInfo Constants(params double[] values)
        {
            var info = new CalibrationInfo(0, null);
            for (int i = 0; i < values.Length; i++)
            {
                info.AddParameter(new DoublePrecisionCalibrationParameter(i * 8, 0));
                info[i] = values[i];
            }
            return info;
        }

        [Fact]
        public void TwoPoint_SubtractsOffsetAndDividesByGain_ThroughAChannel()
        {
            var channel = new TMP117TemperatureChannel { Calibration = Constants(10, 2) };

            Assert.Equal(10, channel.Calibrate(30), 6);
            Assert.Equal(30, channel.Decalibrate(10), 6);
        }

        [Fact]
        public void TwoPoint_WithoutTwoConstants_LeavesReadingAlone()
        {
            Assert.Equal(30, new CalCalcTwoPoint().Calculate(30, Constants(10)), 6);
        }

        [Fact]
        public void Offset_SubtractsFirstConstant_AndInverseAddsItBack()
        {
            var offset = new CalCalcOffset();

            Assert.Equal(25.0, offset.Calculate(25.3, Constants(0.3)), 6);
            Assert.Equal(25.3, offset.CalculateInverse(25.0), 6);
        }
    }

    /// <summary>
    /// Thermocouple conversions give the ITS-90 table values (millivolts) both ways, within the
    /// 0.1 degree the inverse polynomials promise.
    /// </summary>
    public class ThermocoupleConversionTests
    {
        [Fact]
        public void TypeK_GivesTableVoltage_AndTemperatureBack()
        {
            var k = ThermocoupleValueConverter.GetConverter(ThermocoupleTypes.K);

            Assert.Equal(41.276, k.TempToVoltage(1000), 3);
            Assert.Equal(1000, k.VoltageToTemp(41.276), 0.1);
            Assert.Equal(500, k.VoltageToTemp(20.644), 0.1);
            Assert.Equal(-100, k.VoltageToTemp(-3.554), 0.1);
        }

        [Fact]
        public void TypeK_BelowTheInversePolynomialRange_IsSolvedFromTheTable()
        {
            var k = ThermocoupleValueConverter.GetConverter(ThermocoupleTypes.K);

            Assert.Equal(-250, k.VoltageToTemp(k.TempToVoltage(-250)), 3);
            Assert.Equal(-270, k.VoltageToTemp(-7), 6);
        }

        [Fact]
        public void TypeN_GivesTableVoltage_AndTemperatureBack()
        {
            var n = ThermocoupleValueConverter.GetConverter(ThermocoupleTypes.N);

            Assert.Equal(36.256, n.TempToVoltage(1000), 3);
            Assert.Equal(1000, n.VoltageToTemp(36.256), 0.1);
            Assert.Equal(-200, n.VoltageToTemp(-3.990), 0.1);
        }

        [Fact]
        public void Millivolts_HasNoTemperatureConverter()
        {
            Assert.Throws<System.NotSupportedException>(() => ThermocoupleValueConverter.GetConverter(ThermocoupleTypes.Millivolts));
        }
    }
}
