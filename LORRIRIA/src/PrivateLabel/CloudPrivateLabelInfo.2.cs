/*
 * Bundles cloud-service labeling values: a service flag, a download flag, web addresses, icon
 * resource paths and the types of two account detail controls. The constructor fixes every value,
 * and get-only properties read them back. Only CanDownloadData and the two control properties
 * compute anything on access. Icon and logo paths are stored as given and are not checked or
 * loaded here.
 */
using System;
using System.Windows.Controls;

namespace LORRIRIA.PrivateLabel
{
	/// <summary>
	/// Contains information relating to the labeling of the software associated with the VelleNix Cloud service.
	/// </summary>
	public sealed class CloudPrivateLabelInfo
	{
		/// <summary>
		/// HasCloudService returns this flag directly, and it also gates CanDownloadData.
		/// </summary>
		private bool _hasCloudService;
		/// <summary>
		/// Not exposed on its own; it counts only when _hasCloudService is also true.
		/// </summary>
		private bool _canDownloadData;
		/// <summary>
		/// Stored as passed; the other URL fields are separate arguments and are not derived from
		/// this value here.
		/// </summary>
		private string _baseUrl;
		private string _signupUrl;
		private string _forgotPasswordUrl;
		private string _summaryUrl;
		private string _learnMoreUrl;
		private string _accountUrl;
		private string _addDeviceIconPathLarge;
		private string _addDeviceIconPathSmall;
		private string _removeDeviceIconPathLarge;
		private string _removeDeviceIconPathSmall;
		private string _viewCloudIconPathLarge;
		private string _viewCloudIconPathSmall;
		private string _cloudDownloadIconPathLarge;
		private string _cloudDownloadIconPathSmall;
		private string _cloudDisabledIconPath;
		private string _cloudEnabledIconPath;
		private string _cloudHeaderLogoPath;
		/// <summary>
		/// Control types are kept instead of instances so that each property read can build a fresh
		/// control.
		/// </summary>
		private Type _loggedOutDetailsControlType;
		private Type _loggedInDetailsControlType;

		/// <summary>
		/// The final two arguments are the logged-in type and then the logged-out type, which is
		/// the reverse of the field declaration order, so callers must pass them in that sequence.
		/// </summary>
		public CloudPrivateLabelInfo(bool hasService, bool canDownloadData, string url,
			string signupUrl, string forgotPasswordUrl, string summaryUrl, string learnMoreUrl, string accountUrl,
			string addDeviceIconPathLarge, string addDeviceIconPathSmall, string removeDeviceIconPathLarge,
			string removeDeviceIconPathSmall, string viewCloudIconPathLarge, string viewCloudIconPathSmall,
			string cloudDownloadPathLarge, string cloudDownloadPathSmall, string cloudDisabledIconPath,
			string cloudEnabledIconPath, string cloudHeaderLogoPath, Type loggedInDetailsControlType, Type loggedOutDetailsControlType)
		{
			this._hasCloudService = hasService;
			this._canDownloadData = canDownloadData;
			this._baseUrl = url;
			this._signupUrl = signupUrl;
			this._forgotPasswordUrl = forgotPasswordUrl;
			this._summaryUrl = summaryUrl;
			this._learnMoreUrl = learnMoreUrl;
			this._accountUrl = accountUrl;
			this._addDeviceIconPathLarge = addDeviceIconPathLarge;
			this._addDeviceIconPathSmall = addDeviceIconPathSmall;
			this._removeDeviceIconPathLarge = removeDeviceIconPathLarge;
			this._removeDeviceIconPathSmall = removeDeviceIconPathSmall;
			this._viewCloudIconPathLarge = viewCloudIconPathLarge;
			this._viewCloudIconPathSmall = viewCloudIconPathSmall;
			this._cloudDownloadIconPathLarge = cloudDownloadPathLarge;
			this._cloudDownloadIconPathSmall = cloudDownloadPathSmall;
			this._cloudDisabledIconPath = cloudDisabledIconPath;
			this._cloudEnabledIconPath = cloudEnabledIconPath;
			this._cloudHeaderLogoPath = cloudHeaderLogoPath;
			this._loggedInDetailsControlType = loggedInDetailsControlType;
			this._loggedOutDetailsControlType = loggedOutDetailsControlType;
		}

		public bool HasCloudService
		{
			get { return this._hasCloudService; }
		}

		/// <summary>
		/// True only when both flags are true; a label with the download flag set but no cloud
		/// service reports false.
		/// </summary>
		public bool CanDownloadData
		{
			get { return this._hasCloudService && this._canDownloadData; }
		}
		public string BaseUrl
		{
			get { return this._baseUrl; }
		}

		public string SignupUrl
		{
			get { return this._signupUrl; }
		}

		public string ForgotPasswordUrl
		{
			get { return this._forgotPasswordUrl; }
		}

		public string SummaryUrl
		{
			get { return this._summaryUrl; }
		}

		public string LearnMoreUrl
		{
			get { return this._learnMoreUrl; }
		}

		public string AccountUrl
		{
			get { return this._accountUrl; }
		}

		public string AddDeviceIconPathLarge
		{
			get { return this._addDeviceIconPathLarge; }
		}

		public string AddDeviceIconPathSmall
		{
			get { return this._addDeviceIconPathSmall; }
		}

		public string RemoveDeviceIconPathLarge
		{
			get { return this._removeDeviceIconPathLarge; }
		}

		public string RemoveDeviceIconPathSmall
		{
			get { return this._removeDeviceIconPathSmall; }
		}

		public string ViewCloudIconPathLarge
		{
			get { return this._viewCloudIconPathLarge; }
		}

		public string ViewCloudIconPathSmall
		{
			get { return this._viewCloudIconPathSmall; }
		}

		public string CloudDownloadIconPathLarge
		{
			get { return this._cloudDownloadIconPathLarge; }
		}

		public string CloudDownloadIconPathSmall
		{
			get { return this._cloudDownloadIconPathSmall; }
		}

		public string CloudDisabledIconPath
		{
			get { return this._cloudDisabledIconPath; }
		}

		public string CloudEnabledIconPath
		{
			get { return this._cloudEnabledIconPath; }
		}

		public string CloudHeaderLogoPath
		{
			get { return this._cloudHeaderLogoPath; }
		}

		/// <summary>
		/// Each read creates a new instance through Activator.CreateInstance. The type therefore
		/// needs a public parameterless constructor and must derive from UserControl, or the call
		/// or cast throws. A null type yields null, so a label can leave out this panel.
		/// </summary>
		public UserControl LoggedOutDetailsControl
		{
			get
			{
				if (this._loggedOutDetailsControlType != null)
					return (UserControl)Activator.CreateInstance(this._loggedOutDetailsControlType);
				else
					return null;
			}
		}

		/// <summary>
		/// Follows the same rules as LoggedOutDetailsControl: each read builds a new control, and
		/// the result is null when no type was given.
		/// </summary>
		public UserControl LoggedInDetailsControl
		{
			get
			{
				if (this._loggedInDetailsControlType != null)
					return (UserControl)Activator.CreateInstance(this._loggedInDetailsControlType);
				else
					return null;
			}
		}
	}
}
