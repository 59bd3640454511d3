/*
 * Holds a fixed set of cloud-service branding values: two feature flags, web addresses, icon and
 * logo paths, and the types of the detail controls shown when logged in or out. Values are set
 * once through the full constructor and exposed only through read-only properties. The
 * parameterless constructor leaves both flags false and every other value null. The two control
 * properties build a new control from the stored type on each read.
 */
using System;
using System.Windows.Controls;

namespace LORRIRIA.PrivateLabel
{
    public sealed class CloudPrivateLabelInfo
    {
        /// <summary>
        /// When this is false, CanDownloadData reports false no matter what _canDownloadData holds.
        /// </summary>
        private bool _hasCloudService;
        private bool _canDownloadData;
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
        /// The controls are stored as types rather than instances, so each read of the matching
        /// property creates a new control.
        /// </summary>
        private Type _loggedOutDetailsControlType;
        private Type _loggedInDetailsControlType;

        public CloudPrivateLabelInfo()
        {
        }

        /// <summary>
        /// Arguments are stored as given, with no checks. The last two parameters come logged-in
        /// first, which is the reverse of the field order, so callers must follow the parameter
        /// order.
        /// </summary>
        public CloudPrivateLabelInfo(bool hasService, 
                                     bool canDownloadData,
                                     string url, 
                                     string signupUrl,
                                     string forgotPasswordUrl,
                                     string summaryUrl,
                                     string learnMoreUrl,
                                     string accountUrl,
                                     string addDeviceIconPathLarge,
                                     string addDeviceIconPathSmall,
                                     string removeDeviceIconPathLarge,
                                     string removeDeviceIconPathSmall,
                                     string viewCloudIconPathLarge,
                                     string viewCloudIconPathSmall,
                                     string cloudDownloadPathLarge,
                                     string cloudDownloadPathSmall,
                                     string cloudDisabledIconPath,
                                     string cloudEnabledIconPath,
                                     string cloudHeaderLogoPath,
                                     Type loggedInDetailsControlType,
                                     Type loggedOutDetailsControlType)
        {
            _hasCloudService = hasService;
            _canDownloadData = canDownloadData;
            _baseUrl = url;
            _signupUrl = signupUrl;
            _forgotPasswordUrl = forgotPasswordUrl;
            _summaryUrl = summaryUrl;
            _learnMoreUrl = learnMoreUrl;
            _accountUrl = accountUrl;
            _addDeviceIconPathLarge = addDeviceIconPathLarge;
            _addDeviceIconPathSmall = addDeviceIconPathSmall;
            _removeDeviceIconPathLarge = removeDeviceIconPathLarge;
            _removeDeviceIconPathSmall = removeDeviceIconPathSmall;
            _viewCloudIconPathLarge = viewCloudIconPathLarge;
            _viewCloudIconPathSmall = viewCloudIconPathSmall;
            // The cloudDownloadPath arguments fill the CloudDownloadIconPath fields and
            // properties.
            _cloudDownloadIconPathLarge = cloudDownloadPathLarge;
            _cloudDownloadIconPathSmall = cloudDownloadPathSmall;
            _cloudDisabledIconPath = cloudDisabledIconPath;
            _cloudEnabledIconPath = cloudEnabledIconPath;
            _cloudHeaderLogoPath = cloudHeaderLogoPath;
            _loggedInDetailsControlType = loggedInDetailsControlType;
            _loggedOutDetailsControlType = loggedOutDetailsControlType;
        }

        public bool HasCloudService { get { return this._hasCloudService; } }
        /// <summary>
        /// Download is gated by the service flag: with hasService false and canDownloadData true,
        /// this returns false.
        /// </summary>
        public bool CanDownloadData { get { return _hasCloudService ? this._canDownloadData : false; } }
        public string BaseUrl { get { return this._baseUrl; } }
        public string SignupUrl { get { return this._signupUrl; } }
        public string ForgotPasswordUrl { get { return this._forgotPasswordUrl; } }
        public string SummaryUrl { get { return this._summaryUrl; } }
        public string LearnMoreUrl { get { return this._learnMoreUrl; } }
        public string AccountUrl { get { return this._accountUrl; } }
        public string AddDeviceIconPathLarge { get { return this._addDeviceIconPathLarge; } }
        public string AddDeviceIconPathSmall { get { return this._addDeviceIconPathSmall; } }
        public string RemoveDeviceIconPathLarge { get { return this._removeDeviceIconPathLarge; } }
        public string RemoveDeviceIconPathSmall { get { return this._removeDeviceIconPathSmall; } }
        public string ViewCloudIconPathLarge { get { return this._viewCloudIconPathLarge; } }
        public string ViewCloudIconPathSmall { get { return this._viewCloudIconPathSmall; } }
        public string CloudDownloadIconPathLarge { get { return this._cloudDownloadIconPathLarge; } }
        public string CloudDownloadIconPathSmall { get { return this._cloudDownloadIconPathSmall; } }
        public string CloudDisabledIconPath { get { return this._cloudDisabledIconPath; } }
        public string CloudEnabledIconPath { get { return this._cloudEnabledIconPath; } }
        public string CloudHeaderLogoPath { get { return this._cloudHeaderLogoPath; } }
        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the stored type,
        /// and the cast throws InvalidCastException if the object it creates is not a UserControl.
        /// A null type gives null rather than a control. Each read returns a distinct instance, so
        /// callers that need the same control must keep the result.
        /// </summary>
        public UserControl LoggedOutDetailsControl { get { return _loggedOutDetailsControlType != null ? (UserControl)Activator.CreateInstance(_loggedOutDetailsControlType) : null; } }
        /// <summary>
        /// Works like LoggedOutDetailsControl, using the logged-in type.
        /// </summary>
        public UserControl LoggedInDetailsControl { get { return _loggedInDetailsControlType != null ? (UserControl)Activator.CreateInstance(_loggedInDetailsControlType) : null; } }
    }
}
