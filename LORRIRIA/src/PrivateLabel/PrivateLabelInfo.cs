using MTCommon.Extensions;
using LORRIRIA.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Windows.Media;
using DeviceModel = VelleNix.Device.DeviceModel;

namespace LORRIRIA.PrivateLabel
{
    public abstract class PrivateLabelInfo
    {
        #region Fields

        string assemblyName = string.Empty;
        string legalNotice = string.Empty;
        string logoPath = "Images\\logo.png";
        string iconPath = "Images\\icon.png";
        string splashResourcePath = "Resources\\splash.jpg";
        string helpFilePath = "Help\\HelpManualPeldenorSoft.mht";
        /// <summary>
        /// These are the USB ids used when a derived label does not set VID or PID.
        /// </summary>
        string _vid = "1a6a";
        string _pid = "0024";
        string _cloudServiceUri = string.Empty;
        string _cloudWebUrl = string.Empty;
        string _cloudSignupUrl = string.Empty;
        string _cloudForgotPasswordUrl = string.Empty;
        string _cloudSummaryUrl = string.Empty;
        ReadOnlyCollection<DeviceModel> supportedDevices;
        Dictionary<DeviceModel, DeviceLabelingInfo> deviceLabels;
        Dictionary<DeviceModel, string> deviceDefaultLabels;
        Dictionary<string, string> interfaceLabels;
        ImageSource logoSource;
        ImageSource iconSource;
        bool _hasCloudService;

        #endregion

        #region Constructors

        protected PrivateLabelInfo()
        {
            // GetCloudSettings, PopulateDeviceLabeling and PopulateInterfaceLabels are virtual and
            // run here, before a derived class's constructor body. Overrides therefore see derived
            // fields only at their initializer values. Device labels must exist before anything
            // reads SupportedDevices or calls ApplyDeviceLabeling.
            this.CloudInfo = this.GetCloudSettings();

            this.InitializeDeviceLabeling();
            this.InitializeInterfaceLabels();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Full path to the UI executable (e.g. "C:\Program Files\Vellenix\Vellenix4.exe").
        /// </summary>
        public abstract string ExeName { get; }

        /// <summary>
        /// Gets the code identifying the company.
        /// </summary>
        public abstract string CompanyCode { get; }

        /// <summary>
        /// Gets the assembly name of the private label info class.
        /// </summary>
        public string DefaultAssembly
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.assemblyName))
                {
                    // This is the name of the assembly that defines PrivateLabelInfo, not the
                    // assembly of a derived label class. The name is cached after the first
                    // non-blank result.
                    this.assemblyName = typeof(PrivateLabelInfo).Assembly.GetName().Name;
                }

