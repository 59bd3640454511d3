using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA
{
	/// <summary>
	/// Represents the ViewModel for an alarm that has gone off.
	/// </summary>
	/// <seealso cref="ViewModelViewServiceBase" />
	public class AlarmTriggeredViewModel : ViewModelViewServiceBase
	{
		private AlarmRule _rule;

		/// <summary>
		/// Raised when the alarm has been acknowledged.
		/// </summary>
		public event EventHandler AlarmAcknowledged;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTriggeredViewModel"/> class.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="metConditions">The met conditions.</param>
        /// <param name="service">The service.</param>
        public AlarmTriggeredViewModel(AlarmRule rule, List<AlarmConditionParametersPair> metConditions, ViewService service)
            : base(service)
        {
            _rule = rule;
            // Copied once at construction; later triggers of the rule do not update this view
            // model.
            _TriggerTime = rule.LastTrigger;
            _Conditions = new ObservableCollection<AlarmConditionViewModel>();
            bool isActive = false; // initial value should be false no matter how many conditions there are
            // One view model is built per rule condition, in rule order, including conditions that
            // were not met, so the view shows the whole rule.
            foreach (AlarmCondition condition in rule.AlarmConditions)
            {
                // == here compares references, not the overridden AlarmCondition.Equals, so met
                // conditions must be the same instances the rule holds.
                AlarmConditionParametersPair parametersPair = metConditions.FirstOrDefault(a => a.Condition == condition);
                // The flag is reassigned for every condition, so each view model reflects only its
                // own match.
                isActive = parametersPair != null;
                // Unmet conditions get an empty result list rather than null.
                _Conditions.Add(new AlarmConditionViewModel(condition, isActive, isActive ? parametersPair.DeviceResults : new List<MetAlarmCondition>()));
            }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmTriggeredViewModel"/> class for use when coming from milestone data.
		/// </summary>
		/// <param name="rule">The rule.</param>
		/// <param name="conditions">The conditions.</param>
		/// <param name="lastTriggerTime">The last trigger time.</param>
		/// <param name="service">The service.</param>
		public AlarmTriggeredViewModel(AlarmRule rule, IEnumerable<AlarmConditionViewModel> conditions, DateTime lastTriggerTime, ViewService service)
			: base(service)
		{
			_rule = rule;
			_TriggerTime = lastTriggerTime;
			// Conditions are taken as given and are not matched against the rule's own conditions.
			_Conditions = new ObservableCollection<AlarmConditionViewModel>(conditions);
		}

		/// <summary>
		/// Gets the last time this alarm was triggered.
		/// </summary>
		/// <value>
		/// The last time this alarm was triggered.
		/// </value>
		public DateTime TriggerTime => _TriggerTime;

		/// <summary>
		/// Gets the list of alarm conditions that were met.
		/// </summary>
		/// <value>
		/// The list of alarm conditions that were met.
		/// </value>
		public ReadOnlyObservableCollection<AlarmConditionViewModel> Conditions => new ReadOnlyObservableCollection<AlarmConditionViewModel>(_Conditions);

		/// <summary>
		/// Gets the rule that triggered the alarm.
		/// </summary>
		/// <value>
		/// The rule that triggered the alarm.
		/// </value>
		public AlarmRule Rule => _rule;

		#region Private
		private ObservableCollection<AlarmConditionViewModel> _Conditions;
		private DateTime _TriggerTime;
		#endregion
	}
}
