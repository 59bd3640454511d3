using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using VelleNix.Helpers;
using MTCommon;
using VelleNix.Configuration;
using VelleNix.Units;

namespace VelleNix.Channels
{
    /// <summary>
    /// Abstract base class for all types of Channels.
    /// </summary>
    public abstract class Channel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Starts empty rather than null, so ToString falls back to Description until a name is
        /// set.
        /// </summary>
        private string _name = string.Empty;
        private string _description;
        private int _length;
        private bool _enabled;
        private bool _visible;
        private bool _hasEngineeringUnits;
        private bool _pulseLockout;
        private bool _FCalculation;
        private bool _nameable;
        private bool _canBeDisabled;
        private bool _hasThermocouple;
        private bool _hasRTD;
        private bool _usesTCLowMVCal;

        private Endianness _endian;
        private CalCalc _calCalc;

        private Unit _displayUnit;
        private Unit _sensorUnit;
        private double _resolution;
        private double _referenceRange;
        private double _referenceValue;

        private ThermocoupleTypes _tcType = ThermocoupleTypes.None;
        private ThermocoupleTypes[] _supportedTCTypes = null;

        private RTDTypes _rtdType = RTDTypes.None;

        /// <summary>
        /// New channels start enabled and visible. Every other flag stays false until a subclass or
        /// the loader sets it.
        /// </summary>
        internal Channel()
        {
            _enabled = true;
            _visible = true;
        }

        /// <summary>
        /// calCalc may be null. Calibrate and Decalibrate then return their input unchanged.
        /// </summary>
        internal Channel(Endianness endian, CalCalc calCalc)
            : this()
        {
            _endian = endian;
            _calCalc = calCalc;
        }

        /// <summary>
        /// Subtype is the instance number, so channel 4 gets a Subtype of 4.
        /// </summary>
        internal Channel(Endianness endian, CalCalc calCalc, int subtype)
            : this(endian, calCalc)
        {
            Subtype = subtype;
        }

        /// <summary>
        /// name is the channel's description, localized when read.
        /// </summary>
        internal Channel(string name)
            : this()
        {
            _description = name;
        }

        internal Channel(Endianness endian, CalCalc calCalc, string name)
            : this(endian, calCalc)
        {
            _description = name;
        }

        internal Channel(Endianness endian, CalCalc calCalc, int subtype, string name)
            : this(endian, calCalc, subtype)
        {
            _description = name;
        }

