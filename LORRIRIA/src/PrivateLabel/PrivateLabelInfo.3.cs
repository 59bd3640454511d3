/*
 * Holds the labeling data for one branded build: contact details, resource paths, cloud settings,
 * legal text, and maps from device models and interface hardware names to display labels. The
 * constructor runs three virtual hooks in a fixed order: cloud settings first, then the device
 * labeling dictionary, then the interface label dictionary. Subclasses fill those dictionaries
 * through the Populate overrides. Other values are built lazily on first read and then cached: the
 * supported device list, the sorted default-name list, the legal notice, the logo and icon images,
 * and the assembly name. A model's name comes from its DeviceLabelingInfo when it has one,
 * otherwise from its enum description. SupportUnlabeledDevices decides whether unlabeled models
 * count as supported.
 */
using VelleNix;
using static VelleNix.Device;
using MTCommon.Class;
using MTCommon.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Class that provides labeling and other information for a SKU.
    /// </summary>
    public abstract class PrivateLabelInfo
    {
        #region Fields

        private string assemblyName = string.Empty;
        private string legalNotice = string.Empty;
        /// <summary>
        /// Pack-relative resource paths; GetImageSource prefixes them with the application pack
        /// scheme, so each must begin with a slash.
        /// </summary>
        private string logoPath = "/LORRIRIA;component/Resources/VelleNix_Logo_Half.bmp";
        private string iconPath = "/LORRIRIA;component/Resources/icon.ico";
        private string splashResourcePath = "/LORRIRIA;component/Resources/Splash_Generic.png";
        private string helpFilePath = "MT_User_Guide.chm";

        /// <summary>
        /// Default identifiers that subclasses may replace through the protected VID and PID
        /// setters.
        /// </summary>
        private string _vid = "4778";
        private string _pid = "4866";

        private string _cloudServiceUri = string.Empty;
        private string _cloudWebUrl = string.Empty;
        private string _cloudSignupUrl = string.Empty;
        private string _cloudForgotPasswordUrl = string.Empty;
        private string _cloudSummaryUrl = string.Empty;

        /// <summary>
        /// Left null until SupportedDevices is first read, so a SupportUnlabeledDevices value set
        /// by a derived constructor is still honored.
        /// </summary>
        private ReadOnlyCollection<DeviceModel> supportedDevices;

        private Dictionary<DeviceModel, DeviceLabelingInfo> deviceLabels;
        /// <summary>
        /// Cache of the sorted name list; filled once by GetSupportedDevicesList and never rebuilt.
        /// </summary>
        private Dictionary<DeviceModel, String> deviceDefaultLabels;
        private Dictionary<String, String> interfaceLabels;

        private ImageSource logoSource;
        private ImageSource iconSource;
        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected PrivateLabelInfo()
        {
            // These virtual calls run from the base constructor, before any derived constructor
            // body. Overrides therefore see only derived field initializers, not state the derived
            // constructor assigns.
            CloudInfo = GetCloudSettings();
            InitializeDeviceLabeling();
            InitializeInterfaceLabels();
        }

        #endregion

        public abstract string ExeName { get; }

        /// <summary>
        /// Provides the myVelleNix Code.
        /// </summary>
        public abstract string CompanyCode { get; }

        #region Cloud Settings

        private bool _hasCloudService;

        public string CompanyName { get; protected set; }

        public Address CompanyAddress { get; protected set; }

        public string Phone { get; protected set; }

        public string TollFreePhone { get; protected set; }

        public string Fax { get; protected set; }

        public string Email { get; protected set; }

        public string WebsiteURL { get; protected set; }

        public bool HasPhone
        {
            // Whitespace-only values count as absent, the same as null or empty.
            get { return !string.IsNullOrWhiteSpace(Phone); }
        }

        public bool HasTollFreePhone
        {
            get { return !string.IsNullOrWhiteSpace(TollFreePhone); }
        }

        public bool HasFax
        {
            get { return !string.IsNullOrWhiteSpace(Fax); }
        }

        public bool HasEmail
        {
            get { return !string.IsNullOrWhiteSpace(Email); }
        }

        public bool HasWebsiteURL
        {
            get { return !string.IsNullOrWhiteSpace(WebsiteURL); }
        }

        public string VID
        {
            get { return _vid; }
            protected set { _vid = value; }
        }

        public string PID
        {
            get { return _pid; }
            protected set { _pid = value; }
        }

        /// <summary>
        /// Assigned only once, during construction, from whatever GetCloudSettings returns.
        /// </summary>
        public CloudPrivateLabelInfo CloudInfo { get; private set; }

        protected virtual CloudPrivateLabelInfo GetCloudSettings()
        {
            return new CloudPrivateLabelInfo();
        }
        #endregion

        public string SoftwareTitle
        {
            get;
            protected set;
        }

        public string DirectoryRelativePath
        {
            get;
            protected set;
        }

        public string HelpFileName
        {
            get { return helpFilePath; }
            protected set { helpFilePath = value; }
        }

        public string SplashScreenResourcePath
        {
            get { return splashResourcePath; }
            protected set { splashResourcePath = value; }
        }

        public string LogoSourcePath
        {
            get { return logoPath; }
            protected set { logoPath = value; }
        }

        public string IconSourcePath
        {
            get { return iconPath; }
            protected set { iconPath = value; }
        }

        /// <summary>
        /// Default Legal Notice.
        /// </summary>
        public string LegalNotice
        {
            get
            {
                // If GetLegalNotice returns null or empty, nothing is cached and the override is
                // called again on every read.
                if (System.String.IsNullOrEmpty(legalNotice))
                    legalNotice = GetLegalNotice();
                return legalNotice;
            }
        }

        /// <summary>
        /// Returns the name of VelleNix's assembly for information such as the version number.
        /// </summary>
        public string DefaultAssembly
        {
            get
            {
                if (System.String.IsNullOrWhiteSpace(assemblyName))
                    assemblyName = typeof(PrivateLabelInfo).Assembly.GetName().Name;
                return assemblyName;
            }
        }

        #region Configuration

        /// <summary>
        /// Gets whether or not software is allowed to import .mtb files.
        /// </summary>
        public bool CanImportMtb { get; protected set; }
        #endregion

        #region Device Information

        #region Supported Devices

        internal ReadOnlyCollection<DeviceModel> SupportedDevices
        {
            get
            {
                if (this.supportedDevices == null)
                    InitializeSupportedDevices();
                return supportedDevices;

            }
        }

        /// <summary>
        /// Gets whether or not to support unlabeled devices.
        /// </summary>
        public bool SupportUnlabeledDevices { get; protected set; }
        #endregion
        #endregion

        #region Labeling

        public ImageSource LogoSource
        {
            get
            {
                // The image is loaded from the current path on first read only. Changing
                // LogoSourcePath afterwards does not refresh the cached image.
                if (logoSource == null)
                    logoSource = GetLogoSource();
                return logoSource;
            }
        }

        public ImageSource IconSource
        {
            get
            {
                if (iconSource == null)
                    iconSource = GetIconSource();
                return iconSource;
            }
        }

        /// <summary>
        /// Returns the image source at the given resource path.
        /// </summary>
        /// <param name="path">The path to the image source.</param>
        /// <returns>The image source at the given resource path.</returns>
        protected ImageSource GetImageSource(string path)
        {
            var source = new ImageSourceConverter();
            return (source.ConvertFromString(string.Format("pack://application:,,,{0}", path)) as ImageSource);
        }

        protected ImageSource GetLogoSource()
        {
            return GetImageSource(logoPath);
        }

        protected ImageSource GetIconSource()
        {
            return GetImageSource(iconPath);
        }
        #endregion

        #region Interface Labels

        public string GetInterfaceLabel(String interfaceHardwareName)
        {
            String value;
            // Falls back to the raw hardware name when no entry exists or the entry is empty. A
            // null name makes the dictionary lookup throw.
            if (interfaceLabels.TryGetValue(interfaceHardwareName, out value) &&
                !String.IsNullOrEmpty(value))
                return value;
            return interfaceHardwareName;
        }

        private void InitializeInterfaceLabels()
        {
            this.interfaceLabels = new Dictionary<string, string>();
            PopulateInterfaceLabels(this.interfaceLabels);
        }

        /// <summary>
        /// Populate Interface Labels
        /// </summary>
        /// <param name="labels">dictionary created to be populated.</param>
        protected virtual void PopulateInterfaceLabels(IDictionary labels)
        {            
        }

        #endregion

        #region Device Labels

        /// <summary>
        /// Applies the device labeling logic to the device.
        /// </summary>
        /// <param name="device">The device to apply the label to.</param>
        /// <returns>True if the label was applied, false otherwise.</returns>
        public bool ApplyDeviceLabeling(Device device)
        {
            DeviceLabelingInfo labelMethod;
            // A model with a non-null labeling entry reports its own Label result. A missing or
            // null entry returns SupportUnlabeledDevices, so unlabeled devices are accepted only
            // when that flag is set.
            if (this.deviceLabels.TryGetValue(device.ModelInformation.Model, out labelMethod) && labelMethod != null)
                return labelMethod.Label(device);
            return SupportUnlabeledDevices;
        }

        public Dictionary<DeviceModel, String> GetSupportedDevicesList()
        {
            if (this.deviceDefaultLabels == null)
            {
                var values = new Dictionary<DeviceModel, String>();
                var label = string.Empty;
                foreach (var device in SupportedDevices)
                {
                    switch (device)
                    {
                        // These two models are left out of the list even when they are supported.
                        case DeviceModel.LogMate2Ch:
                        case DeviceModel.LogMate200B2T:
                            continue;
                        default:
                            label = GetDefaultDeviceName(device);
                            // Unsupported models come back with an empty name and are skipped
                            // here, so the list holds only supported models that have a non-empty
                            // name.
                            if (!String.IsNullOrEmpty(label) && !values.ContainsKey(device))
                                values.Add(device, label);
                            continue;
                    }
                }
                // Entries are added in ascending label order, so enumeration follows label order,
                // e.g. "A" before "B".
                this.deviceDefaultLabels = values.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value);
            }
            // Returns a copy, so callers cannot change the cached dictionary.
            return new Dictionary<DeviceModel, string>(this.deviceDefaultLabels);
        }

        private void InitializeSupportedDevices()
        {
            var supported = new List<DeviceModel>();
            PopulateSupportedDevices(supported);
            this.supportedDevices = new ReadOnlyCollection<DeviceModel>(supported);
        }

        private void PopulateSupportedDevices(IList devices)
        {
            // With unlabeled support on, every enum value is supported. Otherwise only keys added
            // by PopulateDeviceLabeling count, including keys whose value is null.
            if (SupportUnlabeledDevices)
            {
                foreach (DeviceModel model in Enum.GetValues(typeof(DeviceModel)))
                    devices.Add(model);
            }
            else
            {
                foreach (DeviceModel model in this.deviceLabels.Keys)
                    devices.Add(model);
            }
        }

        private void InitializeDeviceLabeling()
        {
            this.deviceLabels = new Dictionary<DeviceModel, DeviceLabelingInfo>();
            // The override receives the generic dictionary through the non-generic IDictionary
            // interface. Adding a key that is not a DeviceModel, or a value that is not a
            // DeviceLabelingInfo, throws at runtime.
            PopulateDeviceLabeling(this.deviceLabels);
        }

        /// <summary>
        /// Populates the labels for a list of devices.
        /// </summary>
        /// <param name="labels">The label data.</param>
        protected virtual void PopulateDeviceLabeling(IDictionary labels)
        {
        }

        /// <summary>
        /// Gets the default name for a given device.
        /// </summary>
        /// <param name="model">The model of device.</param>
        /// <returns>The default name for the given device.</returns>
        internal string GetDefaultDeviceName(DeviceModel model)
        {
            // Reading SupportedDevices here may build and cache that list as a side effect.
            if (!SupportedDevices.Contains(model))
                return string.Empty;

            DeviceLabelingInfo labelInfo = null;
            this.deviceLabels.TryGetValue(model, out labelInfo);

            if (labelInfo != null)
                return labelInfo.DefaultName;
            // Models with no labeling entry, or a null one, fall back to the GetDescription
            // extension on the enum value.
            return model.GetDescription();
        }

        #endregion

        #region Legal Notice

        /// <summary>
        /// Gets the generic legal notice.
        /// </summary>
        protected virtual string GetLegalNotice()
        {
            return Properties.Resources.LegalNoticeGeneric;
        }
        #endregion

        protected string Combine(string baseUrl, string relativePath)
        {
            // Trims slashes and backslashes from both ends only, then joins the parts with one
            // backslash. For example, "base/" and "/docs/" become "base\docs".
            var baseComp = baseUrl.Trim(new char[] { '/', '\\' });
            var relativeComp = relativePath.Trim(new char[] { '/', '\\' });

            return string.Format(@"{0}\{1}", baseComp, relativeComp);
        }
    }
}
