/*
 * Holds the data behind each calibration step. A model pairs a setting with a flag marking the
 * first model of its unit type. A setting keeps a unit, an expected scale and an actual scale, and
 * derives a gain and offset that map expected readings to actual ones. The gain and offset are
 * recomputed from scale change events and after a unit conversion.
 */
using System;
using System.ComponentModel;
using System.Windows.Automation;

using VelleNix.Units;

using MTCommon;
using MTCommon.Extensions;
using VelleNix.Helpers;

namespace LORRIRIA.Wizards
{
    public class CalibrationModel : WizardSettingModel
    {
        private bool _isFirstOfUnitType;
        public bool IsFirstOfUnitType
        {
            get { return _isFirstOfUnitType; }
            set { _isFirstOfUnitType = value; OnPropertyChanged("IsFirstOfUnitType"); }
        }

        private CalibrationSetting _setting;
        public CalibrationSetting Setting
        {
            get { return _setting; }
            set { _setting = value; OnPropertyChanged("Setting"); }
        }
    }

    public class CalibrationSetting : NotifyPropertyChangedBase
    {
        #region Properties

        private Unit _unit;
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; OnPropertyChanged("Unit"); }
        }

        /// <summary>
        /// Gain 1 and offset 0 are the identity mapping, in effect until the scales are first set.
        /// </summary>
        private double _gain = 1;
        public double Gain
        {
            get { return _gain; }
            set { _gain = value; OnPropertyChanged("Gain"); }
        }

        private double _offset;
        public double Offset
        {
            get { return _offset; }
            set { _offset = value; OnPropertyChanged("Offset"); }
        }

        /// <summary>
        /// Both scales are created once and have no setter, so the handlers attached in the
        /// constructor stay attached for the object's life.
        /// </summary>
        private Scale _expectedScale = new Scale();
        public Scale ExpectedScale
        {
            get { return _expectedScale; }
        }

        private Scale _actualScale = new Scale();
        public Scale ActualScale
        {
            get { return _actualScale; }
        }

        internal VelleNix.Configuration.ThermocoupleTypes ThermocoupleType { get; set; }
        /// <summary>
        /// Set by the input page from its ambient field; used as the reference temperature when
        /// temperatures are converted to thermocouple voltage.
        /// </summary>
        internal double AmbientTemperature { get; set; }
        internal Temperature AmbientTemperatureUnit { get; set; }

        #endregion Properties

        #region Constructor(s)

        public CalibrationSetting()
        {
            _expectedScale.PropertyChanged += Scale_PropertyChanged;
            _actualScale.PropertyChanged += Scale_PropertyChanged;
        }

        #endregion Constructor(s)

        #region Event Handler(s)

        void Scale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateGainOffset();
        }

        #endregion Event Handler(s)

        #region Method(s)

        /// <summary>
        /// Converting a temperature to a thermocouple voltage needs the thermocouple type and the
        /// ambient temperature. Every other unit pair uses a plain conversion. The unit is switched
        /// and gain/offset recomputed only after all four scale values are converted.
        /// </summary>
        internal void ConvertScaleUnit(Unit toUnit)
        {
            if (_unit is Temperature && toUnit is VoltageTC)
            {
                var temperatureUnit = _unit as Temperature;
                var voltageUnit = toUnit as VoltageTC;

                _expectedScale.Low = temperatureUnit.ConvertReadingToVoltage(_expectedScale.Low, this.ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, voltageUnit);
                _expectedScale.High = temperatureUnit.ConvertReadingToVoltage(_expectedScale.High, this.ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, voltageUnit);
                _actualScale.Low = temperatureUnit.ConvertReadingToVoltage(_actualScale.Low, this.ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, voltageUnit);
                _actualScale.High = temperatureUnit.ConvertReadingToVoltage(_actualScale.High, this.ThermocoupleType, AmbientTemperature, AmbientTemperatureUnit, voltageUnit);
            }
            else
            {
                _expectedScale.Low = _unit.Convert(_expectedScale.Low, toUnit);
                _expectedScale.High = _unit.Convert(_expectedScale.High, toUnit);
                _actualScale.Low = _unit.Convert(_actualScale.Low, toUnit);
                _actualScale.High = _unit.Convert(_actualScale.High, toUnit);
            }
            
            Unit = toUnit;
            CalculateGainOffset();
        }

        private void CalculateGainOffset()
        {
            // Fits a straight line through the two bound pairs, with both results rounded to 12
            // places. Example: expected 0..100 and actual 1..201 give gain (201-1)/(100-0) = 2 and
            // offset -2*0 + 1 = 1.
            Gain = ((ActualScale.High - ActualScale.Low) / (ExpectedScale.High - ExpectedScale.Low)).Round(12);
            Offset = ((-Gain * ExpectedScale.Low) + ActualScale.Low).Round(12);
        }

        #endregion Method(s)
    }
}
