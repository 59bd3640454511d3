/*
 * Lets one channel act as whichever sensor kind its mode selects, with the mode held in a
 * configuration parameter. Changing Mode, or calling Update with the parent collection, runs
 * Refresh, which looks up mode info and derives units, ranges, resolution, sensor-kind flags and
 * engineering-unit support, then raises change notifications. The display and sensor conversions
 * branch on those flags, and byte decoding goes through the cached mode info. That info stays null
 * until Refresh has run.
 */
using System.Diagnostics;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Units;
using MTCommon;
using Unit = VelleNix.Units.Unit;

namespace VelleNix.Channels
{
    abstract class MultiModeChannel : Channel, IThermocoupleChannel, IThermistorResistanceChannel
    {
        /// <summary>
        /// Set by Refresh from Mode; it is null when the mode has no info, and Refresh then makes
        /// the channel unitless.
        /// </summary>
        private IOctProChannelModeInfo _channelModeInfo;
        private readonly bool _hasEngineeringUnits;
        private Configuration.OctPro.ConfigurationParameter<ChannelMode> _modeConfigParameter;
        private ThermocoupleTypes _thermocoupleType = ThermocoupleTypes.None;
        private Range _temperatureRange;
        private double[] _steinhartHartCoefficients;

        /// <summary>
        /// Starts out unitless; Refresh is not called here, so derived state stays unset until Mode
        /// changes or Update runs.
        /// </summary>
        protected MultiModeChannel(Configuration.OctPro.ConfigurationParameter<ChannelMode> modeConfigParameter, bool hasEngineeringUnits)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Strings.Device_IDSinglespaceChannel)
        {
            Length = 4;
            _hasEngineeringUnits = hasEngineeringUnits;
            _modeConfigParameter = modeConfigParameter;
            SensorUnit = DisplayUnit = None.Instance;
        }

