/*
 * Describes a 2000-series logger with one temperature and one humidity channel, accepting the
 * revisions passed to the base constructor. DefineChannels builds both channels and adds up their
 * byte lengths in ReadingByteLength, and status decoding reports every reading as OK.
 */
using VelleNix.Channels;
using static VelleNix.Device;

namespace VelleNix
{
    internal class RHTemp2000 : Device_2000Series
    {
        internal RHTemp2000(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 1))
        {
        }

        protected override void InitializeName()
        {
            Name = "RH-Temp 2k";
            Description = "RH-Temp 2000 Series USB Data Logger";
            DefaultID = "RHTemp2k";
        }

        protected override void DefineChannels()
        {
            CalCalcTwoPoint calCalc = new CalCalcTwoPoint();

            Channel chTemp = new DallasTemperatureChannel(7, Endianness.LittleEndian, calCalc, "Temperature");
            chTemp.SetSensorRange(-20, 60);
            // This line assigns rather than adds, so the length starts from the temperature
            // channel alone. The humidity length is added below, which makes one reading the sum
            // of both channels.
            ReadingByteLength = chTemp.Length;
            MeasurementChannels.Add(chTemp);

            Channel chHum = new RHTemp2000SensirionHumidityChannel();
            chHum.SetSensorRange(0, 95);
            ReadingByteLength += chHum.Length;
            MeasurementChannels.Add(chHum);
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] prevByte, int index, int value)
        {
            return ReadingStatus.OK;
        }
    }
}
