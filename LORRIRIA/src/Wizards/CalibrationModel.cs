using VelleNix.Channels;
using VelleNix.Units;
using MTCommon;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Class to hold information for a settings row in the calibration wizard.
    /// </summary>
    public class CalibrationModel : WizardSettingModel
    {
        private bool _isFirstOfUnitType;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first of unit type.
        /// </summary>
        /// <value><c>true</c> if this instance is first unit of type; otherwise, <c>false</c>.</value>
        public bool IsFirstOfUnitType
        {
            get { return _isFirstOfUnitType; }
            // The notification refreshes the IsEnabled bindings on the unit and ambient controls.
            set { _isFirstOfUnitType = value; OnPropertyChanged("IsFirstOfUnitType"); }
        }

        private CalibrationSetting _setting;
        /// <summary>
        /// Gets or sets the setting.
        /// </summary>
        /// <value>The setting.</value>
        public CalibrationSetting Setting
        {
            get { return _setting; }
            // Replacing the setting notifies the page, so every Setting.* binding reads the new
            // values.
            set { _setting = value; OnPropertyChanged("Setting"); }
        }
    }
}
