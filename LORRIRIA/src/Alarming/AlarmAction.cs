using MTCommon;
using VelleNix.Helpers;

using LORRIRIA.Email;

namespace LORRIRIA.Alarming
{
	/// <summary>
	/// Stores information about an alarms action
	/// </summary>
	/// <seealso cref="VelleNix.Helpers.NotifyPropertyChangedBase" />
	/// <seealso cref="IAlarmPart" />
	[System.Serializable]
	public class AlarmAction : NotifyPropertyChangedBase, IAlarmPart
	{
		private AlarmRuleAction action;
		private string actionText = string.Empty;
		private Contact contact;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmAction"/> class.
        /// </summary>
        public AlarmAction()
        {
            // The path starts empty rather than null, and new actions default to a popup.
            ExecutablePath = string.Empty;
            Action = AlarmRuleAction.Popup;
        }

		#region Properties

		/// <summary>
		/// Gets or sets the action to perform when the alarm has been triggered
		/// </summary>
		public AlarmRuleAction Action
		{
			get => action;
			set
			{
				action = value;
				OnPropertyChanged(nameof(Action));
			}
		}

		/// <summary>
		/// Gets or sets the path of the program that will be run when the alarm has been triggered
		/// </summary>
		public string ExecutablePath
		{
			get => actionText;
			set
			{
				actionText = value;
				OnPropertyChanged(nameof(ExecutablePath));
			}
		}

		/// <summary>
		/// Gets or sets the contact that will be notified when the alarm has been triggered
		/// </summary>
		public Contact Contact
		{
			get => contact;
			set
			{
				contact = value;
				OnPropertyChanged(nameof(Contact));
			}
		}

		#endregion Properties

		/// <summary>
		/// Gets the basic clone.
		/// </summary>
		/// <returns>
		/// A basic clone of the alarm part.
		/// </returns>
		public IAlarmPart GetBasicClone()
		{
			// Only the action kind is copied. The clone keeps an empty path and a null contact.
			AlarmAction aTemp = new AlarmAction();
			aTemp.Action = this.Action;
			return aTemp;
		}
	}
}
