/*
 * Defines the PR140 pressure logger: its name, icon, a pressure channel built from the model
 * subtype, and a linearisation configuration parameter. It also exposes coefficient writing and
 * calibration readings through IPressureLinearisationDevice. Bit 16 of ModelInformation.Subtype
 * decides whether raw pressure and raw temperature channels are permanent measurement channels and
 * whether each channel gets a plain CalibrationInfo. When that bit is clear, GetCalibrationReading
 * appends the same two raw channels for that call only. Bit 17 chooses which temperature channel
 * backs the raw reading, and ReadingByteLength is built up across DefineChannels and
 * CheckAddRawChannels.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Linq;
using PressureParameters = VelleNix.Configuration.Pressure140LinearisationConfigParameter;

namespace VelleNix
{
    /// <summary>
    /// Attributes and methods for PR140 Device class
    /// </summary>
    internal class PR140 : Device_1000R_HT, IPressureLinearisationDevice
    {
        internal PR140(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal PR140(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
            : base(modelInformation, supportedRevisions)
        {
        }

        #region "Protected Members"
        /// <summary>
        /// Defines the device specific calibration values
        /// </summary>
        /// <param name="length">The number of bytes used for calibration</param>
        protected override void DefineCalibration(int length)
        {
            // With subtype bit 16 set, every channel gets a CalibrationInfo built from 0 and
            // ConfigParameters instead of the base calibration.
            if ((ModelInformation.Subtype & 0x10000u) != 0)
            {
                foreach (var channel in Channels)
                    channel.Calibration = new CalibrationInfo(0, ConfigParameters);
            }
            else
                base.DefineCalibration(length);
        }

        protected override void InitializeName()
        {
            Name = "PR-140-xx";
            Description = "Ixritro Scientific High Resolution Pressure Logger";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.PR140_icon;
        }

        /// <summary>
        /// Define specific channels for the PR140
        /// </summary>
        protected override void DefineChannels()
        {
            var pressureChannel = new KellerPressure((int)ModelInformation.Subtype);
            // This is set before CheckAddRawChannels, which adds to it; reversing the order would
            // overwrite the raw channel lengths.
            ReadingByteLength = pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);

            CheckAddRawChannels();
        }

        protected void CheckAddRawChannels()
        {
            if ((ModelInformation.Subtype & 0x10000u) != 0)
            {
                Channel rawTemp = GetRawTemperatureChannel();
                Channel rawPressure = new GenericRawChannel(4);

                // Raw pressure is added before raw temperature, which fixes their order in each
                // reading.
                MeasurementChannels.Add(rawPressure);
                MeasurementChannels.Add(rawTemp);

                ReadingByteLength += rawPressure.Length + rawTemp.Length;
            }
        }

        /// <summary>
        /// Loads the configuration parameters for the PR140 device
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // The base parameters load first, so the linearisation entry replaces whatever the
            // base stored under that key.
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter(156);
        }
        #endregion

        #region Internal Members
        internal PressureParameters.LinearisationCoefficients LinearisationCoefficients
        {
            // The explicit cast throws InvalidCastException if the linearisation entry is of
            // another type.
            get { return ((PressureParameters)ConfigParameters[ConfigTypes.Linearisation]).Coefficients; }
        }

        internal void WriteLinearisationCoefficients(bool readAfter = true)
        {
            try
            {
                // Builds a write-back collection from a copy of the current configuration bytes;
                // TempWriteBackConfig refers to the same collection object as DefaultConfig.
                ConfigParameterCollection DefaultConfig = new ConfigParameterCollection((byte[])Configuration.Clone());
                ConfigParameterCollection TempWriteBackConfig = DefaultConfig;

                // A clone of the live linearisation parameter has its bytes refreshed from its
                // values, then it is written with the live parameter passed as the second
                // argument.
                TempWriteBackConfig[ConfigTypes.Linearisation] = ConfigParameters[ConfigTypes.Linearisation].Clone();
                TempWriteBackConfig[ConfigTypes.Linearisation].UpdateBytes();

                OperationProgress.Total = 2;
                // Enters config mode and, only when readAfter is true, resets the device before
                // writing.
                ToggleConfiguration(true); // Config mode
                if (readAfter)      
                    ResetDevice();              // Reset device

                WriteConfigParam(TempWriteBackConfig[ConfigTypes.Linearisation], ConfigParameters[ConfigTypes.Linearisation]);


                IncrementProgress();
            }
            finally
            {
                // Runs even when the write throws, clearing progress and raising the progress,
                // status and Configuration notifications.
                OperationProgress.Reset();
                OnProgressChanged();
                OnStatusChanged();
                OnPropertyChanged("Configuration");
            }
        }

        internal virtual ReadingValue GetCalibrationReading()
        {
            if (CheckForDuplicate() != DevicePingReturn.DeviceConnectedOK)
                throw new DeviceException(ExceptionsRes.DeviceNotFound);

            Channel[] channels;
            ReadingData[] readings;
            byte[] data;
            int i;
            DateTime timestamp = DateTime.UtcNow;

            // With bit 16 set, the raw channels are already the last two measurement channels;
            // otherwise they are appended for this call only.
            if (ModelInformation.Subtype.BitTest(16))
            {
                readings = new ReadingData[MeasurementChannels.Count];
                channels = MeasurementChannels.ToArray();
            }
            else
            {
                readings = new ReadingData[MeasurementChannels.Count + 2];
                channels = MeasurementChannels.Concat(new Channel[] { new GenericRawChannel(4), GetRawTemperatureChannel()}).ToArray();
            }

            // Enumerable.Reverse leaves the array intact. Because the last two channels are raw
            // pressure and raw temperature, only their bytes are requested.
            int calibrationLength = channels.Reverse().Take(2).Sum(b => b.Length);
            byte[] rdgArray;
            DateTime nowPoint;

            // Command byte 122 expects calibrationLength bytes in reply.
            Command.CommandStruct cs = new Command.CommandStruct(
                new byte[] { 122 },
                calibrationLength, 100, 1000,
                3, true, true);

            if (Stream.SendCommandCollectResponse(cs, out rdgArray))
            {
                // The timestamp is the midpoint between the start and the response, rounded to the
                // second and converted to local time.
                nowPoint = DateTimeExtensions.Round(timestamp.AddTicks((DateTime.UtcNow - timestamp).Ticks / 2), DateTimeExtensions.RoundTo.Second).ToLocalTime();

                data = new byte[channels.Sum(b => b.Length)];
                // The response fills the tail of data and leaves the leading bytes for the other
                // channels at zero. With lengths of, say, 4, 4 and 3, data has 11 bytes and the 7
                // response bytes go to indices 4-10.
                Array.Copy(rdgArray, 0, data, data.Length - calibrationLength, calibrationLength);

                int byteIdx;

                i = 0;
                byteIdx = 0;

                // Each channel decodes from byteIdx and advances it by its Length, so the channel
                // order must match the byte layout.
                foreach (var c in channels)
                {
                    double val = c.TranslateBytesToReading(data, byteIdx);
                    byteIdx += c.Length;
                    readings[i++] = new ReadingData(val, ReadingStatus.OK, string.Empty);
                }

                return new ReadingValue(readings, nowPoint) { Data = data };
            }

            // Reached when the command returns no valid response.
            throw new DeviceException(ExceptionsRes.UnableToGetCalibrationReading);
        }

        protected virtual Channel GetRawTemperatureChannel()
        {
            Channel rawTemp;

            // Subtype bit 17 selects the RTD channel; otherwise the LTC2484 internal temperature
            // channel is used, and either one is flagged as diagnostic.
            if (ModelInformation.Subtype.BitTest(17))
                rawTemp = new RealTempRTDChannel(Resources.ChannelType_Temperature);
            else
                rawTemp = new LTC2484InternalVPTATTemperatureChannel(Resources.ChannelType_Temperature);

            rawTemp.IsDiagnostic = true;
            return rawTemp;
        }
        #endregion

        #region IPressureLinearisationDevice
        /// <summary>
        /// The explicit interface members forward to the internal members of the same name.
        /// </summary>
        PressureParameters.LinearisationCoefficients IPressureLinearisationDevice.LinearisationCoefficients
        {
            get
            {
                return LinearisationCoefficients;
            }
        }

        void IPressureLinearisationDevice.WriteLinearisationCoefficients(bool readAfter)
        {
            WriteLinearisationCoefficients(readAfter);
        }

        ReadingValue IPressureLinearisationDevice.GetCalibrationReading()
        {
            return GetCalibrationReading();
        }
        #endregion
    }
}
