/*
 * Converts a trigger configuration block inside the shared configuration byte array to and from an
 * sTriggerSettings value. The block starts at Location with one status byte of TriggerOptions
 * flags. Four setpoint slots follow, laid out according to the trigger mode, and then two
 * sample-count bytes when sample counting is enabled. Both directions handle the status first,
 * because the mode it carries picks the setpoint layout, and each step returns the location where
 * the next step begins. Subclasses supply the conversion of each single setpoint value through the
 * two abstract setting translators.
 */
using System;
using VelleNix.Resources;
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Capability flags fixed in the constructor decide which status bits are read and written. The
    /// constructor also stores the channels and ties this parameter to the WriteTriggerSettings
    /// command.
    /// </summary>
    internal abstract class TriggerSettings : ConfigurationParameter
    {
        /// <summary>
        /// When set, the window bit of the status byte chooses between Window and TwoPoint modes.
        /// </summary>
        private bool _triggerTwoPoint;
        /// <summary>
        /// Enables the two sample-count bytes that follow the setpoints.
        /// </summary>
        private bool _sampleCount;
        private Channel[] _channels;
        private sTriggerSettings _settings;

        /// <summary>
        /// Without two-point support, this forces Window mode on decode and sets the window bit on
        /// encode for any mode other than TwoPoint.
        /// </summary>
        protected bool HasTriggerWindow { get; set; }

        protected bool TriggerFillMemory { get; set; }

        /// <summary>
        /// Only the first channel is used, and it is used for every setpoint conversion.
        /// </summary>
        protected internal Channel[] Channels
        {
            protected get
            {
                return _channels;
            }
            set
            {
                _channels = value;
            }
        }

        internal sTriggerSettings Settings
        {
            get { return _settings; }
            // Assigning the settings immediately re-encodes them into the configuration bytes.
            set
            {
                _settings = value;
                TranslateToBytes();
            }    
        }

        internal TriggerSettings(int location, int length, byte[] _configBytes, bool triggerTwoPoint, bool triggerWindow, bool triggerFillMemory, bool sampleCount, Channel[] channels)
			: base("Trigger Settings", location, length, _configBytes)
        {
            _settings = new sTriggerSettings();
            _channels = channels;
            HasTriggerWindow = triggerWindow;
            TriggerFillMemory = triggerFillMemory;
            _triggerTwoPoint = triggerTwoPoint;
            _sampleCount = sampleCount;

            AssociatedCommand = COMCommand.WriteTriggerSettings;
        }

        protected override void TranslateToParameter()
        {
            TranslateStatusToParameter();
            // Setpoints start one byte past the status byte, and the returned location is where
            // the sample count begins.
            int nextLocation = TranslateSettingsToParameters(Location + 1);
            if (_sampleCount)
				_settings.Samples = TranslateSampleCountToParameter(nextLocation);
        }

        protected virtual int TranslateSettingsToParameters(int location)
        {
            // Simple and Window modes read Low and High two locations apart. TwoPoint mode places
            // start and stop values one location apart, in the order start low, stop low, start
            // high, stop high.
            if (_settings.Status.TriggerMode == TriggerMode.Simple || _settings.Status.TriggerMode == TriggerMode.Window)
            {
                SetpointLimits newSetpoint = new SetpointLimits();

                newSetpoint.Low = TranslateSettingToParameter(location, _channels[0]);
                location += 2;
                newSetpoint.High = TranslateSettingToParameter(location, _channels[0]);
                location += 2;

                _settings.Setpoint = newSetpoint;
            }
            else
            {
                SetpointLimits newStartSetpoint = new SetpointLimits();
                SetpointLimits newStopSetpoint = new SetpointLimits();

                newStartSetpoint.Low = TranslateSettingToParameter(location, _channels[0]);
                location++;
                newStopSetpoint.Low = TranslateSettingToParameter(location, _channels[0]);
                location++;
                newStartSetpoint.High = TranslateSettingToParameter(location, _channels[0]);
                location++;
                newStopSetpoint.High = TranslateSettingToParameter(location, _channels[0]);
                location++;

                _settings.StartSetpoint = newStartSetpoint;
                _settings.StopSetpoint = newStopSetpoint;
            }
            return location;
        }

        /// <summary>
        /// Subclasses decode the raw setting at location into a value for the given channel.
        /// </summary>
        protected abstract double TranslateSettingToParameter(int location, Channel channel);

        protected virtual void TranslateStatusToParameter()
        {
            TriggerOptions tOptions = (TriggerOptions)FullConfigurationBytes[Location];

            sTriggerStatus newStatus = new sTriggerStatus();

            newStatus.IsLowTriggerEnabled = (tOptions & TriggerOptions.LowEnabled) == TriggerOptions.LowEnabled;
            newStatus.IsHighTriggerEnabled = (tOptions & TriggerOptions.HighEnabled) == TriggerOptions.HighEnabled;

            // For example, a status byte of 0x0D with two-point support gives Low and High enabled
            // in Window mode. The same byte with neither two-point nor window support gives Simple
            // mode.
            if (_triggerTwoPoint)
            {
                if ((tOptions & TriggerOptions.Window) == TriggerOptions.Window)
                    newStatus.TriggerMode = TriggerMode.Window;
                else
                    newStatus.TriggerMode = TriggerMode.TwoPoint;
            }
            else if (HasTriggerWindow)
                newStatus.TriggerMode = TriggerMode.Window;
            else
                newStatus.TriggerMode = TriggerMode.Simple;

            // When fill-memory is unsupported, the flag keeps the default of a new sTriggerStatus.
            if (TriggerFillMemory)
                newStatus.FillMemoryOnFirstTrigger = (tOptions & TriggerOptions.FillMemory) == TriggerOptions.FillMemory;

            _settings.Status = newStatus;
        }

        protected virtual int TranslateSampleCountToParameter(int location)
        {
            // Only the low nibble holds the exponent, and the second byte stores the multiplier
            // minus one. So bytes 2 and 99 decode to 100 << 2 = 400 samples.
            int exp = FullConfigurationBytes[location] & 0x0F;
            int mult = FullConfigurationBytes[location + 1] + 1;

            return mult << exp;
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            int nextLocation = TranslateSettingsToBytes(Location + 1);
            if (_sampleCount)
                TranslateSampleCountToBytes(nextLocation);
        }

        protected virtual void TranslateStatusToBytes()
        {
            TriggerOptions tOption = TriggerOptions.None;
            sTriggerStatus status = _settings.Status;

            if (status.IsLowTriggerEnabled)
                tOption |= TriggerOptions.LowEnabled;
            if (status.IsHighTriggerEnabled)
                tOption |= TriggerOptions.HighEnabled;
            // With HasTriggerWindow, Simple mode also sets the window bit.
            if (((_triggerTwoPoint && status.TriggerMode == TriggerMode.Window) || (HasTriggerWindow && status.TriggerMode != TriggerMode.TwoPoint)))
                tOption |= TriggerOptions.Window;
            if ((TriggerFillMemory && status.FillMemoryOnFirstTrigger))
                tOption |= TriggerOptions.FillMemory;

            // The whole status byte is replaced, so any bits not listed in TriggerOptions are
            // cleared.
            FullConfigurationBytes[Location] = (byte)tOption;
        }

        protected virtual int TranslateSettingsToBytes(int location)
        {
            if (_settings.Status.TriggerMode == TriggerMode.Simple || _settings.Status.TriggerMode == TriggerMode.Window)
            {
                TranslateSettingToBytes(location, _settings.Setpoint.Low, _channels[0]);
                location += 2;
                TranslateSettingToBytes(location, _settings.Setpoint.High, _channels[0]);
                location += 2;
            }
            else
            {
                TranslateSettingToBytes(location, _settings.StartSetpoint.Low, _channels[0]);
                location++;
                TranslateSettingToBytes(location, _settings.StopSetpoint.Low, _channels[0]);
                location++;
                TranslateSettingToBytes(location, _settings.StartSetpoint.High, _channels[0]);
                location++;
                TranslateSettingToBytes(location, _settings.StopSetpoint.High, _channels[0]);
                location++;
            }
            return location;
        }
        protected abstract void TranslateSettingToBytes(int location, double value, Channel channel);

        protected virtual void TranslateSampleCountToBytes(int location)
        {
            byte[] bytes = new byte[2];
            int samples = _settings.Samples;
            // Counts are clamped to 1 through 8388608, which is 256 << 15, the largest value a
            // nibble exponent and a byte multiplier can express.
            if (samples < 1)
                samples = 1;
            else if (samples > 8388608)
                samples = 8388608;

            double logVal = Math.Log(samples) / Math.Log(2);
            // The exponent is the smallest one that keeps the multiplier within 256, and the
            // multiplier rounds up. So 1000 gives exp 2 and mult 249, while 1001 gives exp 2 and
            // mult 250, which decodes back to 1004.
            int exp = (int)(Math.Ceiling(logVal - 8.0));
            if (exp < 0) exp = 0;
            int mult = ((int)(Math.Ceiling((double)samples / (1 << exp)))) - 1;
            // A result that does not fit in a byte raises an ArgumentException with the translated
            // message.
            if (exp > 255 || mult > 255)
                throw new ArgumentException(Translations.InvalidTriggerSampleCount);
            bytes[0] = (byte)(exp & 0xFF);
            bytes[1] = (byte)(mult & 0xFF);

            // The two bytes are written at location, directly after the setpoints.
            Array.Copy(bytes, 0, FullConfigurationBytes, location, 2);
        }

        /// <summary>
        /// Bit values of the status byte, shared by the decode and encode paths.
        /// </summary>
        [Flags]
        protected enum TriggerOptions : int
        {
            None = 0,
            Window = 0x01,
            FillMemory = 0x02,
            HighEnabled = 0x04,
            LowEnabled = 0x08
        }
    }
}
