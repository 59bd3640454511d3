/*
 * Holds one alarm rule's action settings: the action kind, an executable path and an email
 * contact. Each setter raises a change notification through OnPropertyChanged. New instances start
 * as Popup with an empty path.
 */
using MTCommon;
using System;

namespace LORRIRIA.Alarming
{
    [Serializable]
    public class AlarmAction : NotifyPropertyChangedBase, IAlarmPart
    {
        private AlarmRuleAction action;
        private string actionText = string.Empty;
        private Email.Contact contact;

        public AlarmAction () { ExecutablePath = string.Empty; Action = AlarmRuleAction.Popup; }

        #region IAlarmPart Members

        public AlarmRuleAction Action
        {
            get { return action; }
            set { action = value; OnPropertyChanged ( "Action" ); }
        }

        /// <summary>
        /// Backed by the actionText field.
        /// </summary>
        public string ExecutablePath
        {
            get { return actionText; }
            set { actionText = value; OnPropertyChanged ( "ExecutablePath" ); }
        }

        public Email.Contact Contact
        {
            get { return contact; }
            set { contact = value; OnPropertyChanged ( "Contact" ); }
        }

        /// <summary>
        /// Only the action kind is copied, so the clone has the constructor's empty path and no
        /// contact.
        /// </summary>
        public IAlarmPart GetBasicClone ()
        {
            AlarmAction ac = new AlarmAction ();
            ac.Action = Action;
            return ac;
        }

        #endregion
    }
}
