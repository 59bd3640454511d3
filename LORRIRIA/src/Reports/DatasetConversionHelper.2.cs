/*
 * Converts raw channel readings from a device's sensor unit into a requested unit, with optional
 * snapping to a resolution step. Both public paths build the same argument list for the unit
 * conversion: the unit's own conversion arguments, then the thermocouple type for thermocouple
 * sensors, then ambient compensation data for temperature sensors whose ambient channel is
 * enabled, then the reading interval for rate targets. ConvertChannelReadings does this once for a
 * whole dataset and writes into a caller-supplied list, while ConvertSingleReading returns one
 * value.
 */
using VelleNix;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using Channels = VelleNix.Channels;

namespace LORRIRIA.Reports
{
    public class DatasetConversionHelper
    {
        /// <summary>
        /// Writes into readings by the same index as set.Readings, so readings must hold at least
        /// as many entries as the dataset.
        /// </summary>
        public static void ConvertChannelReadings(IList<DBox> readings, Dataset set, int channel, Unit toUnit, double resolution)
        {
            Channels.Channel chan = set.Device.Channels[channel];
            Unit originalUnit = chan.SensorUnit;
            List < object > arguments = new List<object>();
            arguments.AddRange(originalUnit.GetChannelUnitConversionArguments(toUnit, chan));

            if (originalUnit.Type == UnitType.Thermocouple)
                arguments.Add((set.Device.Channels[channel] as Channels.IThermocoupleChannel).ThermocoupleType);

            //Check if it needs reference junction compensation
            if (originalUnit is ITemp && set.Device.Channels[set.Device.GetAmbientChannelIndex(channel)].Enabled)
            {
                int refChan = set.Device.GetAmbientChannelIndex(channel);
                Channels.Channel ambient = set.Device.Channels[refChan];
                arguments.Add(0);
                arguments.Add(ambient.DisplayUnit as Temperature);
                // Points at the 0 placeholder added two lines above, which is overwritten for each
                // reading with that reading's ambient value.
                int refIndex = arguments.Count - 2;

                for (int i = 0; i < set.Readings.Count; ++i)
                {
                    // The ambient value is taken at the same reading index, so compensation always
                    // uses the ambient temperature recorded alongside the converted reading.
                    arguments[refIndex] = ambient.ConvertToDisplayUnit(set.Readings[i].ChannelValues[refChan].Value);
                    readings[i].Value = ConvertAndRound(set.Readings[i].ChannelValues[channel].Value, originalUnit, toUnit, resolution, arguments.ToArray());
                }
                // Returning here means a compensated temperature channel never gets the
                // reading-rate argument.
                return;
            }

            if (toUnit is RateUnit)
                arguments.Add(set.Device.ReadingRate.Seconds);

            // The argument array is rebuilt for each reading even though its contents do not
            // change in this loop.
            for (int i = 0; i < set.Readings.Count; ++i)
                readings[i].Value = ConvertAndRound(set.Readings[i].ChannelValues[channel].Value, originalUnit, toUnit, resolution, arguments.ToArray());
        }

        public static double ConvertSingleReading(int index, Dataset set, int channel, Unit toUnit, double resolution = 0)
        {
            return ConvertSingleReading(set.Readings[index], set.Device, channel, toUnit, resolution);
        }

        public static double ConvertSingleReading(Device.ReadingValue reading, Device device, int channel, Unit toUnit, double resolution = 0)
        {
            Channels.Channel chan = device.Channels[channel];
            Unit originalUnit = chan.SensorUnit;
            List<object> arguments = new List<object>();
            arguments.AddRange(originalUnit.GetChannelUnitConversionArguments(toUnit, chan));

            if (originalUnit.Type == UnitType.Thermocouple)
                arguments.Add((device.Channels[channel] as Channels.IThermocoupleChannel).ThermocoupleType);

            //Check if it needs reference junction compensation
            if (originalUnit is ITemp && device.Channels[device.GetAmbientChannelIndex(channel)].Enabled)
            {
                int refChan = device.GetAmbientChannelIndex(channel);
                Channels.Channel ambient = device.Channels[refChan];
                
                // Here the ambient value is added directly, and this branch falls through, so a
                // rate argument may follow it.
                arguments.Add(ambient.ConvertToDisplayUnit(reading.ChannelValues[refChan].Value));
                arguments.Add(ambient.DisplayUnit as Temperature);
            }

            if (toUnit is RateUnit)
                arguments.Add(device.ReadingRate.Seconds);

            return ConvertAndRound(reading.ChannelValues[channel].Value, originalUnit, toUnit, resolution, arguments.ToArray());
        }

        /// <summary>
        /// Uses the channel's own rounding only for thermocouple channels converted to their
        /// display unit; every other case returns the value unchanged.
        /// </summary>
        private static double Round(double value, Unit toUnit, Channels.Channel channel)
        {
            //use channel specific rounding for display and celsius/farenheit conversion
            if (channel.HasThermocouple && channel.DisplayUnit == toUnit)
                return channel.Round(value);
            return value;
        }

        private static double ConvertAndRound(double value, Unit fromUnit, Unit toUnit, double resolution, params object[] arguments)
        {
            value = fromUnit.Convert(value, toUnit, arguments);
            // A resolution of zero or less skips rounding. For example, 12.34 with resolution 0.5
            // gives 24.68, which rounds to 25 and becomes 12.5. Math.Round sends exact midpoints
            // to the even integer, so 0.25 with resolution 0.5 gives 0.
            if (resolution > 0)
                value = Math.Round(value / resolution, 0) * resolution;
            return value;
        }
    }
}
