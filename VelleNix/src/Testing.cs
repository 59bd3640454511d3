/*
 * Test helpers that push every raw value in a range through a channel's decoder and encoder and
 * write the results as one CSV file per channel setup. TestBoardWChannels builds RTD, humidity,
 * voltage, process and thermocouple channels and calls TestAndWrite for each. The thermocouple
 * runs reuse one channel and change its type between calls.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon.Extensions;
using System.IO;
using System.Text;

namespace VelleNix
{
    internal static class Testing
    {
        static internal void TestBoardWChannels()
        {
            // Any exception, such as a missing output folder, ends the whole run silently, so
            // tests after the failing one produce no file.
            try
            {
                #region RTD
                string file = "RTD2500";
                Channel chan = new RTDTemp2000Type3RTDChannel(false);
                // From 0 up to and including 0x1000000 in steps of 0x80 gives 131073 rows; the 0
                // to 0xFFFF ranges with step 1 give 65536.
                int start = 0x000000, end = 0x1000000, increment = 0x000080;

                TestAndWrite(file, chan, start, end, increment);

                start = 0x000000; end = 0x1000000; increment = 0x000080;
                file = "RTD2500AN";
                chan = new RTDTemp2000Type3RTDChannel(true);

                TestAndWrite(file, chan, start, end, increment);

                start = 0x000000; end = 0x00FFFF; increment = 0x000001;
                file = "RTD3000A";
                chan = new RealTempRTDChannel(UnitManager.GetUnitInfo(typeof(TemperatureC)));

                TestAndWrite(file, chan, start, end, increment);
                #endregion

                #region Humidity
                start = 0x000000; end = 0x00FFFF; increment = 0x000001;
                file = "Hum2500";
                chan = new RHTemp2000SensirionHumidityChannel();

                TestAndWrite(file, chan, start, end, increment);
                #endregion

                #region Voltage
                start = 0x000000; end = 0x00FFFF; increment = 0x000001;
                file = "VoltV2500";
                chan = new EnhancedVoltageChannel(0x600000);

                TestAndWrite(file, chan, start, end, increment);

                start = 0x000000; end = 0x00FFFF; increment = 0x000001;
                file = "VoltX2500";
                chan = new EnhancedVoltageChannel(0x1800000);

                TestAndWrite(file, chan, start, end, increment);

                start = 0x000000; end = 0x00FFFF; increment = 0x000001;
                file = "VoltX3022";
                chan = new EnhancedVoltageChannel(0x1800000);

                // The next call writes to the same VoltX3022 file name, so its output replaces
                // this one.
                TestAndWrite(file, chan, start, end, increment);

                TestAndWrite("VoltX3022", new EnhancedVoltageChannel(0x1C34600), 0x000000, 0x00FFFF, 0x000001);
                TestAndWrite("VoltX3120", new EnhancedVoltageChannel(0x1E00000), 0x000000, 0x00FFFF, 0x000001);
                TestAndWrite("VoltI2500", new EnhancedProcessChannel(0x600000), 0x000000, 0x00FFFF, 0x000001);
                TestAndWrite("VoltI3120", new EnhancedProcessChannel(0x8608D00), 0x000000, 0x00FFFF, 0x000001);
                TestAndWrite("VoltI3022", new EnhancedProcessChannel(0x5400000), 0x000000, 0x00FFFF, 0x000001);

                Type4ThermocoupleChannel tc = new Type4ThermocoupleChannel(null, UnitManager.GetUnitInfo(typeof(VoltageTC)));
                VoltageTC vu = tc.SensorUnit as VoltageTC;
                vu.Temperature = 0;
                vu.TemperatureUnit = TemperatureC.Instance;
                // Channel and VoltageTC unit get the same type together, so decoding and the
                // voltage conversion in TestAndWrite agree.
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeB;

                // Step 3 over 0 to 0xFFFF gives 21846 rows per thermocouple type.
                TestAndWrite("TC_B_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeE;
                TestAndWrite("TC_E_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeJ;
                TestAndWrite("TC_J_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeK;
                TestAndWrite("TC_K_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeN;
                TestAndWrite("TC_N_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeR;
                TestAndWrite("TC_R_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeS;
                TestAndWrite("TC_S_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                tc.ThermocoupleType = vu.TCType = ThermocoupleTypes.TypeT;
                TestAndWrite("TC_T_2500", tc, 0x000000, 0x00FFFF, 0x000003);
                #endregion
            }
            catch
            {
            }
        }

        private static void TestAndWrite(string file, Channel chan, int start, int end, int increment)
        {
            StringBuilder sb = new StringBuilder();
            // Thermocouple channels get extra header and row columns for the display-unit round
            // trip.
            bool tc = chan is ThermocoupleChannel;
            int chanLength = chan.Length;

            sb.AppendLine($"Bytes,Reading,Equal?{(tc ? ",Temp,VoltConv,Equal?" : string.Empty)}");

            for (int i = start; i <= end; i = i + increment)
            {
                // Each value i becomes a byte array of the channel's length, is decoded,
                // re-encoded with the same array as argument, and compared with the original
                // bytes.
                byte[] bytes = i.ToByteArray(chanLength);
                double reading = chan.TranslateBytesToReading(bytes, 0);
                byte[] newBytes = chan.TranslateReadingToBytes(bytes, reading, 0);
                bool equal = bytes.IsEqualTo(newBytes);
                string data = $"{i},{reading},{equal}";
                if (tc)
                {
                    double temp = chan.ConvertToDisplayUnit(reading);
                    // The display-unit value is turned back into a voltage with a fixed 0 argument
                    // and TemperatureC, then re-encoded and compared with the original bytes. The
                    // row also records that voltage and its difference from the decoded reading.
                    double volts = (chan.DisplayUnit as Temperature).ConvertReadingToVoltage(
                        temp,
                        (chan as ThermocoupleChannel).ThermocoupleType,
                        0,
                        TemperatureC.Instance,
                        chan.SensorUnit as VoltageTC);
                    byte[] voltTest = chan.TranslateReadingToBytes(bytes, volts, 0);
                    bool voltCompare = voltTest.IsEqualTo(bytes);
                    data += $",{temp},{voltCompare},{volts},{volts - reading}";
                }

                sb.AppendLine(data);
            }

            // File.WriteAllText replaces any existing file and throws if the folder does not
            // exist.
            File.WriteAllText(@"C:\Temp\" + file + ".csv", sb.ToString());
        }
    }
}
