/*
 * Defines the PR140R2 pressure device and its IPressureLinearisationDevice support. That support
 * covers reading linearisation coefficients, writing them to the device and taking a raw
 * calibration reading. LoadConfigParameters registers the linearisation parameter, which both the
 * coefficient property and the write method read, so it must run before either. A calibration
 * reading sends one command and splits the response over the measurement channels, plus two
 * appended channels for some subtypes.
 */
using System;
using System.Linq;
using VelleNix.Configuration;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Definitions.Series1000.Commands;
using MTCommon.Extensions;
using VelleNix.Default;
using VelleNix.Drawing;
using System.Collections.Generic;
using static VelleNix.Device;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class PR140R2 : Device1000SeriesR2, IPressureLinearisationDevice
    {
        /// <summary>
        /// Casts the stored Linearisation entry to Pressure140LinearisationConfigParameter, so an
        /// entry of another type makes this getter throw InvalidCastException.
        /// </summary>
        internal Pressure140LinearisationConfigParameter.LinearisationCoefficients LinearisationCoefficients =>
            ((Pressure140LinearisationConfigParameter)ConfigParameters[ConfigTypes.Linearisation]).Coefficients;
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            Name = "PR140R2";
            Description = "Absolute 0-40bar pressure";
        }
        ///<inheritdoc/>
        protected override void InitializeIcon()
        {
            Icon = Resources.PR140_icon;
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            // The pressure channel is built from the full subtype value, and its length is the
            // whole reading length.
            Channel pc = new KellerPressure(ModelInformation.Subtype);
            ReadingByteLength = pc.Length;
            MeasurementChannels.Add(pc);
        }
        ///<inheritdoc/>
        protected override void LoadConfigParameters()
        {
            // Runs after the base, so the linearisation parameter is added to the collection that
            // the base has loaded.
            base.LoadConfigParameters();
            ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter(0x9D);
        }

        /// <summary>
        /// Writes the in-memory linearisation parameter to the device. Progress is cleared and
        /// change notifications are raised afterwards, even if a step throws.
        /// </summary>
        internal void WriteLinearisationCoefficients(bool reset = true)
        {
            ConfigParameterCollection configClone = default;
            try
            {
                // Copies the current configuration bytes into a new collection and places a
                // cloned, re-encoded linearisation parameter in it. The live ConfigParameters
                // entry is not the object re-encoded here.
                configClone = new ConfigParameterCollection((byte[])Configuration.Clone());
                configClone[ConfigTypes.Linearisation] = ConfigParameters[ConfigTypes.Linearisation].Clone();
                configClone[ConfigTypes.Linearisation].UpdateBytes();

                // The progress total is 2; this method increments it once, before the write.
                OperationProgress.Total = 2;

                // Configuration mode is switched on before the optional reset and the write.
                ToggleConfiguration(true);
                // Passing reset as false skips the device reset and goes straight to the write.
                if (reset)
                {
                    ResetDevice();
                }

                IncrementProgress();
                // WriteConfigParam receives the re-encoded clone together with the live parameter.
                WriteConfigParam(configClone[ConfigTypes.Linearisation], ConfigParameters[ConfigTypes.Linearisation]);
            }
            finally
            {
                // The finally block runs on success or failure, resetting progress and signalling
                // status, progress and Configuration changes.
                OperationProgress.Reset();
                OnProgressChanged();
                OnStatusChanged();
                OnPropertyChanged(nameof(Configuration));
            }
        }
        /// <summary>
        /// Takes one calibration reading by sending command 0x7A and decoding the reply into one
        /// ReadingData per channel. Each value is marked OK and stamped with the midpoint time of
        /// the exchange.
        /// </summary>
        internal virtual ReadingValue GetCalibrationReading()
        {
            // Any status other than Ready from the duplicate check is reported as device not
            // found.
            if (CheckForDuplicate() != Status.Ready)
            {
                throw new DeviceException(ExceptionsRes.DeviceNotFound);
            }

            IEnumerable<Channel> channels;

            ReadingData[] result;


            var utcNow = DateTime.UtcNow;

            // With subtype bit 16 set, only the measurement channels are read. Otherwise a raw
            // channel and a diagnostic RTD channel are appended, giving two extra results.
            if (ModelInformation.Subtype.BitTest(16))
            {
                result = new ReadingData[MeasurementChannels.Count];
                channels = MeasurementChannels;
            }
            else
            {
                result = new ReadingData[MeasurementChannels.Count + 2];
                channels = MeasurementChannels.Concat(new Channel[]
                {
                    new GenericRawChannel(0x04),
                    new RealTempRTDChannel("Process1"){IsDiagnostic = true}
                });
            }
            // Requests only the bytes of the last two channels. With bit 16 clear these are the
            // raw and diagnostic channels; with bit 16 set and a single pressure channel, it is
            // just that channel's length.
            var byteCount = channels.Reverse().Take(2).Sum(b => b.Length);

            var command = new Command.CommandStruct(new byte[] { 0x7A }, byteCount, 100, 1000, 3, true, true);

            if (Stream.SendCommandCollectResponse(command, out byte[] response))
            {
                // The timestamp is the start time plus half the round trip; for example, a start
                // at t with a 1.0 s reply gives t + 0.5 s. It is then rounded to the second and
                // converted to local time.
                DateTime runTime = utcNow.AddTicks((DateTime.UtcNow - utcNow).Ticks / 2)
                                         .Round(DateTimeExtensions.RoundTo.Second)
                                         .ToLocalTime();

                // rawData spans every channel, and the response is copied into its tail after all
                // but the last two channels. For example, with lengths P, R and D, rawData is
                // P+R+D bytes and the R+D response bytes start at offset P.
                byte[] rawData = new byte[channels.Sum(b => b.Length)];
                response.CopyTo(rawData, channels.Reverse().Skip(2).Sum(b => b.Length));

                int index, first;
                first = index = 0;
                // Channels decode in order from consecutive offsets, each step advancing first by
                // that channel's length.
                foreach (Channel channel in channels)
                {
                    var reading = channel.TranslateBytesToReading(rawData, first);
                    first += channel.Length;
                    result[index++] = new ReadingData(reading, ReadingStatus.OK, string.Empty);
                }

                // The assembled raw bytes are returned alongside the decoded values.
                return new ReadingValue(result, runTime)
                {
                    Data = rawData
                };
            }

            // Reached when SendCommandCollectResponse returns false.
            throw new DeviceException(ExceptionsRes.UnableToGetCalibrationReading);
        }

        /// <summary>
        /// The explicit interface members forward to the internal members, so callers going through
        /// IPressureLinearisationDevice get the same behaviour.
        /// </summary>
        Pressure140LinearisationConfigParameter.LinearisationCoefficients IPressureLinearisationDevice.LinearisationCoefficients => LinearisationCoefficients;

        void IPressureLinearisationDevice.WriteLinearisationCoefficients(bool reset) => WriteLinearisationCoefficients(reset);

        ReadingValue IPressureLinearisationDevice.GetCalibrationReading() => GetCalibrationReading();
    }
}
