/*
 * Turns an optional signature into display text. With no signature the status is the unverified
 * resource string, and the name and time keep their defaults. Otherwise the status is the verified
 * string, and the signer's time and full name are copied.
 */
using VelleNix.Helpers;
using MTCommon;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using System;

namespace LORRIRIA.Reports.PrintTemplates
{
	public class SignaturePanelVM : NotifyPropertyChangedBase
	{
		#region Private Members

		private Signature _signature;
		private DateTime _SignedTime;
		private string _SignedName;
		private string _SignedString;

		#endregion

		public SignaturePanelVM(Signature signature)
		{
			_signature = signature;

			if (_signature == null)
			{
				SignedString = Resources.UNVERIFIED;
			}
			else
			{
				SignedString = Resources.VERIFIED;

				SignedTime = signature.SignTime;
				SignedName = signature.FullName;
			}
		}

		#region Public Properties

		public DateTime SignedTime
		{
			get => _SignedTime;
			set
			{
				// As in the other setters, a change notification is raised only when the value
				// actually differs.
				if (value == _SignedTime)
					return;
				_SignedTime = value;
				OnPropertyChanged("SignedTime");
			}
		}
		
		public string SignedName
		{
			get => _SignedName;
			set
			{
				if (value == _SignedName)
					return;
				_SignedName = value;
				OnPropertyChanged("SignedName");
			}
		}

		public string SignedString
		{
			get => _SignedString;
			set
			{
				if (value == _SignedString)
					return;
				_SignedString = value;
				OnPropertyChanged("SignedString");
			}
		}

		#endregion
	}
}
