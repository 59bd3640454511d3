/*
 * Builds a channel's range label for a multi-binding by formatting its minimum, maximum and a unit
 * label through Resources.UnitRangeFormat. Only values[0] is read, and anything that is not a
 * Channel gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;

using MTCommon;

using LORRIRIA.Properties;

namespace Converters
{
    internal sealed class ChannelRangeLabelConverter : IMultiValueConverter
    {
        private static readonly ChannelRangeLabelConverter instance
            = new ChannelRangeLabelConverter();

        public static ChannelRangeLabelConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if (!(values[0] as Channel is Channel channel)) return null;

            // A channel without a thermocouple is treated as ThermocoupleTypes.None, which makes
            // the temperature half of the test below fail.
            ThermocoupleTypes thermocoupleType = channel.HasThermocouple ?
                (channel as IThermocoupleChannel).ThermocoupleType :
                ThermocoupleTypes.None;

            String unitLabel = String.Empty;

            // The display unit is used for temperature thermocouples or for channels whose alarm
            // settings are a BoardWAlarmSettingsParameter. Every other channel, including
            // millivolt thermocouples, uses the sensor unit.
            if ((thermocoupleType != ThermocoupleTypes.None && thermocoupleType.IsTemperature()) ||
                    channel.AlarmSettingsConfigParameter is BoardWAlarmSettingsParameter)
            {
                unitLabel = channel.DisplayUnit.Label;
            }
            else
            {
                unitLabel = channel.SensorUnit.Label;
            }

            Range range = channel.GetRange();

            return String.Format(Resources.UnitRangeFormat, range.Minimum,
                                 range.Maximum, unitLabel);
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
