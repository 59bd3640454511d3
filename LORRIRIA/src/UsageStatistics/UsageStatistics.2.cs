/*
 * Collects the application's usage statistics in one XML-serializable object. UpdateSystemInfo
 * gathers system details, and callers raise counters through the Append methods as devices are
 * started, connected, stopped, reset or downloaded. Per-device figures live in LoggerInfos, which
 * holds one entry per model number, created on first use by AddOrUpdateDeviceUsageInfo. Load
 * restores a stored instance and Save writes it back through Utils, both only while the
 * CollectUsageStatistics setting is on. Post finalizes the collection: it turns the in-memory
 * serial hashes into a count, refreshes system info and submits the XML through the HTTP error
 * reporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using System.Windows;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading;
using System.Globalization;
using System.Windows.Interop;
using System.Reflection;
using Microsoft.VisualBasic.Devices;
using LORRIRIA.Properties;
using LORRIRIA.Helper_Classes;
using VelleNix.Communications;

namespace LORRIRIA.UsageStatistics
{
    /// <summary>
    /// Every property marked XmlAttribute is written as an attribute of the root element.
    /// ScreenSizes, LoggerInfos, StatisticUsages and Ids carry no such attribute and serialize as
    /// child elements, while SerialHashes is left out of the XML entirely.
    /// </summary>
    public class UsageStatistics
    {
        #region Enumeration

        /// <summary>
        /// Passed through AppendStartStatistics to LoggerInfoUsageStatistic.UpdateInfoStart to
        /// record how a device was started.
        /// </summary>
        public enum StartType
        {
            FullStart,
            QuickStart,
            BatchStart,
            RealTimeStart
        }

        #endregion

        #region Constructor

        /// <summary>
        /// XmlSerializer also calls this constructor when Load deserializes. System info is
        /// therefore gathered and StartOfCollection set to now first, and then any values carried
        /// by the stored XML replace them.
        /// </summary>
        public UsageStatistics()
        {
            // These four start at -1 rather than 0, and nothing in this class assigns them
            // afterwards.
            ScreenSizeX = -1;
            ScreenSizeY = -1;
            RunTimeSeconds = -1;
            RAMCount = -1;

            // The chained assignment zeroes all nine session counters in one statement.
            NewGraphsCreated = NewDataTablesCreated = NewStatisticsCreated = DeviceSearchCount
                = DatasetSearchCount = ReportSearchCount = LinkedGraphsCreated = LinkedDataTablesCreated
                = LinkedStatisticsCreated = 0;

            StartOfCollection = DateTime.Now;
            // SerialHashes is not serialized, so a reloaded instance starts with an empty list
            // here and Post counts only the serials seen since that load.
            SerialHashes = new List<string>();
            LoggerInfos = new List<LoggerInfoUsageStatistic>();
            StatisticUsages = new ItemVoter();

            UpdateSystemInfo();
        }

        #endregion

        #region Properties

        #region Local Instance

        [XmlAttribute]
        public int RunTimeSeconds { get; set; }
        [XmlAttribute]
        public double ScreenSizeX { get; set; }
        [XmlAttribute]
        public double ScreenSizeY { get; set; }
        [XmlAttribute]
        public double RAMCount { get; set; }
        [XmlAttribute]
        public bool Internal { get; set; }

        #endregion

        #region Constant

        [XmlAttribute]
        public string OSPlatform { get; set; }
        [XmlAttribute("OSVersion")]
        public string OSVersionString { get; set; }
        [XmlAttribute]
        public string OSServicePack { get; set; }
        [XmlAttribute]
        public int OSArchitecture { get; set; }

        [XmlAttribute("LORRIRIAVersion")]
        public string LORRIRIAVersionString { get; set; }
        [XmlAttribute("DLLVersion")]
        public string DLLVersionString { get; set; }
        [XmlAttribute("DDDVersion")]
        public string DDDVersionString { get; set; }

        [XmlAttribute]
        public int ReportVersion { get; set; }

        [XmlAttribute]
        public int Runs { get; set; }
        [XmlAttribute]
        public double TotalBootTime { get; set; }
        [XmlAttribute]
        public DateTime StartOfCollection { get; set; }
        [XmlAttribute]
        public DateTime EndOfCollection { get; set; }
        [XmlAttribute]
        public int TotalRunTimeSeconds { get; set; }

        [XmlAttribute]
        public int ProcessorCount { get; set; }
        [XmlAttribute]
        public ulong TotalSystemRAM { get; set; }
        [XmlAttribute]
        public double TotalRAMCount { get; set; }

        [XmlAttribute]
        public string CLRVersionString { get; set; }

        [XmlAttribute]
        public string CurrentCulture { get; set; }
        [XmlAttribute]
        public string CurrentUICulture { get; set; }
        [XmlAttribute]
        public string InstalledUICulture { get; set; }

        [XmlAttribute]
        public string USBVersion { get; set; }
        [XmlAttribute]
        public string USBAPIVersion { get; set; }
        [XmlAttribute]
        public string USBHIDVersion { get; set; }
        [XmlAttribute]
        public string USBHIDAPIVersion { get; set; }

        [XmlAttribute]
        public int ScreenCount { get; set; }
        [XmlAttribute]
        public double PrimaryScreenSizeX { get; set; }
        [XmlAttribute]
        public double PrimaryScreenSizeY { get; set; }
        [XmlAttribute]
        public double TotalScreenSizeX { get; set; }
        [XmlAttribute]
        public double TotalScreenSizeY { get; set; }
        public ScreenBounds[] ScreenSizes { get; set; }

        [XmlIgnore]
        public List<string> SerialHashes { get; set; }

        public List<LoggerInfoUsageStatistic> LoggerInfos { get; set; }
        public ItemVoter StatisticUsages { get; set; }

        [XmlAttribute]
        public int TotalStartedDevices { get; set; }
        [XmlAttribute]
        public int TotalDatasets { get; set; }
        [XmlAttribute]
        public int DatasetFolders { get; set; }
        [XmlAttribute]
        public int ReportFolders { get; set; }
        [XmlAttribute]
        public int TotalReports { get; set; }
        [XmlAttribute]
        public int UniqueSerials { get; set; }
        [XmlAttribute]
        public int DeviceSearchCount { get; set; }
        [XmlAttribute]
        public int DatasetSearchCount { get; set; }
        [XmlAttribute]
        public int ReportSearchCount { get; set; }
        [XmlAttribute]
        public int NewGraphsCreated { get; set; }
        [XmlAttribute]
        public int NewDataTablesCreated { get; set; }
        [XmlAttribute]
        public int NewStatisticsCreated { get; set; }
        [XmlAttribute]
        public int LinkedGraphsCreated { get; set; }
        [XmlAttribute]
        public int LinkedDataTablesCreated { get; set; }
        [XmlAttribute]
        public int LinkedStatisticsCreated { get; set; }

        [XmlAttribute]
        public string OSName { get; set; }
        public string[] Ids { get; set; }

        #endregion

        #region Win Reg

        [XmlAttribute]
        public int DotNetVersionReg { get; set; }
        [XmlAttribute]
        public string OSVersionReg { get; set; }
        [XmlAttribute]
        public string OSCurVerReg { get; set; }
        [XmlAttribute]
        public string OSInstallType { get; set; }
        [XmlAttribute]
        public string OSReleaseId { get; set; }
        [XmlAttribute]
        public string OSEdition { get; set; }
        [XmlAttribute]
        public string WindowsUICulture { get; set; }
        [XmlAttribute]
        public string OSDisplayVersion { get; set; }
        [XmlAttribute]
        public string OSBuild { get; set; }
        [XmlAttribute]
        public string OSBuildNumber { get; set; }
        [XmlAttribute]
        public string OSUbr { get; set; }

        #endregion

        #endregion

        #region Serialization

        /// <summary>
        /// Returns null when collection is switched off, when nothing has been stored, or when
        /// reading or deserializing throws an exception that VelleNix.Utils.IsCriticalException
        /// does not class as critical; critical exceptions still propagate.
        /// </summary>
        public static UsageStatistics Load()
        {
            try
            {
                if (!Settings.Default.CollectUsageStatistics)
                    return null;

                string stats = Utils.LoadUsageStatistics();

                if (stats == null)
                    return null;

                return XMLSerializationHelpers.Deserialize<UsageStatistics>(stats);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }

            return null;
        }

        /// <summary>
        /// Refreshes the system-describing properties from the environment, WinForms and WPF screen
        /// data, the USB driver classes, the network adapters and the registry. It runs in the
        /// constructor and again in Post just before submission.
        /// </summary>
        public void UpdateSystemInfo()
        {
            ReportVersion = 7;

            //Data
            Internal = Helpers.IsNetworkInternal;

            //ComputerInfo
            ComputerInfo compInfo = new ComputerInfo();

            // Versions come from the entry assembly and from the assembly that holds
            // VelleNix.AssemblyReferenceDummy, which is referenced here only to locate that
            // library.
            LORRIRIAVersionString = Assembly.GetEntryAssembly().GetName().Version.ToString();
            DLLVersionString = Assembly.GetAssembly(typeof(VelleNix.AssemblyReferenceDummy)).GetName().Version.ToString();
            CLRVersionString = Environment.Version.ToString();

            ProcessorCount = Environment.ProcessorCount;
            OSPlatform = Environment.OSVersion.Platform.ToString();
            OSVersionString = Environment.OSVersion.Version.ToString();
            // A failure reading OSFullName is ignored and leaves OSName at its earlier value.
            try
            {
                OSName = compInfo.OSFullName;
            }
            catch { }

            OSServicePack = Environment.OSVersion.ServicePack;
            // Records 64 or 32 from the bitness of the operating system, not from the bitness of
            // this process.
            OSArchitecture = (Environment.Is64BitOperatingSystem) ? 64 : 32;

            TotalSystemRAM = compInfo.TotalPhysicalMemory;

            // The thread is never started; it exists only so its CurrentUICulture can be read.
            // That gives the UI culture a new thread receives, rather than a culture assigned
            // directly to the current thread.
            Thread MyThread = new Thread(() =>
            {

            });

            WindowsUICulture = MyThread.CurrentUICulture.ToString();
            CurrentCulture = CultureInfo.CurrentCulture.ToString();
            CurrentUICulture = CultureInfo.CurrentUICulture.ToString();
            InstalledUICulture = CultureInfo.InstalledUICulture.ToString();

            USBVersion = CP2102_USB.DriverVersionString;
            USBAPIVersion = CP2102_USB.DLLVersionString;
            USBHIDVersion = CP2110.DriverVersionString;
            USBHIDAPIVersion = CP2110.DLLVersionString;

            // Screen.AllScreens reports device pixels per monitor, while SystemParameters reports
            // WPF device-independent units, so on a scaled display the primary and total sizes may
            // differ in scale from ScreenSizes.
            ScreenCount = Screen.AllScreens.Length;
            PrimaryScreenSizeX = SystemParameters.PrimaryScreenWidth;
            PrimaryScreenSizeY = SystemParameters.PrimaryScreenHeight;
            TotalScreenSizeX = SystemParameters.VirtualScreenWidth;
            TotalScreenSizeY = SystemParameters.VirtualScreenHeight;
            ScreenSizes = Screen.AllScreens.Select(a => ScreenBounds.FromRectangle(a.Bounds)).ToArray();

            // Network interface ids
            try
            {
                // Only Ethernet and Wi-Fi adapters are included. Each MAC address is hashed with
                // SHA-1 and stored as Base64, so the 20-byte hash becomes a 28-character string.
                // If enumeration throws, Ids keeps its previous value, which is null on a new
                // instance.
                var validNetworkTypes = new NetworkInterfaceType[] { NetworkInterfaceType.Ethernet, NetworkInterfaceType.Wireless80211 };
                var hasher = new SHA1CryptoServiceProvider();
                Ids = NetworkInterface.GetAllNetworkInterfaces().Where(a => validNetworkTypes.Contains(a.NetworkInterfaceType)).Select(a => Convert.ToBase64String(hasher.ComputeHash(a.GetPhysicalAddress().GetAddressBytes()))).ToArray();
            }
            catch
            {
            }

            //Win Registry
            int iValue;
            // The Release value under the .NET Framework 4 key is stored as read, or -1 when the
            // key or value cannot be read.
            if (Helpers.TryGetHKLMValue<int>(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", @"Release", out iValue))
                DotNetVersionReg = iValue;
            else
                DotNetVersionReg = -1;

            // These four are cleared before reading, so a missing value leaves an empty string.
            // OSEdition, OSDisplayVersion, OSBuild, OSBuildNumber and OSUbr are not cleared; when
            // their value is absent they keep their previous value, which is null on a new
            // instance.
            OSVersionReg = string.Empty;
            OSCurVerReg = string.Empty;
            OSInstallType = string.Empty;
            OSReleaseId = string.Empty;

            string sSubKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

            int iValue1, iValue2;
            // Both numbers must be read for OSVersionReg to be set; for example, major 10 and
            // minor 0 give "10.0".
            if (Helpers.TryGetHKLMValue<int>(sSubKey, @"CurrentMajorVersionNumber", out iValue1) && Helpers.TryGetHKLMValue<int>(sSubKey, @"CurrentMinorVersionNumber", out iValue2))
                OSVersionReg = string.Format("{0}.{1}", iValue1, iValue2);

            string sValue;
            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"CurrentVersion", out sValue))
                OSCurVerReg = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"InstallationType", out sValue))
                OSInstallType = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"ReleaseId", out sValue))
                OSReleaseId = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"EditionID", out sValue))
                OSEdition = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"DisplayVersion", out sValue))
                OSDisplayVersion = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"CurrentBuild", out sValue))
                OSBuild = sValue;

            if (Helpers.TryGetHKLMValue<string>(sSubKey, @"CurrentBuildNumber", out sValue))
                OSBuildNumber = sValue;

            // UBR is read as an integer and stored as text, so 1234 becomes "1234".
            if (Helpers.TryGetHKLMValue<int>(sSubKey, @"UBR", out iValue))
                OSUbr = iValue.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the whole seconds elapsed since startTime to the running total and drops the
        /// fraction, so 90.7 seconds adds 90. Each call adds the full span from startTime to now.
        /// </summary>
        public void UpdateRunTime(DateTime startTime)
        {
            TimeSpan timeRunning = (DateTime.Now - startTime);

            TotalRunTimeSeconds += (int)timeRunning.TotalSeconds;
        }

        /// <summary>
        /// Counts the use of a statistic by its type name
        /// </summary>
        /// <param name="statistic"></param>
        public void AppendStatisticUse(LORRIRIA.Reports.Statistics.StatTypes.Statistic statistic)
        {
            try
            {
                // Keyed by the short name of the runtime type, so every instance of the same
                // Statistic subclass adds to one entry. A null statistic throws here and the
                // exception filter swallows it.
                string statisticType = statistic.GetType().Name;

                this.StatisticUsages.AddOrUpdate(statisticType);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        public void AppendConnectionStatistics(VelleNix.Device device)
        {
            try
            {
                // Finds or creates the entry for the device's model and raises its connection
                // count by one. The serial number is then recorded for the unique-serial count.
                LoggerInfoUsageStatistic loggerInfo = this.AddOrUpdateDeviceUsageInfo(device);

                int connectionAttempts = loggerInfo.ConnectionCount;
                loggerInfo.ConnectionCount = (connectionAttempts + 1);

                UpdateSerialHash(device.SerialNumber);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }
        private void UpdateSerialHash(string serialNumber)
        {
            // Only the string form of the serial's hash code is kept, and the Contains check
            // prevents duplicates, so repeated connections of one device add a single entry. Post
            // later uses the length of this list as UniqueSerials.
            int hashCode = serialNumber.GetHashCode();

            if (!SerialHashes.Contains(hashCode.ToString()))
                SerialHashes.Add(hashCode.ToString());
        }

        public void AppendStopStatistics(VelleNix.Device device)
        {
            try
            {
                // Raises the stop count of the device model's entry by one, creating the entry
                // first if this model has not been seen.
                var loggerInfo = AddOrUpdateDeviceUsageInfo(device);

                int stopAttempts = loggerInfo.StopCount;
                loggerInfo.StopCount = (stopAttempts + 1);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        public void AppendResetStatistics(VelleNix.Device device)
        {
            try
            {
                // Raises the reset count of the device model's entry by one, creating the entry
                // first if needed.
                var loggerInfo = AddOrUpdateDeviceUsageInfo(device);

                int resetAttempts = loggerInfo.ResetCount;
                loggerInfo.ResetCount = (resetAttempts + 1);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        public void AppendDownloadStatistics(VelleNix.Dataset dSet)
        {
            try
            {
                // Counts one download for the dataset's model and feeds the number of readings to
                // ReadingCount. It then feeds every channel value to the matching ChannelStats
                // entry; for example, 3 channels and 100 readings give 300 UpdateValues calls.
                var loggerInfo = AddOrUpdateDeviceUsageInfo(dSet.Device);

                int downloadAttempts = loggerInfo.DownloadCount;
                loggerInfo.DownloadCount = (downloadAttempts + 1);

                loggerInfo.ReadingCount.UpdateValues(dSet.Readings.Count);

                // The Select is enumerated inside the same loop iteration, so the lambda reads the
                // current i. ChannelStats was sized from the first device of this model; an index
                // beyond it throws, and the exception is swallowed after the download count has
                // already been raised.
                for (int i = 0; i < dSet.Device.Channels.Count; i++)
                    foreach (double value in dSet.Readings.Select(a => a.ChannelValues[i].Value))
                        loggerInfo.ChannelStats[i].UpdateValues(value);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        public void AppendRealTimeReadingStatistics(VelleNix.Device device, IList<VelleNix.Device.ReadingValue> readings)
        {
            try
            {
                // Adds the batch size to TotalRealtimePoints and feeds values from enabled
                // channels only. Disabled channels still take up their index, so positions in
                // ChannelStats stay aligned with device.Channels.
                var loggerInfo = AddOrUpdateDeviceUsageInfo(device);

                loggerInfo.TotalRealtimePoints += readings.Count;

                for (int i = 0; i < device.Channels.Count; i++)
                    if (device.Channels[i].Enabled)
                        foreach (double value in readings.Select(a => a.ChannelValues[i].Value))
                            loggerInfo.ChannelStats[i].UpdateValues(value);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        public void AppendStartStatistics(VelleNix.Device sender, StartType type)
        {
            try
            {
                // The total is raised before the per-model update, so a start still counts even
                // when the model update throws.
                int totalStartAttempts = TotalStartedDevices;
                TotalStartedDevices = totalStartAttempts + 1;

                AddOrUpdateDeviceUsageInfoStart(sender, type);
            }
            catch (Exception ex) when (!VelleNix.Utils.IsCriticalException(ex)) { }
        }

        /// <summary>
        /// Entries are keyed by the numeric model code, so all devices of one model share one
        /// entry. A new entry gets one empty ChannelStats item for each channel of the device that
        /// created it.
        /// </summary>
        private LoggerInfoUsageStatistic AddOrUpdateDeviceUsageInfo(VelleNix.Device device)
        {
            var loggerInfo = LoggerInfos.FirstOrDefault(a => a.Model == (int)device.ModelInformation.Model);

            if (loggerInfo == null)
            {
                loggerInfo = new LoggerInfoUsageStatistic()
                {
                    Model = (int)device.ModelInformation.Model,
                };

                foreach (VelleNix.Channels.Channel channel in device.Channels)
                    loggerInfo.ChannelStats.Add(new ChannelInfoUsageStatistic());

                LoggerInfos.Add(loggerInfo);
            }

            return loggerInfo;
        }

        private void AddOrUpdateDeviceUsageInfoStart(VelleNix.Device sender, StartType type)
        {
            // Ensures the model entry exists, then leaves the start-specific fields to
            // LoggerInfoUsageStatistic.UpdateInfoStart.
            LoggerInfoUsageStatistic loggerInfo = AddOrUpdateDeviceUsageInfo(sender);

            // update info on start
            loggerInfo.UpdateInfoStart(sender, type);
        }

        #endregion

        /// <summary>
        /// Writes the current state through Utils.SaveUsageStatistics for a later Load.
        /// SerialHashes is not part of the XML, so the collected serials do not survive a save and
        /// reload.
        /// </summary>
        public void Save()
        {
            if (Settings.Default.CollectUsageStatistics)
            {
                string usageData = XMLSerializationHelpers.Serialize<UsageStatistics>(this);

                Utils.SaveUsageStatistics(usageData);
            }
        }
        /// <summary>
        /// Stamps EndOfCollection, turns the serial list into UniqueSerials and empties it, and
        /// refreshes system info so the report carries current values before the XML is submitted.
        /// No counters are reset here.
        /// </summary>
        public void Post()
        {
            if (Settings.Default.CollectUsageStatistics)
            {
                this.EndOfCollection = DateTime.Now;
                // The count must be taken before Clear. As a result, a later Post with no new
                // connections in between reports zero unique serials.
                this.UniqueSerials = this.SerialHashes.Count;
                this.SerialHashes.Clear();

                UpdateSystemInfo();

                string usageData = XMLSerializationHelpers.Serialize<UsageStatistics>(this);

                ErrorReporting.HTTPErrorReporter.SubmitUsageStatistics(usageData);
            }
        }
    }
}
