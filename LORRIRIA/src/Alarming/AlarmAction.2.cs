/*
 * A configurable alarm action: an action kind that defaults to Popup, an executable path that
 * starts empty, and an optional contact. Each setter raises a notification on every assignment,
 * even when the value is unchanged.
 */
using LORRIRIA.Email;
using MTCommon;
using System;

namespace LORRIRIA.Alarming
{
    [Serializable]
    public class AlarmAction : NotifyPropertyChangedBase, IAlarmPart
    {
        private AlarmRuleAction action;
        private LORRIRIA.Email.Contact contact;
        private string actionText = String.Empty;

        public AlarmAction()
        {
            this.ExecutablePath = string.Empty;
            this.Action = AlarmRuleAction.Popup;
        }

        public AlarmRuleAction Action
        {
            get { return action; }
            set
            {
                action = value;
                this.OnPropertyChanged("Action");
            }
        }

        public string ExecutablePath
        {
            get { return actionText; }
            set
            {
                actionText = value;
                this.OnPropertyChanged("ActionText");
            }
        }

        public LORRIRIA.Email.Contact Contact
        {
            get { return contact; }
            set
            {
                contact = value;
                this.OnPropertyChanged("Contact");
            }
        }

        /// <summary>
        /// Copies only the action kind; the clone keeps the constructor defaults of an empty
        /// executable path and no contact.
        /// </summary>
        public IAlarmPart GetBasicClone()
        {
            var newAction = new AlarmAction();
            newAction.Action = this.Action;
            return newAction; 
        }
    }
}
