/*
 * Builds the DAQ XP device model on top of OctProAnalog. It names the device by model, registers
 * its configuration parameters, creates its measurement and ambient channels, and lays out
 * calibration blocks. DefineCalibration moves one running offset through every channel in turn, so
 * each calibration block starts where the previous one ended. DaqXpCalibrationInfo adds a
 * calibration date parameter to CalibrationInfo, and each measurement channel calibration carries
 * one.
 */
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Defines a DAQ XP device.
    /// </summary>
    internal class DAQXP : OctProAnalog
    {
        private readonly int _numChannelConfigParameters;
        private readonly IEnumerable<ChannelMode> _channelModes;
        /// <summary>
        /// Assigned in DefineChannels; holds the three ambient channels in creation order.
        /// </summary>
        private ReadOnlyCollection<OctProAmbientChannel> _ambientChannels;

        internal ReadOnlyCollection<OctProAmbientChannel> AmbientChannels => _ambientChannels;

        #region Initialize

        protected override void InitializeName()
        {
            base.InitializeName();
            // Any model other than DAQXP16, including unexpected ones, gets the DAQ XP4 default
            // name.
            Name = ModelInformation.Model == Device.DeviceModel.DAQXP16 ? DefaultDeviceNames.DaqXP16 : DefaultDeviceNames.DaqXP4;
        }

        protected override void IntializeSupportedReadingRates()
        {
            base.IntializeSupportedReadingRates();
        }

        protected override void LoadConfigParameters()
        {
            ConfigParameters[ConfigTypes.PcbType] = new PcbTypeConfigurationParameter(1);
            ConfigParameters[ConfigTypes.KernelRevision] = new VersionConfigurationParameter("KERN REV",
                3);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(5, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new UTF8StringParameter("Device ID", 30, 50);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new TimeZoneConfigurationParameter(154);
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(156, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DisplayBoardHardwareRevision] = new VersionConfigurationParameter("DISP REV", 160);
            ConfigParameters[ConfigTypes.DisplayBoardSoftwareRevision] =
                new VersionConfigurationParameter("DISPLAY SW VER", 162);
            ConfigParameters[ConfigTypes.KernelVersion] = new VersionConfigurationParameter("KERNAL VER", 164);
            ConfigParameters[ConfigTypes.StartDate] = new DateTimeConfigurationParameter("START DATE", 166);
            ConfigParameters[ConfigTypes.StopDate] = new DateTimeConfigurationParameter("STOP DATE", 174);
            ConfigParameters[ConfigTypes.ReadingRate] =
                new DoublePrecisionConfigurationParameter("READING RATE", 190);
            ConfigParameters[ConfigTypes.FactoryCalibrationDate] = new DateTimeConfigurationParameter("DATE/TIME", 27627);

            InitializeChannels(467);
            InitializeAlarmEngineeringUnitsConfigParameters(206, 27635);
            ID = DefaultID;
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            // Builds ChannelCount plus four channels, numbered from 1, with the mode parameter
            // argument starting at 10. For example, with ChannelCount 4 this makes eight channels
            // numbered 1 to 8, using mode parameter arguments 10 to 17.
            for (int i = 0; i < ChannelCount + 4; i++)
            {
                DaqXpChannel measurementChannel =
                    new DaqXpChannel(new ChannelModeConfigurationParameter(10 + i) { Parent = ConfigParameters })
                    {
                        HasConfigurableInput = true,
                        Number = i + 1
                    };
                MeasurementChannels.Add(measurementChannel);
            }

            List<OctProAmbientChannel> ambChannelsList = new List<OctProAmbientChannel>();
            int cfg = 0x4133;
            int logRdg = _numChannelConfigParameters;
            // Creates exactly three ambient channels, each constructed with the same argument 4.
            for (int i = 0; i < 3; i++)
            {
                DAQXPAmbientChannel ambChannel = new DAQXPAmbientChannel(4);
                ambChannelsList.Add(ambChannel);
                cfg += 0x18;
                logRdg += 0x10;
            }

            _ambientChannels = ambChannelsList.AsReadOnly();
            // Must run after _ambientChannels is assigned, because AmbientChannels reads that
            // field. First cannot fail here, since the list always holds three channels.
            _ambientChannel = AmbientChannels.First();
        }

        /// <summary>
        /// b is a running offset passed by reference to the Create helpers, which each advance it
        /// past the block they define.
        /// </summary>
        protected override void DefineCalibration(int b)
        {
            for (int i = 0; i < ChannelCount; i++)
            {
                if (MeasurementChannels[i] is DaqXpChannel measChannel)
                {
                    // Enum.GetValues returns the modes in ascending value order, so per-mode
                    // blocks are laid out in that order. Each mode advances b by one dated block,
                    // and each regular channel repeats this sequence.
                    foreach (ChannelMode chanMode in Enum.GetValues(typeof(ChannelMode)).Cast<ChannelMode>())
                    {
                        DaqXpCalibrationInfo Info = CreateChannelModeUserCalibration(ref b);
                        measChannel.UserCalibrationInfos.AddCalibrationInfo(chanMode, Info);
                    }

                    // The Disabled mode's calibration becomes the channel's active calibration
                    // until another mode is selected.
                    measChannel.Calibration =
                        measChannel.UserCalibrationInfos.Calibrations[VelleNix.Communications.OctPro.ChannelMode.Disabled];
                }
            }

            // The four extra channels from DefineChannels get a single dated calibration each
            // instead of one per mode.
            for (int i = ChannelCount; i < ChannelCount + 4; i++)
            {
                MeasurementChannels[i].Calibration = CreateChannelModeUserCalibration(ref b);
            }

            foreach (OctProAmbientChannel ambChan in AmbientChannels)
            {
                // Eight units are skipped before each ambient calibration block, which has no date
                // parameter.
                b += 0x8;
                ambChan.Calibration = CreateCalibrationInfo(ref b);
            }
        }

        /// <summary>
        /// Defines an undated two-parameter calibration at b, then moves b past it.
        /// </summary>
        private CalibrationInfo CreateCalibrationInfo(ref int b)
        {
            CalibrationInfo cal = new CalibrationInfo(b, ConfigParameters);
            // The double defaulting to 0 sits at b + 8, and the one defaulting to 1 sits at b.
            cal.AddParameter(new DoublePrecisionCalibrationParameter(b + 8, 0d));
            cal.AddParameter(new DoublePrecisionCalibrationParameter(b, 1d));
            b += cal.ByteLength;
            return cal;
        }

        #endregion Initialize

        #region Calibration

        /// <summary>
        /// Lays out a date parameter at b, followed directly by the same two-double calibration
        /// used in CreateCalibrationInfo. On return, b points just past both.
        /// </summary>
        private DaqXpCalibrationInfo CreateChannelModeUserCalibration(ref int b)
        {
            DateTimeConfigurationParameter calibDate =
                new DateTimeConfigurationParameter("CalibDate", b) {Parent = ConfigParameters};
            // Advancing by the date's Length places the calibration block right after the date
            // without overlap.
            b += calibDate.Length;

            DaqXpCalibrationInfo cal = new DaqXpCalibrationInfo(b, ConfigParameters, calibDate);
            cal.AddParameter(new DoublePrecisionCalibrationParameter(b + 8, 0d));
            cal.AddParameter(new DoublePrecisionCalibrationParameter(b, 1d));
            b += cal.ByteLength;

            return cal;
        }

        #endregion ChannelMode Calibration
    }

    /// <summary>
    /// Calibration record that also exposes a calibration date. The date is stored in a separate
    /// configuration parameter passed in at construction.
    /// </summary>
    internal class DaqXpCalibrationInfo : CalibrationInfo
    {
        private readonly ConfigurationParameter<DateTime> _calibrationDateTime;

        internal DaqXpCalibrationInfo(int startBit, ConfigParameterCollection dictionary,
            ConfigurationParameter<DateTime> calibrationDate) : base(startBit, dictionary)
        {
            _calibrationDateTime = calibrationDate;
        }

        /// <summary>
        /// Reads and writes go directly to the wrapped date parameter's Value, so a change here
        /// updates that parameter.
        /// </summary>
        internal DateTime CalibrationDate
        {
            get => _calibrationDateTime.Value;
            set => _calibrationDateTime.Value = value;
        }
    }
}
