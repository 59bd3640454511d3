/*
 * Defines a pressure device whose channels, calibration layout and calibration reading depend on
 * subtype bits. DefineChannels adds a KellerPressure channel and, when bit 16 (0x10000) of the
 * subtype is set, also a raw pressure channel and a diagnostic raw temperature channel. In that
 * case DefineCalibration gives every channel parameterless calibration info instead of the base
 * layout. LoadConfigParameters installs a Pressure140LinearisationConfigParameter, which
 * LinearisationCoefficients and WriteLinearisationCoefficients then read and write.
 * GetCalibrationReading sends one command and decodes the raw channel pair, appending that pair
 * only for the reading when the subtype did not add it.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Exceptions;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Backing class for the PR140
    /// </summary>
    internal class PR140 : Device_1000R_HT, IPressureLinearisationDevice
    {
        #region Calibration & Linearisation

        protected override void DefineCalibration(int calByteOffset)
        {
            // With bit 16 set, each channel gets a CalibrationInfo at offset 0 with no parameters
            // added, and calByteOffset is ignored.
            if (0 != (ModelInformation.Subtype & 0x10000u))
            {
                foreach (var c in Channels)
                {
                    c.Calibration = new CalibrationInfo(0, ConfigParameters);
                }
            }
            else
                base.DefineCalibration(calByteOffset);
        }

        #endregion Calibration & Linearisation

        #region Device creation and settings;

        protected override void InitializeName()
        {
            Name = f.A(-1943376924);
            Description = f.A(-1943376912);
        }

        protected override void InitializeIcon() => Icon = Resources.PR140_icon;

        protected override void DefineChannels()
        {
            // The whole subtype goes to KellerPressure. ReadingByteLength must be assigned here
            // before CheckAddRawChannels, which adds to it rather than replacing it.
            var kc = new KellerPressure((int)ModelInformation.Subtype);
            ReadingByteLength = kc.Length;
            MeasurementChannels.Add(kc);
            CheckAddRawChannels();
        }

        /// <summary>
        /// Adds the raw pressure and raw temperature channels when the subtype asks for them
        /// </summary>
        protected void CheckAddRawChannels()
        {
            if (0 != (ModelInformation.Subtype & 0x10000u))
            {
                var rt = GetRawTemperatureChannel();

                var rp = new GenericRawChannel(4);
                // Raw pressure is added before raw temperature. GetCalibrationReading relies on
                // these being the last two channels in this order.
                MeasurementChannels.Add(rp);
                MeasurementChannels.Add(rt);
                ReadingByteLength += rp.Length + rt.Length;
            }
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // This replaces the base linearisation entry after base loading. The cast in
            // LinearisationCoefficients depends on this type being stored under
            // ConfigTypes.Linearisation.
            ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter();
        }

        internal Pressure140LinearisationConfigParameter.LinearisationCoefficients LinearisationCoefficients
            => ((Pressure140LinearisationConfigParameter)ConfigParameters[ConfigTypes.Linearisation]).Coefficients;

        internal void WriteLinearisationCoefficients(bool reset = true)
        {
            try
            {
                ConfigParameterCollection original = new ConfigParameterCollection((byte[])Configuration.Clone());

                // A clone of the live linearisation parameter has its bytes rebuilt by
                // UpdateBytes. It is then passed to WriteConfigParam together with the live
                // parameter.
                ConfigParameterCollection params_ = new ConfigParameterCollection
                {
                    [ConfigTypes.Linearisation] = ConfigParameters[ConfigTypes.Linearisation].Clone()
                };
                params_[ConfigTypes.Linearisation].UpdateBytes();

                OperationProgress.Total = 2;
                ToggleConfiguration(true);
                // Passing false writes the coefficients without calling ResetDevice.
                if (reset)
                {
                    ResetDevice();
                }

                WriteConfigParam(params_[ConfigTypes.Linearisation], ConfigParameters[ConfigTypes.Linearisation]);
                IncrementProgress();
            }
            finally
            {
                // This runs even when a step throws, so progress is cleared and listeners are
                // notified after a failed write too.
                OperationProgress.Reset();
                OnProgressChanged();
                OnStatusChanged();
                OnPropertyChanged(f.A(-1943378944));
            }
        }

        /// <summary>
        /// Takes a single reading including the raw channels, for use during calibration
        /// </summary>
        /// <returns></returns>
        internal virtual ReadingValue GetCalibrationReading()
        {
            // A nonzero CheckForDuplicate result aborts with DeviceNotFound before any command is
            // sent.
            if (CheckForDuplicate() != 0)
            {
                throw new DeviceException(ExceptionsRes.DeviceNotFound);
            }

            IEnumerable<Channel> channels;
            ReadingData[] data;
            DateTime requestTime = DateTime.UtcNow;
            // With bit 16 set, MeasurementChannels already ends with the raw pressure and raw
            // temperature channels. Otherwise the same pair is appended for this reading only,
            // which needs two extra ReadingData slots.
            if (ModelInformation.Subtype.BitTest(16))
            {
                data = new ReadingData[MeasurementChannels.Count];
                channels = MeasurementChannels;
            } else {
                data = new ReadingData[MeasurementChannels.Count + 2];
                channels = MeasurementChannels.Concat(new Channel[] { new GenericRawChannel(4), GetRawTemperatureChannel() });
            }

            // The command asks only for the bytes of the last two channels, which are the raw
            // pair.
            int numBytes = channels.Reverse().Take(2).Sum(b => b.Length);
            byte[] readingBytes;
            Command.CommandStruct command = new Command.CommandStruct(new byte[] { 122 }, numBytes, 100, 1000, 3, true, true);
            if (Stream.SendCommandCollectResponse(command, out readingBytes))
            {
                // The timestamp is the midpoint between request and reply, rounded to whole
                // seconds and converted to local time.
                DateTime readingTime = requestTime.AddTicks((DateTime.UtcNow - requestTime).Ticks / 2).Round(MTCommon.Extensions.DateTimeExtensions.RoundTo.Seconds).ToLocalTime();
                byte[] raw = new byte[channels.Sum(b => b.Length)];
                // The reply is placed after the bytes of the preceding channels, and those bytes
                // stay zero. For example, channel lengths 6, 4 and 3 give numBytes 7, a 13-byte
                // buffer and a copy at offset 6.
                readingBytes.CopyTo(raw, channels.Reverse().Skip(2).Sum(b => b.Length));

                int idx = 0, chanOffset = 0;
                // Every channel, including those with zeroed bytes, is decoded at its running
                // offset and marked OK.
                foreach (var c in channels)
                {
                    double val = c.TranslateBytesToReading(raw, chanOffset);
                    chanOffset += c.Length;
                    data[idx++] = new ReadingData(val, ReadingStatus.OK, string.Empty);
                }

                return new ReadingValue(data, readingTime)
                {
                    Data = raw,
                };
            } else {
                throw new DeviceException(ExceptionsRes.UnableToGetCalibrationReading);
            }
        }

        /// <summary>
        /// Creates the diagnostic raw temperature channel matching the subtype
        /// </summary>
        /// <returns></returns>
        protected virtual Channel GetRawTemperatureChannel()
        {
            Channel c;
            // Bit 17 selects the RTD channel; otherwise the LTC2484 channel is used. Either way it
            // gets the same label and is flagged diagnostic.
            if (ModelInformation.Subtype.BitTest(17))
            {
                c = new RealTempRTDChannel(f.A(-1943381312));
            } else
            {
                c = new LTC2484InternalVPTATTemperatureChannel(f.A(-1943381312));
            }
            c.IsDiagnostic = true;
            return c;
        }

        #endregion Device creation and settings;

        #region IPressureLinearisationDevice Implementation

        /// <summary>
        /// These explicit interface members forward to the internal members above.
        /// </summary>
        Pressure140LinearisationConfigParameter.LinearisationCoefficients IPressureLinearisationDevice.LinearisationCoefficients => LinearisationCoefficients;

        void IPressureLinearisationDevice.WriteLinearisationCoefficients(bool reset) => WriteLinearisationCoefficients(reset);

        ReadingValue IPressureLinearisationDevice.GetCalibrationReading() => GetCalibrationReading();

        #endregion IPressureLinearisationDevice Implementation
    }
}
