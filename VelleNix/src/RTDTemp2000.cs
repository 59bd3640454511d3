/*
 * Describes a 2000-series RTD temperature logger with one measurement channel. That channel's byte
 * length alone sets ReadingByteLength, and status decoding reports every reading as OK.
 */
using VelleNix.Channels;
using static VelleNix.Device;

namespace VelleNix
{
    internal class RTDTemp2000 : Device_2000Series
    {
        internal RTDTemp2000(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 1))
        {
        }

        protected override void InitializeName()
        {
            Name = "RTD-Temp 2000";
            Description = "RTD-Temp 2000 Series USB Data Logger";
            DefaultID = "RTDTemp";
        }

        protected override void DefineChannels()
        {
            // Reset to zero before adding, so the reading length equals the single channel's
            // length even if this method runs again.
            ReadingByteLength = 0;
            Channel chTemp1 = new RTDTemp2000Type3RTDChannel(false);
            chTemp1.SetSensorRange(18.0, 400.0);
            chTemp1.FCalculation = true;
            ReadingByteLength += chTemp1.Length;
            MeasurementChannels.Add(chTemp1);
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] prevByte, int index, int value)
        {
            return ReadingStatus.OK;
        }
    }
}
