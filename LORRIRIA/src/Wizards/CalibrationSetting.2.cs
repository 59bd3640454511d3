using VelleNix.Channels;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Settings class to bind to column in the wizard.
    /// </summary>
    public class CalibrationSetting : NotifyPropertyChangedBase
    {
        private Unit _unit;
        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; OnPropertyChanged("Unit"); }
        }

        /// <summary>
        /// Gain 1 with offset 0 leaves readings unchanged until the scales are edited.
        /// </summary>
        private double _gain = 1;
        /// <summary>
        /// Gets or sets the gain.
        /// </summary>
        /// <value>The gain.</value>
        public double Gain
        {
            get { return _gain; }
            set { _gain = value; OnPropertyChanged("Gain"); }
        }

        private double _offset;
        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public double Offset
        {
            get { return _offset; }
            set { _offset = value; OnPropertyChanged("Offset"); }
        }

        /// <summary>
        /// The scales have no setter, so the handlers attached in the constructor stay attached for
        /// the object's lifetime.
        /// </summary>
        private Scale _expectedScale = new Scale();
        /// <summary>
        /// Gets the expected.
        /// </summary>
        /// <value>The expected.</value>
        public Scale ExpectedScale
        {
            get { return _expectedScale; }
        }

        private Scale _actualScale = new Scale();
        /// <summary>
        /// Gets the actual.
        /// </summary>
        /// <value>The actual.</value>
        public Scale ActualScale
        {
            get { return _actualScale; }
        }

        private VelleNix.Configuration.ThermocoupleTypes _tcType;
        /// <summary>
        /// Gets or sets the thermocouple type.
        /// </summary>
        /// <value>The type of the thermocouple.</value>
        internal VelleNix.Configuration.ThermocoupleTypes ThermocoupleType
        {
            get { return _tcType; }
            set { _tcType = value; }
        }

        /// <summary>
        /// Ambient values raise no change notification, so bindings do not see updates to them.
        /// </summary>
        private double _ambientTemp;
        /// <summary>
        /// Gets or sets the ambient temperature.
        /// </summary>
        /// <value>The ambient temperature.</value>
        internal double AmbientTemperature
        {
            get { return _ambientTemp; }
            set { _ambientTemp = value; }
        }

        private Temperature _ambientTempUnit;
        /// <summary>
        /// Gets or sets the unit of the ambient temperature.
        /// </summary>
        /// <value>The unit of the ambient temperature.</value>
        internal Temperature AmbientTemperatureUnit
        {
            get { return _ambientTempUnit; }
            set { _ambientTempUnit = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationSetting"/> class.
        /// </summary>
        public CalibrationSetting()
        {
            // Any edit to a scale bound recomputes Gain and Offset.
            ExpectedScale.PropertyChanged += Scale_PropertyChanged;
            ActualScale.PropertyChanged += Scale_PropertyChanged;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Scale control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Scale_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CalculateGainOffset();
        }

        /// <summary>
        /// Converts the scale to the new unit type
        /// </summary>
        /// <param name="toUnit">To unit.</param>
        internal void ConvertScaleUnit(Unit toUnit)
        {
            // Converting a temperature to a thermocouple voltage needs the thermocouple type and
            // ambient, which the plain Convert call does not take.
            if(Unit is Temperature && toUnit is VoltageTC)
            {
                Temperature fromUnit = Unit as Temperature;
                VoltageTC vUnit = toUnit as VoltageTC;
                // Each assignment raises PropertyChanged, so Gain and Offset are recomputed after
                // every bound, not only once at the end.
                ExpectedScale.Low = fromUnit.ConvertReadingToVoltage(ExpectedScale.Low, ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, vUnit);
                ExpectedScale.High = fromUnit.ConvertReadingToVoltage(ExpectedScale.High, ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, vUnit);
                ActualScale.Low = fromUnit.ConvertReadingToVoltage(ActualScale.Low, ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, vUnit);
                ActualScale.High = fromUnit.ConvertReadingToVoltage(ActualScale.High, ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, vUnit);
            }
            else
            {
                ExpectedScale.Low = _unit.Convert(ExpectedScale.Low, toUnit);
                ExpectedScale.High = _unit.Convert(ExpectedScale.High, toUnit);
                ActualScale.Low = _unit.Convert(ActualScale.Low, toUnit);
                ActualScale.High = _unit.Convert(ActualScale.High, toUnit);
            }

            // Unit is changed only after the values are converted, because the conversion reads
            // the current unit.
            Unit = toUnit;
            CalculateGainOffset();
        }

        private void CalculateGainOffset()
        {
            // The model is actual = Gain * expected + Offset. For expected 0..100 and actual
            // 1..99, Gain = 98 / 100 = 0.98. If the expected High equals Low, the double division
            // gives Infinity or NaN rather than throwing.
            Gain = ((ActualScale.High - ActualScale.Low) / (ExpectedScale.High - ExpectedScale.Low)).Round(12);
            // Offset is built from the already-rounded Gain. In the example above, -0.98 * 0 + 1 =
            // 1.
            Offset = (-Gain * ExpectedScale.Low + ActualScale.Low).Round(12);
        }
    }
}
