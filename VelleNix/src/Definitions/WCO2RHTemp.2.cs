/*
 * Defines a wireless device that measures temperature, humidity and CO2, with its channels and two
 * CO2 calibration commands sent through CompleteCommand.
 */
using VelleNix.Channels;
using VelleNix.Communications.MiWi;
using System.Linq;

namespace VelleNix.Definitions
{
    internal class WCO2RHTemp : BoardWMiWiDevice,  ICO2
    {
        internal const string DESCRIPTION = "RFCO2RHTemp2000ADesc";

        protected override void InitializeName()
        {
            this.Name = "RFCO2RHTemp2000A";
            this.Description = "RFCO2RHTemp2000A" + "Desc";
        }
        protected override void DefineChannels()
        {
            this.MeasurementChannels.Add(new SSTTemperatureChannel());            
            this.MeasurementChannels.Add(new SSTHumidityChannel());
            // The CO2 channel is told whether the minor revision is above 1 and is given the
            // subtype as an integer.
            this.MeasurementChannels.Add(new SSTCO2Channel(this.ModelInformation.Revision.Minor > 1, (int) this.ModelInformation.Subtype));
            // ReadingByteLength is the total length of the three channels.
            this.ReadingByteLength = this.MeasurementChannels.Sum(channel => channel.Length);
        }

        public void TriggerFreshAirCalibration()
        {
            CompleteCommand(new TxPacket(new Command.CommandStruct(COMCommand.CO2CalibrationLowerCO2RateLevelToFreshAir, 0, 100, 0, 1)));
        }

        public void TriggerNitrogenCalibration()
        {
            // Uses the same argument values as the fresh-air command and differs only in the
            // command code.
            CompleteCommand(new TxPacket(new Command.CommandStruct(COMCommand.CO2CalibrationLowerCO2RateLevelToNitrogen, 0, 100, 0, 1)));
        }
    }
}
