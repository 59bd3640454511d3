using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// A class that represents a DAQXP datalogger.
    /// </summary>
    class DAQXP : OctProAnalog
    {
        internal DAQXP(ModelInformation modelInformation, int channelCount)
            : base(modelInformation, channelCount)
        {
        }

        private readonly int m_octProAnalogOffset;
        private readonly IEnumerable<Communications.OctPro.ChannelMode> m_supportedModes;

        /// <summary>
        /// The read only collection that holds the ambient channels of the device.
        /// </summary>
        internal ReadOnlyCollection<Channels.OctProAmbientChannel> AmbientChannels { get; private set; }

        /// <summary>
        /// Initialize the device name
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Only DAQXP16 is named "DAQXP16"; every other model is named "DAQXP04". This
            // overwrites the name set by the base.
            Name = ModelInformation.Model == Device.DeviceModel.DAQXP16 ? "DAQXP16" : "DAQXP04";
        }

        //initializes CapableReadingRates to the supported readingrates
        protected override void IntializeSupportedReadingRates()
        {
            base.IntializeSupportedReadingRates();
        }

        /// <summary>
        /// Initializes the configuration parameters for the DAQ XP device.
        /// </summary>
        /// <remarks>
        /// The arguments passed into each callback reflect the addresses, in bytes, of the respective
        /// settings in the configuration block on the logger.
        /// </remarks>
        protected override void LoadConfigParameters()
        {
            //common parameters that do not have special requirements for the device
            ConfigParameters[ConfigTypes.PcbType] = new Configuration.OctPro.PcbTypeConfigurationParameter(1);
            ConfigParameters[ConfigTypes.FirmwareRevision] = new Configuration.OctPro.VersionConfigurationParameter("Firmware Revision", 3);
            // The serial number and the address (at 156) are each 4 bytes, little-endian.
            ConfigParameters[ConfigTypes.SerialNumber] = new Configuration.SerialNumberConfigParameter(5, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new Configuration.OctPro.UTF8StringParameter("Device ID", 30, 50);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new Configuration.OctPro.TimeZoneConfigurationParameter(154);
            ConfigParameters[ConfigTypes.Address] = new Configuration.AddressConfigParameter(156, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DisplayBoardHardwareRevision] = new Configuration.OctPro.VersionConfigurationParameter("Display Board Revision", 160);
            ConfigParameters[ConfigTypes.DisplayBoardSoftwareRevision] = new Configuration.OctPro.VersionConfigurationParameter("Display FW Revision", 162);
            ConfigParameters[ConfigTypes.KernelVersion] = new Configuration.OctPro.VersionConfigurationParameter("Kernel Revision", 164);
            // The start and stop date-times are 8 bytes apart, at 166 and 174.
            ConfigParameters[ConfigTypes.StartDate] = new Configuration.OctPro.DateTimeConfigurationParameter("Start Date Time", 166);
            ConfigParameters[ConfigTypes.StopDate] = new Configuration.OctPro.DateTimeConfigurationParameter("Stop Date Time", 174);
            ConfigParameters[ConfigTypes.ReadingRate] = new Configuration.OctPro.DoublePrecisionConfigurationParameter("Reading Rate", 190);
            ConfigParameters[ConfigTypes.FactoryCalibrationDate] = new Configuration.OctPro.DateTimeConfigurationParameter("Factory Calibration Date", 27627);

            InitializeChannels(467);

            InitializeAlarmEngineeringUnitsConfigParameters(206, 27635);
            ID = DefaultID; //do this after all configparameters are initialized.
        }

        /// <summary>
        /// Defines the Measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            // Creates ChannelCount + 4 channels, with the four extra ones at the end. Channel i
            // reads its mode from byte 10 + i and is numbered i + 1. With 16 channels, that gives
            // 20 entries using mode bytes 10 to 29.
            for (int i = 0; i < ChannelCount + 4; ++i) // includes four additional channels
            {
                var chan = new Channels.DaqXpChannel(new Configuration.OctPro.ChannelModeConfigurationParameter(10 + i)
                { Parent = ConfigParameters })
                { HasConfigurableInput = true, Number = i + 1 };
                MeasurementChannels.Add(chan);
            }

            var channels = new List<Channels.OctProAmbientChannel>();
            // Three ambient channels are created. The first one also serves as _ambientChannel.
            for (int index = 0; index < 3; ++index)
            {
                var channel = new Channels.DAQXPAmbientChannel(4);
                channels.Add(channel);
            }
            AmbientChannels = channels.AsReadOnly();
            _ambientChannel = AmbientChannels.First();
        }

        /// <summary>
        /// Defines the calibration for the device model.
        /// </summary>
        /// <param name="calibrationBaseAddress"> The base address for the preset calibration values. </param>
        protected override void DefineCalibration(int calibrationBaseAddress)
        {
            // Layout from the base address, in this order. Each measurement channel gets one
            // user-calibration block per ChannelMode value, in enum declaration order. The four
            // extra channels then get one block each. Each ambient channel follows after an 8-byte
            // gap. Reordering any step shifts every later address.
            int measCalAddy = calibrationBaseAddress;
            for (int chanNum = 0; chanNum < ChannelCount; chanNum++)
            {
                var daqXpChannel = MeasurementChannels[chanNum] as Channels.DaqXpChannel;
                foreach (var enumValue in Enum.GetValues(typeof(Communications.OctPro.ChannelMode)).Cast<Communications.OctPro.ChannelMode>())
                {
                    var userChannelCalibInfo = CreateChannelModeUserCalibration(ref measCalAddy);
                    daqXpChannel.UserCalibrationInfos.AddCalibrationInfo(enumValue, userChannelCalibInfo);
                }
                // set active user-cal method
                daqXpChannel.Calibration = daqXpChannel.UserCalibrationInfos.Calibrations[Communications.OctPro.ChannelMode.Disabled];
            }
            // user cal for displayed and ambients channels
            for (int i = ChannelCount; i < ChannelCount + 4; i++)
            {
                MeasurementChannels[i].Calibration = CreateChannelModeUserCalibration(ref measCalAddy);
            }
            // Set up ambient channel config param objects 
            foreach (var chan in AmbientChannels)
            {
                // 8 bytes are skipped before each ambient block, so three ambient channels use
                // three gaps.
                measCalAddy += 8;
                chan.Calibration = CreateCalibrationInfo(ref measCalAddy);
            }
        }

        /// <summary>
        /// Creates the amb calibration information
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        private CalibrationInfo CreateCalibrationInfo(ref int address)
        {
            // The value at address defaults to 1.0, and the one 8 bytes later defaults to 0.0. The
            // address then moves past the block; a ByteLength of 16 moves 1000 to 1016.
            var retVal = new CalibrationInfo(address, ConfigParameters);
            retVal.AddParameter(new DoublePrecisionCalibrationParameter(address + 8, 0.0));
            retVal.AddParameter(new DoublePrecisionCalibrationParameter(address, 1.0));
            address = address + retVal.ByteLength;
            return retVal;
        }

        /// <summary>
        /// A user-calibration block starts with its date, and the two values follow it. If the date
        /// is 8 bytes and the block starts at 1000, the date uses 1000, the values use 1008 and
        /// 1016, and a ByteLength of 16 leaves the next block at 1024.
        /// </summary>
        private DaqXpCalibrationInfo CreateChannelModeUserCalibration(ref int address)
        {
            var calDateConfigParam = new Configuration.OctPro.DateTimeConfigurationParameter("User CAL date", address) { Parent = ConfigParameters };
            address = address + calDateConfigParam.Length;

            var retVal = new DaqXpCalibrationInfo(address, ConfigParameters, calDateConfigParam);
            retVal.AddParameter(new DoublePrecisionCalibrationParameter(address + 8, 0.0));
            retVal.AddParameter(new DoublePrecisionCalibrationParameter(address, 1.0));
            address = address + retVal.ByteLength;
            return retVal;
        }
    }
}
