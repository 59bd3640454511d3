/*
 * Holds the calibration wizard's state: whether gain and offset mode is chosen, plus the list of
 * calibration settings, both reporting changes to bound views.
 */
using System.Collections.ObjectModel;

namespace LORRIRIA.Wizards
{
    public class CalWizardInfo : WizardInfoModel
    {
        private bool _isGainOffset;
        private ObservableCollection<CalibrationModel> _calibrationSettings = new ObservableCollection<CalibrationModel>();
        public CalWizardInfo() : base()
        { }

        public bool IsGainOffset
        {
            get { return _isGainOffset; }
            set
            {
                _isGainOffset = value;
                // Changing the mode raises a change notification for CheckboxHeader instead of
                // IsGainOffset.
                OnPropertyChanged("CheckboxHeader");
            }
        }

        public ObservableCollection<CalibrationModel> CalibrationSettings
        {
            get { return _calibrationSettings; }
            set
            {
                // Replacing the whole collection raises a notification so bindings switch to the
                // new list.
                _calibrationSettings = value;
                OnPropertyChanged("CalibrationSettings");
            }
        }
    }
}
