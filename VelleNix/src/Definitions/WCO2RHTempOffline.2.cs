/*
 * Describes an offline device reading temperature, humidity and CO2, and sends two calibration
 * commands. Channels are added in a fixed order, and ReadingByteLength is then summed over every
 * channel in the list.
 */
using VelleNix.Channels;
using System.Linq;

namespace VelleNix.Definitions
{
    /// <summary>
    /// CO2RHTemp MGCO2-1RT
    /// </summary>
    internal class WCO2RHTempOffline : BoardWMiWiDeviceOffline, ICO2
    {
        protected override bool HasConfigurableDisplayUpdateMode
        {
            get { return false; }
        }

        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "CO2RHTemp";
            Description = "CO2RHTempDesc";
        }

        protected override void DefineChannels()
        {
            MeasurementChannels.Add(new SSTTemperatureChannel());
            MeasurementChannels.Add(new SSTHumidityChannel());
            // The first argument is true only when the minor revision is above 1, so minor 1 gives
            // false and minor 2 gives true; the subtype is passed as its integer value.
            MeasurementChannels.Add(new SSTCO2Channel(ModelInformation.Revision.Minor > 1, (int)ModelInformation.Subtype));
            // This must come after every Add, or the bytes of any channel added later are left out
            // of the total.
            ReadingByteLength = MeasurementChannels.Sum(x => x.Length);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Triggers a Fresh Air Calibration on the device.
        /// </summary>
        public void TriggerFreshAirCalibration()
        {
            // The collected response is discarded, so callers get no result back from this method.
            Stream.SendCommandCollectResponse(new Command.CommandStruct((COMCommand)0x41, 0x0, 100, 0, 1));
        }

        /// <summary>
        /// Triggers a Nitrogen Calibration on the Device.
        /// </summary>
        public void TriggerNitrogenCalibration()
        {
            // This is the same call as the fresh air calibration except for the command code.
            Stream.SendCommandCollectResponse(new Command.CommandStruct((COMCommand)0x4E, 0x0, 100, 0, 1));
        }

        #endregion
    }
}
