/*
 * Collects per-install usage statistics in memory, saves them as XML through DatabaseManager, and
 * submits them through HTTPErrorReporter, but only while the CollectUsageStatistics setting is on.
 * The constructor and Post both call UpdateSystemInfo, which takes a snapshot of runtime, OS,
 * culture, driver, monitor, network-interface and registry details into the serialized properties.
 * The Append methods are called as devices connect, start, stop, reset, download or stream
 * readings. Each goes through AddOrUpdateDeviceUsageInfo, which keeps one LoggerInfoUsageStatistic
 * per device model, and each swallows any exception that Utils.IsCriticalException does not flag.
 * Load returns null when collection is disabled, nothing is stored or reading fails, so callers
 * must handle a missing instance. Post stamps EndOfCollection and turns the distinct serial hashes
 * into UniqueSerials, clearing them before it refreshes system info and serializes.
 */
using VelleNix;
using VelleNix.Channels;
using VelleNix.Communications;
using LORRIRIA.ErrorReporting;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Statistics.StatTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
    /// <summary>
    /// Overall statistics per install.
    /// </summary>
    public class UsageStatistics
    {
        #region Private Fields: Overall Stats

        /// <summary>
        /// Time not including unknown bootup time.
        /// </summary>
        private int _runTimeSeconds;

        private double _screenSizeX;

        private double _screenSizeY;

        private double _RAMCount;

        private bool _internal;

        private string _OSPlatform;

        private string _OSVersion;

        private string _OSServicePack;

        private int _OSArchitecture;

        private string _LORRIRIAVersion;

        private string _DLLVersion;

        private string _DDDVersion;

        private int _reportVersion;

        private int _runs;

        private double _totalBootTime;

        private DateTime _startOfCollection;

        private DateTime _endOfCollection;

        /// <summary>
        /// Backing field of TotalRunTimeSeconds; UpdateRunTime adds elapsed seconds to it.
        /// </summary>
        private int _upTime;

        private int _processorCount;

        private ulong _totalSystemRAM;

        private double _totalRAMCount;

        private string _CLRVersion;

        private string _currentCulture;

        private string _currentUICulture;

        private string _installedUICulture;

        private string _USBVersion;

        private string _USBAPIVersion;

        private string _USBHIDVersion;

        private string _USBHIDAPIVersion;

        private int _screenCount;

        private double _primaryScreenSizeX;

        private double _primaryScreenSizeY;

        private double _totalScreenSizeX;

        private double _totalScreenSizeY;

        private ScreenBounds[] _screenSizes;

        /// <summary>
        /// Holds distinct string forms of serial-number hash codes, added by UpdateSerialHash; Post
        /// copies its count into UniqueSerials and then clears it.
        /// </summary>
        private List<string> _serialHashes;

        /// <summary>
        /// One entry per numeric device model, created on demand by AddOrUpdateDeviceUsageInfo and
        /// mutated in place by the Append methods.
        /// </summary>
        private List<LoggerInfoUsageStatistic> _loggerInfos;

        /// <summary>
        /// Usage tally keyed by the concrete Statistic type name, fed by AppendStatisticUse.
        /// </summary>
        private ItemVoter _statisticUsages;

        /// <summary>
        /// Incremented once per AppendStartStatistics call, across all models.
        /// </summary>
        private int _totalStartedDevices;

        private int _totalDatasets;

        private int _datasetFolders;

        private int _reportFolders;

        private int _totalReports;

        /// <summary>
        /// Written only by Post, from the SerialHashes count at posting time.
        /// </summary>
        private int _uniqueSerials;

        private int _deviceSearchCount;

        private int _datasetSearchCount;

        private int _reportSearchCount;

        private int _newGraphsCreated;

        private int _newDataTablesCreated;

        private int _newStatisticsCreated;

        private int _linkedGraphsCreated;

        private int _linkedDataTablesCreated;

        private int _linkedStatisticsCreated;

        #endregion Private Fields: Overall Stats

        #region Private Fields: OS Details

        private string _osName;

        /// <summary>
        /// Base64 SHA-1 digests of the physical addresses of Ethernet and Wi-Fi interfaces, filled
        /// by UpdateSystemInfo.
        /// </summary>
        private string[] _ids;

        /// <summary>
        /// Release value from the .NET Framework 4 setup registry key, or -1 when it cannot be
        /// read.
        /// </summary>
        private int _dotNetVersionReg;

        private string _osVersionReg;

        private string _osCurVerReg;

        private string _osInstallType;

        private string _osReleaseId;

        private string _osEdition;

        private string _windowsUICulture;

        private string _osDisplayVersion;

        private string _osBuild;

        private string _osBuildNumber;

        private string _osUbr;

        #endregion Private Fields: OS Details

        /// <summary>
        /// Initializes a new instance of the <see cref="UsageStatistics"/> class.
        /// </summary>
        public UsageStatistics()
        {
            // Chained assignment runs right to left: the int RunTimeSeconds gets -1 and the three
            // double fields get -1.0.
            ScreenSizeX = ScreenSizeY = RAMCount = RunTimeSeconds = -1;
            // Explicitly zeroes these counters; the other int counters already default to zero.
            LinkedDataTablesCreated = LinkedGraphsCreated = LinkedStatisticsCreated = NewDataTablesCreated = NewGraphsCreated = NewStatisticsCreated = ReportSearchCount = DatasetSearchCount = DeviceSearchCount = 0;
            // Marks when this collection period began; Post later sets EndOfCollection.
            StartOfCollection = DateTime.Now;
            SerialHashes = new List<string>();
            LoggerInfos = new List<LoggerInfoUsageStatistic>();
            StatisticUsages = new ItemVoter();
            // Fills the system properties at once, so a fresh instance already carries a full
            // snapshot.
            UpdateSystemInfo();
        }

        #region Public Properties: Overall Stats

        /// <summary>
        /// Time not including unknown bootup time.
        /// </summary>
        [XmlAttribute("RunTimeSeconds")]
        public int RunTimeSeconds { get => _runTimeSeconds; set => _runTimeSeconds = value; }

        [XmlAttribute("ScreenSizeX")]
        public double ScreenSizeX { get => _screenSizeX; set => _screenSizeX = value; }

        [XmlAttribute("ScreenSizeY")]
        public double ScreenSizeY { get => _screenSizeY; set => _screenSizeY = value; }

        [XmlAttribute("RAMCount")]
        public double RAMCount { get => _RAMCount; set => _RAMCount = value; }

        [XmlAttribute("Internal")]
        public bool Internal { get => _internal; set => _internal = value; }

        [XmlAttribute("OSPlatform")]
        public string OSPlatform { get => _OSPlatform; set => _OSPlatform = value; }

        /// <summary>
        /// Serialized under the attribute name OSVersion, not the property name, as are
        /// LORRIRIAVersion, DLLVersion and DDDVersion below.
        /// </summary>
        [XmlAttribute("OSVersion")]
        public string OSVersionString { get => _OSVersion; set => _OSVersion = value; }

        [XmlAttribute("OSServicePack")]
        public string OSServicePack { get => _OSServicePack; set => _OSServicePack = value; }

        [XmlAttribute("OSArchitecture")]
        public int OSArchitecture { get => _OSArchitecture; set => _OSArchitecture = value; }

        [XmlAttribute("LORRIRIAVersion")]
        public string LORRIRIAVersionString { get => _LORRIRIAVersion; set => _LORRIRIAVersion = value; }

        [XmlAttribute("DLLVersion")]
        public string DLLVersionString { get => _DLLVersion; set => _DLLVersion = value; }

        [XmlAttribute("DDDVersion")]
        public string DDDVersionString { get => _DDDVersion; set => _DDDVersion = value; }

        [XmlAttribute("ReportVersion")]
        public int ReportVersion { get => _reportVersion; set => _reportVersion = value; }

        [XmlAttribute("Runs")]
        public int Runs { get => _runs; set => _runs = value; }

        [XmlAttribute("TotalBootTime")]
        public double TotalBootTime { get => _totalBootTime; set => _totalBootTime = value; }

        [XmlAttribute("StartOfCollection")]
        public DateTime StartOfCollection { get => _startOfCollection; set => _startOfCollection = value; }

        [XmlAttribute("EndOfCollection")]
        public DateTime EndOfCollection { get => _endOfCollection; set => _endOfCollection = value; }

        /// <summary>
        /// Backed by _upTime and grown by UpdateRunTime; serialized separately from RunTimeSeconds.
        /// </summary>
        [XmlAttribute("TotalRunTimeSeconds")]
        public int TotalRunTimeSeconds { get => _upTime; set => _upTime = value; }

        [XmlAttribute("ProcessorCount")]
        public int ProcessorCount { get => _processorCount; set => _processorCount = value; }

        [XmlAttribute("TotalSystemRAM")]
        public ulong TotalSystemRAM { get => _totalSystemRAM; set => _totalSystemRAM = value; }

        [XmlAttribute("TotalRAMCount")]
        public double TotalRAMCount { get => _totalRAMCount; set => _totalRAMCount = value; }

        [XmlAttribute("CLRVersionString")]
        public string CLRVersionString { get => _CLRVersion; set => _CLRVersion = value; }

        [XmlAttribute("CurrentCulture")]
        public string CurrentCulture { get => _currentCulture; set => _currentCulture = value; }

        [XmlAttribute("CurrentUICulture")]
        public string CurrentUICulture { get => _currentUICulture; set => _currentUICulture = value; }

        [XmlAttribute("InstalledUICulture")]
        public string InstalledUICulture { get => _installedUICulture; set => _installedUICulture = value; }

        [XmlAttribute("USBVersion")]
        public string USBVersion { get => _USBVersion; set => _USBVersion = value; }

        [XmlAttribute("USBAPIVersion")]
        public string USBAPIVersion { get => _USBAPIVersion; set => _USBAPIVersion = value; }

        [XmlAttribute("USBHIDVersion")]
        public string USBHIDVersion { get => _USBHIDVersion; set => _USBHIDVersion = value; }

        [XmlAttribute("USBHIDAPIVersion")]
        public string USBHIDAPIVersion { get => _USBHIDAPIVersion; set => _USBHIDAPIVersion = value; }

        [XmlAttribute("ScreenCount")]
        public int ScreenCount { get => _screenCount; set => _screenCount = value; }

        [XmlAttribute("PrimaryScreenSizeX")]
        public double PrimaryScreenSizeX { get => _primaryScreenSizeX; set => _primaryScreenSizeX = value; }

        [XmlAttribute("PrimaryScreenSizeY")]
        public double PrimaryScreenSizeY { get => _primaryScreenSizeY; set => _primaryScreenSizeY = value; }

        [XmlAttribute("TotalScreenSizeX")]
        public double TotalScreenSizeX { get => _totalScreenSizeX; set => _totalScreenSizeX = value; }

        [XmlAttribute("TotalScreenSizeY")]
        public double TotalScreenSizeY { get => _totalScreenSizeY; set => _totalScreenSizeY = value; }

        /// <summary>
        /// With no attribute marker, this array is serialized as nested elements rather than as an
        /// attribute.
        /// </summary>
        public ScreenBounds[] ScreenSizes { get => _screenSizes; set => _screenSizes = value; }

        /// <summary>
        /// XmlIgnore keeps the raw hash strings out of XmlSerializer output; only their count,
        /// copied by Post into UniqueSerials, is sent.
        /// </summary>
        [XmlIgnore]
        public List<string> SerialHashes { get => _serialHashes; set => _serialHashes = value; }

        /// <summary>
        /// Serialized as nested elements, one per device model.
        /// </summary>
        public List<LoggerInfoUsageStatistic> LoggerInfos { get => _loggerInfos; set => _loggerInfos = value; }

        public ItemVoter StatisticUsages { get => _statisticUsages; set => _statisticUsages = value; }

        [XmlAttribute("TotalStartedDevices")]
        public int TotalStartedDevices { get => _totalStartedDevices; set => _totalStartedDevices = value; }

        [XmlAttribute("TotalDatasets")]
        public int TotalDatasets { get => _totalDatasets; set => _totalDatasets = value; }

        [XmlAttribute("DatasetFolders")]
        public int DatasetFolders { get => _datasetFolders; set => _datasetFolders = value; }

        [XmlAttribute("ReportFolders")]
        public int ReportFolders { get => _reportFolders; set => _reportFolders = value; }

        [XmlAttribute("TotalReports")]
        public int TotalReports { get => _totalReports; set => _totalReports = value; }

        [XmlAttribute("UniqueSerials")]
        public int UniqueSerials { get => _uniqueSerials; set => _uniqueSerials = value; }

        [XmlAttribute("DeviceSearchCount")]
        public int DeviceSearchCount { get => _deviceSearchCount; set => _deviceSearchCount = value; }

        [XmlAttribute("DatasetSearchCount")]
        public int DatasetSearchCount { get => _datasetSearchCount; set => _datasetSearchCount = value; }

        [XmlAttribute("ReportSearchCount")]
        public int ReportSearchCount { get => _reportSearchCount; set => _reportSearchCount = value; }

        [XmlAttribute("NewGraphsCreated")]
        public int NewGraphsCreated { get => _newGraphsCreated; set => _newGraphsCreated = value; }

        [XmlAttribute("NewDataTablesCreated")]
        public int NewDataTablesCreated { get => _newDataTablesCreated; set => _newDataTablesCreated = value; }

        [XmlAttribute("NewStatisticsCreated")]
        public int NewStatisticsCreated { get => _newStatisticsCreated; set => _newStatisticsCreated = value; }

        [XmlAttribute("LinkedGraphsCreated")]
        public int LinkedGraphsCreated { get => _linkedGraphsCreated; set => _linkedGraphsCreated = value; }

        [XmlAttribute("LinkedDataTablesCreated")]
        public int LinkedDataTablesCreated { get => _linkedDataTablesCreated; set => _linkedDataTablesCreated = value; }

        [XmlAttribute("LinkedStatisticsCreated")]
        public int LinkedStatisticsCreated { get => _linkedStatisticsCreated; set => _linkedStatisticsCreated = value; }

        #endregion Public Properties: Overall Stats

        #region Public Properties: OS Details

        [XmlAttribute("OSName")]
        public string OSName { get => _osName; set => _osName = value; }

        /// <summary>
        /// Serialized as nested elements; left unchanged when the interface enumeration in
        /// UpdateSystemInfo throws.
        /// </summary>
        public string[] Ids { get => _ids; set => _ids = value; }

        [XmlAttribute("DotNetVersionReg")]
        public int DotNetVersionReg { get => _dotNetVersionReg; set => _dotNetVersionReg = value; }

        [XmlAttribute("OSVersionReg")]
        public string OSVersionReg { get => _osVersionReg; set => _osVersionReg = value; }

        [XmlAttribute("OSCurVerReg")]
        public string OSCurVerReg { get => _osCurVerReg; set => _osCurVerReg = value; }

        [XmlAttribute("OSInstallType")]
        public string OSInstallType { get => _osInstallType; set => _osInstallType = value; }

        [XmlAttribute("OSReleaseId")]
        public string OSReleaseId { get => _osReleaseId; set => _osReleaseId = value; }

        [XmlAttribute("OSEdition")]
        public string OSEdition { get => _osEdition; set => _osEdition = value; }

        [XmlAttribute("WindowsUICulture")]
        public string WindowsUICulture { get => _windowsUICulture; set => _windowsUICulture = value; }

        [XmlAttribute("OSDisplayVersion")]
        public string OSDisplayVersion { get => _osDisplayVersion; set => _osDisplayVersion = value; }

        [XmlAttribute("OSBuild")]
        public string OSBuild { get => _osBuild; set => _osBuild = value; }

        [XmlAttribute("OSBuildNumber")]
        public string OSBuildNumber { get => _osBuildNumber; set => _osBuildNumber = value; }

        [XmlAttribute("OSUbr")]
        public string OSUbr { get => _osUbr; set => _osUbr = value; }

        #endregion Public Properties: OS Details

        /// <summary>
        /// Updates the run time.
        /// </summary>
        /// <param name="startTime">The starting time of the application to get accurate up time.</param>
        public void UpdateRunTime(DateTime startTime)
        {
            // Measures the span from the given start to now; each call adds that whole span again,
            // not just the time since the previous call.
            var difference = DateTime.Now - startTime;
            // The cast truncates toward zero: a span of 90.8 seconds adds 90.
            TotalRunTimeSeconds += (int)difference.TotalSeconds;
        }

        /// <summary>
        /// Appends the statistic use.
        /// </summary>
        /// <param name="statistic">The statistic.</param>
        public void AppendStatisticUse(Statistic statistic)
        {
            // Any failure, including a null statistic, is swallowed unless
            // Utils.IsCriticalException flags it, so a tracking failure does not reach the caller.
            try
            {
                // Uses the runtime type name, not the declared Statistic type, so each subclass is
                // tallied under its own key.
                StatisticUsages.AddOrUpdate(statistic.GetType().Name);
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Appends the connection statistics.
        /// </summary>
        /// <param name="device">The logger.</param>
        public void AppendConnectionStatistics(Device device)
        {
            try
            {
                // Gets or creates the per-model entry; the increment below changes the shared
                // entry held in LoggerInfos.
                LoggerInfoUsageStatistic loggerInfo = AddOrUpdateDeviceUsageInfo(device);
                loggerInfo.ConnectionCount++;

                // Runs after the model entry is updated, so if hashing throws, ConnectionCount has
                // already been counted.
                UpdateSerialHash(device.SerialNumber);
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        private void UpdateSerialHash(string serialNumber)
        {
            // Stores the decimal string of the hash code; the Contains check keeps duplicates out,
            // so Count equals the number of distinct hash strings seen.
            if (!SerialHashes.Contains(serialNumber.GetHashCode().ToString()))
            { SerialHashes.Add(serialNumber.GetHashCode().ToString()); }
        }

        /// <summary>
        /// Appends the stop statistics.
        /// </summary>
        /// <param name="device">The logger.</param>
        public void AppendStopStatistics(Device device)
        {
            try
            {
                LoggerInfoUsageStatistic loggerInfo = AddOrUpdateDeviceUsageInfo(device);
                // Stops from different devices of one model add to the same StopCount.
                loggerInfo.StopCount++;
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Appends the reset statistics.
        /// </summary>
        /// <param name="device">The logger.</param>
        public void AppendResetStatistics(Device device)
        {
            try
            {
                LoggerInfoUsageStatistic loggerInfo = AddOrUpdateDeviceUsageInfo(device);
                // Shares the per-model entry, so resets of any device of this model add to one
                // ResetCount.
                loggerInfo.ResetCount++;
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Appends the download statistics.
        /// </summary>
        /// <param name="dSet">The data set.</param>
        public void AppendDownloadStatistics(Dataset dSet)
        {
            try
            {
                // The entry is keyed by the dataset's device model, not by a particular device
                // instance.
                var loggerInfo = AddOrUpdateDeviceUsageInfo(dSet.Device);

                loggerInfo.DownloadCount++;

                // The reading count is fed in as one sample: a dataset of 100 readings contributes
                // a single value of 100.
                loggerInfo.ReadingCount.UpdateValues(dSet.Readings.Count);

                // Channel index i lines up with ChannelValues in each reading and with
                // ChannelStats, which AddOrUpdateDeviceUsageInfo sized to the channel count of the
                // first device of this model it saw.
                for (int i = 0; i < dSet.Device.Channels.Count; i++)
                {
                    // The lambda captures i but is enumerated within the same loop pass, so it
                    // reads the current channel; 3 channels and 100 readings give 300 UpdateValues
                    // calls. Unlike the real-time path, disabled channels are included.
                    foreach (double value in dSet.Readings.Select(a => a.ChannelValues[i].Value))
                    {
                        loggerInfo.ChannelStats[i].UpdateValues(value);
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-critical failure part-way leaves earlier increments, such as
                // DownloadCount, in place.
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Appends the real time reading statistics.
        /// </summary>
        /// <param name="device">The logger.</param>
        /// <param name="readings">The readings.</param>
        public void AppendRealTimeReadingStatistics(Device device, IList<Device.ReadingValue> readings)
        {
            try
            {
                var loggerInfo = AddOrUpdateDeviceUsageInfo(device);
                // Counts reading rows, not channel values: 10 readings on 4 channels add 10.
                loggerInfo.TotalRealtimePoints += readings.Count;

                for (int i = 0; i < device.Channels.Count; i++)
                {
                    // Disabled channels are skipped here, so their ChannelStats grow only from
                    // downloads.
                    if (device.Channels[i].Enabled)
                    {
                        foreach (double value in readings.Select(a => a.ChannelValues[i].Value))
                        {
                            loggerInfo.ChannelStats[i].UpdateValues(value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <param name="sender">The logger.</param>
        /// <param name="type">The type.</param>
        public void AppendStartStatistics(Device sender, StartType type)
        {
            try
            {
                // Counted before the per-model update, so it stays counted even if that update
                // throws.
                TotalStartedDevices = TotalStartedDevices + 1;

                AddOrUpdateDeviceUsageInfoStart(sender, type);
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Adds the or update device usage information.
        /// </summary>
        /// <param name="device">The logger.</param>
        private LoggerInfoUsageStatistic AddOrUpdateDeviceUsageInfo(Device device)
        {
            // Matches on the numeric model only, so all devices of one model share a single entry
            // and its counters.
            LoggerInfoUsageStatistic loggerInfo = LoggerInfos.FirstOrDefault(a => a.Model == (int)device.ModelInformation.Model);

            if (loggerInfo == null)
            {
                loggerInfo = new LoggerInfoUsageStatistic()
                {
                    Model = (int)device.ModelInformation.Model
                };

                // One empty ChannelInfoUsageStatistic per channel of this device, so ChannelStats
                // can be indexed by the device's channel index.
                foreach (var channel in device.Channels)
                {
                    loggerInfo.ChannelStats.Add(new ChannelInfoUsageStatistic());
                }

                // Stored before returning so that later calls find this entry instead of creating
                // another.
                LoggerInfos.Add(loggerInfo);
            }

            return loggerInfo;
        }

        /// <summary>
        /// Adds the or update device usage information timing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="type">The type.</param>
        private void AddOrUpdateDeviceUsageInfoStart(Device sender, StartType type)
        {
            // Passes the device and start kind to the per-model entry's UpdateInfoStart.
            AddOrUpdateDeviceUsageInfo(sender).UpdateInfoStart(sender, type);
        }

        /// <summary>
        /// Kind of start passed by callers to AppendStartStatistics and on to the per-model entry's
        /// UpdateInfoStart.
        /// </summary>
        public enum StartType
        {
            FullStart,

            QuickStart,

            BatchStart,

            RealTimeStart
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public static UsageStatistics Load()
        {
            try
            {
                // When collection is off, nothing is read from storage, and callers get null just
                // as when no data exists.
                if (!Properties.Settings.Default.CollectUsageStatistics)
                {
                    return null;
                }

                string collectedString = DatabaseManager.LoadUsageStatistics();

                // A null string is treated as no saved statistics.
                if (collectedString == null)
                {
                    return null;
                }

                // Rebuilds the instance from the XML string that Save stored.
                return XMLSerializationHelpers.Deserialize<UsageStatistics>(collectedString);
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex)) { throw; }
                // Non-critical failures come back as null rather than being thrown.
                return null;
            }
        }

        /// <summary>
        /// Updates the system information.
        /// </summary>
        public void UpdateSystemInfo()
        {
            // Fixed value written on every refresh, so a loaded instance is restamped when Post
            // calls this.
            ReportVersion = 7;
            Internal = Helpers.IsNetworkInternal;

            #region Versions

            // ComputerInfo supplies the OS full name and the total physical memory.
            var computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            // GetEntryAssembly is the process's entry executable, not the assembly holding this
            // class.
            LORRIRIAVersionString = Assembly.GetEntryAssembly().GetName().Version.ToString();
            DLLVersionString = typeof(VelleNix.Device).Assembly.GetName().Version.ToString();
            CLRVersionString = Environment.Version.ToString();
            ProcessorCount = Environment.ProcessorCount;
            OSPlatform = Environment.OSVersion.Platform.ToString();
            OSVersionString = Environment.OSVersion.Version.ToString();
            try
            {
                // Any failure here is ignored and leaves OSName at its previous value, which is
                // null on a fresh instance.
                OSName = computerInfo.OSFullName;
            }
            catch { }
            OSServicePack = Environment.OSVersion.ServicePack;
            // Reports the bitness of the OS, not of the process: a 32-bit process on 64-bit
            // Windows still records 64.
            OSArchitecture = Environment.Is64BitOperatingSystem ? 64 : 32;
            TotalSystemRAM = computerInfo.TotalPhysicalMemory;

            #endregion Versions

            #region Cultures

            // The thread is never started. A new thread's CurrentUICulture is the default UI
            // culture, so a culture set on the current thread does not change this value.
            Thread thread = new Thread(new ThreadStart(() => { return; }));
            WindowsUICulture = thread.CurrentUICulture.ToString();
            CurrentCulture = System.Globalization.CultureInfo.CurrentCulture.ToString();
            CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture.ToString();
            InstalledUICulture = System.Globalization.CultureInfo.InstalledUICulture.ToString();

            #endregion Cultures

            #region 3rd Party Drivers

            // Static version strings read from the CP2102_USB and CP2110 classes.
            USBVersion = CP2102_USB.DriverVersionString;
            USBAPIVersion = CP2102_USB.DLLVersionString;
            USBHIDVersion = CP2110.DriverVersionString;
            USBHIDAPIVersion = CP2110.DLLVersionString;

            #endregion 3rd Party Drivers

            #region Monitors

            ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
            // SystemParameters values are in device-independent units, while Screen.Bounds below
            // are in pixels, so they may differ under display scaling.
            PrimaryScreenSizeX = System.Windows.SystemParameters.PrimaryScreenWidth;
            PrimaryScreenSizeY = System.Windows.SystemParameters.PrimaryScreenHeight;
            TotalScreenSizeX = System.Windows.SystemParameters.VirtualScreenWidth;
            TotalScreenSizeY = System.Windows.SystemParameters.VirtualScreenHeight;

            // One ScreenBounds per monitor, in the order Screen.AllScreens returns them.
            ScreenSizes = System.Windows.Forms.Screen.AllScreens.Select(a => ScreenBounds.FromRectangle(a.Bounds)).ToArray();

            #endregion Monitors

            #region NetworkInformation

            // Can throw odd exceptions
            try
            {
                // Each physical address is SHA-1 hashed and Base64 encoded, so a 20-byte digest
                // becomes a 28-character string and the raw address is not kept.
                var hasher = new SHA1CryptoServiceProvider();
                // Only Ethernet and 802.11 wireless interfaces are used; loopback, tunnel and
                // other types are filtered out.
                var validNetworkTypes = new NetworkInterfaceType[]
                {
                    NetworkInterfaceType.Ethernet,
                    NetworkInterfaceType.Wireless80211
                };

                // If enumeration or hashing throws, the empty catch leaves Ids unchanged, which is
                // null on a fresh instance.
                Ids = NetworkInterface.GetAllNetworkInterfaces().Where(a => validNetworkTypes.Contains(a.NetworkInterfaceType)).Select(a => Convert.ToBase64String(hasher.ComputeHash(a.GetPhysicalAddress().GetAddressBytes()))).ToArray();
            }
            catch { }

            #endregion NetworkInformation

            #region OS Details

            int iValue;

            // Reads the integer Release value under the .NET Framework 4 setup key; -1 marks that
            // it could not be read.
            if (Helpers.TryGetHKLMValue(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release", out iValue))
            {
                DotNetVersionReg = iValue;
            }
            else
            {
                DotNetVersionReg = -1;
            }

            // These four are reset to empty before reading, so a missing value gives an empty
            // string rather than a stale one. OSEdition, OSDisplayVersion, OSBuild, OSBuildNumber
            // and OSUbr are not reset and keep any earlier value when their lookup fails.
            OSVersionReg = string.Empty;
            OSCurVerReg = string.Empty;
            OSInstallType = string.Empty;
            OSReleaseId = string.Empty;
            string path = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            int Major, Minor, UBR;

            // The && short-circuits, so Minor is read only after Major succeeds; both must exist,
            // and Major 10 with Minor 0 gives "10.0".
            if (Helpers.TryGetHKLMValue(path, "CurrentMajorVersionNumber", out Major) && Helpers.TryGetHKLMValue(path, "CurrentMinorVersionNumber", out Minor))
            {
                OSVersionReg = $"{Major}.{Minor}";
            }

            string sValue;

            if (Helpers.TryGetHKLMValue(path, "CurrentVersion", out sValue))
            {
                OSCurVerReg = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "InstallationType", out sValue))
            {
                OSInstallType = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "ReleaseId", out sValue))
            {
                OSReleaseId = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "EditionID", out sValue))
            {
                OSEdition = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "DisplayVersion", out sValue))
            {
                OSDisplayVersion = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "CurrentBuild", out sValue))
            {
                OSBuild = sValue;
            }

            if (Helpers.TryGetHKLMValue(path, "CurrentBuildNumber", out sValue))
            {
                OSBuildNumber = sValue;
            }

            // UBR is read as an integer and stored as its decimal string.
            if (Helpers.TryGetHKLMValue(path, "UBR", out UBR))
            {
                OSUbr = UBR.ToString();
            }

            #endregion OS Details
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // Writes the whole serialized instance to the database only when collection is
            // enabled; otherwise the call does nothing.
            if (Properties.Settings.Default.CollectUsageStatistics)
                DatabaseManager.SaveUsageStatistics(XMLSerializationHelpers.Serialize(this));
        }

        /// <summary>
        /// Posts this instance.
        /// </summary>
        public void Post()
        {
            if (Properties.Settings.Default.CollectUsageStatistics)
            {
                // Closes the collection period at the moment of posting.
                EndOfCollection = DateTime.Now;
                // Must come before Clear: with three distinct hashes collected, UniqueSerials
                // becomes 3, whereas after clearing it would be 0.
                UniqueSerials = SerialHashes.Count;
                // After clearing, a later Post counts only the serials seen since this one.
                SerialHashes.Clear();
                // Refreshes system details so the posted report reflects the machine at posting
                // time, not at construction or load.
                UpdateSystemInfo();
                // Sends the serialized XML; nothing here resets the counters or StartOfCollection,
                // so the instance keeps accumulating afterwards.
                HTTPErrorReporter.SubmitUsageStatistics(XMLSerializationHelpers.Serialize(this));
            }
        }
    }
}
