/*
 * Encodes and decodes trigger settings between a TriggerSettings object and a configuration byte
 * block. Byte 0 holds TriggerOptions flags, setpoint values follow from index 1 through abstract
 * per-value methods that subclasses supply, and an optional two-byte sample count comes after
 * them. Assigning Settings re-encodes at once through TranslateToBytes, while TranslateToParameter
 * fills _settings from received bytes. The _hasLog, HasTriggerWindow, TriggerFillMemory and
 * _hasSampleCount flags, set in the constructor, decide which modes and fields are read and
 * written.
 */
namespace VelleNix
{
    using System;
    using VelleNix.Channels;
    using VelleNix.Configuration;

    #region Internal Classes

    /// <summary>
    /// Enables the user to configure trigger settings.
    /// </summary>
    internal abstract class TriggerSettingsConfigParameter : ConfigurationParameter
    {
        #region Fields

        private bool _hasLog;
        private bool _hasSampleCount;
        private Channel[] _channels;
        private bool _hasTriggerWindow;
        private bool _hasTriggerFillMemory;
        private TriggerSettings _settings;

        #endregion

        #region Constructor

        /// <summary>
        /// _settings is assigned through the field, not the Settings property, so no bytes are
        /// encoded here; encoding first happens when Settings is assigned.
        /// </summary>
        internal TriggerSettingsConfigParameter(int address, int id, bool hasLog, bool hasTriggerWindow,
            bool hasTriggerFillMemory, bool hasSampleCount, Channel[] ch) : base("Trigger Settings", address, id)
        {
            _settings = new TriggerSettings();
            _channels = ch;
            HasTriggerWindow = hasTriggerWindow;
            TriggerFillMemory = hasTriggerFillMemory;
            _hasLog = hasLog;
            _hasSampleCount = hasSampleCount;
            AssociatedCommand = COMCommand.WriteTriggerSettings;
            _UpdateOn = UpdateOn.Configuration;

        }
        #endregion

        #region Flags

        /// <summary>
        /// Bit layout of byte 0: bit 0 window mode, bit 1 fill memory, bit 2 high trigger enabled,
        /// bit 3 low trigger enabled.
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

        #region Properties

        protected Boolean HasTriggerWindow
        {
            get { return _hasTriggerWindow; }
            set { _hasTriggerWindow = value; }
        }
        protected Boolean TriggerFillMemory
        {
            get { return _hasTriggerFillMemory; }
            set { _hasTriggerFillMemory = value; }
        }
        /// <summary>
        /// Getter is protected and setter internal; the shown methods read only _channels[0], so
        /// the array must hold at least one channel before any translation.
        /// </summary>
        protected internal Channel[] Channels
        {
            protected get { return _channels; }
            set { _channels = value; }
        }

