/*
 * Describes the measurement span of each thermocouple type as an ascending millivolt range, plus a
 * temperature range kept in the display unit when that unit is a temperature. The constructor
 * converts temperature limits to millivolts through TemperatureC and TCMillivolts. For any other
 * display unit, it takes the limits as millivolts directly. GetThermocoupleInfo maps a
 * ThermocoupleTypes value to the shared instance of the matching subclass. All state is set once
 * in the constructor through private setters, so instances are read-only afterwards.
 */
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Only subclasses can construct this, through the protected constructor; callers reach them
    /// through GetThermocoupleInfo.
    /// </summary>
    public abstract class ThermocoupleInfo
    {
        private ThermocoupleTypes type;
        private Range millivoltRange;
        private Range temperatureRange;
        private double resolution;
        private Unit displayUnit;


        #region ctor

        /// <summary>
        /// min and max are interpreted by displayUnit.Type: millivolt limits for a non-temperature
        /// unit, temperature limits otherwise. The resolution and display unit are stored unchanged
        /// after both ranges are set.
        /// </summary>
        protected ThermocoupleInfo(ThermocoupleTypes type, 
                                            double min, 
                                            double max, 
                                            double resolution,
                                            Unit displayUnit)
        {
            SetType(type);

            // If the display unit isn't temperature the range is already in millivolts
            if(displayUnit.Type != UnitType.Temperature)
            {
                SetMillivoltRange(new Range(min, max));
                // A non-temperature display unit has no temperature span, so TemperatureRange
                // reads as 0 to 0 rather than being left null.
                SetTemperatureRange(new Range(0, 0));
            }
            // If the displayUnit is temperature then we need to convert that temperature to millivolts
            else
            {
                // min and max should be the same unit as displayUnit
                double convertedReadingMin = TemperatureC.Instance.ConvertReadingToVoltage(min, type, 0, TemperatureC.Instance, TCMillivolts.Instance);
                double convertedReadingMax = TemperatureC.Instance.ConvertReadingToVoltage(max, type, 0, TemperatureC.Instance, TCMillivolts.Instance);

                // The conversion can map the larger temperature to the smaller voltage. For
                // example, readings of 2.0 mV for max and 1.5 mV for min would store the range as
                // 1.5 to 2.0, so MillivoltRange is always ascending.
                if(convertedReadingMin > convertedReadingMax)
                {
                    SetMillivoltRange(new Range(convertedReadingMax, convertedReadingMin));
                }
                else
                {
                    SetMillivoltRange(new Range(convertedReadingMin, convertedReadingMax));
                }

                // The temperature limits are stored in the caller's order and are not swapped like
                // the millivolt range.
                SetTemperatureRange(new Range(min, max));
            }
            

            SetResolution(resolution);
            SetDisplayUnit(displayUnit);
        }
        #endregion

        #region properties

        public ThermocoupleTypes Type
        {
            get
            {
                return type;
            }
        }

        private void SetType(ThermocoupleTypes value)
        {
            type = value;
        }

        // Unit for MillivoltRange is MilliVolts
        public Range MillivoltRange
        {
            get
            {
                return millivoltRange;
            }
        }

        private void SetMillivoltRange(Range value)
        {
            millivoltRange = value;
        }

        // Unit for TemperatureRange is the DisplayUnit
        public Range TemperatureRange
        {
            get
            {
                return temperatureRange;
            }
        }

        private void SetTemperatureRange(Range value)
        {
            temperatureRange = value;
        }

        // Resolution is equal to MilliVolts
        public double Resolution
        {
            get
            {
                return resolution;
            }
        }

        private void SetResolution(double value)
        {
            resolution = value;
        }

        public Unit DisplayUnit
        {
            get
            {
                return displayUnit;
            }
        }

        private void SetDisplayUnit(Unit value)
        {
            displayUnit = value;
        }

        #endregion

        #region get

        /// <summary>
        /// Returns the shared Instance of the subclass for the given type, so repeated calls for
        /// one type give the same object.
        /// </summary>
        public static ThermocoupleInfo GetThermocoupleInfo(ThermocoupleTypes type)
        {
            ThermocoupleInfo tcInfo = null;

            switch (type)
            {
                case ThermocoupleTypes.B:
                    tcInfo = TypeBThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.E:
                    tcInfo = TypeEThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.J:
                    tcInfo = TypeJThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.K:
                    tcInfo = TypeKThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.N:
                    tcInfo = TypeNThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.R:
                    tcInfo = TypeRThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.S:
                    tcInfo = TypeSThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.T:
                    tcInfo = TypeTThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.Millivolts:
                    tcInfo = MillivoltsThermocoupleInfo.Instance;
                    break;
                case ThermocoupleTypes.C:
                    tcInfo = TypeCThermocoupleInfo.Instance;
                    break;
            }

            // A type value not matched by any case leaves tcInfo null, so callers must handle a
            // null result.
            return tcInfo;
        }
        #endregion
    }
}
