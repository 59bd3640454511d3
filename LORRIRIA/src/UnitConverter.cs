/*
 * Converts a numeric channel reading from the channel's sensor or display unit into the unit
 * picked by GetPreferenceUnit, for a multi-binding whose values are the reading, the channel and,
 * optionally, a reading interval, an engineering-unit status and a digit count. The converter
 * parameter is parsed as the use-display-unit flag. Convert picks the target unit, derives a
 * rounding step from the channel resolution, converts the value and snaps it to that step. It
 * stores the channel, units, flag and interval in fields that ConvertBack reads, so ConvertBack
 * depends on an earlier Convert on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using VelleNix;
using MTCommon.Extensions;

namespace LORRIRIA
{
    public class UnitConverter : IMultiValueConverter
    {
        private VelleNix.Channels.Channel channel; // Required converter parameter
        private VelleNix.Units.Unit toUnit; // Required converter parameter
        private VelleNix.Units.Unit fromUnit; // Required converter parameter
        private bool useDisplayUnit; // Not required - defaults to false
        private bool engUnitEnabled;
        /// <summary>
        /// Keeps the last parsed interval: when the binding has fewer than three values, Convert
        /// leaves the previous value (initially 1) in place.
        /// </summary>
        private double readingIntervalSeconds = 1;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // TryParse sets useDisplayUnit even when it fails, and null is returned unless the
            // parameter text parses as a boolean.
            if (values[0] == null || values[1] == null || parameter == null || !bool.TryParse(parameter.ToString(), out useDisplayUnit))
                return null;

            toUnit = null;
            double value;

            channel = values[1] as VelleNix.Channels.Channel;
            if ((channel == null) || (!double.TryParse(values[0].ToString(), out value)))
                return null;

            if (values.Length >= 3 && !double.TryParse(values[2].ToString(), out readingIntervalSeconds))
                readingIntervalSeconds = 1;

            if (values.Length >= 4 && values[3] != null && values[3] is VelleNix.Configuration.EngineeringUnitStatus)
            {
                engUnitEnabled = (values[3] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;
            }
            else
            {
                engUnitEnabled = false;
            }

            toUnit = GetPreferenceUnit(channel, useDisplayUnit, engUnitEnabled);

            // Digits default to 2; a fifth binding value overrides them, and when that value can't
            // be parsed the target unit's RoundDigits is used instead.
            int digits = 2;
            if (values.Length >= 5 && !int.TryParse(values[4].ToString(), out digits))
                digits = toUnit.RoundDigits;

            double gArbitrary;
            List<object> gParmList = new List<object>();
            // Only the rounding step is measured from this unit, which for thermocouple channels
            // is the display unit rather than the raw sensor unit.
            VelleNix.Units.Unit originalUnit = channel.HasThermocouple ? channel.DisplayUnit : channel.SensorUnit;
            if (!originalUnit.ConversionTypes.Contains(toUnit.Type) && !engUnitEnabled)
            {
                // When the target is not a conversion of the original unit and engineering units
                // are off, the step is 10^-digits, so 2 digits gives a step of 0.01.
                gArbitrary = Math.Pow(10, -digits);
            }
            else
            {
                gParmList.AddRange(VelleNix.Extensions.GetChannelUnitConversionArguments(originalUnit, toUnit, channel));

                if (toUnit is VelleNix.Units.RateUnit || (toUnit is VelleNix.Units.EngineeringUnit && (toUnit as VelleNix.Units.EngineeringUnit).ReferenceUnit is VelleNix.Units.RateUnit))
                    gParmList.Add(readingIntervalSeconds);

                // The step is the size of one resolution count in the target unit, and the digits
                // then follow from that step's precision.
                gArbitrary = channel.Resolution * originalUnit.GetRelativeGain(toUnit, gParmList.ToArray());

                // limit precision to the resolution of channels precision of the unit converted value
                digits = gArbitrary.GetPrecision();
                if (toUnit is VelleNix.Units.EngineeringUnit && digits == 0)
                {
                    // An engineering unit whose step has no decimals instead takes its precision
                    // from the conversion of 1 original unit, and the step becomes 10^-digits.
                    digits = Math.Max(digits, (originalUnit.Convert(1, toUnit, gParmList.ToArray())).GetPrecision());
                    gArbitrary = Math.Pow(10, -digits);
                }
            }

            // fromUnit is the unit the incoming reading is in, and it is distinct from
            // originalUnit, which only sets the step.
            if (useDisplayUnit)
                fromUnit = channel.DisplayUnit;
            else
                fromUnit = channel.SensorUnit;

            gParmList.Clear();
            gParmList.AddRange(VelleNix.Extensions.GetChannelUnitConversionArguments(fromUnit, toUnit, channel));

            // Sensor-mode thermocouple readings need the thermocouple type to convert, while
            // readings from other channels are first rounded to the channel's precision.
            if (channel.HasThermocouple)
            {
                if (!useDisplayUnit)
                    gParmList.Add((channel as VelleNix.Channels.IThermocoupleChannel).ThermocoupleType);
            }
            else
            {
                value = channel.Round(value);
            }

            if (fromUnit is VelleNix.Units.ITemp)
            {
                // ConvertBack appends the same pair for temperature units, so both directions pass
                // matching arguments.
                gParmList.Add(0);
                gParmList.Add(VelleNix.Units.TemperatureC.Instance);
            }

            if (toUnit is VelleNix.Units.RateUnit)
                gParmList.Add(readingIntervalSeconds);

            // Math.Round(double, int) accepts only 0 to 15 digits and throws outside that range.
            digits = Math.Max(digits, 0);
            digits = Math.Min(digits, 15);

            value = fromUnit.Convert(value, toUnit, gParmList.ToArray());
            // Snaps to a multiple of the step: 3.14159 with step 0.01 gives 314.159, which rounds
            // to 314 and becomes 3.14. The final Round then trims floating-point residue.
            value = Math.Round(value / gArbitrary, 0) * gArbitrary;

            return Math.Round(value, digits);
        }

        /// <summary>
        /// Returns the channel's engineering unit when it is enabled and differs from a plain
        /// engineering unit on the display unit's base. Otherwise it looks up the preference entry
        /// whose name matches the sensor unit type's description and uses Subitems[PrefIndex]. An
        /// index of 0, an out-of-range index or a rejected candidate falls back to the display
        /// unit.
        /// </summary>
        public static VelleNix.Units.Unit GetPreferenceUnit(VelleNix.Channels.Channel channel, bool useDispUnit, bool engineeringUnitEnabled)
        {
            if (channel.HasEngineeringUnits && engineeringUnitEnabled && channel.EngineeringUnit != null && !channel.EngineeringUnit.Equals(new VelleNix.Units.EngineeringUnit(channel.DisplayUnit.Base)))
                return channel.EngineeringUnit;

            VelleNix.Units.Unit preferenceUnit = null, candidateUnit;
            VelleNix.Units.Unit prefBaseUnit = channel.SensorUnit;

            var prefUnit = Preferences.Units.FirstOrDefault(a => a.Name == prefBaseUnit.Type.GetDescription());
            if (prefUnit != null && prefUnit.PrefIndex > 0 && prefUnit.Subitems.Count > prefUnit.PrefIndex)
            {
                var item = prefUnit.Subitems[prefUnit.PrefIndex];

                if (item != null)
                {
                    candidateUnit = item as VelleNix.Units.Unit;

                    // Moisture and Current are never accepted. A thermocouple channel showing
                    // temperature accepts only a temperature candidate; with a non-temperature
                    // display, sensor mode accepts any candidate and display mode accepts only
                    // non-temperature ones.
                    if (candidateUnit.Type != VelleNix.Units.UnitType.Moisture && candidateUnit.Type != VelleNix.Units.UnitType.Current
                        && (!channel.HasThermocouple || (channel.DisplayUnit.Type == candidateUnit.Type && candidateUnit.Type == VelleNix.Units.UnitType.Temperature) ||
                        (!useDispUnit && channel.DisplayUnit.Type != VelleNix.Units.UnitType.Temperature) ||
                        (useDispUnit && channel.DisplayUnit.Type != VelleNix.Units.UnitType.Temperature && candidateUnit.Type != VelleNix.Units.UnitType.Temperature)))
                        preferenceUnit = candidateUnit;
                }
            }

            if (preferenceUnit == null)
                preferenceUnit = channel.DisplayUnit;

            return preferenceUnit;
        }


        /// <summary>
        /// Reverses the last Convert, using the toUnit, fromUnit, flag and interval that it stored.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            double valueToConvert = (double)value;
            List<object> list = new List<object>();
            if (channel.HasThermocouple)
            {
                // With a temperature target in sensor mode, the value is snapped to the resolution
                // step and then converted back to a voltage reading using the thermocouple type.
                if (toUnit.Type == VelleNix.Units.UnitType.Temperature && !useDisplayUnit)
                {
                    // The edited temperature is snapped to the resolution step and then turned
                    // back into a thermocouple voltage in the sensor unit.
                    double arbitrary = channel.Resolution * channel.DisplayUnit.GetRelativeGain(toUnit);
                    valueToConvert = Math.Round(valueToConvert / arbitrary) * arbitrary;

                    valueToConvert = (double)((toUnit as VelleNix.Units.Temperature).ConvertReadingToVoltage(valueToConvert,
                        ((channel as VelleNix.Channels.IThermocoupleChannel).ThermocoupleType), 0, VelleNix.Units.TemperatureC.Instance, channel.SensorUnit as VelleNix.Units.VoltageTC));
                }
                else
                {
                    valueToConvert = toUnit.Convert(valueToConvert, fromUnit);
                }

                if (useDisplayUnit)
                    valueToConvert = channel.Round(valueToConvert);
            }
            else
            {
                // Mirrors the argument list that Convert builds, with source and target swapped.
                list.AddRange(VelleNix.Extensions.GetChannelUnitConversionArguments(toUnit, fromUnit, channel));

                if (fromUnit is VelleNix.Units.ITemp)
                {
                    list.Add(0);
                    list.Add(VelleNix.Units.TemperatureC.Instance);
                }

                if (toUnit is VelleNix.Units.RateUnit)
                    list.Add(readingIntervalSeconds);

                valueToConvert = toUnit.Convert(valueToConvert, fromUnit, list.ToArray());
                valueToConvert = channel.Round(valueToConvert);
            }

            // The slot order matches the binding order of Convert: reading first, channel second.
            object[] retVal = new object[2];
            retVal[1] = channel;
            retVal[0] = valueToConvert;
            return retVal;
        }
    }
}