        internal abstract double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset);
        internal abstract byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset);

        /// <summary>
        /// The calculator Calibrate and Decalibrate use; null leaves readings as they are.
        /// </summary>
        internal CalCalc CalCalc
        {
            get { return _calCalc; }
            set { _calCalc = value; }
        }

        /// <summary>
        /// Gets the channel's display color.
        /// </summary>
        public Color Color
        {
            // Color follows the display unit, so it changes whenever DisplayUnit changes. It
            // throws if no display unit has been set.
            get { return DisplayUnit.Color; }
        }

        internal void SetSensorRange(double min, double max)
        {
            SensorRange = new Range(min, max);
        }

        internal double Calibrate(double value)
        {
            // A missing or empty calibration passes the reading through unchanged.
            if (_calCalc == null || Calibration == null || Calibration.Count == 0)
                return value;

            return _calCalc.Calculate(value, Calibration);
        }

        internal double Decalibrate(double value)
        {
            // Unlike Calibrate, this does not look at Calibration. Only a missing calculator skips
            // the inverse.
            if (_calCalc == null)
                return value;

            return _calCalc.CalculateInverse(value);
        }

        internal virtual double Clamp(double value)
        {
            // Out-of-range values are pinned to the nearest bound. With a range of 0 to 100, 120
            // becomes 100 and -5 becomes 0. NaN fails both comparisons and passes through.
            if (value > AbsoluteRange.Maximum)
                value = AbsoluteRange.Maximum;
            else if (value < AbsoluteRange.Minimum)
                value = AbsoluteRange.Minimum;

            return value;
        }

        internal virtual Range GetRange()
        {
            // Limits in sensor units; channels whose readings show in another unit override this.
            return SensorRange;
        }

        internal virtual double Round(double value)
        {
            // Snaps to the nearest multiple of the resolution: 23.47 with a resolution of 0.1
            // gives 23.5. Math.Round rounds exact halves to even, so 2.5 with a resolution of 1
            // gives 2. A zero resolution yields NaN.
            return Math.Round(value / _resolution, 0) * _resolution;
        }

        internal virtual double ConvertToDisplayUnit(double value)
        {
            // Both units must be set before converting. When they share the same Base, the value
            // is returned without calling Convert.
            if (_sensorUnit.Base == _displayUnit.Base)
                return value;

            return _sensorUnit.Convert(value, _displayUnit);
        }

        internal virtual double ConvertToSensorUnit(double value)
        {
            // This is the inverse of ConvertToDisplayUnit and uses the same Base shortcut.
            if (_sensorUnit.Base == _displayUnit.Base)
                return value;

            return _displayUnit.Convert(value, _sensorUnit);
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Channel"/> has <see cref="Calibration"/>.
        /// </summary>
        public bool HasCalibration
        {
            // True whenever a CalibrationInfo exists, even an empty one that Calibrate ignores.
            get { return Calibration != null; }
        }

        /// <summary>
        /// Gets the <see cref="Channel"/>'s calibration.
        /// </summary>
        public CalibrationInfo Calibration { get; internal set; }
        
        /// <summary>
        /// Gets or sets this <see cref="Channel"/>'s <see cref="AlarmSettings"/>.
        /// </summary>
        public AlarmSettings AlarmSettings
        {
            get
            {
                // Returns null when the channel has no alarm parameter. Only the setter throws.
                if (HasAlarmSettings)
                    return AlarmSettingsConfigParameter.Settings;

                return null;
            }
            set
            {
                if (!HasAlarmSettings)
                    throw new NotSupportedException("Channel does not have an alarm.");

                // Writes through to the alarm parameter, because the channel keeps no alarm field
                // of its own.
                AlarmSettingsConfigParameter.Settings = value;
            }
        }

        /// <summary>
        /// Gets a value that indicates if a <see cref="Channel"/> has a thermocouple element.
        /// </summary>
        public bool HasThermocouple
        {
            get { return _hasThermocouple; }
            protected set { _hasThermocouple = value; }
        }

        /// <summary>
        /// Gets a value that indicates if a <see cref="Channel"/> has a Resistance Temperature Device (RTD) element.
        /// </summary>
        public bool HasRTD
        {
            get { return _hasRTD; }
            protected set { _hasRTD = value; }
        }

        /// <summary>
        /// Gets an array of the <see cref="ThermocoupleTypes"/> that the <see cref="Channel"/> supports.
        /// </summary>
        public ThermocoupleTypes[] SupportedTCTypes
        {
            get
            {
                // Channels without a thermocouple report null, not an empty array.
                if (!HasThermocouple)
                    return null;

                // The list is built once and cached. Changing UsesTCLowMVCal afterwards does not
                // change the array already returned.
                if (_supportedTCTypes == null)
                {
                    List<ThermocoupleTypes> tempList = new List<ThermocoupleTypes>();

                    tempList.AddRange(new[] { ThermocoupleTypes.Millivolts, ThermocoupleTypes.J, ThermocoupleTypes.K, ThermocoupleTypes.T, ThermocoupleTypes.E, ThermocoupleTypes.R, ThermocoupleTypes.S, ThermocoupleTypes.B, ThermocoupleTypes.N });

                    // OneMV is offered only with low millivolt calibration, and it is always last
                    // in the list.
                    if (UsesTCLowMVCal)
                        tempList.Add(ThermocoupleTypes.OneMV);

                    _supportedTCTypes = tempList.ToArray();
                }

                return _supportedTCTypes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Channel"/> can be named.
        /// </summary>
        public bool Nameable
        {
            get { return _nameable; }
            internal set { _nameable = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Channel"/> can be enabled/disabled
        /// </summary>
        public bool CanBeDisabled
        {
            get { return _canBeDisabled; }
            internal set { _canBeDisabled = value; }
        }
        
        /// <summary>
        /// Gets a value that indicates if a <see cref="Channel"/> has alarms.
        /// </summary>
        public bool HasAlarmSettings 
        {
            get { return AlarmSettingsConfigParameter != null; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the <see cref="Channel"/> is enabled.
        /// </summary>
        public virtual bool Enabled
        {
            get { return _enabled; }
            set 
            {
                // This throws even when the assigned value equals the current one.
                if (!CanBeDisabled)
                    throw new NotSupportedException("The Enabled property cannot be changed on channels that have a CanBeDisabled value of false.");

                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        internal bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the name of the <see cref="Channel"/>.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // The name itself is not checked. Null or empty is accepted, and ToString then
                // shows Description.
                if (!Nameable)
                    throw new NotSupportedException("Channels with a Nameable value of false cannot have custom names.");

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets a value indicating the description of the <see cref="Channel"/>.
        /// </summary>
        public string Description
        {
            // The stored value is passed through LanguageSettings on every read instead of being
            // returned as is.
            // A numbered channel adds its Number, e.g. "Temperature 2".
            get { return IsNumbered ? LanguageSettings.GetLocalString(_description) + " " + Number : LanguageSettings.GetLocalString(_description); }
            internal set { _description = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Description"/> carries the channel <see cref="Number"/>.
        /// </summary>
        internal bool IsNumbered { get; set; }

        /// <summary>
        /// Gets or sets the channel's number among channels of the same kind, starting at 1.
        /// </summary>
        internal int Number { get; set; }

        /// <summary>
        /// Replaces the description text and tells listeners that the description changed.
        /// </summary>
        protected void UpdateDescription(string description)
        {
            _description = description;
            OnPropertyChanged("Description");
        }

        /// <summary>
        /// Gets or sets a value indicating whether the channel only reports the device's own state
        /// (battery, raw counts, reference temperature) rather than a measurement.
        /// </summary>
        internal bool IsDiagnostic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the channel can have a trigger.
        /// </summary>
        internal bool HasTrigger { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the channel's input mode can be configured.
        /// </summary>
        internal bool HasConfigurableInput { get; set; }

        /// <summary>
        /// Gets a value that indicates if a <see cref="Channel"/> has a thermistor element.
        /// </summary>
        public bool HasThermistor { get; protected set; }

        /// <summary>
        /// Gets a value indicating the absolute range of the <see cref="Channel"/>.
        /// </summary>
        public Range AbsoluteRange { get; protected set; }

        /// <summary>
        /// Gets a value indicating the sensor range of the <see cref="Channel"/>.
        /// </summary>
        public Range SensorRange { get; protected set; }

        /// <summary>
        /// Gets a value indicating the current sensor unit of the <see cref="Channel"/>.
        /// </summary>
        public Unit SensorUnit
        {
            get { return _sensorUnit; }
            protected set { _sensorUnit = value; }
        }

        /// <summary>
        /// Gets a value indicating the current display unit of the <see cref="Channel"/>.
        /// </summary>
        public Unit DisplayUnit
        {
            get { return _displayUnit; }
            protected set { _displayUnit = value; }
        }

        /// <summary>
        /// Gets a value indicating the resolution of the <see cref="Channel"/>.
        /// </summary>
        public double Resolution
        {
            get { return _resolution; }
            protected set { _resolution = value; }
        }

        /// <summary>
        /// Gets a value indicating the specific instance of the <see cref="Channel"/>.
        /// <para>i.e. channel 4 has a Subtype of 4.</para>
        /// </summary>
        protected int Subtype { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating the length of the <see cref="Channel"/> in bytes.
        /// </summary>
        protected internal int Length
        {
            get { return _length; }
            protected set { _length = value; }
        }

        internal bool FCalculation
        {
            get { return _FCalculation; }
            set { _FCalculation = value; }
        }

        internal bool UsesTCLowMVCal
        {
            get { return _usesTCLowMVCal; }
            set { _usesTCLowMVCal = value; }
        }

        internal Endianness Endianness
        {
            get { return _endian; }
        }

        internal bool HasPulseLockout
        {
            get { return _pulseLockout; }
            set { _pulseLockout = value; }
        }
        
        /// <summary>
        /// Null means the channel has no engineering unit parameter. HasEngineeringUnits is a
        /// separate flag and is not derived from this.
        /// </summary>
        internal EngineeringUnitParameter EngineeringUnitConfigParameter { get; set; }
        
        /// <summary>
        /// Null means the channel has no alarm. HasAlarmSettings and AlarmSettings test this.
        /// </summary>
        internal AlarmSettingsParameter AlarmSettingsConfigParameter { get; set; }

        internal bool HasEngineeringUnits
        {
            get { return _hasEngineeringUnits; }
            set { _hasEngineeringUnits = value; }
        }

        internal EngineeringUnit EngineeringUnit
        {
            get 
            {
                if (EngineeringUnitConfigParameter != null)
                    return EngineeringUnitConfigParameter.Unit;

                return null;
            }
            set
            {
                // With no parameter the value is silently dropped, whereas AlarmSettings throws in
                // the same case.
                if (EngineeringUnitConfigParameter != null)
                    EngineeringUnitConfigParameter.Unit = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference value of the <see cref="Channel"/>.
        /// </summary>
        protected internal double ReferenceValue
        {
            get { return _referenceValue; }
            protected set { _referenceValue = value; }
        }

        /// <summary>
        /// Gets or sets the reference range of the <see cref="Channel"/>.
        /// </summary>
        protected internal double ReferenceRange
        {
            get { return _referenceRange; }
            protected set { _referenceRange = value; }
        }

        internal RTDTypes RTDType
        {
            get
            {
                // Without an RTD the getter reports None and the setter ignores the value. Any
                // type stored earlier is kept and reappears if HasRTD becomes true.
                if (HasRTD)
                    return _rtdType;

                return RTDTypes.None;
            }
            set
            {
                if (!HasRTD)
                    return;

                _rtdType = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> that list the <see cref="Channel"/>'s description.
        /// </summary>
        /// <returns>A <see cref="string"/> containing the <see cref="Description"/> of the <see cref="Channel"/>.</returns>
        public override string ToString()
        {
            // Falls back to the localized description when no name is set.
            return string.IsNullOrEmpty(Name) ? Description : Name;
        }
    }
}
