using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using LORRIRIA.Alarming;
using LORRIRIA.Database;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using Secure = LORRIRIA.Security.Secure;

namespace LORRIRIA
{
	/// <summary>
	/// Represents the view model for a VelleNix Interface Alarm Triggered Board with generic a generic device type.
	/// </summary>
	/// <seealso cref="LORRIRIA.AlarmTriggeredViewModel" />
	public class AlarmTriggerdBoardWViewModel : AlarmTriggeredViewModel
	{
		private RelayCommand silenceAlarmCommand;
		private MiWiDevice _AlarmDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTriggerdBoardWViewModel"/> class.
        /// </summary>
        /// <param name="rule">The rule for the board.</param>
        /// <param name="metConditions">Met conditions for the specified device.</param>
        /// <param name="d">The device that is the board.</param>
        /// <param name="service">The view service.</param>
        internal AlarmTriggerdBoardWViewModel(AlarmRule rule, List<AlarmConditionParametersPair> metConditions, MiWiDevice d, ViewService service)
		: base(rule, metConditions, service)
		{
			_AlarmDevice = d;
			SilenceAlarmCommand = new RelayCommand(new Action<object>(DoSilenceAlarms), new Predicate<object>(CanSilenceAlarms));
		}

		/// <summary>
		/// Gets the silence alarm command for the board.
		/// </summary>
		/// <value>
		/// The silence alarm command.
		/// </value>
		public RelayCommand SilenceAlarmCommand { get => this.silenceAlarmCommand; private set => this.silenceAlarmCommand = value; }

		private void DoSilenceAlarms(object nullObj)
		{
			_AlarmDevice.SilenceAlarms();
			// The audit entry is written after the board is silenced and names it by its display
			// string. If SilenceAlarms throws, no entry is written.
			Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.DeviceAlarmSilencedFormat, _AlarmDevice.ToDisplayString()));
		}

		private bool CanSilenceAlarms(object nullObj)
		{
			// The command is enabled only for a board that IsMine with at least one channel whose
			// alarm status is active. Channels without AlarmSettings count as inactive, so a board
			// whose channels all lack settings cannot be silenced.
			return _AlarmDevice != null && _AlarmDevice.IsMine && _AlarmDevice.Channels.Any(a => a.AlarmSettings?.Status.IsActive == true);
		}
	}
}
