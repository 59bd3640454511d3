/*
 * Holds an alarm acknowledgement's action name and comments, raising a change notification for a
 * property only when its new value differs.
 */
using MTCommon;

namespace LORRIRIA
{
    public class AlarmAcknowledgement : NotifyPropertyChangedBase
    {
        private string _actionName;
        private string _comments;

        public string ActionName
        {
            get { return _actionName; }
            set
            {
                // Static Equals compares strings by value and treats null as equal to null, so
                // repeated values raise nothing.
                if (Equals(_actionName, value)) return;
                _actionName = value;
                OnPropertyChanged("ActionName");
            }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                if (Equals(_comments, value)) return;
                _comments = value;
                OnPropertyChanged("Comments");
            }
        }
    }
}
