namespace VelleNix.Channels
{
    using System;
    using VelleNix.Configuration;
    using VelleNix.Units;
    using MTCommon;

    /// <summary>
    /// Defines the <see cref="ThermocoupleChannel" />.
    /// </summary>
    internal abstract class ThermocoupleChannel : Channel, IThermocoupleChannel
    {
        #region Private Fields

        /// <summary>
        /// Defines the _temperatureRange.
        /// </summary>
        private Range _temperatureRange;

        /// <summary>
        /// Defines the _type.
        /// </summary>
        private ThermocoupleTypes _type = ThermocoupleTypes.None;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermocoupleChannel"/> class.
        /// </summary>
        /// <param name="endian">The endian<see cref="Endianness"/>.</param>
        /// <param name="calCalc">The calCalc<see cref="CalCalc"/>.</param>
        /// <param name="name">The name<see cref="string"/>.</param>
        internal ThermocoupleChannel(Endianness endian, CalCalc calCalc, string name = "ThermocoupleTemperature")
            : base(endian, calCalc, name)
        {
            // Two bytes per sample; units and a ±75 range stand until a type is chosen, when
            // SetTCInfo replaces them.
            Length = 2;
            HasThermocouple = true;
            SensorUnit = TCMillivolts.Instance;
            DisplayUnit = TemperatureC.Instance;
            var sensorRange = new Range(-75, 75);
            SensorRange = sensorRange;
            AbsoluteRange = sensorRange;
            Resolution = .0005;
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the ThermocoupleType.
        /// </summary>
        public ThermocoupleTypes ThermocoupleType
        {
            get => _type;
            set
            {
                // Only a real change re-derives units and ranges, so setting the same type again
                // raises no notifications.
                if (_type != value)
                {
                    _type = value;
                    SetTCInfo();
                    OnPropertyChanged(nameof(ThermocoupleType));
                }
            }
        }

        /// <summary>
        /// Gets the TemperatureRange.
        /// </summary>
        public Range TemperatureRange { get => _temperatureRange; private set => _temperatureRange = value; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// The SetTCInfo.
        /// </summary>
        private void SetTCInfo()
        {
            // Sensor and absolute ranges are both the type's millivolt range, so the type-specific
            // limits replace the ±75 defaults.
            Range sensorRange = new Range();
            (SensorUnit as VoltageTC).TCType = ThermocoupleType;
            ThermocoupleInfo info = ThermocoupleInfo.GetThermocoupleInfo(_type);
            // The display unit comes from the type's info, so a type change can also change what
            // ConvertToDisplayUnit and ConvertToSensorUnit do.
            DisplayUnit = info.DisplayUnit;
            var range = info.MillivoltRange;
            sensorRange = range;
            AbsoluteRange = range;
            SensorRange = sensorRange;
            TemperatureRange = info.TemperatureRange;
            Resolution = info.Resolution;
            // Notifications are raised only after every field is set, so listeners see a
            // consistent range, resolution and unit set.
            OnPropertyChanged(nameof(AbsoluteRange));
            OnPropertyChanged(nameof(SensorRange));
            OnPropertyChanged(nameof(Resolution));
            OnPropertyChanged(nameof(TemperatureRange));
            OnPropertyChanged(nameof(ThermocoupleType));
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Converts the sensor value to display value units.
        /// </summary>
        /// <param name="reading">The reading<see cref="double"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        internal override double ConvertToDisplayUnit(double reading)
        {
            // With no type chosen or a non-temperature display unit, the sensor value passes
            // through unchanged.
            if (ThermocoupleType == ThermocoupleTypes.None || DisplayUnit.Type != UnitType.Temperature)
            {
                return reading;
            }
            return SensorUnit.Convert(reading, DisplayUnit, new object[] { _type, 0, TemperatureC.Instance });
        }

        /// <summary>
        /// Converts the display value to sensor value units.
        /// </summary>
        /// <param name="reading">The reading<see cref="double"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        internal override double ConvertToSensorUnit(double reading)
        {
            // Readings pass through when sensor and display share a base unit or the display unit
            // is not a temperature.
            if (SensorUnit.Base == DisplayUnit.Base || DisplayUnit.Type != UnitType.Temperature)
            {
                return reading;
            }
            return (DisplayUnit as Temperature).ConvertReadingToVoltage(reading, _type, 0, TemperatureC.Instance, SensorUnit as VoltageTC);
        }

        /// <summary>
        /// The GetRange.
        /// </summary>
        /// <returns>The <see cref="Range"/>.</returns>
        internal override Range GetRange()
        {
            // Types that are not temperatures, including None, report limits in sensor units
            // rather than degrees.
            if (_type == ThermocoupleTypes.None || !_type.IsTemperature())
            {
                return SensorRange;
            }
            return TemperatureRange;
        }

        #endregion Internal Methods
    }
}