        public ChannelMode Mode
        {
            get { return _modeConfigParameter.Value; }
            set
            {
                // Setting the current mode again does nothing: there is no refresh and no change
                // notification.
                if (_modeConfigParameter.Value == value)
                {
                    return;
                }

                _modeConfigParameter.Value = value;
                // Refresh runs before the notification, so listeners see units and ranges that
                // already match the new mode.
                Refresh();
                OnPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Refresh writes this from the mode, and a change notification is raised only when the
        /// value differs.
        /// </summary>
        public ThermocoupleTypes ThermocoupleType
        {
            get { return _thermocoupleType; }
            set
            {
                if (_thermocoupleType != value)
                {
                    _thermocoupleType = value;
                    OnPropertyChanged("ThermocoupleType");
                }
            }
        }

        public Range TemperatureRange
        {
            get { return _temperatureRange; }
            private set { _temperatureRange = value; }
        }

        public double[] SteinhartHartCoefficients
        {
            get { return _steinhartHartCoefficients; }
            private set { _steinhartHartCoefficients = value; }
        }

        public override bool Enabled
        {
            get { return Mode != ChannelMode.Disabled; }
            // Only false has an effect, switching the mode to Disabled; setting true leaves the
            // mode unchanged.
            set { if (!value) Mode = ChannelMode.Disabled; }
        }

        public bool IsEngineeringUnitEnabled
        {
            get
            {
                // Engineering units count as enabled only when the parameter is the OctPro kind;
                // otherwise the getter returns false and the setter does nothing.
                var engineeringUnitParameter = EngineeringUnitConfigParameter as OctProEngineeringUnitConfigParameter;
                if (engineeringUnitParameter != null)
                    return engineeringUnitParameter.IsEnabled;

                return false;
            }
            set
            {
                var engineeringUnitParameter = EngineeringUnitConfigParameter as OctProEngineeringUnitConfigParameter;
                if (engineeringUnitParameter == null || engineeringUnitParameter.IsEnabled == value)
                {
                    return;
                }
                engineeringUnitParameter.IsEnabled = value;
                OnPropertyChanged("IsEngineeringUnitEnabled");
            }
        }

        internal void Update(ConfigParameterCollection parent)
        {
            // The parent is attached to the mode and the calibration first; Refresh then derives
            // DisplayUnit, which the engineering-unit parameter needs on the next line.
            _modeConfigParameter.Parent = parent;
            Calibration.Update(parent);
            Refresh();

            EngineeringUnitConfigParameter.ChannelDisplayUnit = DisplayUnit;
            EngineeringUnitConfigParameter.Parent = parent;
            AlarmSettingsConfigParameter.Update(AlarmSettingsConfigParameter.ConfigBytes);
        }

        private void Refresh()
        {
            // The mode info depends on both the mode and whether this channel has engineering
            // units.
            _channelModeInfo = OctProChannelModeInfo.GetInfo(Mode, _hasEngineeringUnits);
            if (_channelModeInfo != null)
            {
                SensorUnit = _channelModeInfo.SensorUnit;
                ThermocoupleType = Mode.ToThermocoupleType();
                HasThermocouple = ThermocoupleType != ThermocoupleTypes.None;
                HasRTD = Mode.IsRtd();
                HasThermistor = Mode.IsThermistor();
                if (HasThermistor)
                {
                    // Coefficients are replaced only in thermistor modes; other modes keep the
                    // previous array.
                    SteinhartHartCoefficients = Mode.GetThermistorCoefficients();
                }

                // Thermocouple modes take the temperature range, the millivolt sensor and absolute
                // ranges, the resolution and the display unit from the type's thermocouple info;
                // GetRange later returns the temperature range instead.
                if (HasThermocouple)
                {
                    (SensorUnit as VoltageTC).TCType = ThermocoupleType;
                    var tcInfo = ThermocoupleInfo.GetThermocoupleInfo(_thermocoupleType);
                    TemperatureRange = tcInfo.TemperatureRange;
                    SensorRange = tcInfo.MillivoltRange;
                    AbsoluteRange = tcInfo.MillivoltRange;
                    Resolution = tcInfo.Resolution;
                    DisplayUnit = tcInfo.DisplayUnit;
                }
                else
                {
                    DisplayUnit = _channelModeInfo.DisplayUnit;
                    SensorRange = _channelModeInfo.SensorRange;
                    AbsoluteRange = _channelModeInfo.DisplayClampingRange;
                    Resolution = _channelModeInfo.Resolution;
                }

                // Frequency mode gets engineering units even when its display unit doesn't support
                // them.
                HasEngineeringUnits = DisplayUnit.SupportsEngineeringUnits() || Mode == ChannelMode.Frequency;
                if (HasEngineeringUnits)
                {
                    EngineeringUnit.ReferenceUnit = DisplayUnit;
                }
            }
            else
            {
                // With no mode info the channel becomes unitless, with a zero-width range, a
                // resolution of 1 and calibration terms of 0 and 1.
                SensorUnit = DisplayUnit = None.Instance;
                SensorRange = new Range(0, 0);
                Resolution = 1;
                Calibration[0] = 0;
                Calibration[1] = 1;
                HasEngineeringUnits = false;
                HasThermocouple = false;
            }

            var descriptor = Mode.ToDescriptionLocalizationResource();

            // && binds before ||, so the channel is numbered when it has engineering units, and
            // otherwise only when the mode is neither Pulse nor Frequency.
            IsNumbered = _hasEngineeringUnits || Mode != ChannelMode.Pulse && Mode != ChannelMode.Frequency;
            UpdateDescription(descriptor);
            // These notifications come after all derived values are assigned, so handlers read the
            // final values.
            OnPropertyChanged("HasEngineeringUnits");
            OnPropertyChanged("AbsoluteRange");
            OnPropertyChanged("Resolution");
            OnPropertyChanged("DisplayUnit");
            OnPropertyChanged("HasThermocouple");
        }

        internal override double ConvertToDisplayUnit(double reading)
        {
            // The checks run in the order thermocouple, thermistor, RTD; the first flag that is
            // set decides the conversion, and otherwise the base conversion is used.
            if (HasThermocouple)
            {
                return SensorUnit.Convert(reading, DisplayUnit, ThermocoupleType, 0, TemperatureC.Instance);
            }

            if (HasThermistor)
            {
                // The method tag goes at index 0 and the coefficients from index 1, which leaves
                // room for exactly three; CopyTo throws if the array has more.
                var parameters = new object[4];
                parameters[0] = ResistanceConversionMethod.Thermistor;
                SteinhartHartCoefficients.CopyTo(parameters, 1);
                return SensorUnit.Convert(reading, DisplayUnit, parameters);
            }

            if (HasRTD)
            {
                return SensorUnit.Convert(reading, DisplayUnit, ResistanceConversionMethod.Rtd);
            }

            return base.ConvertToDisplayUnit(reading);
        }

        internal override double ConvertToSensorUnit(double reading)
        {
            // Mirrors the display conversion in the same order, turning a display reading back
            // into sensor units.
            if (HasThermocouple)
            {
                return (DisplayUnit as Temperature).ConvertReadingToVoltage(reading, ThermocoupleType, 0,
                    TemperatureC.Instance, SensorUnit as VoltageTC);
            }

            if (HasThermistor)
            {
                var parameters = new object[4];
                parameters[0] = TemperatureConversionMethod.ThermistorResistance;
                SteinhartHartCoefficients.CopyTo(parameters, 1);
                return DisplayUnit.Convert(reading, SensorUnit, parameters);
            }

            if (HasRTD)
            {
                return DisplayUnit.Convert(reading, SensorUnit, TemperatureConversionMethod.RtdResistance);
            }

            return base.ConvertToSensorUnit(reading);
        }

        internal override Range GetRange()
        {
            if (HasThermocouple)
            {
                return TemperatureRange;
            }

            return base.GetRange();
        }

        internal override double TranslateBytesToReading(byte[] bytes, int i)
        {
            // A disabled channel reads as NaN without touching the buffer.
            if (!Enabled)
                return double.NaN;

            // Decoding works on a copy of Length bytes, so mode info that edits its input, such as
            // the analog one clearing the gain byte, leaves the caller's buffer intact.
            byte[] data = new byte[Length];
            System.Array.Copy(bytes, i, data, 0, Length);

            return _channelModeInfo.ConvertToSensorReading(data);
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int i)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Calls to these are compiled only when the FT2 symbol is defined.
        /// </summary>
        [Conditional("FT2")]
        protected abstract void UpdateCalibrationConfiguration(ConfigParameterCollection parameter);

        [Conditional("FT2")]
        protected abstract void UpdateCalibration();
    }
}
