/*
 * Channel whose units, ranges, resolution and decoding all follow a mode held in a configuration
 * parameter. Changing Mode or calling Update runs Refresh. Refresh looks up the mode info, derives
 * the thermocouple, thermistor and RTD flags, and copies units and ranges from either the
 * thermocouple table or the mode info. Sensor-to-display conversions then branch on those flags,
 * and raw byte decoding goes to the cached mode info. Refresh must run before an enabled channel
 * decodes bytes, because the mode info is only set there.
 */
using System;
using System.Diagnostics;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;
using VelleNix.Communications.OctPro;

namespace VelleNix.Channels
{
    internal abstract class MultiModeChannel : Channel, IThermocoupleChannel, IThermistorResistanceChannel
    {
        /// <summary>
        /// Set only by Refresh, from the current mode. It is null until Refresh has run.
        /// </summary>
        private IOctProChannelModeInfo _info;
        /// <summary>
        /// Passed to the mode info lookup, and it also forces IsNumbered to true.
        /// </summary>
        private readonly bool _readingIncludesGain;
        private ConfigurationParameter<ChannelMode> _modeConfigParameter;

        private ThermocoupleTypes _thermocoupleType = ThermocoupleTypes.None;

        protected MultiModeChannel(ConfigurationParameter<ChannelMode> modeConfigParameter, bool readingIncludesGain)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resources.DisplayName_Voltage)
        {
            Length = 4;
            _readingIncludesGain = readingIncludesGain;
            _modeConfigParameter = modeConfigParameter;
            SensorUnit = DisplayUnit = None.Instance;
        }

        public new ChannelMode Mode
        {
            get
            {
                return _modeConfigParameter.Value;
            }
            set
            {
                // Assigning the current mode does nothing, so there is no Refresh and no
                // notifications.
                if (_modeConfigParameter.Value == value)
                {
                    return;
                }
                _modeConfigParameter.Value = value;
                // Refresh runs before the change is announced, so listeners see units and ranges
                // that already match the new mode.
                Refresh();
                OnPropertyChanged("Mode");
            }
        }

        public ThermocoupleTypes ThermocoupleType
        {
            get
            {
                return _thermocoupleType;
            }
            set
            {
                // Notifies only on change. Refresh also raises ThermocoupleType unconditionally.
                if (_thermocoupleType != value)
                {
                    _thermocoupleType = value;
                    OnPropertyChanged("ThermocoupleType");
                }
            }
        }

        /// <summary>
        /// Only set for thermocouple modes. GetRange returns it in place of the millivolt range.
        /// </summary>
        private Range _temperatureRange;
        public Range TemperatureRange
        {
            get
            {
                return _temperatureRange;
            }
            private set
            {
                _temperatureRange = value;
            }
        }

        /// <summary>
        /// Set only when the mode is a thermistor mode, and read as elements 0–2 by the
        /// conversions. It keeps its old value after switching away, but is then unused because
        /// HasThermistor is false.
        /// </summary>
        private double[] steinhartHartCoefficients;
        public double[] SteinhartHartCoefficients
        {
            get
            {
                return steinhartHartCoefficients;
            }
            private set
            {
                steinhartHartCoefficients = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Any mode other than Disabled counts as enabled.
                return Mode != ChannelMode.Disabled;
            }
            // Assigning false disables the channel; assigning true keeps the current mode.
            set
            {
                if (!value)
                {
                    this.Mode = ChannelMode.Disabled;
                }
            }
        }

        public bool IsEngineeringUnitEnabled
        {
            get
            {
                // Reports false when the engineering-unit parameter is not the OctPro kind.
                return (EngineeringUnitConfigParameter as OctProEngineeringUnitConfigParameter)?.IsEnabled ?? false;
            }
            set
            {
                var configParameter = EngineeringUnitConfigParameter as OctProEngineeringUnitConfigParameter;
                // A parameter of another kind silently ignores the assignment.
                if (configParameter == null || configParameter.IsEnabled == value)
                    return;

                configParameter.IsEnabled = value;
                OnPropertyChanged("IsEngineeringUnitEnabled");
            }
        }

        /// <summary>
        /// Calls to this are omitted unless the FT2 symbol is defined.
        /// </summary>
        [Conditional("FT2")]
        protected abstract void UpdateCalibrationConfiguration(ConfigParameterCollection parameters);

        [Conditional("FT2")]
        protected abstract void UpdateCalibration();

        /// <summary>
        /// Attaches the channel to a new parameter collection and rebuilds its derived state.
        /// </summary>
        internal void Update(ConfigParameterCollection parameters)
        {
            _modeConfigParameter.Parent = parameters;
            Calibration.Update(parameters);

            // Refresh comes after the mode parameter and calibration take the new collection, and
            // before ChannelDisplayUnit is copied, because DisplayUnit is only final once Refresh
            // has set it.
            Refresh();
            EngineeringUnitConfigParameter.ChannelDisplayUnit = this.DisplayUnit;
            EngineeringUnitConfigParameter.Parent = parameters;
            // Re-applies the alarm settings' own current bytes.
            AlarmSettingsConfigParameter.Update(AlarmSettingsConfigParameter.ConfigBytes);
        }

