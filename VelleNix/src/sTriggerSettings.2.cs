/*
 * Converts logger trigger settings between Settings values and the shared configuration buffer,
 * for several logger families. Each class overrides the per-setpoint and sample-count translators
 * of TriggerSettings. The TSR class also recodes the status byte and the setpoint block, and the
 * BoardR base sets a four-slot layout that its two subclasses fill in different ways. Reads turn
 * bytes into a raw value, then clamp and round it, and most of them also calibrate. Writes run the
 * other way. Every method works on FullConfigurationBytes at absolute offsets starting from
 * Location. Clone pairs a copied buffer with Settings.Clone().
 */
using System;
using System.Collections.Generic;
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// This structure contains the logger's trigger settings.
    /// </summary>
    internal class TriggerSettings_PRTrans1000 : TriggerSettings
    {
        internal TriggerSettings_PRTrans1000(int location, int length, byte[] _configBytes, Channel[] channels)
            : base(location, length, _configBytes, true, true, true, true, channels)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            // A fresh array means later byte writes on the clone leave this instance's buffer
            // untouched.
            byte[] cloneBytes = new byte[FullConfigurationBytes.Length];
            FullConfigurationBytes.CopyTo(cloneBytes, 0);
            return new TriggerSettings_PRTrans1000(Location, Length, cloneBytes, Channels) { Settings = Settings.Clone() };
        }

        protected override double TranslateSettingToParameter(int location, Channel channel)
        {
            // Each setpoint is one offset-binary byte centred on 128 and spanning 2.5 reference
            // ranges. For example, byte 192 gives (192 - 128) / 256 = 0.25, so the value is 0.625
            // × ReferenceRange, and byte 128 gives zero.
            double value = 2.5 * channel.ReferenceRange * (((double)FullConfigurationBytes[location] - 128) / 256);
            value = channel.Calibrate(value);
            value = channel.Clamp(value);
            value = channel.Round(value);
            return value;
        }

        protected override void TranslateSettingToBytes(int location, double value, Channel channel)
        {
            value = channel.Decalibrate(value);
            value = channel.Clamp(value);
            // The guard runs on the decalibrated, clamped value. Anything of 1000 reference ranges
            // or more is rejected before encoding.
            if (Math.Abs(value / channel.ReferenceRange) >= 1000)
                throw new ArgumentException(Resources.Translations.InvalidTriggerSetting);

            // This inverts the read formula: 0.625 × ReferenceRange gives 0.25 × 256 + 128 = 192.
            // Values beyond the byte's reach, about -1.25 to +1.24 reference ranges, saturate at 0
            // or 255 instead of wrapping.
            int translatedValue = (int)Math.Round(value / (2.5 * channel.ReferenceRange) * 256 + 128);
            if (translatedValue < 0)
                translatedValue = 0;
            else if (translatedValue > 255)
                translatedValue = 255;

            FullConfigurationBytes[location] = (byte)(translatedValue & 0xFF);
        }
    }

    internal class TriggerSettings_TSR : TriggerSettings
    {
        /// <summary>
        /// Bit layout of the single status byte at Location. Only these five bits are decoded or
        /// written.
        /// </summary>
        [Flags]
        private enum TriggerOptions : int
        {
            None = 0x00,
            Window = 0x01,
            FillMemory = 0x02,
            XAxisEnabled = 0x04,
            YAxisEnabled = 0x08,
            ZAxisEnabled = 0x10,
        }

        internal TriggerSettings_TSR(int location, int length, byte[] _configBytes, bool triggerWindow, bool triggerFillMemory, Channel[] channels)
            : base(location, length, _configBytes, false, true, true, true, channels)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            return new TriggerSettings_TSR(Location, Length, FullConfigurationBytes.Clone() as byte[], HasTriggerWindow, TriggerFillMemory, Channels) { Settings = Settings.Clone() };
        }

        /// <summary>
        /// The block holds six 2-byte slots: the X, Y and Z lows, then the X, Y and Z highs. The
        /// returned location is 12 bytes past the start.
        /// </summary>
        protected override int TranslateSettingsToParameters(int location)
        {
            SetpointLimits setpoint1 = new SetpointLimits();
            SetpointLimits setpoint2 = new SetpointLimits();
            SetpointLimits setpoint3 = new SetpointLimits();

            //Axis trigger limits for X, Y, Z axis input channel
            setpoint1.Low = TranslateSettingToParameter(location, Channels[0]);
            location += 2;
            setpoint2.Low = TranslateSettingToParameter(location, Channels[1]);
            location += 2;
            setpoint3.Low = TranslateSettingToParameter(location, Channels[2]);
            location += 2;

            setpoint1.High = TranslateSettingToParameter(location, Channels[0]);
            location += 2;
            setpoint2.High = TranslateSettingToParameter(location, Channels[1]);
            location += 2;
            setpoint3.High = TranslateSettingToParameter(location, Channels[2]);
            location += 2;

            Settings.XAxis = setpoint1;
            Settings.YAxis = setpoint2;
            Settings.ZAxis = setpoint3;

            return location;
        }

        protected override void TranslateStatusToParameter()
        {
            // For example, byte 0x16 sets X enabled (0x04), Z enabled (0x10) and FillMemory
            // (0x02), with Y and Window clear.
            TriggerOptions triggerOptions = (TriggerOptions)FullConfigurationBytes[Location];

            sTriggerStatus triggerStatus = new sTriggerStatus();
            triggerStatus.IsXAxisTriggerEnabled = (triggerOptions & TriggerOptions.XAxisEnabled) == TriggerOptions.XAxisEnabled;
            triggerStatus.IsYAxisTriggerEnabled = (triggerOptions & TriggerOptions.YAxisEnabled) == TriggerOptions.YAxisEnabled;
            triggerStatus.IsZAxisTriggerEnabled = (triggerOptions & TriggerOptions.ZAxisEnabled) == TriggerOptions.ZAxisEnabled;

            // The mode comes from the HasTriggerWindow capability, not from the Window bit in the
            // byte.
            if (HasTriggerWindow)
                triggerStatus.TriggerMode = TriggerMode.Window;
            else
                triggerStatus.TriggerMode = TriggerMode.None;

            // FillMemoryOnFirstTrigger is decoded only for devices that support it. Otherwise it
            // keeps the default of a new sTriggerStatus.
            if (TriggerFillMemory)
                triggerStatus.FillMemoryOnFirstTrigger = (triggerOptions & TriggerOptions.FillMemory) == TriggerOptions.FillMemory;

            Settings.Status = triggerStatus;
        }

        protected override double TranslateSettingToParameter(int location, Channel channel)
        {
            // Two bytes, low byte first. The result is read as an offset-binary value centred on
            // 32768.
            int value = FullConfigurationBytes[location] + (FullConfigurationBytes[location + 1] << 8);

            // For example, raw 0x9000 = 36864 gives (36864 - 32768) / 65536 = 0.0625, which is
            // then divided by the channel's ReferenceValue.
            double voltageOffset = (value - 32768) / 65536.0 / channel.ReferenceValue;
            voltageOffset = channel.Calibrate(voltageOffset);
            voltageOffset = channel.Clamp(voltageOffset);
            voltageOffset = channel.Round(voltageOffset);
            return voltageOffset;
        }

        protected override int TranslateSampleCountToParameter(int location)
        {
            byte[] sampleBytes = new byte[3];
            Array.Copy(FullConfigurationBytes, location, sampleBytes, 0, 3);

            // Three bytes, low byte first, so the raw count can reach 16777215. Counts above
            // 9999999 throw. Counts that pass are clamped to 256..349471, so 100 reads as 256 and
            // 500000 reads as 349471.
            int sampleCount = sampleBytes[0] + (sampleBytes[1] << 8) + (sampleBytes[2] << 16);
            if (sampleCount < 0 || sampleCount > 9999999)
                throw new ArgumentException(Resources.Translations.InvalidTriggerSampleCount);
            else if (sampleCount > 349471)
                sampleCount = 349471;
            else if (sampleCount < 256)
                sampleCount = 256;

            return sampleCount;
        }

        protected override int TranslateSettingsToBytes(int location)
        {
            // The low slots are written as the negation of each axis's High, so the stored window
            // is symmetric about zero. The Low values held in Settings are not written.
            TranslateSettingToBytes(location, -Settings.XAxis.High, Channels[0]);
            location += 2;
            TranslateSettingToBytes(location, -Settings.YAxis.High, Channels[1]);
            location += 2;
            TranslateSettingToBytes(location, -Settings.ZAxis.High, Channels[2]);
            location += 2;
            TranslateSettingToBytes(location, Settings.XAxis.High, Channels[0]);
            location += 2;
            TranslateSettingToBytes(location, Settings.YAxis.High, Channels[1]);
            location += 2;
            TranslateSettingToBytes(location, Settings.ZAxis.High, Channels[2]);
            location += 2;

            return location;
        }

        protected override void TranslateStatusToBytes()
        {
            TriggerOptions triggerOptions = TriggerOptions.None;
            sTriggerStatus triggerStatus = Settings.Status;

            if (triggerStatus.IsXAxisTriggerEnabled)
                triggerOptions |= TriggerOptions.XAxisEnabled;
            if (triggerStatus.IsYAxisTriggerEnabled)
                triggerOptions |= TriggerOptions.YAxisEnabled;
            if (triggerStatus.IsZAxisTriggerEnabled)
                triggerOptions |= TriggerOptions.ZAxisEnabled;

            // The Window bit mirrors HasTriggerWindow, matching how the status is read back,
            // rather than Settings.Status.TriggerMode.
            if (HasTriggerWindow)
                triggerOptions |= TriggerOptions.Window;

            // The bit needs both device support and the user's choice, the same condition the read
            // side uses.
            if (TriggerFillMemory && triggerStatus.FillMemoryOnFirstTrigger)
                triggerOptions |= TriggerOptions.FillMemory;

            FullConfigurationBytes[Location] = (byte)triggerOptions;
        }

        protected override void TranslateSettingToBytes(int location, double value, Channel channel)
        {
            value = channel.Decalibrate(value);
            value = channel.Clamp(value);
            if (Math.Abs(value / channel.ReferenceRange) >= 1000)
                throw new ArgumentException(Resources.Translations.InvalidTriggerSetting);

            // This is the inverse of the read formula. A value of 0.0625 / ReferenceValue gives
            // 4096 + 32768 = 36864, stored as 0x00 then 0x90.
            int translatedValue = (int)Math.Round((value * channel.ReferenceValue * 65536) + 32768);
            FullConfigurationBytes[location + 1] = (byte)((translatedValue >> 8) & 0xFF);
            FullConfigurationBytes[location] = (byte)(translatedValue & 0xFF);
        }

        protected override void TranslateSampleCountToBytes(int location)
        {
            byte[] sampleBytes = new byte[3];

            int sampleCount = Settings.Samples;

            // Uses the same 256..349471 clamp as the read side, so any count inside that range
            // survives a write and a read unchanged.
            if (sampleCount > 349471)
                sampleCount = 349471;
            else if (sampleCount < 256)
                sampleCount = 256;

            sampleBytes[0] = (byte)(sampleCount & 0xFF);
            sampleBytes[1] = (byte)((sampleCount >> 8) & 0xFF);
            sampleBytes[2] = (byte)((sampleCount >> 16) & 0xFF);

            Array.Copy(sampleBytes, 0, FullConfigurationBytes, location, 3);
        }
    }

    /// <summary>
    /// The BoardR block starts two bytes after Location and has four 4-byte slots, all decoded with
    /// Channels[0]. Slots 0 and 1 hold a low and a high. Slot 2 holds either the stop low or the
    /// sample count. Slot 3 holds the stop high.
    /// </summary>
    internal abstract class BoardRTriggerSettings : TriggerSettings
    {
        internal BoardRTriggerSettings(int location, int length, byte[] _configBytes, Channel[] channels)
            : base(location, length, _configBytes, true, true, true, true, channels)
        {
        }

        protected override void TranslateToParameter()
        {
            TranslateStatusToParameter();
            TranslateSettingsToParameters(Location + 2); //skip status and samples
        }

        protected override int TranslateSettingsToParameters(int location)
        {
            SetpointLimits setpoint1 = new SetpointLimits();
            SetpointLimits setpoint2 = new SetpointLimits();
            SetpointLimits setpoint3 = new SetpointLimits();

            {
                double value;
                // Slot 0 serves both the single-point Setpoint and the two-point StartSetpoint, so
                // either mode reads back the same low.
                setpoint1.Low = value = TranslateSettingToParameter(location, Channels[0]);
                setpoint2.Low = value;
            }
            location += 4;
            {
                double value;
                setpoint1.High = value = TranslateSettingToParameter(location, Channels[0]);
                setpoint2.High = value;
            }
            location += 4;
            // Slot 2 is decoded twice, once as a reading and once as a 32-bit sample count. Only
            // the current trigger mode decides which of the two is meaningful.
            setpoint3.Low = TranslateSettingToParameter(location, Channels[0]);
            Settings.Samples = TranslateSampleCountToParameter(location);
            location += 4;
            setpoint3.High = TranslateSettingToParameter(location, Channels[0]);
            location += 4;
            Settings.Setpoint = setpoint1;
            Settings.StartSetpoint = setpoint2;
            Settings.StopSetpoint = setpoint3;
            return location;
        }

        protected override int TranslateSampleCountToParameter(int location)
        {
            byte[] sampleBytes = new byte[4];
            Array.Copy(FullConfigurationBytes, location, sampleBytes, 0, 4);
            return sampleBytes.ToInt32();
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            TranslateSettingsToBytes(Location + 2);
        }

        protected override int TranslateSettingsToBytes(int location)
        {
            TriggerMode triggerMode = Settings.Status.TriggerMode;
            // Two-point mode fills all four slots with the start and stop limits. Every other mode
            // writes the single setpoint and the sample count into slot 2.
            if (triggerMode == TriggerMode.TwoPoint)
            {
                TranslateSettingToBytes(location, Settings.StartSetpoint.Low, Channels[0]);
                location += 4;
                TranslateSettingToBytes(location, Settings.StartSetpoint.High, Channels[0]);
                location += 4;
                TranslateSettingToBytes(location, Settings.StopSetpoint.Low, Channels[0]);
                location += 4;
                TranslateSettingToBytes(location, Settings.StopSetpoint.High, Channels[0]);
                location += 4;
            }
            else
            {
                TranslateSettingToBytes(location, Settings.Setpoint.Low, Channels[0]);
                location += 4;
                TranslateSettingToBytes(location, Settings.Setpoint.High, Channels[0]);
                location += 4;
                TranslateSampleCountToBytes(location);
                location += 4;
                // The second advance skips slot 3 without writing it, so in these modes it keeps
                // whatever the buffer already held. This keeps the returned offset the same, 16
                // bytes, in both branches.
                location += 4;
            }
            return location;
        }

        protected override void TranslateSampleCountToBytes(int location)
        {
            int sampleCount = Settings.Samples;
            byte[] sampleBytes = sampleCount.ToByteArray();

            // The count always takes the full 4-byte slot, whatever the channel's reading length.
            Array.Copy(sampleBytes, 0, FullConfigurationBytes, location, 4);
        }
    }

    internal class RawBoardRTriggerSettings : BoardRTriggerSettings
    {
        internal RawBoardRTriggerSettings(int location, int length, byte[] _configBytes, Channel[] channels)
            : base(location, length, _configBytes, channels)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            byte[] cloneBytes = new byte[FullConfigurationBytes.Length];
            FullConfigurationBytes.CopyTo(cloneBytes, 0);
            return new RawBoardRTriggerSettings(Location, Length, cloneBytes, Channels) { Settings = Settings.Clone() };
        }

        /// <summary>
        /// Raw boards store readings in the channel's own byte format. Only clamp and round are
        /// applied here, with no calibration step, and the write side likewise skips decalibration.
        /// </summary>
        protected override double TranslateSettingToParameter(int location, Channel channel)
        {
            int numBytes = channel.Length;
            byte[] readingBytes = new byte[numBytes];
            Array.Copy(FullConfigurationBytes, location, readingBytes, 0, numBytes);
            double translatedReading = channel.TranslateBytesToReading(readingBytes, 0);
            translatedReading = channel.Clamp(translatedReading);
            translatedReading = channel.Round(translatedReading);
            return translatedReading;
        }

        protected override void TranslateSettingToBytes(int location, double value, Channel channel)
        {
            value = channel.Clamp(value);
            int numBytes = channel.Length;
            byte[] bytes = new byte[numBytes];
            byte[] readingBytes = new byte[numBytes];
            bytes = channel.TranslateReadingToBytes(bytes, value, 0);
            bytes.CopyTo(readingBytes, 0);
            Array.Copy(readingBytes, 0, FullConfigurationBytes, location, numBytes);
        }
    }

    internal class CalShiftBoardRTriggerSettings : BoardRTriggerSettings
    {
        internal CalShiftBoardRTriggerSettings(int location, int length, byte[] _configBytes, Channel[] channels)
            : base(location, length, _configBytes, channels)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            return new CalShiftBoardRTriggerSettings(Location, Length, FullConfigurationBytes.Clone() as byte[], Channels) { Settings = Settings.Clone() };
        }

        protected override double TranslateSettingToParameter(int location, Channel channel)
        {
            int numBytes = channel.Length;
            byte[] bytes = new byte[numBytes];
            byte[] readingBytes = new byte[numBytes];

            Array.Copy(FullConfigurationBytes, location, readingBytes, 0, numBytes);
            // The slot bytes are reversed, packed into an int, re-expanded to the channel's length
            // and reversed back. Only then does the channel decode them and the calibration get
            // applied.
            Array.Reverse(readingBytes);

            int rawData = readingBytes.ToInt32();
            bytes = rawData.ToByteArray(numBytes, 0);
            Array.Reverse(bytes);
            double translatedReading = channel.TranslateBytesToReading(bytes, 0);
            translatedReading = channel.Calibrate(translatedReading);
            translatedReading = channel.Clamp(translatedReading);
            translatedReading = channel.Round(translatedReading);
            return translatedReading;
        }

        protected override void TranslateSettingToBytes(int location, double value, Channel channel)
        {
            int numBytes = channel.Length;
            byte[] bytes = new byte[numBytes];
            byte[] readingBytes = new byte[numBytes];

            // The clamp applies to the calibrated value before decalibration. Writers earlier in
            // this file use the opposite order.
            value = channel.Clamp(value);
            value = channel.Decalibrate(value);
            bytes = channel.TranslateReadingToBytes(bytes, value, 0);
            bytes.CopyTo(readingBytes, 0);
            Array.Copy(readingBytes, 0, FullConfigurationBytes, location, numBytes);
        }
    }
}
