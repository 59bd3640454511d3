/*
 * Converts a device's trigger settings between a TriggerSettings object and packed configuration
 * bytes. TranslateToParameter decodes a TriggerOptions status byte at position 0, four setpoint
 * values from position 1 and, if the parameter has a sample count, an exponent and multiplier pair
 * after them. TranslateToBytes writes the same layout from _settings. Subclasses define how one
 * setpoint value is encoded through the two abstract methods. Every setpoint is scaled against
 * Channels[0], so at least one channel must be set before either direction runs.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using System;

namespace VelleNix
{
    /// <summary>
    /// Generic TriggerSettings configuration parameter implementation used for some configuration
    /// parameters.
    /// </summary>
    internal abstract class TriggerSettingsConfigParameter : ConfigurationParameter
    {
        #region Enums

        /// <summary>
        /// Bits of the status byte. They combine, so 0x0D means LowEnabled, HighEnabled and Window
        /// together.
        /// </summary>
        [Flags]
        protected enum TriggerOptions
        {
            None = 0,
            Window = 1,
            FillMemory = 2,
            HighEnabled = 4,
            LowEnabled = 8
        }

        #endregion

        private bool _hasSampleCount; // flag to indicate parameter supports sample count

        // flag to indicate parameter supports a separate Window setting from trigger mode
        private bool _hasTriggerWindow;

        private Channel[] _channels;

        private bool _fillMemoryEnabled;

        /// <summary>
        /// Gives Window handling to parameters that lack a separate window setting; both status
        /// methods test it after _hasTriggerWindow.
        /// </summary>
        private bool _triggerWindowEnabled;

        /// <summary>
        /// Backed by _triggerWindowEnabled, not _hasTriggerWindow.
        /// </summary>
        protected bool HasTriggerWindow
        {
            get { return _triggerWindowEnabled; }
            set { _triggerWindowEnabled = value; }
        }

        protected bool TriggerFillMemory
        {
            get { return _fillMemoryEnabled; }
            set { _fillMemoryEnabled = value; }
        }

        /// <summary>
        /// Subclasses may read the array, and code in the same assembly may replace it after
        /// construction.
        /// </summary>
        protected internal Channel[] Channels
        {
            protected get { return _channels; }
            set { _channels = value; }
        }

        private TriggerSettings _settings = new TriggerSettings();

        /// <summary>
        /// Assigning re-encodes the new settings at once through TranslateToBytes. Changes made to
        /// _settings any other way reach the bytes only on the next TranslateToBytes.
        /// </summary>
        internal TriggerSettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                TranslateToBytes();
            }
        }

        protected override void TranslateToParameter(byte[] data)
        {
            TranslateStatusToParameter(data);
            int offset = TranslateSettingsToParameters(1, data);

            if (_hasSampleCount)
            {
                // Sample count
                _settings.Samples = TranslateSampleCountToParameter(offset, data);
            }
        }

        /// <summary>
        /// Reads the same layout whatever the mode: the bytes at offset, +1, +2 and +3 are low
        /// start, low stop, high start and high stop. Setpoint takes the start values, so after
        /// decoding it equals StartSetpoint. The returned offset is four past the input.
        /// </summary>
        protected virtual int TranslateSettingsToParameters(int offset, byte[] data)
        {
            SetpointLimits setpoint = new SetpointLimits();
            SetpointLimits startSetpoint = new SetpointLimits();
            SetpointLimits stopSetpoint = new SetpointLimits();

            setpoint.Low = startSetpoint.Low = TranslateSettingToParameter(offset, _channels[0], data);
            offset++;
            stopSetpoint.Low = TranslateSettingToParameter(offset, _channels[0], data);
            offset++;
            setpoint.High = startSetpoint.High = TranslateSettingToParameter(offset, _channels[0], data);
            offset++;
            stopSetpoint.High = TranslateSettingToParameter(offset, _channels[0], data);

            offset++;

            _settings.Setpoint = setpoint;
            _settings.StartSetpoint = startSetpoint;
            _settings.StopSetpoint = stopSetpoint;

            return offset;
        }

        /// <summary>
        /// The mode is chosen in this order. With _hasTriggerWindow, the Window bit picks Window or
        /// TwoPoint. Otherwise _triggerWindowEnabled forces Window, and with neither flag the mode
        /// is Simple. For example, status 0x05 with _hasTriggerWindow gives high on, low off and
        /// Window mode.
        /// </summary>
        protected virtual void TranslateStatusToParameter(byte[] data)
        {
            TriggerOptions status = (TriggerOptions)data[0];
            TriggerStatus triggerStatus = new TriggerStatus();
            triggerStatus.IsLowTriggerEnabled = (status & TriggerOptions.LowEnabled) == TriggerOptions.LowEnabled;
            triggerStatus.IsHighTriggerEnabled = (status & TriggerOptions.HighEnabled) == TriggerOptions.HighEnabled;

            if (_hasTriggerWindow)
            {
                if ((status & TriggerOptions.Window) == TriggerOptions.Window)
                {
                    triggerStatus.TriggerMode = TriggerMode.Window;
                }
                else
                {
                    triggerStatus.TriggerMode = TriggerMode.TwoPoint;
                }
            }
            else if (HasTriggerWindow)
            {
                triggerStatus.TriggerMode = TriggerMode.Window;
            }
            else
            {
                triggerStatus.TriggerMode = TriggerMode.Simple;
            }

            // Without fill-memory support, FillMemoryOnFirstTrigger keeps the value a new
            // TriggerStatus starts with.
            if (TriggerFillMemory)
            {
                triggerStatus.FillMemoryOnFirstTrigger = (status & TriggerOptions.FillMemory) == TriggerOptions.FillMemory;
            }

            _settings.Status = triggerStatus;
        }

        /// <summary>
        /// The low nibble of the first byte is a shift E and the second byte is M, giving (M + 1)
        /// &lt;&lt; E. For example, bytes 2 and 249 decode to 250 &lt;&lt; 2 = 1000.
        /// </summary>
        protected virtual int TranslateSampleCountToParameter(int offset, byte[] data)
        {
            int multiplier = data[offset] & 0x0f;
            return ((data[offset + 1] + 1) << (multiplier));
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            int offset = TranslateSettingsToBytes(1);

            if (_hasSampleCount)
            {
                // Sample count
                TranslateSampleCountToBytes(offset);
            }
        }

        protected virtual void TranslateStatusToBytes()
        {
            TriggerOptions status = TriggerOptions.None;
            TriggerStatus triggerStatus = _settings.Status;

            if (triggerStatus.IsLowTriggerEnabled)
            {
                status |= TriggerOptions.LowEnabled;
            }

            if (triggerStatus.IsHighTriggerEnabled)
            {
                status |= TriggerOptions.HighEnabled;
            }

            // A parameter with a separate window setting sets the bit only in Window mode. One
            // with _triggerWindowEnabled sets it in every mode but TwoPoint, Simple included.
            if ((_hasTriggerWindow && triggerStatus.TriggerMode == TriggerMode.Window) ||
                (_triggerWindowEnabled && triggerStatus.TriggerMode != TriggerMode.TwoPoint))
            {
                status |= TriggerOptions.Window;
            }

            if (_fillMemoryEnabled && triggerStatus.FillMemoryOnFirstTrigger)
            {
                status |= TriggerOptions.FillMemory;
            }

            // Position 0 matches the data[0] that TranslateStatusToParameter reads.
            CopyToConfig((byte)status, 0);
        }

        /// <summary>
        /// Both branches advance offset by four, so a sample count follows at the same position
        /// either way. Simple and Window write only Setpoint, at offset and offset + 2. TwoPoint
        /// fills all four positions in the order the decoder reads them.
        /// </summary>
        protected virtual int TranslateSettingsToBytes(int offset)
        {
            if (_settings.Status.TriggerMode == TriggerMode.Simple ||
                _settings.Status.TriggerMode == TriggerMode.Window)
            {
                TranslateSettingToBytes(offset, _settings.Setpoint.Low, _channels[0]);
                offset += 2;
                TranslateSettingToBytes(offset, _settings.Setpoint.High, _channels[0]);
                offset += 2;
            }
            else
            {
                TranslateSettingToBytes(offset, _settings.StartSetpoint.Low, _channels[0]);
                offset++;
                TranslateSettingToBytes(offset, _settings.StopSetpoint.Low, _channels[0]);
                offset++;
                TranslateSettingToBytes(offset, _settings.StartSetpoint.High, _channels[0]);
                offset++;
                TranslateSettingToBytes(offset, _settings.StopSetpoint.High, _channels[0]);
                offset++;
            }
            return offset;
        }

        /// <summary>
        /// Inverse of TranslateSampleCountToParameter: E = ceil(log2 S - 8), at least 0, and M =
        /// ceil(S / 2^E) - 1. For S = 1000, E = ceil(1.97) = 2 and M = 249. Counts not divisible by
        /// 2^E round up, so 1001 gives M = 250 and is read back as 1004.
        /// </summary>
        protected virtual void TranslateSampleCountToBytes(int offset)
        {
            byte[] scratch = new byte[2];
            int samples = _settings.Samples;

            // Counts below 1, including 0 and negatives, are sent as 1. The cap 2^23 = 256 * 2^15
            // is the largest count that a multiplier of 255 and a four-bit exponent can express.
            if (samples < 1)
            {
                samples = 1;
            }
            else if (samples > 8388608) // 2^23
            {
                samples = 8388608;
            }

            // Exponent = Ceil( Log_2( S ) - 8 ) = Ceil( Log_10( S ) / Log_10( 2 ) - 8 )
            int exponent = (int)Math.Ceiling(Math.Log(samples) / Math.Log(2) - 8);
            // Counts of 256 or less give E = 0, so M = S - 1. For S = 1 the raw value is -8,
            // raised to 0.
            if (exponent < 0)
            {
                exponent = 0;
            }

            // M = [ S / ( 2^E ) ] - 1 = Ceil( S / ( 2^E ) ) - 1
            int multiplier = (int)Math.Ceiling(samples / (double)(1 << exponent)) - 1;

            // These caps keep the byte casts from wrapping.
            if (exponent > byte.MaxValue)
            {
                exponent = byte.MaxValue;
            }

            if (multiplier > byte.MaxValue)
            {
                multiplier = byte.MaxValue;
            }

            scratch[0] = (byte)exponent;
            scratch[1] = (byte)multiplier;

            CopyToConfig(scratch, offset, 2);
        }

        protected abstract double TranslateSettingToParameter(int offset, Channel channel, byte[] data);

        protected abstract void TranslateSettingToBytes(int offset, double value, Channel channel);

        /// <summary>
        /// Stores the capability flags and channels but encodes nothing here. The parameter is tied
        /// to the WriteTriggerSettings command and is updated on configuration.
        /// </summary>
        internal TriggerSettingsConfigParameter(int length, int id, bool hasTriggerWindow, bool triggerWindowEnabled, bool fillMemory, bool hasSampleCount, Channel[] channels)
            : base("Trigger Settings", length, id)
        {
            _channels = channels;
            _triggerWindowEnabled = triggerWindowEnabled;
            _fillMemoryEnabled = fillMemory;
            _hasTriggerWindow = hasTriggerWindow;
            _hasSampleCount = hasSampleCount;
            AssociatedCommand = COMCommand.WriteTriggerSettings;
            _UpdateOn = UpdateOn.Configuration;
        }
    }
}