        private void Refresh()
        {
            // Cached here and used later by TranslateBytesToReading.
            _info = OctProChannelModeInfo.GetInfo(Mode, _readingIncludesGain);
            if (_info != null)
            {
                SensorUnit = _info.SensorUnit;
                ThermocoupleType = Mode.ToThermocoupleType();
                HasThermocouple = ThermocoupleType != ThermocoupleTypes.None;
                HasRTD = Mode.IsRtd();
                HasThermistor = Mode.IsThermistor();
                if (HasThermistor)
                {
                    SteinhartHartCoefficients = Mode.GetThermistorCoefficients();
                }

                if (HasThermocouple)
                {
                    // The thermocouple type is pushed into the sensor unit so later voltage
                    // conversions use it.
                    SensorUnit.As<VoltageTC>().TCType = ThermocoupleType;
                    var tcInfo = ThermocoupleInfo.GetThermocoupleInfo(_thermocoupleType);
                    TemperatureRange = tcInfo.TemperatureRange;
                    // Both ranges take the thermocouple's millivolt range. The temperature range
                    // is kept separately for GetRange.
                    SensorRange = AbsoluteRange = tcInfo.MillivoltRange;
                    Resolution = tcInfo.Resolution;
                    DisplayUnit = tcInfo.DisplayUnit;
                }
                else
                {
                    DisplayUnit = _info.DisplayUnit;
                    SensorRange = _info.SensorRange;
                    AbsoluteRange = _info.DisplayClampingRange;
                    Resolution = _info.Resolution;
                }

                // Frequency mode gets engineering units even when its display unit does not
                // support them.
                HasEngineeringUnits = DisplayUnit.SupportsEngineeringUnits() || Mode == ChannelMode.Frequency;
                if (HasEngineeringUnits)
                {
                    EngineeringUnit.ReferenceUnit = DisplayUnit;
                }
            }
            else
            {
                // With no info for the mode, the channel falls back to a unitless zero-width range
                // with resolution 1 and calibration entries 0 and 1.
                SensorUnit = DisplayUnit = None.Instance;
                SensorRange = new Range(0, 0);
                Resolution = 1;
                Calibration[0] = 0;
                Calibration[1] = 1;
                HasEngineeringUnits = false;
                HasThermocouple = false;
            }
            var description = Mode.ToDescriptionLocalizationResource();
            // Example: Pulse or Frequency mode without gain in the reading is unnumbered. Every
            // other combination is numbered.
            IsNumbered = _readingIncludesGain || (Mode != ChannelMode.Pulse && Mode != ChannelMode.Frequency);
            UpdateDescription(description);
            // These are raised every time, even when the values did not change.
            OnPropertyChanged("ThermocoupleType");
            OnPropertyChanged("DisplayUnit");
            OnPropertyChanged("HasThermocouple");
            OnPropertyChanged("IsNumbered");
            OnPropertyChanged("HasEngineeringUnits");
        }

        internal override Double ConvertToDisplayUnit(Double sensorReading)
        {
            // The checks run thermocouple first, then thermistor, then RTD, then the base
            // conversion. Only one flag should hold for a given mode.
            if (HasThermocouple)
            {
                return SensorUnit.Convert(sensorReading, DisplayUnit, ThermocoupleType, 0, TemperatureC.Instance);
            }

            if (HasThermistor)
            {
                return SensorUnit.Convert(sensorReading, DisplayUnit, ResistanceConversionMethod.Thermistor, SteinhartHartCoefficients[0], SteinhartHartCoefficients[1], SteinhartHartCoefficients[2]);
            }

            if (HasRTD)
            {
                return SensorUnit.Convert(sensorReading, DisplayUnit, ResistanceConversionMethod.Rtd);
            }

            return base.ConvertToDisplayUnit(sensorReading);
        }

        internal override Double ConvertToSensorUnit(Double displayUnitReading)
        {
            if (HasThermocouple)
            {
                // The thermocouple DisplayUnit must be a Temperature, or this cast throws.
                return ((Temperature)DisplayUnit).ConvertReadingToVoltage(displayUnitReading, _thermocoupleType, 0, TemperatureC.Instance, SensorUnit.As<VoltageTC>());
            }

            if (HasThermistor)
            {
                return DisplayUnit.Convert(displayUnitReading, SensorUnit, TemperatureConversionMethod.ThermistorResistance, SteinhartHartCoefficients[0], SteinhartHartCoefficients[1], SteinhartHartCoefficients[2]);
            }

            if (HasRTD)
            {
                return DisplayUnit.Convert(displayUnitReading, SensorUnit, TemperatureConversionMethod.RtdResistance);
            }

            return base.ConvertToSensorUnit(displayUnitReading);
        }

        internal override Range GetRange()
        {
            if (HasThermocouple)
            {
                return this.TemperatureRange;
            }
            return base.GetRange();
        }

        internal override double TranslateBytesToReading(byte[] buffer, int offset)
        {
            // A disabled channel yields NaN without touching the buffer or the mode info.
            if (!Enabled)
            {
                return Double.NaN;
            }

            // Decoding works on a copy because the analog mode info zeroes byte 0 of the array it
            // receives. The caller's buffer stays intact.
            byte[] bytes = new byte[Length];
            Array.Copy(buffer, offset, bytes, 0, Length);
            return _info.ConvertToSensorReading(bytes);
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int offset)
        {
            // Encoding readings back to bytes is not supported for this channel.
            throw new NotSupportedException();
        }
    }
}
