using System;
using MTCommon;

namespace LORRIRIA
{
    /// <summary>
    /// Class to maintain the alarm action name, comments on acknowledging alarms.
    /// </summary>
    [Serializable]
    public class AlarmAcknowledgementCommentTemplate : NotifyPropertyChangedBase
    {
        private string _name;
        /// <summary>
        /// Gets or sets the action name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // An equal name, including null over null, returns without raising Name.
                if (object.Equals(_name, value))
                    return;
                _name = value;

                OnPropertyChanged("Name");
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
                // Setting the same comments text again raises no Comments notification.
                if (object.Equals(_comments, value))
                    return;
                _comments = value;

                OnPropertyChanged("Comments");
            }
        }
    }
}
