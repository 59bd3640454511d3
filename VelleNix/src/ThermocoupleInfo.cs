using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Class containing the thermocouple information.
    /// </summary>
    public abstract class ThermocoupleInfo
    {
        /// <summary>
        /// Stores thermocouple type.
        /// </summary>
        private ThermocoupleTypes _type;
        /// <summary>
        /// Stores millivolt range.
        /// </summary>
        private Range _millivoltRange;
        /// <summary>
        /// Stores temperature range.
        /// </summary>
        private Range _temperatureRange;
        /// <summary>
        /// Stores resolution.
        /// </summary>
        private double _resolution;
        /// <summary>
        /// Stores display unit.
        /// </summary>
        private Units.Unit _displayUnit;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="resolution"></param>
        /// <param name="displayUnit"></param>
        protected ThermocoupleInfo(ThermocoupleTypes type, double min, double max, double resolution, Units.Unit displayUnit)
        {
            // Store the type first; the conversion below takes the type argument directly, not
            // this field.
            SetType(type);

            // For a non-temperature display unit, min and max are already millivolts, so the
            // temperature range is left at 0 to 0.
            if (displayUnit.Type != UnitType.Temperature)
            {
                SetMillivoltRange(new Range(min, max));
                SetTemperatureRange(new Range(0, 0));
            }
            else
            {
                // For a temperature display unit, min and max are temperatures, converted here to
                // millivolts for this thermocouple type.
                var tempMin = TemperatureC.Instance.ConvertReadingToVoltage(min, type, 0, TemperatureC.Instance, TCMillivolts.Instance);
                var tempMax = TemperatureC.Instance.ConvertReadingToVoltage(max, type, 0, TemperatureC.Instance, TCMillivolts.Instance);

                // The conversion can return the bounds reversed, so they are swapped as needed to
                // keep the range's lower bound first.
                SetMillivoltRange((tempMin > tempMax) ? new Range(tempMax, tempMin) : new Range(tempMin, tempMax));

                // The temperature range keeps the given values unchanged, in the order passed in.
                SetTemperatureRange(new Range(min, max));
            }

            SetResolution(resolution);

            SetDisplayUnit(displayUnit);
        }

        /// <summary>
        /// Gets the thermocouple type.
        /// </summary>
        public ThermocoupleTypes Type => _type;

        /// <summary>
        /// Sets the thermocouple type.
        /// </summary>
        private void SetType(ThermocoupleTypes type) => _type = type;

        /// <summary>
        /// Gets the thermocouple millivolt range.
        /// </summary>
        public Range MillivoltRange => _millivoltRange;

        /// <summary>
        /// Sets the millivolt range.
        /// </summary>
        private void SetMillivoltRange(Range range) => _millivoltRange = range;

        /// <summary>
        /// Gets the thermocouple temperature range.
        /// </summary>
        public Range TemperatureRange => _temperatureRange;

        /// <summary>
        /// Sets the temperature range.
        /// </summary>
        private void SetTemperatureRange(Range range) => _temperatureRange = range;

        /// <summary>
        /// Gets the thermocouple resolution in millivolts.
        /// </summary>
        public double Resolution => _resolution;

        /// <summary>
        /// Sets the resolution in millivolts.
        /// </summary>
        private void SetResolution(double resolution) => _resolution = resolution;

        /// <summary>
        /// Gets the thermocouple display unit as measured by the thermocouple.
        /// </summary>
        public Units.Unit DisplayUnit => _displayUnit;

        /// <summary>
        /// Sets the display unit.
        /// </summary>
        private void SetDisplayUnit(Units.Unit displayUnit) => _displayUnit = displayUnit;

        /// <summary>
        /// Get the thermocouple information based on the given type
        /// </summary>
        public static ThermocoupleInfo GetThermocoupleInfo(ThermocoupleTypes type)
        {
            // Stays null for any type without a case below, and the caller receives that null.
            ThermocoupleInfo info = null;

            // Each case returns that type's shared instance, so repeated lookups give the same
            // object.
            switch (type)
            {
                case ThermocoupleTypes.B:
                    info = TypeBThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.E:
                    info = TypeEThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.J:
                    info = TypeJThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.K:
                    info = TypeKThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.N:
                    info = TypeNThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.R:
                    info = TypeRThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.S:
                    info = TypeSThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.T:
                    info = TypeTThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.Millivolts:
                    info = MillivoltsThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.C:
                    info = TypeCThermocoupleInfo.Instance;
                    break;
            }

            return info;
        }
    }
}
