using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using MTCommon;
using MTCommon.Extensions;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// This abstract class defines private labeling information that can be used in 
    /// VelleNix 4 labeled applications to customize the user's experience with the 
    /// software. Customizable properties are the company name, address, contact 
    /// information, the URL/path for original equipment manufacturer logos/icons, and 
    /// user interface labeling information.
    /// </summary>
    public abstract class PrivateLabelInfo
    {
        /// <summary>
        /// The name of the assembly for which this <see cref="PrivateLabelInfo"/> type is assigned.
        /// </summary>
        private string assemblyName = string.Empty;

        /// <summary>
        /// The cached legal notice resource of this private label.
        /// </summary>
        private string legalNotice = string.Empty;

        /// <summary>
        /// The list of devices supported by this application.
        /// </summary>
        private ReadOnlyCollection<VelleNix.Device.DeviceModel> supportedDevices;

        /// <summary>
        /// A mapping between <see cref="VelleNix.Device.DeviceModel"/> and <see cref="DeviceLabelingInfo"/> 
        /// objects. This provides a single location to look up an application's private labeling details for 
        /// a particular device.
        /// </summary>
        private Dictionary<VelleNix.Device.DeviceModel, DeviceLabelingInfo> deviceLabels;

        /// <summary>
        /// A mapping between a a <see cref="VelleNix.Device.DeviceModel"/> key and it's relative default device name.  This is used to
        /// make sure the files being saved to the user computer do not get accidentally overridden.
        /// </summary>
        private Dictionary<VelleNix.Device.DeviceModel, string> deviceDefaultLabels;

        /// <summary>
        /// Maps an interface name to a hardware name according to the underlying VelleNix 4 SDK.
        /// </summary>
        private Dictionary<string, string> interfaceLabels;

        /// <summary>
        /// Gets the name of the private labeled executable (without the '.exe' extension).
        /// </summary>
        public abstract string ExeName { get; }

        /// <summary>
        /// Gets the company code of the private labeled application.
        /// </summary>
        public abstract string CompanyCode { get; }

        /// <summary>
        /// Gets the name of the private labeled company.
        /// </summary>
        public string CompanyName { get; protected set; }

        /// <summary>
        /// Gets the address of the private labeled company.
        /// </summary>
        public Address CompanyAddress { get; protected set; }

        /// <summary>
        /// Gets the private labeled company's phone number.
        /// </summary>
        public string Phone { get; protected set; }

        /// <summary>
        /// Gets the private labeled company's toll free phone number.
        /// </summary>
        public string TollFreePhone { get; protected set; }

        /// <summary>
        /// Gets the private labeled company's fax number.
        /// </summary>
        public string Fax { get; protected set; }

        /// <summary>
        /// Gets the private labeled company's email.
        /// </summary>
        public string Email { get; protected set; }

        /// <summary>
        /// Gets the private labeled company's website URL.
        /// </summary>
        public string WebsiteURL { get; protected set; }

        /// <summary>
        /// Gets whether or not a phone number is associated with the private labeled company.
        /// </summary>
        public bool HasPhone
        {
            get { return !string.IsNullOrWhiteSpace(Phone); }
        }

        /// <summary>
        /// Gets whether or not a toll free phone number is associated with the private labeled company.
        /// </summary>
        public bool HasTollFreePhone
        {
            get { return !string.IsNullOrWhiteSpace(TollFreePhone); }
        }

        /// <summary>
        /// Gets whether or not a fax number is associated with the private labeled company.
        /// </summary>
        public bool HasFax
        {
            get { return !string.IsNullOrWhiteSpace(Fax); }
        }

        /// <summary>
        /// Gets whether or not an email address is associated with the private labeled company.
        /// </summary>
        public bool HasEmail
        {
            get { return !string.IsNullOrWhiteSpace(this.Email); }
        }

        /// <summary>
        /// Gets whether or not a website URL is associated with the private labeled company.
        /// </summary>
        public bool HasWebsiteURL
        {
            get { return !string.IsNullOrWhiteSpace(WebsiteURL); }
        }

        /// <summary>
        /// Gets the vendor ID of the OEM relating to the private labeled user application.
        /// </summary>
        public string VID
        {
            get { return _vid; }
            protected set { _vid = value; }
        }

        /// <summary>
        /// Gets the product ID of OEM a relating to the private labeled user application.
        /// </summary>
        public string PID
        {
            get { return _pid; }
            protected set { _pid = value; }
        }

        /// <summary>
        /// Gets cloud settings for this private label.
        /// </summary>
        public CloudPrivateLabelInfo CloudInfo { get; private set; }

        /// <summary>
        /// Gets the title to be used by this application. This is also the root subdirectory 
        /// name as well as the prefix for local and cloud database file names.
        /// </summary>
        public string SoftwareTitle { get; protected set; }

        /// <summary>
        /// Gets the directory name relative to $(Environment.SpecialFolder.ApplicationData).
        /// </summary>
        public string DirectoryRelativePath { get; protected set; }

        /// <summary>
        /// Gets the help file name relative to $(Environment.SpecialFolder.ApplicationData).
        /// </summary>
        public string HelpFileName
        {
            get { return helpFilePath; }
            protected set { helpFilePath = value; }
        }

        /// <summary>
        /// Gets the URL to the image used as the splash screen.
        /// </summary>
        public string SplashScreenResourcePath
        {
            get { return splashResourcePath; }
            protected set { splashResourcePath = value; }
        }

        /// <summary>
        /// Gets the URL to the image used as the logo on the LORRIRIA main title bar, the login screen, and 
        /// the splash screen.
        /// </summary>
        public string LogoSourcePath
        {
            get { return logoPath; }
            protected set { logoPath = value; }
        }

        /// <summary>
        /// Gets the URL to the image used as the application icon on the LORRIRIA task bar (and, by proxy, 
        /// for the taskbar itself).
        /// </summary>
        public string IconSourcePath
        {
            get { return iconPath; }
            protected set { iconPath = value; }
        }

        /// <summary>
        /// Gets the resource URL to be used for PDF legal notices.
        /// </summary>
        public string LegalNotice
        {
            get
            {
                // An empty or null result is not cached, so GetLegalNotice is called again on
                // every read until it returns text.
                if (string.IsNullOrEmpty(legalNotice))
                {
                    legalNotice = GetLegalNotice();
                }

                return legalNotice;
            }
        }

        /// <summary>
        /// Gets the name of the default assembly in which devices and other resources will be loaded by default.
        /// </summary>
        public string DefaultAssembly
        {
            get
            {
                // Falls back to the assembly holding PrivateLabelInfo, not the subclass's
                // assembly, and caches the name after the first read.
                if (string.IsNullOrWhiteSpace(assemblyName))
                {
                    assemblyName = typeof(PrivateLabelInfo).Assembly.GetName().Name;
                }

                return assemblyName;
            }
        }

        /// <summary>
        /// Gets whether or not this private label supports the MTB toolbox import functionality.
        /// </summary>
        public bool CanImportMtb { get; protected set; }

        /// <summary>
        /// Gets the list of supported devices as defined in the current labeling configuration.
        /// </summary>
        internal ReadOnlyCollection<VelleNix.Device.DeviceModel> SupportedDevices
        {
            get
            {
                // Built lazily on first read and then fixed; changing SupportUnlabeledDevices or
                // the device labels afterwards does not change this list.
                if (supportedDevices == null)
                {
                    InitializeSupportedDevices();
                }

                return supportedDevices;
            }
        }

        /// <summary>
        /// Gets whether or not this labeling configuration supports unlabeled VelleNix devices.
        /// </summary>
        public bool SupportUnlabeledDevices { get; protected set; }

        /// <summary>
        /// Gets the <see cref="ImageSource"/> for the Company logo.
        /// </summary>
        public ImageSource LogoSource
        {
            get
            {
                // A null result from GetLogoSource is not cached, so a path that cannot be
                // converted is retried on every read.
                if (logoSource == null)
                {
                    logoSource = GetLogoSource();
                }

                return logoSource;
            }
        }

        /// <summary>
        /// Gets the <see cref="ImageSource"/> for the application icon.
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                if (iconSource == null)
                {
                    iconSource = GetIconSource();
                }

                return iconSource;
            }
        }
        private ImageSource logoSource;
        private ImageSource iconSource;

        /// <summary>
        /// Determines the cloud service endpoint, section id, and token for this label.
        /// </summary>
        /// <returns><see cref="CloudPrivateLabelInfo"/>. Default implementation returns an empty information object implying no cloud support.</returns>
        protected virtual CloudPrivateLabelInfo GetCloudSettings()
        {
            return new CloudPrivateLabelInfo();
        }

        /// <summary>
        /// Constructs and returns an <see cref="ImageSource"/> for the provided path.
        /// </summary>
        /// <param name="path">The path for which to create an <see cref="ImageSource"/>.</param>
        /// <returns>An <see cref="ImageSource"/> object.</returns>
        protected ImageSource GetImageSource(string path)
        {
            ImageSourceConverter imageSourceConverter = new ImageSourceConverter();
            // ImageSourceConverter parses the string as a URI, such as a pack URI; an unreadable
            // path makes it throw rather than return null.
            return imageSourceConverter.ConvertFromString(string.Format("{0}", path)) as ImageSource;
        }

        /// <summary>
        /// Constructs and returns a <see cref="ImageSource"/> for the private labeled application's 
        /// logo path.
        /// </summary>
        /// <returns>An <see cref="ImageSource"/> object.</returns>
        protected ImageSource GetLogoSource()
        {
            return GetImageSource(logoPath);
        }

        /// <summary>
        /// Constructs and returns a <see cref="ImageSource"/> for the private labeled application's 
        /// icon path.
        /// </summary>
        /// <returns>An <see cref="ImageSource"/> object.</returns>
        protected ImageSource GetIconSource()
        {
            return GetImageSource(iconPath);
        }

        /// <summary>
        /// Gets the resource to be used for a private label's legal notice.  If nothing is supplied, uses the VelleNix Generic Legal Notice.
        /// </summary>
        /// <returns>A path to the legal notice file, that can be used by the documentation reader.</returns>
        protected virtual string GetLegalNotice()
        {
            return LORRIRIA.Properties.Resources.LegalNoticeGeneric;
        }

        /// <summary>
        /// The path to the private label's logo.
        /// </summary>
        private string logoPath = "pack://application:,,,/LORRIRIA;component/Resources/PrivateLabel/mt_logo_lorriria.png";

        /// <summary>
        /// The path to the private label's icon.
        /// </summary>
        private string iconPath = "pack://application:,,,/LORRIRIA;component/Resources/PrivateLabel/mt_icon_lorriria.ico";

        /// <summary>
        /// The relative path to the private label's splash screen resource.
        /// </summary>
        private string splashResourcePath = "pack://application:,,,/LORRIRIA;component/Resources/PrivateLabel/mt_splashscreen.gif";

        /// <summary>
        /// The path to this private label's new user guide (.chm).
        /// </summary>
        private string helpFilePath = "Help.chm";

        /// <summary>
        /// Gets a value indicating whether or not a cloud configuration exists for this private label.
        /// </summary>
        private bool _hasCloudService = false;

        /// <summary>
        /// Gets the vendor ID of the label.
        /// </summary>
        private string _vid = "448F";

        /// <summary>
        /// Gets the product ID of the label.
        /// </summary>
        private string _pid = "4B42";
      
        /// <summary>
        /// Gets the cloud service uri to be used for this private label.
        /// </summary>
        private string _cloudServiceUri = string.Empty;

        /// <summary>
        /// Gets the cloud web application url to be used for this private label.
        /// </summary>
        private string _cloudWebUrl = string.Empty;

        /// <summary>
        /// Gets the cloud web application sign up url to be used for this private label.
        /// </summary>
        private string _cloudSignupUrl = string.Empty;

        /// <summary>
        /// Gets the cloud web application forgot password url to be used for this private label.
        /// </summary>
        private string _cloudForgotPasswordUrl = string.Empty;

        /// <summary>
        /// Gets the cloud application summary url to be used for this private label.
        /// </summary>
        private string _cloudSummaryUrl = string.Empty;

        /// <summary>
        /// Protected constructor to support instantiation of subclasses.
        /// </summary>
        protected PrivateLabelInfo()
        {
            // Order matters: these virtual calls run before the subclass constructor body, so
            // overrides see only field initializers and static data of the subclass, not values
            // set later in its constructor.
            CloudInfo = GetCloudSettings();
            // Device labeling must be filled before SupportedDevices is first read, because that
            // list is built from these keys when unlabeled devices are not supported.
            InitializeDeviceLabeling();
            InitializeInterfaceLabels();
        }

        /// <summary>
        /// Initializes the interface label mapping by calling the <see cref="PopulateInterfaceLabels"/> 
        /// method.
        /// </summary>
        private void InitializeInterfaceLabels()
        {
            interfaceLabels = new Dictionary<string, string>();
            PopulateInterfaceLabels(interfaceLabels);
        }

        /// <summary>
        /// Sub-classes must define their instance's interface labeling information. The given 
        /// <see cref="IDictionary"/> is a list of key-value pairs of interface hardware names as 
        /// per the lower level VelleNix 4 device SDK. The key is the actual interface hardware 
        /// name and the value is the corresponding alias by which to identify the interface.
        /// </summary>
        /// <param name="labels">A collection in which the sub-class populates a mapping (via 
        /// <see cref="IDictionary.Add"/>) between interface hardware names and aliases.</param>
        protected virtual void PopulateInterfaceLabels(IDictionary labels)
        {
        }

        /// <summary>
        /// Given an interface hardware name, this method obtains the corresponding private 
        /// label interface name.
        /// </summary>
        /// <param name="interfaceHardwareName">The interface hardware name to convert.</param>
        /// <returns>The private label interface name.</returns>
        public string GetInterfaceLabel(string interfaceHardwareName)
        {
            string interfaceName;
            // Hardware names with no entry, or mapped to null or empty, are shown unchanged, so an
            // empty map leaves every name as it is.
            if (this.interfaceLabels.TryGetValue(interfaceHardwareName, out interfaceName) &&
                !string.IsNullOrEmpty(interfaceName))
            {
                return interfaceName;
            }

            return interfaceHardwareName;
        }

        /// <summary>
        /// Applies private labeling details to the given <see cref="VelleNix.Device"/>.
        /// </summary>
        /// <param name="device">The device to label according to this instance's private labeling details.</param>
        /// <returns>
        /// True if <paramref name="device"/> is a supported device model and was labeled by this
        /// instance, otherwise False.
        /// </returns>
        public bool ApplyDeviceLabeling(VelleNix.Device device)
        {
            DeviceLabelingInfo deviceLabel;
            // A model with a labeling entry is labeled and the labeler's result returned; any
            // other model is accepted only when SupportUnlabeledDevices is true.
            if (deviceLabels.TryGetValue(device.ModelInformation.Model, out deviceLabel) && deviceLabel != null)
            {
                return deviceLabel.Label(device);
            }

            return SupportUnlabeledDevices;
        }

        /// <summary>
        /// Gets a dictionary with the device label used and the device description.
        /// </summary>
        /// <returns>A dictionary with the device label used and the device description.</returns>
        public Dictionary<VelleNix.Device.DeviceModel, string> GetSupportedDevicesList()
        {
            // The sorted map is computed once and cached; callers get a copy so changes they make
            // never reach the cache.
            if (deviceDefaultLabels == null)
            {
                Dictionary<VelleNix.Device.DeviceModel, string> devices =
                    new Dictionary<VelleNix.Device.DeviceModel, string>();

                string value = string.Empty;
                foreach (VelleNix.Device.DeviceModel model in SupportedDevices)
                {
                    // These two models are always left out of the list, even when they are
                    // supported.
                    switch (model)
                    {
                        case VelleNix.Device.DeviceModel.LogGearUminiR2:
                        case VelleNix.Device.DeviceModel.LogGearUminiR3:
                            break;
                        default:
                            value = GetDefaultDeviceName(model);
                            // Models that GetDefaultDeviceName rejects as unsupported return empty
                            // and are skipped.
                            if (!String.IsNullOrEmpty(value))
                            {
                                // Guards against repeats, since the supported list is not checked
                                // for duplicates.
                                if (!devices.ContainsKey(model))
                                {
                                    devices.Add(model, value);
                                }
                            }
                            break;
                    }
                }
                // Entries are ordered by display name, e.g. "Beta" before "Gamma"; ToDictionary
                // keeps this order only as long as nothing is removed, and a duplicate key would
                // throw here.
                deviceDefaultLabels = devices.OrderBy(a => a.Value).ToDictionary(a => a.Key, a => a.Value);
            }

            return new Dictionary<VelleNix.Device.DeviceModel, string>(deviceDefaultLabels);
        }

        /// <summary>
        /// Initializes the <see cref="SupportedDevices"/> collection with a new list 
        /// and invokes <see cref="PopulateSupportedDevices"/> on the newly constructed 
        /// <see cref="System.Collections.Generic.List{T}"/> object.
        /// </summary>
        private void InitializeSupportedDevices()
        {
            var devices = new List<VelleNix.Device.DeviceModel>();
            PopulateSupportedDevices(devices);
            supportedDevices = new ReadOnlyCollection<VelleNix.Device.DeviceModel>(devices);
        }

        /// <summary>
        /// Populates the <see cref="SupportedDevices"/> collection with the supported 
        /// devices for this private labeling configuration. When unlabeled devices are 
        /// supported, every device model defined by the lower level API is included; 
        /// otherwise only the labeled device models are included.
        /// </summary>
        private void PopulateSupportedDevices(IList devices)
        {
            if (SupportUnlabeledDevices)
            {
                // Every value of the enum is added, including models that have no labeling entry.
                foreach (VelleNix.Device.DeviceModel model in Enum.GetValues(typeof(VelleNix.Device.DeviceModel)).Cast<VelleNix.Device.DeviceModel>())
                {
                    devices.Add(model);
                }
            }
            else
            {
                // Only models that have an entry in the device labels are supported.
                foreach (VelleNix.Device.DeviceModel model in this.deviceLabels.Keys)
                {
                    devices.Add(model);
                }
            }
        }

        /// <summary>
        /// Invokes <see cref="PopulateDeviceLabeling"/> on the newly constructed 
        /// <see cref="Dictionary{TKey,TValue}"/>.
        /// </summary>
        private void InitializeDeviceLabeling()
        {
            deviceLabels = new Dictionary<VelleNix.Device.DeviceModel, DeviceLabelingInfo>();
            PopulateDeviceLabeling(deviceLabels);
        }

        /// <summary>
        /// Sub-classes must implement and define their instance's device labeling description here.
        /// </summary>
        /// <param name="labels">A dictionary of <see cref="VelleNix.Device.DeviceModel"/> to 
        /// <see cref="DeviceLabelingInfo"/> to populate with the private labeling details for 
        /// the supported devices.</param>
        protected virtual void PopulateDeviceLabeling(IDictionary labels)
        {
        }

        /// <summary>
        /// Returns empty for unsupported models; otherwise the label's default name, or the enum
        /// description when the model has no labeling entry.
        /// </summary>
        internal string GetDefaultDeviceName(VelleNix.Device.DeviceModel model)
        {
            if (!this.SupportedDevices.Contains(model))
            {
                return string.Empty;
            }

            DeviceLabelingInfo info;
            // A missing entry leaves info null, which selects the enum description below.
            this.deviceLabels.TryGetValue(model, out info);

            return info != null ? info.DefaultName : model.GetDescription();
        }

        protected string Combine(string baseUrl, string relativePath)
        {
            var url = baseUrl.Trim('/', '\\');
            var relative = relativePath.Trim('/', '\\');

            return $"{url}/{relative}";
        }
    }
}
