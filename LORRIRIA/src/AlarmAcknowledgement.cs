using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA
{
    /// <summary>
    /// Class to maintain the action name and comments on acknowledging alarms.
    /// </summary>
    public class AlarmAcknowledgement : NotifyPropertyChangedBase
    {
        private string _actionName;
        /// <summary>
        /// Gets or sets the action name.
        /// </summary>
        public string ActionName
        {
            get { return _actionName; }
            set
            {
                // Assigning an equal value returns early, so no notification is raised; two nulls
                // count as equal.
                if (object.Equals(_actionName, value))
                    return;
                _actionName = value;

                OnPropertyChanged("ActionName");
            }
        }

        private string _comments;
        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        public string Comments
        {
            get { return _comments; }
            set
            {
                // Comments follows the same rule. Writing back the same text raises nothing.
                if (object.Equals(_comments, value))
                    return;
                _comments = value;

                OnPropertyChanged("Comments");
            }
        }
    }
}
