/*
 * Converts raw channel readings, from a whole dataset or from one device reading, into another
 * unit and can snap them to a resolution. Both paths build the argument list passed to the sensor
 * unit's Convert in one order: arguments supplied by the unit, then the thermocouple type for TC
 * voltage, then ambient temperature and its display unit for temperature sensors with an enabled
 * ambient channel, then reading-rate seconds for rate units.
 */
using System;
using System.Collections.Generic;
using VelleNix;
using LORRIRIA.Helper_Classes;
using VelleNix.Units;
using VelleNix.Channels;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Reports.DSViewStates;
using System.Windows;
using System.Linq;

namespace LORRIRIA.Reports
{
    public class DatasetConversionHelper
    {
        #region Public Methods

        /// <summary>
        /// Writes results in place into readings, indexed in step with set.Readings, so readings
        /// needs at least set.Readings.Count entries. The argument list is built once and reused
        /// for every reading.
        /// </summary>
        public static void ConvertChannelReadings(IList<DBox>            readings,
                                                  Dataset                set,
                                                  int                    channel,
                                                  Unit                   toUnit,
                                                  double                 resolution)
        {
            var c = set.Device.Channels[channel];
            var fromUnit = c.SensorUnit;
            var convArgs = new List<object>();
            convArgs.AddRange(fromUnit.GetChannelUnitConversionArguments(toUnit, c));

            if (fromUnit.Type == UnitType.TCVoltage)
                convArgs.Add((set.Device.Channels[channel] as IThermocoupleChannel).ThermocoupleType);

            if (fromUnit is ITemp && set.Device.Channels[set.Device.GetAmbientChannelIndex(channel)].Enabled)
            {
                var ambient      = set.Device.GetAmbientChannelIndex(channel);
                var ambientData  = set.Device.Channels[ambient];

                convArgs.Add(0);        // ambient Temp
                convArgs.Add(ambientData.DisplayUnit as Temperature);   //ambient temp display unit

                // indexOfArg points at the 0 placeholder added above; the optional rate seconds
                // goes after it, so the index stays valid and the ambient slot keeps the same
                // position as in ConvertSingleReading.
                var indexOfArg = convArgs.Count - 2;
                if (toUnit is RateUnit)
                    convArgs.Add(set.Device.ReadingRate.Seconds);
                for (var i = 0; i < set.Readings.Count; i++)
                {

                    // Ambient temperature differs per reading, so the placeholder is overwritten
                    // with this reading's ambient value, in the ambient channel's display unit,
                    // before the array is copied.
                    convArgs[indexOfArg] = ambientData.ConvertToDisplayUnit(set.Readings[i].ChannelValues[ambient].Value);

                    readings[i].Value = ConvertAndRound(set.Readings[i].ChannelValues[channel].Value, fromUnit, toUnit, resolution, convArgs.ToArray());
                }
                // Returns early so the general path below does not append the rate argument a
                // second time.
                return;
            }

            if (toUnit is RateUnit)
                convArgs.Add(set.Device.ReadingRate.Seconds);

            for (var i = 0; i < set.Readings.Count; i++)
            {
                readings[i].Value = ConvertAndRound(set.Readings[i].ChannelValues[channel].Value, fromUnit, toUnit, resolution, convArgs.ToArray());
            }
        }

        /// <summary>
        /// Looks up the reading by position and delegates; an index outside set.Readings throws.
        /// </summary>
        public static double ConvertSingleReading(int index, Dataset set, int channel, Unit toUnit, double resolution = 0)
        {
            return ConvertSingleReading(set.Readings[index], set.Device, channel, toUnit, resolution);
        }

        /// <summary>
        /// Same argument order as ConvertChannelReadings, but the ambient value is taken straight
        /// from this reading, so no placeholder is needed. The default resolution of 0 leaves the
        /// value unrounded.
        /// </summary>
        public static double ConvertSingleReading(Device.ReadingValue reading, VelleNix.Device device, int channel, Unit toUnit, double resolution = 0)
        {
            var channelData = device.Channels[channel];
            var fromUnit    = channelData.SensorUnit;

            var convArgs    = new List<object>();
            convArgs.AddRange(fromUnit.GetChannelUnitConversionArguments(toUnit, channelData));

            if (fromUnit.Type == UnitType.TCVoltage)
                convArgs.Add((device.Channels[channel] as IThermocoupleChannel).ThermocoupleType);
            
            if (fromUnit is ITemp && device.Channels[device.GetAmbientChannelIndex(channel)].Enabled)
            {
                var ambient     = device.GetAmbientChannelIndex(channel);
                var ambientData = device.Channels[ambient];
                convArgs.Add(ambientData.ConvertToDisplayUnit(reading.ChannelValues[ambient].Value));
                convArgs.Add(ambientData.DisplayUnit as Temperature);
            }
         
            if (toUnit is RateUnit)
                convArgs.Add(device.ReadingRate.Seconds);

            return ConvertAndRound(reading.ChannelValues[channel].Value, fromUnit, toUnit, resolution, convArgs.ToArray());
        }

        /// <summary>
        /// Applies the channel's own rounding only to thermocouple channels whose display unit is
        /// the target unit; otherwise the value is returned unchanged.
        /// </summary>
        private static double Round(double value, Unit toUnit, Channel channel)
        {
            if (channel.HasThermocouple && channel.DisplayUnit == toUnit)
            {
                return channel.Round(value);
            }
            return value;
        }
        
        /// <summary>
        /// Converts first, then snaps to the nearest multiple of a positive resolution: 12.34 with
        /// resolution 0.5 gives 24.68, rounded to 25, times 0.5 is 12.5. Math.Round without a mode
        /// rounds midpoints to even, so 0.25 with resolution 0.5 gives 0.
        /// </summary>
        private static double ConvertAndRound(double value, Unit fromUnit, Unit toUnit, double resolution, params object[] arguments)
        {
            value = fromUnit.Convert(value, toUnit, arguments);

            if (resolution > 0)
                value = Math.Round(value / resolution, 0) * resolution;

            return value;
        }
       
        #endregion
    }
}