                return this.assemblyName;
            }
        }

        #region Company Contact Information

        string companyName;
        /// <summary>
        /// Gets the company name, or null to use the default.
        /// </summary>
        public string CompanyName
        {
            get { return companyName; }
            protected set { companyName = value; }
        }


        Address companyAddress;
        /// <summary>
        /// Gets the company address, or null to use the default.
        /// </summary>
        public Address CompanyAddress
        {
            get { return companyAddress; }
            protected set { companyAddress = value; }
        }


        string phone;
        /// <summary>
        /// Gets the company phone number, or null to use the default.
        /// </summary>
        public string Phone
        {
            get { return phone; }
            protected set { phone = value; }
        }

        /// <summary>
        /// Gets a value indicating if the private label has a phone number specified.
        /// </summary>
        public bool HasPhone { get { return !string.IsNullOrWhiteSpace(this.Phone); } }


        string tollFreePhone;
        /// <summary>
        /// Gets the company toll-free phone number, or null to use the default.
        /// </summary>
        public string TollFreePhone
        {
            get { return tollFreePhone; }
            protected set { tollFreePhone = value; }
        }

        /// <summary>
        /// Gets a value indicating if the private label has a toll-free phone number specified.
        /// </summary>
        public bool HasTollFreePhone { get { return !string.IsNullOrWhiteSpace(this.TollFreePhone); } }


        string fax;
        /// <summary>
        /// Gets the company fax number, or null to use the default.
        /// </summary>
        public string Fax
        {
            get { return fax; }
            protected set { fax = value; }
        }

        /// <summary>
        /// Gets a value indicating if the private label has a fax number specified.
        /// </summary>
        public bool HasFax { get { return !string.IsNullOrWhiteSpace(this.Fax); } }


        string email;
        /// <summary>
        /// Gets the company e-mail address, or null to use the default.
        /// </summary>
        public string Email
        {
            get { return email; }
            protected set { email = value; }
        }

        /// <summary>
        /// Gets a value indicating if the private label has an e-mail address specified.
        /// </summary>
        public bool HasEmail { get { return !string.IsNullOrWhiteSpace(this.Email); } }


        string websiteUrl;
        /// <summary>
        /// Gets the company web site address, or null to use the default.
        /// </summary>
        public string WebsiteURL
        {
            get { return websiteUrl; }
            protected set { websiteUrl = value; }
        }

        /// <summary>
        /// Gets a value indicating if the private label has a website link specified.
        /// </summary>
        public bool HasWebsiteURL { get { return !string.IsNullOrWhiteSpace(this.WebsiteURL); } }


        #endregion
        #region VID/PID

        /// <summary>
        /// Gets the vendor identifier for USB overrides.  This should be a 4 character hexadecimal string such as "1a6a".
        /// </summary>
        public string VID
        {
            get { return _vid; }
            protected set { _vid = value; }
        }

        /// <summary>
        /// Gets the product identifier for USB overrides.  This should be a 4 character hexadecimal string such as "0024".
        /// </summary>
        public string PID
        {
            get { return _pid; }
            protected set { _pid = value; }
        }

        #endregion
        #region MyVelleNix Cloud

        CloudPrivateLabelInfo cloudInfo;
        /// <summary>
        /// Gets the MyVelleNix cloud settings.
        /// </summary>
        public CloudPrivateLabelInfo CloudInfo
        {
            get { return cloudInfo; }
            // This is set only once, in the constructor, from GetCloudSettings.
            private set { cloudInfo = value; }
        }
        #endregion
        #region Software Display Information

        string softwareTitle;
        /// <summary>
        /// Gets the title of the program window.
        /// </summary>
        /// <remarks>
        /// <para>When the application starts, it will replace "$(Company)" with the company name.</para>
        /// </remarks>
        public string SoftwareTitle
        {
            get { return softwareTitle; }
            protected set { softwareTitle = value; }
        }

        string directoryRelativePath;
        /// <summary>
        /// Gets the relative path to the Peldenor registry keys and setting in Windows.  This is appended to 
        /// "Software\VelleNix\" when the product creates keys in the Windows Registry.
        /// </summary>
        public string DirectoryRelativePath
        {
            get { return directoryRelativePath; }
            protected set { directoryRelativePath = value; }
        }

        /// <summary>
        /// Gets a value indicating the relative path and filename to the help file.
        /// </summary>
        public string HelpFileName
        {
            get { return helpFilePath; }
            protected set { helpFilePath = value; }
        }

        /// <summary>
        /// Gets the relative path and filename of the splash image.
        /// </summary>
        /// <remarks>
        /// <para>The file must be located in the same directory or a subdirectory of the Vellenix4.exe file.</para>
        /// </remarks>
        public string SplashScreenResourcePath
        {
            get { return splashResourcePath; }
            protected set { splashResourcePath = value; }
        }

        /// <summary>
        /// Gets the relative path and filename of the company logo.
        /// </summary>
        /// <remarks>
        /// <para>The file must be located in the same directory or a subdirectory of the Vellenix4.exe file.</para>
        /// <para>This logo is present in several user interface areas, including the ribbon corner and all run summary pages.</para>
        /// </remarks>
        public string LogoSourcePath
        {
            get { return logoPath; }
            protected set { logoPath = value; }
        }

        /// <summary>
        /// Gets the relative path and filename of the product icon.
        /// </summary>
        /// <remarks>
        /// <para>The file must be located in the same directory or a subdirectory of the Vellenix4.exe file.</para>
        /// </remarks>
        public string IconSourcePath
        {
            get { return iconPath; }
            protected set { iconPath = value; }
        }

        /// <summary>
        /// Gets the legal notice for the user interface.
        /// </summary>
        /// <remarks>
        /// <para>When the application starts, it will replace "$(Company)" with the company name.</para>
        /// </remarks>
        public string LegalNotice
        {
            get
            {
                // A null or empty notice is treated as not loaded. If GetLegalNotice returns
                // empty, it is called again on every read.
                if (string.IsNullOrEmpty(this.legalNotice))
                {
                    this.legalNotice = this.GetLegalNotice();
                }

                return this.legalNotice;
            }
        }

        bool canImportMtb;
        /// <summary>
        /// Gets a value indicating if the application can import VelleNix database files.
        /// </summary>
        /// <remarks>
        /// <para>A VelleNix database file has an extension of MTB.</para>
        /// <para>There is a dependency on System.Data.SQLite being present.</para>
        /// </remarks>
        public bool CanImportMtb
        {
            get { return canImportMtb; }
            protected set { canImportMtb = value; }
        }

        /// <summary>
        /// Gets a list of serviced devices: all device models when unlabeled devices are supported, 
        /// otherwise the models provided to PopulateDeviceLabeling.
        /// </summary>
        internal ReadOnlyCollection<DeviceModel> SupportedDevices
        {
            get
            {
                // The list is built once, on first read, from the value SupportUnlabeledDevices
                // has at that moment. Setting SupportUnlabeledDevices afterwards does not change
                // the cached list. GetSupportedDevicesList and GetDefaultDeviceName both read it.
                if (this.supportedDevices == null)
                {
                    this.InitializeSupportedDevices();
                }

                return this.supportedDevices;
            }
        }

        bool supportUnlabeledDevices;
        /// <summary>
        /// Gets a value indicating if devices without labeling information are supported.
        /// </summary>
        public bool SupportUnlabeledDevices
        {
            get { return supportUnlabeledDevices; }
            protected set { supportUnlabeledDevices = value; }
        }

        /// <summary>
        /// Gets the corporate logo (for headers, etc.).  This is loaded from LogoSourcePath.
        /// </summary>
        public ImageSource LogoSource
        {
            get
            {
                // The image is loaded from logoPath on first read and cached. Changing
                // LogoSourcePath later does not reload it. A null result is retried on each read.
                if (this.logoSource == null)
                {
                    this.logoSource = this.GetLogoSource();
                }

                return this.logoSource;
            }
        }

        /// <summary>
        /// Gets the icon (for application icon, for system tray, etc.).  This is loaded from IconSourcePath.
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                // The icon is loaded from iconPath on first read and cached. Changing
                // IconSourcePath later does not reload it. A null result is retried on each read.
                if (this.iconSource == null)
                {
                    this.iconSource = this.GetIconSource();
                }

                return this.iconSource;
            }
        }

        #endregion
        #endregion

        #region Methods

        protected virtual CloudPrivateLabelInfo GetCloudSettings()
        {
            // The default returns a fresh CloudPrivateLabelInfo. Overrides run during base
            // construction, so they cannot rely on values set in the derived constructor.
            return new CloudPrivateLabelInfo();
        }

        /// <summary>
        /// Gets an image source for the image at the given path.
        /// </summary>
        /// <param name="path">The relative path to the image.</param>
        protected ImageSource GetImageSource(string path)
        {
            ImageSourceConverter imageSourceConverter = new ImageSourceConverter();

            // Our images are in the application directory, not the build directory, so we need to propend the drive/path information.
            return imageSourceConverter.ConvertFromString(string.Format("pack://siteoforigin:,,,/{0}", path)) as ImageSource;
        }

        /// <summary>
        /// Gets the company logo for headers, etc. from LogoSourcePath.
        /// </summary>
        /// <returns>The image source.</returns>
        protected ImageSource GetLogoSource()
        {
            return this.GetImageSource(this.logoPath);
        }

        /// <summary>
        /// Gets the icon for application icon, system tray, etc. from IconSourcePath.
        /// </summary>
        /// <returns>The image source.</returns>
        protected ImageSource GetIconSource()
        {
            return this.GetImageSource(this.iconPath);
        }
        #endregion

        #region Interface Labeling

        /// <summary>
        /// Gets the label to apply for a given interface hardware name (e.g. "USB").
        /// </summary>
        public string GetInterfaceLabel(string interfaceHardwareName)
        {
            string value;
            // A null interfaceHardwareName makes TryGetValue throw ArgumentNullException.
            this.interfaceLabels.TryGetValue(interfaceHardwareName, out value);

            // A missing or empty label falls back to the hardware name itself, so "USB" with no
            // entry stays "USB".
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return interfaceHardwareName;
            }
        }

        void InitializeInterfaceLabels()
        {
            this.interfaceLabels = new Dictionary<string, string>();
            // Overrides must use string keys and string values, or IDictionary.Add throws. Keys
            // are matched case-sensitively with the default string comparer.
            this.PopulateInterfaceLabels(this.interfaceLabels);
        }

        /// <summary>
        /// Override this to supply labels for your interface hardware interfaces such as USB and serial ports.
        /// </summary>
        /// <param name="labels">The collection to populate.  Provide values for as many interfaces as
        /// you want to customize, such as labels[interfaceHardwareName]="MyUsbInterface".</param>
        protected virtual void PopulateInterfaceLabels(IDictionary labels)
        {

        }
        #endregion

        #region Device Labeling

        /// <summary>
        /// Called when a device is detected to apply labeling and model restrictions at the device level.
        /// </summary>
        /// <param name="device">The detected device</param>
        /// <returns>True to allow the device to be used, false to have it ignored.</returns>
        public bool ApplyDeviceLabeling(VelleNix.Device device)
        {
            DeviceLabelingInfo info;
            
            // check if there is a custom label for this device
            this.deviceLabels.TryGetValue(device.ModelInformation.Model, out info);

            if (info != null)
            {
                // A labeled model's own DeviceLabelingInfo decides whether it is used.
                // SupportUnlabeledDevices is not consulted for it.
                return info.Label(device);
            }

            // no custom label found, so revert to the Peldenor default behavior
            return this.SupportUnlabeledDevices;
        }

        /// <summary>
        /// Returns a list of devices we support (e.g., for showing what the user can buy)
        /// </summary>
        public Dictionary<DeviceModel, string> GetSupportedDevicesList()
        {
            // we cache our results, so this is the first time the list of devices has been generated
            if (this.deviceDefaultLabels == null)
            {
                // The result is cached in deviceDefaultLabels on the first call. Later changes to
                // labels or support flags are not reflected.
                Dictionary<DeviceModel, string> list = new Dictionary<DeviceModel, string>();
                string name = string.Empty;

                // generate a local list first, then we organize it below
                foreach (DeviceModel model in this.SupportedDevices)
                {
                    // we'll hide these models from our UI
                    switch (model)
                    {
                        case DeviceModel.RSR150:
                        case DeviceModel.RSR250:
                            // These models are skipped for display only. They remain in
                            // SupportedDevices and can still be labeled or applied.
                            continue;

                        default:
                            name = this.GetDefaultDeviceName(model);

                            // GetDefaultDeviceName returns empty for unsupported models, so those
                            // are dropped along with models that have no usable name.
                            if (!string.IsNullOrEmpty(name) && !list.ContainsKey(model))
                            {
                                list.Add(model, name);
                            }
                            break;
                    }
                }

                // we organize the list by sorting the result (e.g., for pickers/comboboxes)
                // to then alphabetically list the devices users see
                this.deviceDefaultLabels = list.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value);
            }

            // and we provide user the list when requested
            return new Dictionary<DeviceModel, string>(this.deviceDefaultLabels);
        }

        /// <summary>
        /// Initializes the SupportedDevices collection.
        /// </summary>
        void InitializeSupportedDevices()
        {
            List<DeviceModel> list = new List<DeviceModel>();
            // The list is wrapped read-only so callers of SupportedDevices cannot change the
            // serviced models.
            this.PopulateSupportedDevices(list);
            this.supportedDevices = new ReadOnlyCollection<DeviceModel>(list);
        }

        /// <summary>
        /// Populates the SupportedDevices collection with a list of serviced devices.
        /// </summary>
        /// <param name="devices">The SupportedDevices collection.</param>
        void PopulateSupportedDevices(IList devices)
        {
            DeviceModel model;

            // by default, we handle all devices (unlabeled or otherwise)
            if (this.SupportUnlabeledDevices)
            {
                // Every enum value is added when unlabeled devices are supported, including RSR150
                // and RSR250. Only GetSupportedDevicesList hides those two.
                foreach (DeviceModel value in Enum.GetValues(typeof(DeviceModel)).Cast<DeviceModel>())
                {
                    model = value;
                    // The parameter is a non-generic IList, so each value is boxed into the
                    // List<DeviceModel> created by InitializeSupportedDevices.
                    devices.Add(model);
                }
            }
            else
            {
                // only show devices we support and within our device model restrictions
                foreach (DeviceModel model2 in this.deviceLabels.Keys)
                {
                    devices.Add(model2);
                }
            }
        }

        /// <summary>
        /// Initializes device labeling.
        /// </summary>
        void InitializeDeviceLabeling()
        {
            this.deviceLabels = new Dictionary<DeviceModel, DeviceLabelingInfo>();
            // Overrides receive the generic dictionary through the non-generic IDictionary. Adding
            // a key that is not a DeviceModel, a value that is not a DeviceLabelingInfo, or a
            // duplicate model throws ArgumentException during construction.
            this.PopulateDeviceLabeling(this.deviceLabels);
        }

        /// <summary>
        /// Override this to supply labeling details on what devices to display and what labels to overwrite.
        /// </summary>
        /// <param name="labels">The collection to populate.</param>
        protected virtual void PopulateDeviceLabeling(IDictionary labels)
        {

        }

        /// <summary>
        /// Gets the default name of the device.
        /// </summary>
        /// <param name="model">The model of the device</param>
        /// <returns>Default name</returns>
        internal string GetDefaultDeviceName(DeviceModel model)
        {
            if (!this.SupportedDevices.Contains(model))
            {
                return string.Empty;
            }

            // Precedence is: empty for unsupported models, then the label's DefaultName, then the
            // enum description.
            this.deviceLabels.TryGetValue(model, out DeviceLabelingInfo info);
            if (info != null)
            {
                return info.DefaultName;
            }

            return model.GetDescription();
        }
        #endregion

        #region Legal Notice

        /// <summary>
        /// Returns the legal notice for the Peldenor UI.
        /// </summary>
        protected virtual string GetLegalNotice()
        {
            return Resources.LegalNoticeGeneric;
        }
        #endregion
        #region Helper Methods

        protected string Combine(string baseUrl, string relativePath)
        {
            // Only leading and trailing '/' and '\' are trimmed, and exactly one '/' is placed
            // between the two parts. For example, Combine("base/", "\\api\\v1\\") gives
            // "base/api\v1". Inner backslashes are kept. A null argument throws
            // NullReferenceException.
            string baseTrimmed = baseUrl.Trim(new char[] { '/', '\\' });
            string pathTrimmed = relativePath.Trim(new char[] { '/', '\\' });
            return string.Format("{0}/{1}", baseTrimmed, pathTrimmed);
        }

        #endregion
    }
}
