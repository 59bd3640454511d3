using VelleNix.Channels;
using System.Linq;
namespace VelleNix.Definitions
{
    /// <summary>
    /// RFCO2RHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WCO2RHTempOffline : BoardWMiWiDeviceOffline, ICO2
    {
        // The CO2 channel follows the minor revision (2 and above), so the logger's own
        // revision is the one supported.
        internal WCO2RHTempOffline(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor))
        {
        }

        #region Properties

        /// <summary>
        /// This model never offers a configurable display update mode.
        /// </summary>
        protected override bool HasConfigurableDisplayUpdateMode => false;

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFCO2RHTemp2000A";
            Description = "RFCO2RHTemp2000ADesc";
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            MeasurementChannels.Add(new SSTTemperatureChannel());
            MeasurementChannels.Add(new SSTHumidityChannel());
            // The flag is true only for minor revision 2 or higher; the subtype is passed as an
            // int.
            MeasurementChannels.Add(new SSTCO2Channel(ModelInformation.Revision.Minor > 1, (int)ModelInformation.Subtype));
            // Sum over all three channels; any channel added later must be counted too.
            ReadingByteLength = MeasurementChannels.Sum(b => b.Length);
        }

        #endregion
        # region Public Methods
        public void TriggerFreshAirCalibration()
        {
            // Offline devices send the command straight over the stream and collect the response
            // there, rather than building a TxPacket.
            Stream.SendCommandCollectResponse(new Command.CommandStruct(COMCommand.FRESH_AIR_CALIBRATION));
        }

        public void TriggerNitrogenCalibration()
        {
            Stream.SendCommandCollectResponse(new Command.CommandStruct(COMCommand.NITROGEN_CALIBRATION));
        }
        #endregion
    }
}