        internal TriggerSettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                TranslateToBytes();
            }
        }
        #endregion

        #region Methods
        protected abstract double TranslateSettingToParameter(int i, Channel channel, byte[] p);
        protected abstract void TranslateSettingToBytes(int i, double value, Channel channel);

        /// <summary>
        /// Status must be read first because setpoints start at index 1; the returned index k
        /// points at the sample count bytes.
        /// </summary>
        protected override void TranslateToParameter(byte[] p)
        {
            TranslateStatusToParameter(p);
            int k = TranslateSettingsToParameters(1, p);
            if (_hasSampleCount)
                _settings.Samples = TranslateSampleCountToParameter(k, p);
        }
        /// <summary>
        /// Reads four values at indices i to i+3; Setpoint and StartSetpoint share the first and
        /// third values while StopSetpoint takes the second and fourth. Starting at 1 it returns 5.
        /// </summary>
        protected virtual int TranslateSettingsToParameters(int i, byte[] p)
        {
            var high = new SetpointLimits();
            var start = new SetpointLimits();
            var stop = new SetpointLimits();

            high.Low = start.Low = TranslateSettingToParameter(i, _channels[0], p);
            i++;
            stop.Low = TranslateSettingToParameter(i, _channels[0], p);
            i++;

            high.High = start.High = TranslateSettingToParameter(i, _channels[0], p);
            i++;
            stop.High = TranslateSettingToParameter(i, _channels[0], p);
            i++;

            _settings.Setpoint = high;
            _settings.StartSetpoint = start;
            _settings.StopSetpoint = stop;

            return i;
        }
        protected virtual void TranslateStatusToParameter(byte[] p)
        {
            // The whole byte is cast; bits other than the four flags do not affect the mask tests
            // below.
            var state = (TriggerOptions)p[0];

            var stat = new TriggerStatus();
            stat.IsLowTriggerEnabled = (state & TriggerOptions.LowEnabled) == TriggerOptions.LowEnabled;
            stat.IsHighTriggerEnabled = (state & TriggerOptions.HighEnabled) == TriggerOptions.HighEnabled;

            // With a log, the Window bit chooses Window or TwoPoint; without one, the mode follows
            // HasTriggerWindow and the byte does not affect it.
            if (_hasLog)
            {
                if ((state & TriggerOptions.Window) == TriggerOptions.Window)
                    stat.TriggerMode = TriggerMode.Window;
                else
                    stat.TriggerMode = TriggerMode.TwoPoint;
            }
            else if (HasTriggerWindow)
                stat.TriggerMode = TriggerMode.Window;
            else
                stat.TriggerMode = TriggerMode.Simple;

            if (TriggerFillMemory)
                stat.FillMemoryOnFirstTrigger = (state & TriggerOptions.FillMemory) == TriggerOptions.FillMemory;

            _settings.Status = stat;
        }
        /// <summary>
        /// Low 4 bits of p[i] are a power-of-two multiplier and p[i+1] holds count minus one; for
        /// example p[i] = 2 and p[i+1] = 199 give (199 + 1) &lt;&lt; 2 = 800.
        /// </summary>
        protected virtual int TranslateSampleCountToParameter(int i, byte[] p)
        {
            int timebase = p[i] & 0x0F; // get the lower 4 bits
            return (p[i + 1] + 1) << timebase;
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            int i = TranslateSettingsToBytes(1);
            if (_hasSampleCount)
                TranslateSampleCountToBytes(i);
        }
        protected virtual void TranslateStatusToBytes()
        {
            TriggerOptions ret = TriggerOptions.None;
            var stat = _settings.Status;
            if (stat.IsLowTriggerEnabled)
                ret |= TriggerOptions.LowEnabled;
            if (stat.IsHighTriggerEnabled)
                ret |= TriggerOptions.HighEnabled;

            // Window is also set for Simple mode when HasTriggerWindow is true, because only
            // TwoPoint is excluded in that case.
            if ((_hasLog && stat.TriggerMode == TriggerMode.Window) || (HasTriggerWindow && stat.TriggerMode != TriggerMode.TwoPoint))
                ret |= TriggerOptions.Window;

            if (TriggerFillMemory && stat.FillMemoryOnFirstTrigger)
                ret |= TriggerOptions.FillMemory;

            CopyToConfig((byte)ret, 0);
        }
        /// <summary>
        /// Simple and Window write two values two indices apart, TwoPoint writes four values one
        /// index apart; both advance i by 4, so the sample count lands at the same index.
        /// </summary>
        protected virtual int TranslateSettingsToBytes(int i)
        {
            if (_settings.Status.TriggerMode == TriggerMode.Simple || _settings.Status.TriggerMode == TriggerMode.Window)
            {
                TranslateSettingToBytes(i, _settings.Setpoint.Low, _channels[0]);
                i += 2;
                TranslateSettingToBytes(i, _settings.Setpoint.High, _channels[0]);
                i += 2;
            }
            else
            {
                TranslateSettingToBytes(i, _settings.StartSetpoint.Low, _channels[0]);
                i++;
                TranslateSettingToBytes(i, _settings.StopSetpoint.Low, _channels[0]);
                i++;
                TranslateSettingToBytes(i, _settings.StartSetpoint.High, _channels[0]);
                i++;
                TranslateSettingToBytes(i, _settings.StopSetpoint.High, _channels[0]);
                i++;
            }
            return i;
        }
        /// <summary>
        /// Samples are clamped to 1..0x800000 (2^23), so timebase is at most 23 - 8 = 15; the
        /// encoded count rounds up to a multiple of 2^timebase.
        /// </summary>
        protected virtual void TranslateSampleCountToBytes(int i)
        {
            var conf = new byte[2];
            int samples = _settings.Samples;

            if (samples < 1)
                samples = 1;
            else if (samples > 0x800000)
                samples = 0x800000;

            // Timebase is a value between 0 and 15 inclusively.
            int timebase = (int)Math.Ceiling(Math.Log(samples) / Math.Log(2) - 8);

            if (timebase < 0)
                timebase = 0;

            // For 800 samples: log2(800) is about 9.64, so timebase = ceil(1.64) = 2 and
            // sampleCount = ceil(800 / 4) - 1 = 199, which TranslateSampleCountToParameter decodes
            // back to 800.
            int sampleCount = (int)Math.Ceiling((double)samples / (1 << timebase)) - 1;

            if (timebase > 255)
                timebase = 255;

            if (sampleCount > 255)
                sampleCount = 255;

            conf[0] = (byte)timebase;
            conf[1] = (byte)sampleCount;
            CopyToConfig(conf, i, 2);
        }
        #endregion
    }
    #endregion
}
