/*
 * Accumulates application usage statistics in one object. The object is loaded from storage as
 * XML, saved back the same way and submitted over HTTP. The constructor seeds counters and
 * sentinels, then fills in machine details through UpdateSystemInfo. The Append methods are called
 * as devices connect, start, stop, reset, download or stream readings, and each goes through
 * AddOrUpdateDeviceUsageInfo so counts gather in one LoggerInfoUsageStatistic per device model.
 * Load, Save and Post each check the CollectUsageStatistics setting first; Post stamps the end
 * time, turns the serial hashes into a count and refreshes system info before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.UsageStatistics
{
    /// <summary>
    /// Holds both activity counters and a snapshot of the machine; scalar properties are written as
    /// XML attributes, while the arrays and collections without an attribute become child elements.
    /// </summary>
    public class UsageStatistics
    {
        /// <summary>
        /// Screen sizes, run time and RAM start at -1 so an unset value can be told apart from a
        /// measured zero. The collections are allocated here so the Append methods can add to them
        /// without null checks. UpdateSystemInfo runs last, so a new instance already carries the
        /// machine details.
        /// </summary>
        public UsageStatistics()
        {
            this.ScreenSizeX = -1.0;
            this.ScreenSizeY = -1.0;
            this.RunTimeSeconds = -1;
            this.RAMCount = -1.0;
            this.LinkedStatisticsCreated = 0;
            this.LinkedDataTablesCreated = 0;
            this.LinkedGraphsCreated = 0;
            this.NewStatisticsCreated = 0;
            this.NewDataTablesCreated = 0;
            this.NewGraphsCreated = 0;
            this.ReportSearchCount = 0;
            this.DatasetSearchCount = 0;
            this.DeviceSearchCount = 0;
            // Taken from DateTime.Now, so this is local time; Post sets EndOfCollection the same
            // way.
            this.StartOfCollection = System.DateTime.Now;
            this.SerialHashes = new System.Collections.Generic.List<string>();
            this.LoggerInfos = new System.Collections.Generic.List<LoggerInfoUsageStatistic>();
            this.StatisticUsages = new ItemVoter();
            this.UpdateSystemInfo();
        }

        [System.Xml.Serialization.XmlAttribute("RunTimeSeconds")]
        public int RunTimeSeconds { get; set; }

        [System.Xml.Serialization.XmlAttribute("ScreenSizeX")]
        public double ScreenSizeX { get; set; }

        [System.Xml.Serialization.XmlAttribute("ScreenSizeY")]
        public double ScreenSizeY { get; set; }

        [System.Xml.Serialization.XmlAttribute("RAMCount")]
        public double RAMCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("Internal")]
        public bool Internal { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSPlatform")]
        public string OSPlatform { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSVersion")]
        public string OSVersionString { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSServicePack")]
        public string OSServicePack { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSArchitecture")]
        public int OSArchitecture { get; set; }

        [System.Xml.Serialization.XmlAttribute("LORRIRIAVersion")]
        public string LORRIRIAVersionString { get; set; }

        [System.Xml.Serialization.XmlAttribute("DLLVersion")]
        public string DLLVersionString { get; set; }

        [System.Xml.Serialization.XmlAttribute("DDDVersion")]
        public string DDDVersionString { get; set; }

        [System.Xml.Serialization.XmlAttribute("ReportVersion")]
        public int ReportVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("Runs")]
        public int Runs { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalBootTime")]
        public double TotalBootTime { get; set; }

        [System.Xml.Serialization.XmlAttribute("StartOfCollection")]
        public System.DateTime StartOfCollection { get; set; }

        [System.Xml.Serialization.XmlAttribute("EndOfCollection")]
        public System.DateTime EndOfCollection { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalRunTimeSeconds")]
        public int TotalRunTimeSeconds { get; set; }

        [System.Xml.Serialization.XmlAttribute("ProcessorCount")]
        public int ProcessorCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalSystemRAM")]
        public ulong TotalSystemRAM { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalRAMCount")]
        public double TotalRAMCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("CLRVersionString")]
        public string CLRVersionString { get; set; }

        [System.Xml.Serialization.XmlAttribute("CurrentCulture")]
        public string CurrentCulture { get; set; }

        [System.Xml.Serialization.XmlAttribute("CurrentUICulture")]
        public string CurrentUICulture { get; set; }

        [System.Xml.Serialization.XmlAttribute("InstalledUICulture")]
        public string InstalledUICulture { get; set; }

        [System.Xml.Serialization.XmlAttribute("USBVersion")]
        public string USBVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("USBAPIVersion")]
        public string USBAPIVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("USBHIDVersion")]
        public string USBHIDVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("USBHIDAPIVersion")]
        public string USBHIDAPIVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("ScreenCount")]
        public int ScreenCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("PrimaryScreenSizeX")]
        public double PrimaryScreenSizeX { get; set; }

        [System.Xml.Serialization.XmlAttribute("PrimaryScreenSizeY")]
        public double PrimaryScreenSizeY { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalScreenSizeX")]
        public double TotalScreenSizeX { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalScreenSizeY")]
        public double TotalScreenSizeY { get; set; }

        /// <summary>
        /// Filled by UpdateSystemInfo with one entry per screen reported by Screen.AllScreens.
        /// </summary>
        public ScreenBounds[] ScreenSizes { get; set; }

        /// <summary>
        /// Excluded from the XML, so the individual hashes are neither saved nor submitted; Post
        /// reports only their count through UniqueSerials.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.List<string> SerialHashes { get; set; }

        /// <summary>
        /// One entry per device model, created on first use by AddOrUpdateDeviceUsageInfo.
        /// </summary>
        public System.Collections.Generic.List<LoggerInfoUsageStatistic> LoggerInfos { get; set; }

        /// <summary>
        /// Tally of statistic type names, fed by AppendStatisticUse.
        /// </summary>
        public ItemVoter StatisticUsages { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalStartedDevices")]
        public int TotalStartedDevices { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalDatasets")]
        public int TotalDatasets { get; set; }

        [System.Xml.Serialization.XmlAttribute("DatasetFolders")]
        public int DatasetFolders { get; set; }

        [System.Xml.Serialization.XmlAttribute("ReportFolders")]
        public int ReportFolders { get; set; }

        [System.Xml.Serialization.XmlAttribute("TotalReports")]
        public int TotalReports { get; set; }

        [System.Xml.Serialization.XmlAttribute("UniqueSerials")]
        public int UniqueSerials { get; set; }

        [System.Xml.Serialization.XmlAttribute("DeviceSearchCount")]
        public int DeviceSearchCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("DatasetSearchCount")]
        public int DatasetSearchCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("ReportSearchCount")]
        public int ReportSearchCount { get; set; }

        [System.Xml.Serialization.XmlAttribute("NewGraphsCreated")]
        public int NewGraphsCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("NewDataTablesCreated")]
        public int NewDataTablesCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("NewStatisticsCreated")]
        public int NewStatisticsCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("LinkedGraphsCreated")]
        public int LinkedGraphsCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("LinkedDataTablesCreated")]
        public int LinkedDataTablesCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("LinkedStatisticsCreated")]
        public int LinkedStatisticsCreated { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSName")]
        public string OSName { get; set; }

        /// <summary>
        /// Base64 SHA-1 hashes of Ethernet and Wi-Fi physical addresses, set by UpdateSystemInfo.
        /// </summary>
        public string[] Ids { get; set; }

        /// <summary>
        /// Holds -1 when the registry value could not be read.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("DotNetVersionReg")]
        public int DotNetVersionReg { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSVersionReg")]
        public string OSVersionReg { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSCurVerReg")]
        public string OSCurVerReg { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSInstallType")]
        public string OSInstallType { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSReleaseId")]
        public string OSReleaseId { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSEdition")]
        public string OSEdition { get; set; }

        [System.Xml.Serialization.XmlAttribute("WindowsUICulture")]
        public string WindowsUICulture { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSDisplayVersion")]
        public string OSDisplayVersion { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSBuild")]
        public string OSBuild { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSBuildNumber")]
        public string OSBuildNumber { get; set; }

        [System.Xml.Serialization.XmlAttribute("OSUbr")]
        public string OSUbr { get; set; }

        /// <summary>
        /// Adds the whole seconds since startTime to the running total, because the cast truncates.
        /// For example, a start at 10:00:00 and a call at 10:02:30.9 adds 150. Calling it twice
        /// with the same startTime counts the shared interval twice, so the caller must pass the
        /// start of time not yet counted.
        /// </summary>
        public void UpdateRunTime(System.DateTime startTime)
        {
            System.TimeSpan elapsed = System.DateTime.Now - startTime;
            this.TotalRunTimeSeconds = this.TotalRunTimeSeconds + (int)elapsed.TotalSeconds;
        }

        /// <summary>
        /// Counts a use under the runtime type name of the statistic, so each subclass gets its own
        /// tally. A null statistic throws inside the try and is dropped unless IsCriticalException
        /// marks it critical.
        /// </summary>
        public void AppendStatisticUse(LORRIRIA.Reports.Statistics.StatTypes.Statistic statistic)
        {
            try
            {
                string statisticName = statistic.GetType().Name;
                this.StatisticUsages.AddOrUpdate(statisticName);
            }
            catch (System.Exception ex)
            {
                // Only exceptions that IsCriticalException flags are rethrown; any other is
                // discarded so that gathering statistics does not interrupt the operation being
                // measured. Every Append method repeats this pattern.
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Counts a connection against the device's model entry, then records the serial's hash for
        /// the distinct-serial count. The increment comes first, so a failure in the hash step
        /// still leaves the connection counted.
        /// </summary>
        public void AppendConnectionStatistics(VelleNix.Device device)
        {
            try
            {
                LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(device);
                info.ConnectionCount = info.ConnectionCount + 1;
                this.UpdateSerialHash(device.SerialNumber);
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores a formatted hash code of the serial instead of the serial itself, and adds each
        /// hash only once, so the list's count is the number of distinct hash values. Two serials
        /// with equal hash codes count once. A null serial throws here, and the calling method
        /// swallows the exception.
        /// </summary>
        private void UpdateSerialHash(string serialNumber)
        {
            string hash = serialNumber.GetHashCode().ToString(ch.A(-1007755228));
            if (!this.SerialHashes.Contains(hash))
            {
                this.SerialHashes.Add(hash);
            }
        }

        /// <summary>
        /// Increments the stop count on the shared per-model entry, not on a per-device record.
        /// </summary>
        public void AppendStopStatistics(VelleNix.Device device)
        {
            try
            {
                LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(device);
                info.StopCount = info.StopCount + 1;
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Increments the reset count on the shared per-model entry.
        /// </summary>
        public void AppendResetStatistics(VelleNix.Device device)
        {
            try
            {
                LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(device);
                info.ResetCount = info.ResetCount + 1;
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Bumps the model's download count and passes the dataset's reading count to ReadingCount.
        /// Each channel's values from all readings then go to that channel's ChannelStats. For
        /// example, a 2-channel device with 100 readings updates ReadingCount with 100, and
        /// ChannelStats[0] and [1] each receive 100 values.
        /// </summary>
        public void AppendDownloadStatistics(VelleNix.Dataset dSet)
        {
            try
            {
                LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(dSet.Device);
                info.DownloadCount = info.DownloadCount + 1;
                info.ReadingCount.UpdateValues(dSet.Readings.Count);
                // The loop bound is the device's channel count, while ChannelStats was sized from
                // the first device of this model that was seen. The two counts must match for
                // every index to exist; an index beyond ChannelStats throws, and the remaining
                // channels are skipped.
                for (int channelIndex = 0; channelIndex < dSet.Device.Channels.Count; channelIndex++)
                {
                    // The lambda captures channelIndex, but the query is enumerated at once inside
                    // this iteration, so each pass reads the current index.
                    foreach (double value in dSet.Readings.Select(reading => reading.ChannelValues[channelIndex].Value))
                    {
                        info.ChannelStats[channelIndex].UpdateValues(value);
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Works like the download case but for live readings. TotalRealtimePoints grows by
        /// readings.Count, so a batch of 5 adds 5. Only enabled channels feed ChannelStats, so
        /// entries for disabled channels stay untouched.
        /// </summary>
        public void AppendRealTimeReadingStatistics(VelleNix.Device device, System.Collections.Generic.IList<VelleNix.Device.ReadingValue> readings)
        {
            try
            {
                LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(device);
                info.TotalRealtimePoints += readings.Count;
                for (int channelIndex = 0; channelIndex < device.Channels.Count; channelIndex++)
                {
                    if (device.Channels[channelIndex].Enabled)
                    {
                        foreach (double value in readings.Select(reading => reading.ChannelValues[channelIndex].Value))
                        {
                            info.ChannelStats[channelIndex].UpdateValues(value);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The total is incremented before the per-model update, so it stays incremented even if
        /// that update throws.
        /// </summary>
        public void AppendStartStatistics(VelleNix.Device sender, UsageStatistics.StartType type)
        {
            try
            {
                this.TotalStartedDevices = this.TotalStartedDevices + 1;
                this.AddOrUpdateDeviceUsageInfoStart(sender, type);
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Searches LoggerInfos linearly by model number cast to int, so all devices of one model
        /// share a single entry. A new entry gets one empty ChannelInfoUsageStatistic per channel
        /// of the device that created it; a 4-channel device yields ChannelStats 0 to 3. The entry
        /// returned is the instance stored in the list, so increments made by callers persist.
        /// </summary>
        private LoggerInfoUsageStatistic AddOrUpdateDeviceUsageInfo(VelleNix.Device device)
        {
            LoggerInfoUsageStatistic info = this.LoggerInfos.FirstOrDefault(item => item.Model == (int)device.ModelInformation.Model);
            if (info == null)
            {
                info = new LoggerInfoUsageStatistic
                {
                    Model = (int)device.ModelInformation.Model
                };
                foreach (VelleNix.Channels.Channel channel in device.Channels)
                {
                    info.ChannelStats.Add(new ChannelInfoUsageStatistic());
                }
                this.LoggerInfos.Add(info);
            }

            return info;
        }

        /// <summary>
        /// Hands the start details to UpdateInfoStart on the model's shared entry.
        /// </summary>
        private void AddOrUpdateDeviceUsageInfoStart(VelleNix.Device sender, UsageStatistics.StartType type)
        {
            LoggerInfoUsageStatistic info = this.AddOrUpdateDeviceUsageInfo(sender);
            info.UpdateInfoStart(sender, type);
        }

        /// <summary>
        /// Returns null in three cases: collection is disabled, MTDB has no stored XML, or loading
        /// or deserializing fails with a non-critical exception. Callers must handle null.
        /// </summary>
        public static UsageStatistics Load()
        {
            try
            {
                if (!LORRIRIA.Properties.Settings.Default.CollectUsageStatistics)
                {
                    return null;
                }
                string xml = MTDB.LoadUsageStatistics();
                if (xml == null)
                {
                    return null;
                }
                return LORRIRIA.Helper_Classes.XMLSerializationHelpers.Deserialize<UsageStatistics>(xml);
            }
            catch (System.Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Refreshes the machine snapshot. It runs from the constructor and again from Post, so the
        /// submitted data describes the machine at send time. ReportVersion is overwritten with the
        /// same fixed value on each call.
        /// </summary>
        public void UpdateSystemInfo()
        {
            this.ReportVersion = 7;
            this.Internal = Helpers.IsNetworkInternal;
            Microsoft.VisualBasic.Devices.ComputerInfo computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
            this.LORRIRIAVersionString = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            this.DLLVersionString = System.Reflection.Assembly.GetAssembly(typeof(VelleNix.AssemblyReferenceDummy)).GetName().Version.ToString();
            this.CLRVersionString = System.Environment.Version.ToString();
            this.ProcessorCount = System.Environment.ProcessorCount;
            this.OSPlatform = System.Environment.OSVersion.Platform.ToString();
            this.OSVersionString = System.Environment.OSVersion.Version.ToString();
            // OSFullName is read in its own try, so a failure leaves OSName at its previous value
            // and the rest of the refresh continues.
            try
            {
                this.OSName = computerInfo.OSFullName;
            }
            catch
            {
            }
            this.OSServicePack = System.Environment.OSVersion.ServicePack;
            this.OSArchitecture = System.Environment.Is64BitOperatingSystem ? 64 : 32;
            // TotalPhysicalMemory is reported in bytes, hence the ulong property.
            this.TotalSystemRAM = computerInfo.TotalPhysicalMemory;
            // The thread is never started. It exists only to read the UI culture a new thread
            // begins with, which can differ from the current thread's CurrentUICulture read two
            // lines below.
            System.Threading.Thread freshThread = new System.Threading.Thread(() => { });
            this.WindowsUICulture = freshThread.CurrentUICulture.ToString();
            this.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture.ToString();
            this.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture.ToString();
            this.InstalledUICulture = System.Globalization.CultureInfo.InstalledUICulture.ToString();
            this.USBVersion = VelleNix.Communications.CP2102_USB.DriverVersionString;
            this.USBAPIVersion = VelleNix.Communications.CP2102_USB.DLLVersionString;
            this.USBHIDVersion = VelleNix.Communications.CP2110.DriverVersionString;
            this.USBHIDAPIVersion = VelleNix.Communications.CP2110.DLLVersionString;
            // The screen count and per-screen bounds come from WinForms, while the primary and
            // virtual sizes come from WPF SystemParameters, which reports device-independent
            // units.
            this.ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
            this.PrimaryScreenSizeX = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.PrimaryScreenSizeY = System.Windows.SystemParameters.PrimaryScreenHeight;
            this.TotalScreenSizeX = System.Windows.SystemParameters.VirtualScreenWidth;
            this.TotalScreenSizeY = System.Windows.SystemParameters.VirtualScreenHeight;
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            this.ScreenSizes = screens.Select(screen => ScreenBounds.FromRectangle(screen.Bounds)).ToArray();
            // Hashing is wrapped separately, so a failure leaves Ids at its previous value. Only
            // Ethernet and Wireless80211 interfaces are kept. Each address's bytes are hashed with
            // SHA-1, giving 20 bytes that Base64-encode to a 28-character string.
            try
            {
                System.Security.Cryptography.SHA1CryptoServiceProvider hasher = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                System.Net.NetworkInformation.NetworkInterfaceType[] validNetworkTypes = new System.Net.NetworkInformation.NetworkInterfaceType[]{System.Net.NetworkInformation.NetworkInterfaceType.Ethernet, System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211};
                this.Ids = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                    .Where(networkInterface => validNetworkTypes.Contains(networkInterface.NetworkInterfaceType))
                    .Select(networkInterface => System.Convert.ToBase64String(hasher.ComputeHash(networkInterface.GetPhysicalAddress().GetAddressBytes())))
                    .ToArray();
            }
            catch
            {
            }

            // Any registry lookup that fails leaves DotNetVersionReg at -1 instead of a stale
            // value.
            int dotNetRelease;
            if (Helpers.TryGetHKLMValue<int>(ch.A(-1007872694), ch.A(-1007736419), out dotNetRelease))
            {
                this.DotNetVersionReg = dotNetRelease;
            }
            else
            {
                this.DotNetVersionReg = -1;
            }

            // These four are cleared before the lookups, so a missing value ends up empty.
            // OSEdition, OSDisplayVersion, OSBuild, OSBuildNumber and OSUbr are not cleared and
            // keep whatever they held when their lookup fails.
            this.OSVersionReg = string.Empty;
            this.OSCurVerReg = string.Empty;
            this.OSInstallType = string.Empty;
            this.OSReleaseId = string.Empty;
            int majorVersion, minorVersion;
            string currentVersion, installType, releaseId, edition, displayVersion, build, buildNumber;
            int ubr;
            // Every remaining lookup reads a value under this one key.
            string currentVersionKey = ch.A(-1007872876);
            // OSVersionReg is built only when both the major and the minor value are read; if
            // either is missing it stays empty.
            if (Helpers.TryGetHKLMValue<int>(currentVersionKey, ch.A(-1007872857), out majorVersion))
            {
                if (Helpers.TryGetHKLMValue<int>(currentVersionKey, ch.A(-1007872825), out minorVersion))
                {
                    this.OSVersionReg = string.Format(ch.A(-1007872793), majorVersion, minorVersion);
                }
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007873003), out currentVersion))
            {
                this.OSCurVerReg = currentVersion;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872966), out installType))
            {
                this.OSInstallType = installType;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872991), out releaseId))
            {
                this.OSReleaseId = releaseId;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872943), out edition))
            {
                this.OSEdition = edition;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872959), out displayVersion))
            {
                this.OSDisplayVersion = displayVersion;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872906), out build))
            {
                this.OSBuild = build;
            }

            if (Helpers.TryGetHKLMValue<string>(currentVersionKey, ch.A(-1007872103), out buildNumber))
            {
                this.OSBuildNumber = buildNumber;
            }

            // UBR is read as an int and stored as its decimal string.
            if (Helpers.TryGetHKLMValue<int>(currentVersionKey, ch.A(-1007872126), out ubr))
            {
                this.OSUbr = ubr.ToString();
            }
        }

        /// <summary>
        /// Writes the whole object as XML through MTDB, but only while collection is enabled.
        /// Unlike Load, it does not catch exceptions from serializing or saving.
        /// </summary>
        public void Save()
        {
            if (LORRIRIA.Properties.Settings.Default.CollectUsageStatistics)
            {
                MTDB.SaveUsageStatistics(LORRIRIA.Helper_Classes.XMLSerializationHelpers.Serialize<UsageStatistics>(this));
            }
        }

        /// <summary>
        /// The order matters here. The hash count is taken before Clear, so UniqueSerials holds the
        /// number collected until now, and the emptied list starts a new tally. System info is
        /// refreshed before serializing, so the submitted XML carries current machine details.
        /// </summary>
        public void Post()
        {
            if (LORRIRIA.Properties.Settings.Default.CollectUsageStatistics)
            {
                this.EndOfCollection = System.DateTime.Now;
                this.UniqueSerials = this.SerialHashes.Count;
                this.SerialHashes.Clear();
                this.UpdateSystemInfo();
                LORRIRIA.ErrorReporting.HTTPErrorReporter.SubmitUsageStatistics(LORRIRIA.Helper_Classes.XMLSerializationHelpers.Serialize<UsageStatistics>(this));
            }
        }

        /// <summary>
        /// Start modes passed through AppendStartStatistics to UpdateInfoStart on the model's
        /// entry; each value is numbered explicitly, 0 to 3.
        /// </summary>
        public enum StartType
        {
            FullStart = 0,
            QuickStart = 1,
            BatchStart = 2,
            RealTimeStart = 3,
        }
    }
}
