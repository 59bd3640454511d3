using MTCommon.Extensions;
using System;
using System.IO;
using System.Text;

using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;

namespace VelleNix
{
    /// <summary>
    /// Round-trip checks for channel byte conversions, with results written as CSV.
    /// TestBoardWChannels feeds a list of channels into TestAndWrite. TestAndWrite turns each raw
    /// value in a range into a reading, converts it back, and records whether the bytes match. For
    /// thermocouple channels it also records the temperature and voltage conversions.
    /// </summary>
    internal static class Testing
    {
        internal static void TestBoardWChannels()
        {
            // Any exception ends the remaining tests without output for them.
            try
            {
                // Stepping by 128 over 0..0x1000000 gives 131073 rows per file.
                TestAndWrite("RTD2000Type3", new RTDTemp2000Type3RTDChannel(false), 0, 0x1000000, 128);
                TestAndWrite("RTD2000Type3_R2", new RTDTemp2000Type3RTDChannel(true), 0, 0x1000000, 128);
                TestAndWrite("RTD2000FortisRTD", new RealTempRTDChannel("Temperature"), 0, 0xFFFF, 1);
                TestAndWrite("RH2000SensirionHumidityChannel", new RHTemp2000SensirionHumidityChannel(), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000VoltageRangeOne550f", new EnhancedVoltageChannel(0x600000), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000VoltageRangeTwo800f", new EnhancedVoltageChannel(0x1800000), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000VoltageRangeThree900f", new EnhancedVoltageChannel(0x1800000), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000VoltageRangeFour1800f", new EnhancedVoltageChannel(0x1C34600), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000VoltageRangeFive2200f", new EnhancedVoltageChannel(0x1E00000), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000ProcessRangeOne500f", new EnhancedProcessChannel(0x600000), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000ProcessRangeTwo1333f", new EnhancedProcessChannel(0x8608D00), 0, 0xFFFF, 1);
                TestAndWrite("Enhanced2000ProcessRangeThree1600f", new EnhancedProcessChannel(0x5400000), 0, 0xFFFF, 1);
                // One thermocouple channel is reused for every type. Its sensor unit is set to a 0
                // °C reference in °C.
                var tc = new Type4ThermocoupleChannel(null, "Temperature");
                var volts = tc.SensorUnit as VoltageTC;
                volts.Temperature = 0;
                volts.TemperatureUnit = TemperatureC.Instance;
                // The type is set on the channel and on its VoltageTC unit together, since the
                // voltage conversion below reads it from both.
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.None;
                // Step 3 over 0..0xFFFF gives 21846 rows per file.
                TestAndWrite("Enhanced2000TCA_Unknown", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.J;
                TestAndWrite("Enhanced2000TCA_J", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.K;
                TestAndWrite("Enhanced2000TCA_K", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.R;
                TestAndWrite("Enhanced2000TCA_R", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.T;
                TestAndWrite("Enhanced2000TCA_T", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.E;
                TestAndWrite("Enhanced2000TCA_E", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.B;
                TestAndWrite("Enhanced2000TCA_B", tc, 0, 0xFFFF, 3);
                tc.ThermocoupleType = volts.TCType = ThermocoupleTypes.N;
                TestAndWrite("Enhanced2000TCA_N", tc, 0, 0xFFFF, 3);
            }
            catch
            { }
        }

        private static void TestAndWrite(string name, Channel ch, int lower, int upper, int step)
        {
            // Only thermocouple channels get the extra temperature and voltage columns.
            bool processTest = ch is ThermocoupleChannel;
            byte[] inputBytes;
            int testValue;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("TestUnit," + (processTest ? "Degrees," : String.Empty));
            var byteSize = ch.Length;
            for (testValue = lower; testValue <= upper; testValue += step)
            {
                // Each test value is encoded in the channel's own byte length, so the same value
                // range fits channels of different widths.
                inputBytes = testValue.ToByteArray(byteSize);
                var reading = ch.TranslateBytesToReading(inputBytes, 0);

                // The reading is written back through the channel's encoder. Result records
                // whether the re-encoded bytes equal the input bytes.
                var outputBytes = ch.TranslateReadingToBytes(inputBytes, reading, 0);
                var result = inputBytes.IsEqualTo(outputBytes);
                var outstring = testValue.ToString() + "," + reading.ToString() + "," + result.ToString();
                if (processTest)
                {
                    // The reading is converted to display units, then back to a voltage for the
                    // current thermocouple type at a 0 reference. The row then records whether
                    // that voltage re-encodes to the input bytes, plus the voltage and its
                    // difference from the reading.
                    double temp = ch.ConvertToDisplayUnit(reading);
                    double volt = (ch.DisplayUnit as Temperature).ConvertReadingToVoltage(temp, (ch as ThermocoupleChannel).ThermocoupleType,
                        0, TemperatureC.Instance, ch.SensorUnit as VoltageTC);
                    outstring += "," + temp.ToString() + "," +
                        ch.TranslateReadingToBytes(inputBytes, volt, 0).IsEqualTo(inputBytes).ToString() + "," + volt.ToString() + "," + (volt - reading).ToString();
                }
                sb.AppendLine(outstring);
            }
            // Each test writes one file named after its test name into a fixed directory,
            // overwriting any earlier run.
            File.WriteAllText("C:\\Users\\tester\\Desktop\\" + name + ".csv", sb.ToString());
        }
    }
}
