using VelleNix.Configuration;
using VelleNix.Helpers;

namespace VelleNix
{
    /// <summary>
    /// Status flags a device reports in its configuration; each change is raised as a property change.
    /// </summary>
    public class DeviceStatusFlags : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Until set, every flag is false and TriggerEdge and BTempLcdUnit hold their enums' zero
        /// value.
        /// </summary>
        private bool _running;
        private bool _armed;
        private bool _triggerActive;
        private bool _containsData;
        private bool _reset;
        private bool _dND;
        private bool _configurationEnabled;
        private bool _clockEnabled;
        private bool _wraparoundEnabled;
        private bool _pushbuttonEnabled;
        private bool _pushbuttonActive;
        private TriggerEdge _triggerEdge;
        private bool _bTempButtonsBlocked;
        private BTempLcdUnit _bTempLcdUnit;
        private bool _isReadingReportingEnabled;

        /// <summary>
        /// Every setter returns early on an equal value, so reapplying an unchanged configuration
        /// raises no PropertyChanged. A new flag should follow the same pattern so listeners see
        /// only real changes.
        /// </summary>
        public bool Running
        {
            get { return _running; }
            set
            {
                if (_running == value)
                    return;
                _running = value;
                // nameof keeps the raised name in step if the property is renamed; bindings that
                // use the old string would still break.
                OnPropertyChanged(nameof(Running));
            }
        }

        public bool Armed
        {
            get { return _armed; }
            set
            {
                if (_armed == value)
                    return;
                _armed = value;
                OnPropertyChanged(nameof(Armed));
            }
        }

        public bool TriggerActive
        {
            get { return _triggerActive; }
            set
            {
                if (_triggerActive == value)
                    return;
                _triggerActive = value;
                OnPropertyChanged(nameof(TriggerActive));
            }
        }

        public bool ContainsData
        {
            get { return _containsData; }
            set
            {
                if (_containsData == value)
                    return;
                _containsData = value;
                OnPropertyChanged(nameof(ContainsData));
            }
        }

        public bool Reset
        {
            get { return _reset; }
            set
            {
                if (_reset == value)
                    return;
                _reset = value;
                OnPropertyChanged(nameof(Reset));
            }
        }

        public bool DND
        {
            get { return _dND; }
            set
            {
                if (_dND == value)
                    return;
                _dND = value;
                OnPropertyChanged(nameof(DND));
            }
        }

        public bool ConfigurationEnabled
        {
            get { return _configurationEnabled; }
            set
            {
                if (_configurationEnabled == value)
                    return;
                _configurationEnabled = value;
                OnPropertyChanged(nameof(ConfigurationEnabled));
            }
        }

        public bool ClockEnabled
        {
            get { return _clockEnabled; }
            set
            {
                if (_clockEnabled == value)
                    return;
                _clockEnabled = value;
                OnPropertyChanged(nameof(ClockEnabled));
            }
        }

        public bool WraparoundEnabled
        {
            get { return _wraparoundEnabled; }
            set
            {
                if (_wraparoundEnabled == value)
                    return;
                _wraparoundEnabled = value;
                OnPropertyChanged(nameof(WraparoundEnabled));
            }
        }

        public bool PushbuttonEnabled
        {
            get { return _pushbuttonEnabled; }
            set
            {
                if (_pushbuttonEnabled == value)
                    return;
                _pushbuttonEnabled = value;
                OnPropertyChanged(nameof(PushbuttonEnabled));
            }
        }

        public bool PushbuttonActive
        {
            get { return _pushbuttonActive; }
            set
            {
                if (_pushbuttonActive == value)
                    return;
                _pushbuttonActive = value;
                OnPropertyChanged(nameof(PushbuttonActive));
            }
        }

        /// <summary>
        /// Enum flags are compared with ==, so only a change of value raises the event.
        /// </summary>
        public TriggerEdge TriggerEdge
        {
            get { return _triggerEdge; }
            set
            {
                if (_triggerEdge == value)
                    return;
                _triggerEdge = value;
                OnPropertyChanged(nameof(TriggerEdge));
            }
        }

        public bool BTempButtonsBlocked
        {
            get { return _bTempButtonsBlocked; }
            set
            {
                if (_bTempButtonsBlocked == value)
                    return;
                _bTempButtonsBlocked = value;
                OnPropertyChanged(nameof(BTempButtonsBlocked));
            }
        }

        /// <summary>
        /// The property shares its type's name; inside this class the name resolves to the property
        /// where a value is meant.
        /// </summary>
        public BTempLcdUnit BTempLcdUnit
        {
            get { return _bTempLcdUnit; }
            set
            {
                if (_bTempLcdUnit == value)
                    return;
                _bTempLcdUnit = value;
                OnPropertyChanged(nameof(BTempLcdUnit));
            }
        }

        public bool IsReadingReportingEnabled
        {
            get { return _isReadingReportingEnabled; }
            set
            {
                if (_isReadingReportingEnabled == value)
                    return;
                _isReadingReportingEnabled = value;
                OnPropertyChanged(nameof(IsReadingReportingEnabled));
            }
        }
    }
}
