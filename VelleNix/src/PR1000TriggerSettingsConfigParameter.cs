/*
 * Encodes and decodes one channel's trigger settings as a 22-byte block. Decoding reads four
 * 4-byte setpoints and then a 4-byte sample count, starting at the given offset, and returns the
 * offset past them. Encoding writes the same layout but picks which setpoints to write from the
 * trigger mode.
 */
using VelleNix.Configuration;

namespace VelleNix
{
    internal class PR1000TriggerSettingsConfigParameter : RawBoardRTriggerSettingsConfigParameter
    {
        /// <summary>
        /// Two status bytes, four 4-byte setpoints and a 4-byte sample count: 22 bytes.
        /// </summary>
        internal PR1000TriggerSettingsConfigParameter(int location, Channels.Channel channel)
            : base(location, 22, new[] { channel })
        {
        }

        internal override ConfigurationParameter Clone()
        {
            // Rebuilds the parameter from the same location and channel, then updates it with
            // GetConfigClone's result.
            var copy = new PR1000TriggerSettingsConfigParameter(Location, Channels[0]);
            copy.Update(GetConfigClone());
            return copy;
        }

        protected override int TranslateSettingsToParameters(int offset, byte[] raw)
        {
            var oldSettings = new SetpointLimits();
            var startSetpoint = new SetpointLimits();
            var stopSetpoint = new SetpointLimits();

            // note: one point mode actually has a low and high setpoint that are equal to each other
            startSetpoint.Low = oldSettings.Low = TranslateSettingToParameter(offset, Channels[0], raw); 
            offset += 4;
            startSetpoint.High = oldSettings.High = TranslateSettingToParameter(offset, Channels[0], raw);
            offset += 4;

            // The first two setpoints fill both the legacy Setpoint and StartSetpoint; the next
            // two fill only StopSetpoint.
            stopSetpoint.Low = TranslateSettingToParameter(offset, Channels[0], raw);
            offset += 4;
            stopSetpoint.High = TranslateSettingToParameter(offset, Channels[0], raw);
            offset += 4;

            // The sample count follows the 16 setpoint bytes, so it ends 20 bytes past the
            // starting offset.
            Settings.Samples = TranslateSampleCountToParameter(offset, raw);
            offset += 4;

            Settings.Setpoint = oldSettings;
            Settings.StartSetpoint = startSetpoint;
            Settings.StopSetpoint = stopSetpoint;
            return offset;
        }

        protected override int TranslateSettingsToBytes(int offset)
        {
            var oldSettings = Settings.Setpoint.Low;
            var oldHighSetpoint = Settings.Setpoint.High;
            var startPoint = Settings.StartSetpoint.Low;
            var startPointHigh = Settings.StartSetpoint.High;
            var stopPoint = Settings.StopSetpoint.Low;
            var stopPointHigh = Settings.StopSetpoint.High;

            // Two-point mode writes all four setpoints and the sample count; the offset
            // advances 20 bytes in both branches.
            if (Settings.Status.TriggerMode == TriggerMode.TwoPoint)
            {
                // Two-point mode writes the start pair from StartSetpoint rather than from the
                // legacy Setpoint.
                TranslateSettingToBytes(offset, startPoint, Channels[0]);
                offset += 4;
                TranslateSettingToBytes(offset, startPointHigh, Channels[0]);
                offset += 4;
                TranslateSettingToBytes(offset, stopPoint, Channels[0]);
                offset += 4;
                TranslateSettingToBytes(offset, stopPointHigh, Channels[0]);
                offset += 4;
                TranslateSampleCountToBytes(offset);
                offset += 4;
            }
            else
            {
                // One-point mode writes only the legacy Setpoint low and high values.
                TranslateSettingToBytes(offset, oldSettings, Channels[0]);
                offset += 4;
                TranslateSettingToBytes(offset, oldHighSetpoint, Channels[0]);

                // Covers the high setpoint's 4 bytes plus 8 untouched stop-setpoint bytes. For
                // example, starting at 2, the sample count is written at 18 in either mode.
                offset += 12;
                TranslateSampleCountToBytes(offset);
                offset += 4;
            }

            return offset;
        }
    }
}
