/*
 * Loads an exported logger CSV into memory. ReadFile walks the file once: it fills static
 * key/value dictionaries from the separator-delimited sections and builds Channel and Reading
 * objects from the readings block. ParseDevice then turns the device, display and unit
 * dictionaries into a virtual Device, and ParseFile builds the Dataset and start date. Read runs
 * these steps in that order and returns null on the first failure, leaving a message in the static
 * LastError. The dictionaries, the list of unit sections and LastError are static, so every Read
 * call reuses and resets the same state, and ParseDevice sees only what the latest ReadFile
 * stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using MTCommon.Extensions;

namespace LORRIRIA
{
    /// <summary>
    /// Read creates an instance and fills its properties from one file, while the static members
    /// hold the parsing state that every call shares.
    /// </summary>
    public class CSV
    {
        /// <summary>
        /// The path to the file
        /// </summary>
        private string _filePath;

        #region Statics

        /// <summary>
        /// The unit dictionary for the CSV file
        /// </summary>
        private static Dictionary<string, object> dictUnit = new Dictionary<string, object>();
        /// <summary>
        /// The device dictionary for the CSV file
        /// </summary>
        private static Dictionary<string, object> dictDevice = new Dictionary<string, object>();
        /// <summary>
        /// The dataset dictionary for the CSV file
        /// </summary>
        private static Dictionary<string, object> dictDataset = new Dictionary<string, object>();
        /// <summary>
        /// The display dictionary for the CSV file
        /// </summary>
        private static Dictionary<string, object> dictDisplay = new Dictionary<string, object>();
        /// <summary>
        /// The flags dictionary for a csv file with flags
        /// </summary>
        private static Dictionary<string, object> dictUSDACooling = new Dictionary<string, object>();

        /// <summary>
        /// List of all engineering units found on the csv file
        /// </summary>
        private static List<Dictionary<string, object>> EngineeringUnits = new List<Dictionary<string, object>>();
        /// <summary>
        /// If the csv was exported with SensorConnect or older and has flags
        /// </summary>
        private static bool hasFlags = false;
        /// <summary>
        /// Last error from creating the Csv file
        /// </summary>
        private static string lastError = string.Empty;

        #endregion

        /// <summary>
        /// Initialize the static dictionaries
        /// </summary>
        static CSV()
        {
            // The five initializers run once, before the class is first used, and add every enum
            // name as a key; later code only resets values and never removes keys, so the nameof
            // lookups in ParseDevice and ParseFile always find their key.
            InitializedUnitProperties();
            InitializeDeviceProperties();
            InitializeDatasetProperties();
            InitializeDisplayProperties();
            InitializeUSDACoolingProperties();
        }

        /// <summary>
        /// Constructor for the CSV object
        /// </summary>
        /// <param name="file"></param>
        internal CSV(string file)
        {
            // The path is stored as given; nothing checks here that the file exists, and that
            // first surfaces when ReadFile opens it.
            _filePath = file;
            // Readings and Channels start empty rather than null, so ReadFile can append to them
            // and Read can test Readings.Count directly.
            Readings = new List<PRIRONOR.MTZip.Reading>();
            Channels = new List<PRIRONOR.MTZip.Channel>();
        }

        #region Initializers

        /// <summary>
        /// Initialize the unit dictionary
        /// </summary>
        private static void InitializedUnitProperties()
        {
            // Every unit key holds a string, which keeps each copy placed in EngineeringUnits
            // independent: resetting dictUnit replaces its strings rather than changing them.
            foreach (string e in Enum.GetNames(typeof(UnitKeys)))
            {
                dictUnit.Add(e, string.Empty);
            }
        }
        /// <summary>
        /// Initialize the device dictionary
        /// </summary>
        private static void InitializeDeviceProperties()
        {
            foreach (string e in Enum.GetNames(typeof(DeviceKeys)))
            {
                // These six device keys hold per-channel lists that ReadFile appends to for
                // indexed keys in the file; every other device key holds one string, and a
                // repeated key overwrites the earlier value.
                if (e == DeviceKeys.CalibrationOffset.ToString() ||
                    e == DeviceKeys.CalibrationGain.ToString() ||
                    e == DeviceKeys.EngineeringUnitsUnit.ToString() ||
                    e == DeviceKeys.Unit.ToString() ||
                    e == DeviceKeys.UnitType.ToString() || 
                    e == DeviceKeys.ChannelName.ToString())
                {
                    dictDevice.Add(e, new List<string>());
                }
                else
                {
                    dictDevice.Add(e, string.Empty);
                }
            }
        }
        /// <summary>
        /// Initialize the dataset dictionary
        /// </summary>
        private static void InitializeDatasetProperties()
        {
            foreach (string e in Enum.GetNames(typeof(DatasetKeys)))
            {
                dictDataset.Add(e, string.Empty);
            }
        }
        /// <summary>
        /// Initialize the display dictionary
        /// </summary>
        /// <remarks>
        /// Since these are all lists, use a switch statement and put them all together
        /// </remarks>
        private static void InitializeDisplayProperties()
        {
            foreach (string e in Enum.GetNames(typeof(DisplayKeys)))
            {
                // Names in this switch collect one entry per indexed key in the file; ParseDevice
                // reads Enabled as a per-channel list, so it must stay in this group.
                switch (e)
                {
                    case nameof(DisplayKeys.Enabled):
                    case nameof(DisplayKeys.Visible):
                    case nameof(DisplayKeys.Unit):
                    case nameof(DisplayKeys.MinValue):
                    case nameof(DisplayKeys.MaxValue):
                    case nameof(DisplayKeys.ForeColor):
                    case nameof(DisplayKeys.FillColor):
                    case nameof(DisplayKeys.FillStyle):
                    case nameof(DisplayKeys.DrawWidth):
                    case nameof(DisplayKeys.SymbolStyle):
                    case nameof(DisplayKeys.SymbolSize):
                    case nameof(DisplayKeys.SymbolColor):
                    case nameof(DisplayKeys.Symbols):
                        dictDisplay.Add(e, new List<string>());
                        break;
                    default:
                        dictDisplay.Add(e, string.Empty);
                        break;
                }
            }
        }
        /// <summary>
        /// Initialize the USDACooling dictionary
        /// </summary>
        private static void InitializeUSDACoolingProperties()
        {
            foreach (string e in Enum.GetNames(typeof(USDACoolingKeys)))
            {
                // The four cooling keys are lists, and ReadFile appends to them even when the key
                // in the file carries no index, because it compares these bare names directly.
                if (e == USDACoolingKeys.CoolingTemperature.ToString() || e == USDACoolingKeys.CoolingFlagIsSet.ToString() ||
                    e == USDACoolingKeys.CoolingDateTime.ToString() || e == USDACoolingKeys.USDACoolingReadingID.ToString())
                {
                    dictUSDACooling.Add(e, new List<string>());
                }
                else
                {
                    dictUSDACooling.Add(e, string.Empty);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Last Error from parsing the csv file
        /// </summary>
        internal static string LastError
        {
            // Static, so it reports only the failure of the latest Read call; ClearValues empties
            // it at the start of each ReadFile.
            get { return lastError; }
            private set { lastError = value; }
        }
        /// <summary>
        /// The full path to the csv file
        /// </summary>
        internal string FullPath
        {
            get { return _filePath; }
        }
        /// <summary>
        /// The Start Date of the CSV
        /// </summary>
        internal DateTime StartDate
        {
            // Set by ParseFile to the first reading's time for realtime data and to the device
            // start date otherwise.
            get { return _startDate; }
            private set { _startDate = value; }
        }
        private DateTime _startDate;
        /// <summary>
        /// If the CSV was filled in Realtime
        /// </summary>
        internal bool IsRealTime
        {
            get { return _isRealTime; }
            private set { _isRealTime = value; }
        }
        private bool _isRealTime = false;
        /// <summary>
        /// The Device that the CSV was exported from
        /// </summary>
        internal VelleNix.Device Device
        {
            // Read assigns this only after ParseDevice succeeds, so every instance Read returns
            // has a device.
            get { return _device; }
            private set { _device = value; }
        }
        private VelleNix.Device _device = null;
        /// <summary>
        /// The readings from the CSV
        /// </summary>
        internal List<PRIRONOR.MTZip.Reading> Readings
        {
            // Filled in file order, one Reading per data line, each holding one ChannelValue for
            // each entry in Channels.
            get { return _readings; }
            private set { _readings = value; }
        }
        private List<PRIRONOR.MTZip.Reading> _readings;
        /// <summary>
        /// The channels from the CSV
        /// </summary>
        internal List<PRIRONOR.MTZip.Channel> Channels
        {
            // Channels are numbered from 1 in header order, and their count decides how many
            // value, status and annotation columns each reading line is parsed for.
            get { return _channels; }
            private set { _channels = value; }
        }
        private List<PRIRONOR.MTZip.Channel> _channels;
        /// <summary>
        /// The Dataset of the CSV
        /// </summary>
        internal PRIRONOR.MTZip.Dataset Dataset
        {
            // Stays null until ParseFile succeeds; Read returns null rather than an instance
            // without it.
            get { return _dataSet; }
            private set { _dataSet = value; }
        }
        private PRIRONOR.MTZip.Dataset _dataSet;

        #endregion

        #region Read

        /// <summary>
        /// Initialize the static and non-static properties and parse the unit data, device data, and readings
        /// </summary>
        /// <returns>a CSV object or null</returns>
        internal static CSV Read(string file)
        {
            // The order matters: ReadFile fills the static dictionaries and the readings that
            // ParseDevice reads, and ParseFile needs both the readings and the Device set on the
            // instance. Each step leaves LastError set when it fails.
            CSV artifact = new CSV(file);
            if (!ReadFile(artifact)) { return null; }
            // A file with a valid readings header but no data lines passes ReadFile, so an empty
            // readings list is rejected here.
            if (artifact.Readings.Count == 0)
            {
                LastError = Properties.ExcelRes.FileHasNoReadings;
                return null;
            }
            VelleNix.Device device = ParseDevice(artifact.FullPath);
            if (device == null) { return null; }
            artifact.Device = device;
            ParseFile(artifact);
            // ParseFile reports failure only by leaving Dataset unset, which is why Dataset is
            // tested instead of a return value.
            if (artifact.Dataset == null) { return null; }
            return artifact;
        }
        /// <summary>
        /// Read the file to parse out sections and readings
        /// </summary>
        /// <returns>True if success, otherwise false</returns>
        private static bool ReadFile(CSV csv)
        {
            // dictionaryKey keeps the lowercased text of the last section line seen; after the
            // loop an empty value means no section separator was ever found.
            string line = string.Empty, dictionaryKey = string.Empty;
            // Make sure to reinitialize all context
            ClearValues();
            /*
             * Read and parse csv to gather context
             */
            Console.WriteLine(csv.FullPath);
            // The reader decodes with Encoding.Default, the platform default encoding, and the
            // using block disposes it when ReadFile returns.
            using (StreamReader sr = new StreamReader(csv.FullPath, Encoding.Default))
            {
                // The try sits inside the using, so exceptions thrown while parsing, such as index
                // errors or FromOADate range errors, become LastError messages.
                try
                {
                    // hasFlags is static, so it is reset here and set again only if this file
                    // contains a cooling section.
                    hasFlags = false;
                    // The first line must start with the version marker. For an empty file
                    // ReadLine gives null, StartsWith then throws, and the general catch reports a
                    // reading error.
                    line = sr.ReadLine();
                    // Make sure the file is in the right format
                    if (!line.StartsWith(Settings.PORTABLE_MT_VERSION))
                    {
                        LastError = Properties.ExcelRes.ExportedData;
                        sr.Close();
                        return false;
                    }
                    // Each pass handles one section: either the readings block, or a key/value
                    // section that must close with an end separator. Lines before a section start
                    // are skipped.
                    while (line != null)
                    {
                        // Skip ahead to the next section separator
                        while (line != null && !line.StartsWith(Settings.SECTION_PREFIX)) { line = sr.ReadLine(); }
                        if (line == null) { break; }
                        // An end marker where a start separator was expected means a section lacks
                        // its opening line, and the whole file is rejected.
                        if (line.ToLower().Contains(Settings.SECTION_END))
                        {
                            LastError = Properties.ExcelRes.MissingSectionStartSeparator;
                            sr.Close();
                            return false;
                        }
                        // The tests below use Contains on the lowercased line, so a name may
                        // appear anywhere in it, and the order of the tests decides which section
                        // wins when a line holds more than one name.
                        dictionaryKey = line.ToLower();
                        // Readings
                        if (dictionaryKey.Contains(Settings.DATA_READING_COLUMN_HEADER))
                        {
                            // Parse Reading Channels and get first row of readings
                            line = sr.ReadLine();
                            if (line == null) { LastError = Properties.ExcelRes.FileHasNoReadingsOrBadFormat; sr.Close(); return false; }
                            // The header is split on plain commas, while data lines below are
                            // split on Settings.DELIMITER; the header's column count is the count
                            // every data line must match.
                            string[] parts = line.Split(new char[] { ',' });
                            // Make sure the parts of the reading channel equal 7 or greater and have % channels
                            if (parts.Length < 7 || !parts[3].Contains(Settings.STATUS_COLUMN) || (parts.Length - 4) % 3 != 0)
                            {
                                LastError = Properties.ExcelRes.FileSavedOutdatedOrBadFormat;
                                sr.Close(); return false;
                            }
                            // Add all channels
                            for (int i = 0; i < (parts.Length - 4) / 3; i++)
                            {
                                // Each channel takes three columns after two leading ones, and two
                                // more columns trail the last channel, hence (Length - 4) / 3.
                                // With 10 columns there are 2 channels, named from columns 2 and
                                // 5.
                                csv.Channels.Add(new PRIRONOR.MTZip.Channel()
                                {
                                    Name = parts[i * 3 + 2].Replace(Settings.CHANNEL_DISPLAY, string.Empty).Trim(),
                                    Number = i + 1
                                });
                            }
                            // Every data line must split into exactly this many parts.
                            int columnCount = parts.Length;
                            // Get Reading Lines
                            List<string> readingLines = new List<string>();

                            // Data lines are gathered until end of file or until a further line
                            // containing the readings header. Each is trimmed, so surrounding
                            // spaces do not end up in the first or last column.
                            while ((line = sr.ReadLine()) != null && !line.ToLower().Contains(Settings.DATA_READING_COLUMN_HEADER))
                            {
                                readingLines.Add(line.Trim());
                            }
                            // Parse Readings
                            int channelIndex = 0, readingCount = 1;
                            PRIRONOR.MTZip.Reading reading;
                            PRIRONOR.MTZip.ChannelValue channelReading;
                            double value;
                            byte status;
                            // Go back through the readings
                            foreach (string readingLine in readingLines)
                            {
                                parts = readingLine.Split(new string[] { Settings.DELIMITER }, StringSplitOptions.None);
                                // Make sure we have data for n channels, i.e., [timestamp][Ch1][Status1][FlagAnnotation]...[ChN][StatusN][FlagAnnotation]
                                if (parts.Length != columnCount)
                                {
                                    // readingCount is the 1-based position of this line in the
                                    // readings block, and a single line of the wrong width rejects
                                    // the whole file.
                                    LastError = string.Format(Properties.ExcelRes.ColumnCountMismatchFormat, readingCount);
                                    return false;
                                }
                                // Remove quotes around cell values
                                for (int i = 0; i < parts.Length; i++) { parts[i] = parts[i].Replace(Settings.QUOTE, string.Empty); }
                                // TryParseTime returns a UTC-kind value, which is converted to the
                                // machine's local time when stored on the Reading.
                                DateTime readingTime;
                                // The timestamp is taken from parts[1]; parts[0] is not read.
                                if (!TryParseTime(parts[1].Replace(Settings.QUOTE, string.Empty), out readingTime))
                                {
                                    LastError = string.Format(Properties.ExcelRes.InvalidTimestampReadingFormat, readingCount);
                                    return false;
                                }
                                // Add new context entry for each line in the data
                                reading = new PRIRONOR.MTZip.Reading()
                                {
                                    TimeStamp = readingTime.ToLocalTime(),
                                    ChannelValues = new List<PRIRONOR.MTZip.ChannelValue>()
                                };
                                value = 0.0;
                                status = 0;
                                // Parse Channel Data and Create ChannelReadings
                                for (int j = 0; j < csv.Channels.Count; j++)
                                {
                                    // For channel j the value, status and annotation sit at
                                    // columns 3j+2, 3j+3 and 3j+4, so channel 0 uses 2, 3 and 4
                                    // and channel 1 uses 5, 6 and 7.
                                    channelIndex = j * 3 + 2;
                                    // Parse Value
                                    if (!Double.TryParse(parts[channelIndex], out value))
                                    {
                                        // Double.TryParse without a culture argument uses the
                                        // current culture, so a value written with another decimal
                                        // separator fails here.
                                        LastError = string.Format(Properties.ExcelRes.InvalidValueReadingChannelFormat, readingCount, j + 1); return false;
                                    }
                                    // Parse Status
                                    if (!byte.TryParse(parts[channelIndex + 1], out status))
                                    {
                                        // The status must parse as a byte, 0 to 255; any other
                                        // text rejects the file.
                                        LastError = string.Format(Properties.ExcelRes.InvalidStatusReadingChannelFormat, readingCount, j + 1); return false;
                                    }
                                    channelReading = new PRIRONOR.MTZip.ChannelValue() { Value = value, Annotation = parts[channelIndex + 2] };
                                    // Determine Status
                                    if (channelReading.Annotation.ToLower() == Settings.NULL)
                                    {
                                        // An annotation equal to the NULL marker, compared
                                        // lowercased, means the channel was off: the marker is
                                        // removed and the status becomes Disabled, whatever the
                                        // status byte says.
                                        channelReading.Annotation = string.Empty;
                                        channelReading.Status = VelleNix.Device.ReadingStatus.Disabled;
                                    }
                                    else if (parts[parts.Length - 2].StartsWith(Settings.SKIPPED_READ))
                                    {
                                        // The skip marker is read from the second-to-last column
                                        // of the line, so it marks every channel of this reading
                                        // as Skip, except channels already set to Disabled.
                                        channelReading.Status = VelleNix.Device.ReadingStatus.Skip;
                                    }
                                    else
                                    {
                                        // Only three exact byte values map to a status:
                                        // 0b0010_0000 to Sensor_Under, 0b0100_0000 to Sensor_Over
                                        // and 0b1000_0000 to Valid. Any other value, including a
                                        // combination such as 0b1010_0000, falls to None.
                                        switch (status)
                                        {
                                            case 0b0010_0000:
                                                channelReading.Status = VelleNix.Device.ReadingStatus.Sensor_Under;
                                                break;
                                            case 0b0100_0000:
                                                channelReading.Status = VelleNix.Device.ReadingStatus.Sensor_Over;
                                                break;
                                            case 0b1000_0000:
                                                channelReading.Status = VelleNix.Device.ReadingStatus.Valid;
                                                break;
                                            case 0b0000_0000:
                                            default:
                                                channelReading.Status = VelleNix.Device.ReadingStatus.None;
                                                break;
                                        }
                                    }
                                    // Add new channel reading (Channel Context)
                                    reading.ChannelValues.Add(channelReading);
                                }
                                // Add Reading
                                csv.Readings.Add(reading);
                                // Increment Count, for meaningful exceptions
                                readingCount++;
                            }
                            // Already in the next line
                            line = sr.ReadLine();
                        }
                        // Dictionaries
                        else
                        {
                            // The line after the start separator is the first entry. End of file
                            // right after a start separator ends the outer loop, and the read then
                            // succeeds, since dictionaryKey is already set.
                            line = sr.ReadLine();
                            if (line == null) { break; }
                            // Initialize a dictionary depending on the section
                            Dictionary<string, object> dict;
                            // Unit and cooling sections are cleared at each start because a file
                            // may hold several of them. Device, dataset and display sections are
                            // not cleared, so a repeat of one of those sections merges into the
                            // values already read.
                            if (dictionaryKey.Contains(Settings.UNIT))
                            {
                                dict = dictUnit;
                                ClearDictionaries(dict);
                            }
                            else if (dictionaryKey.Contains(Settings.DEVICE))
                            {
                                dict = dictDevice;
                            }
                            else if (dictionaryKey.Contains(Settings.DATASET))
                            {
                                dict = dictDataset;
                            }
                            else if (dictionaryKey.Contains(Settings.DISPLAY))
                            {
                                dict = dictDisplay;
                            }
                            else if (dictionaryKey.Contains(Settings.USDA))
                            {
                                // Records that this file carries cooling flag data.
                                hasFlags = true;
                                dict = dictUSDACooling;
                                ClearDictionaries(dict);
                            }
                            else
                            {
                                // A section name that matches none of the five known names rejects
                                // the whole file.
                                LastError = string.Format(Properties.ExcelRes.UnrecognizedFileSectionFormat, dictionaryKey);
                                sr.Close(); return false;
                            }

                            // Entries run until the next separator line, and each must be a single
                            // key and value.
                            while (line != null && !line.StartsWith(Settings.SECTION_PREFIX))
                            {
                                string[] parts = line.Split(new string[] { Settings.DELIMITER }, StringSplitOptions.None);
                                // Exactly two parts are required, so a value that itself contains
                                // the delimiter rejects the file.
                                if (parts.Length != 2) { LastError = Properties.ExcelRes.FileWasResavedInExcelOrBadFormat; sr.Close(); return false; }
                                // Quotes are removed from both sides, and COMMA_REPLACEMENT and
                                // then DOLLAR are removed from the value before it is stored.
                                string key = parts[0].Replace(Settings.QUOTE, string.Empty), value = parts[1].Replace(Settings.QUOTE, string.Empty);
                                value = value.Replace(Settings.COMMA_REPLACEMENT, string.Empty);
                                // For an indexed key the text before INDEX_STRING is the
                                // dictionary key, and the index number itself is ignored, so list
                                // values are appended in file order. INDEX_STRING must start after
                                // the first character and INDEX_CLOSE must come at least two
                                // characters later. Once both marks pass that test the key is
                                // shortened before the lookup, so the cooling-name comparisons and
                                // the scalar branch also see the shortened key.
                                int index = key.IndexOf(Settings.INDEX_STRING, StringComparison.Ordinal), index2 = key.IndexOf(Settings.INDEX_CLOSE, StringComparison.Ordinal);
                                // Indexed keys and the cooling flag keys hold lists of values
                                if ((index > 0 && index2 > index + 1 && dict.ContainsKey(key = key.Remove(index))) ||
                                    key == USDACoolingKeys.CoolingTemperature.ToString() || key == USDACoolingKeys.CoolingFlagIsSet.ToString() ||
                                    key == USDACoolingKeys.CoolingDateTime.ToString() || key == USDACoolingKeys.USDACoolingReadingID.ToString())
                                {
                                    (dict[key] as List<string>).Add(value.Replace(Settings.DOLLAR, string.Empty));
                                }
                                else if (dict.ContainsKey(key)) { dict[key] = value.Replace(Settings.DOLLAR, string.Empty); }
                                // Keys that are not in the dictionary are skipped silently; a
                                // repeated scalar key keeps its last value, while list keys keep
                                // every value.
                                line = sr.ReadLine();
                            }
                            // The separator that ended the entries must be an end marker; a start
                            // marker here means the previous section was never closed.
                            if (line == null || !line.ToLower().Contains(Settings.SECTION_END))
                            {
                                LastError = string.Format(Properties.ExcelRes.MissingEndSeparatorFormat, dictionaryKey); sr.Close(); return false;
                            }
                            // Make sure to add the dictionary to our list of pre-parsed engineering units
                            if (dictionaryKey.Contains(Settings.UNIT)) { EngineeringUnits.Add(new Dictionary<string, object>(dict)); }
                            // dereference for garbage collection
                            dict = null;

                            // The unit copy made above keeps its values when dictUnit is cleared
                            // for the next unit section, because that clearing replaces the
                            // strings. This read moves past the end separator.
                            line = sr.ReadLine();
                        }
                    }
                    // Reaching end of file without any section separator leaves dictionaryKey
                    // empty, and the file is reported as resaved or badly formatted.
                    if (dictionaryKey == string.Empty)
                    {
                        LastError = Properties.ExcelRes.FileWasResavedInExcelOrBadFormat;
                        sr.Close();
                        return false;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // Access errors get their own message; every other exception is reported with
                    // its own message inside the reading-error text.
                    LastError = Properties.Resources.AccessDenied;
                    return false;
                }
                catch (Exception ex)
                {
                    LastError = string.Format(Properties.ExcelRes.ReadingErrorFormat, ex.Message);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Build the dataset and determine the start date from the parsed sections
        /// </summary>
        private static void ParseFile(CSV csv)
        {
            // DatasetKeys.Readings must be an integer. On failure LastError is set and Dataset
            // stays null, which Read checks. Readings.First() below relies on Read having rejected
            // an empty readings list.
            int total;
            // DataMode must equal this text exactly, case included; any other value, empty
            // included, selects the device start date.
            const string REALTIME = "Realtime";
            PRIRONOR.MTZip.Dataset dataset = new PRIRONOR.MTZip.Dataset();
            // The time zone is copied as text without any check.
            dataset.TimeZone = dictDataset[nameof(DatasetKeys.TimeZone)].ToString();
            if (!Int32.TryParse(dictDataset[nameof(DatasetKeys.Readings)].ToString(), out total)){LastError = Properties.ExcelRes.InvalidDatasetReadingCount;return;}
            if (dictDataset[nameof(DatasetKeys.DataMode)].ToString().Equals(REALTIME)) {
                csv.IsRealTime = true;
                csv.StartDate = csv.Readings.First().TimeStamp;
            } else {
                csv.IsRealTime = false;
                csv.StartDate = csv.Device.StartDate;
            }
            // Count is the total declared in the dataset section, not Readings.Count, and the two
            // are not compared.
            dataset.Count = total;
            csv.Dataset = dataset;
        }
        /// <summary>
        /// Read the dictionaries that we've pre-parsed out, and turn it into a Device
        /// </summary>
        /// <returns> a valid Device, or null</returns>
        private static VelleNix.Device ParseDevice(string path)
        {
            // ret is built step by step and copied to retDevice only at the end, so every failure
            // returns null with LastError set.
            VelleNix.Device retDevice, ret = null;
            try
            {
                string time = string.Empty, parseObject = string.Empty;
                int type = 0, subtype = 0, status = 0;
                // Revision and Memory are passed as text to CreateVirtualDevice, and both must be
                // non-empty.
                parseObject = dictDevice[nameof(DeviceKeys.Revision)].ToString();
                time = dictDevice[nameof(DeviceKeys.Memory)].ToString();


                // Check to make sure we didn't get nullable values
                if (parseObject == string.Empty)
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                if (time == string.Empty)
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                // DeviceType, Subtype, Status, Address and Wraps are read as hexadecimal, so a
                // DeviceType of 1A gives 26. PowerStatus and the counts read later are decimal.
                if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.DeviceType)].ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentUICulture, out type))
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.Subtype)].ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentUICulture, out subtype))
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                ret = VelleNix.Device.CreateVirtualDevice(type, parseObject, subtype, time);

                /*
                 * Device Properties
                 */
                if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.Status)].ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentUICulture, out status))
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                ret.SetStatus(status);
                // PowerStatus is required only for devices with that feature, and it is parsed as
                // decimal.
                if (ret.Features.HasPowerStatus)
                {
                    if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.PowerStatus)].ToString(), out status))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                        return null;
                    }
                    ret.SetPowerStatus(status);
                }
                if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.Address)].ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentUICulture, out status))
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                ret.SetAddress(status);
                // Wraps is optional even on wraparound devices: a blank value skips it, but a
                // non-blank one must be valid hex.
                if (ret.Features.HasWraparound && !string.IsNullOrWhiteSpace(dictDevice[nameof(DeviceKeys.Wraps)].ToString()))
                {
                    if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.Wraps)].ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentUICulture, out status))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                        return null;
                    }
                    ret.SetWraps(status);
                }
                // The clock uses the same serial-date format as the reading timestamps and is
                // required only for devices with an internal clock.
                if (ret.Features.HasInternalClock)
                {
                    if (!TryParseTime(dictDevice[nameof(DeviceKeys.Clock)].ToString(), out DateTime clockTime))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                        return null;
                    }
                    ret.SetClockTime(clockTime);
                }
                // Legacy devices take their start from LaunchDate, all others from StartDate.
                time = (ret.IsLegacy) ? dictDevice[nameof(DeviceKeys.LaunchDate)].ToString() : dictDevice[nameof(DeviceKeys.StartDate)].ToString();

                if (!TryParseTime(time, out DateTime t))
                {
                    LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                    return null;
                }
                // The parsed time is rebuilt field by field as UTC, which drops any fraction of a
                // second, and then converted to local time; 10:15:30.600 UTC becomes 10:15:30 UTC
                // before the conversion.
                ret.StartDate = new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, DateTimeKind.Utc).ToLocalTime();

                // The time zone key is passed to the device without any check here.
                ret.SetTimeZoneByKey(dictDevice[nameof(DeviceKeys.TimeZone)].ToString());

                // Legacy devices have a start delay
                if (ret.IsLegacy)
                {
                    // Only legacy devices read StartDelay, as a number parsed in the current
                    // culture.
                    double delay = 0;
                    if (!double.TryParse(dictDevice[nameof(DeviceKeys.StartDelay)].ToString(), out delay))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedDeviceConfiguration;
                        return null;
                    }
                    ret.SetStartDelay(delay);
                }
                // The reading rate is either a millisecond form marked by READING_RATE_MS or a
                // whole number followed by a one-character unit. It is converted to seconds and
                // must then equal one of the device's supported rates.
                string readingRate = dictDevice[nameof(DeviceKeys.ReadingRate)].ToString();
                if (readingRate.StartsWith(Settings.ASCII_QUOTE)) { readingRate = readingRate.Substring(1); }
                int num = 0;
                double seconds = 0;

                // After the prefix test the first two characters are dropped and the rest is read
                // as milliseconds, so the marker followed by 250 gives 0.25 seconds.
                if (readingRate.StartsWith(Settings.READING_RATE_MS))
                {
                    readingRate = readingRate.Substring(2);
                    if (!Int32.TryParse(readingRate, out num))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedReadingRate;
                        return null;
                    }
                    seconds = num / 1000.0;
                }
                else
                {
                    // The last character is the unit and the rest the count: with the minute
                    // suffix 5 gives 300 seconds, and with the frequency suffix 4 gives 1 / 4 =
                    // 0.25 seconds. An empty rate makes Substring throw, which the general catch
                    // reports.
                    string s = readingRate.Substring(readingRate.Length - 1);
                    readingRate = readingRate.Remove(readingRate.Length - 1);

                    if (!Int32.TryParse(readingRate, out num))
                    {
                        LastError = Properties.ExcelRes.UnrecognizedReadingRate;
                        return null;
                    }
                    if (s == Settings.READING_RATE_FREQUENCY) { seconds = (1.0 / num); }
                    else if (s == Settings.READING_RATE_SEC) { seconds = num; }
                    else if (s == Settings.READING_RATE_MIN) { seconds = (num * 60); }
                    else if (s == Settings.READING_RATE_HOUR) { seconds = (num * 3600); }
                    else
                    {
                        LastError = Properties.ExcelRes.UnrecognizedReadingRate;
                        return null;
                    }
                }

                bool found = false;

                // Matching uses exact double equality, so the computed seconds must be the very
                // same double as a supported rate's Seconds.
                foreach (VelleNix.Device.ReadingRateInfo o in ret.SupportedReadingRates)
                {
                    if (o.Seconds == seconds)
                    {
                        found = true;
                        ret.ReadingRate = o;
                        break;
                    }
                }
                if (!found)
                {
                    LastError = Properties.ExcelRes.UnrecognizedReadingRate;
                    return null;
                }

                // The serial number and user ID are copied as text without checks.
                ret.SerialNumber = dictDevice[nameof(DeviceKeys.SerialNumber)].ToString();
                ret.ID = dictDevice[nameof(DeviceKeys.UserID)].ToString();
                // Every device needs a calibration date, and TryParseTime rejects empty text.
                if (!TryParseTime(dictDevice[nameof(DeviceKeys.CalibrationDate)].ToString(), out DateTime calibArtifact))
                {
                    LastError = Properties.ExcelRes.DeviceCalibrationDateOutOfRangeOrBadFormat;
                    return null;
                }
                ret.CalibrationDate = calibArtifact;
                // calibration[0] holds the offset list and calibration[1] the gain list, both
                // filled from indexed keys in file order.
                List<string>[] calibration = new List<string>[2];
                calibration[0] = dictDevice[nameof(DeviceKeys.CalibrationOffset)] as List<string>;
                calibration[1] = dictDevice[nameof(DeviceKeys.CalibrationGain)] as List<string>;
                // The list entry used is the device channel's index, so both lists must reach the
                // position of every calibrated channel; a short list throws and the general catch
                // reports it. Channels without Calibration are skipped but still count toward the
                // index.
                for (int i = 0; i < ret.Channels.Count; i++)
                {
                    if (ret.Channels[i].Calibration != null)
                    {
                        double offset, gain;
                        if (!Double.TryParse(calibration[0][i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out offset) ||
                            !Double.TryParse(calibration[1][i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out gain))
                        {
                            LastError = string.Format(Properties.ExcelRes.InvalidCalibrationForChannelFormat, i + 1); return null;
                        }
                        // Offset goes to slot 0 and gain to slot 1 only where the channel's
                        // calibration list has room for them.
                        if (ret.Channels[i].Calibration.Count > 0) { ret.Channels[i].Calibration[0] = offset; }
                        if (ret.Channels[i].Calibration.Count > 1) { ret.Channels[i].Calibration[1] = gain; }
                    }
                }

                // The thermocouple text is lowercased. Text containing the DEFAULT marker means
                // None; otherwise the first six characters are dropped and the rest is parsed as
                // ThermocoupleTypes.
                parseObject = dictDevice[nameof(DeviceKeys.ThermocoupleType)].ToString().ToLower();
                if (parseObject != string.Empty)
                {
                    VelleNix.Configuration.ThermocoupleTypes thermoType;
                    if ( parseObject.Contains( Settings.DEFAULT ) ) 
                    {
                        thermoType = VelleNix.Configuration.ThermocoupleTypes.None;
                    }
                    else
                    {
                        parseObject = parseObject.Substring(6);
                        if (!parseObject.TryParse<VelleNix.Configuration.ThermocoupleTypes>(true, out thermoType))
                        {
                            LastError = Properties.ExcelRes.UnrecognizedThermocoupleType;
                            return null;
                        }
                    }
                    // The type is checked for every device that lists one, but stored only on
                    // T2V6A2 devices.
                    if (ret.Features.DeviceType == VelleNix.Device.SpecialDeviceType.T2V6A2)
                    {
                        ret.ThermocoupleType = thermoType;
                    }
                }
                //rtd type
                parseObject = dictDevice[nameof(DeviceKeys.RTDType)].ToString().ToLower();
                // RTD text follows the same pattern with a three-character prefix, and two marker
                // forms map directly to StandardEuropean and CALVELOR_03K; the result goes to
                // every channel that has an RTD.
                if (parseObject != string.Empty)
                {
                    VelleNix.Configuration.RTDTypes rtdType;

                    if (parseObject.Contains(Settings.DEFAULT))
                    {
                        rtdType = VelleNix.Configuration.RTDTypes.StandardEuropean;
                    }
                    else if (parseObject.Contains(Settings.SENSOR_VELLENIX))
                    {
                        rtdType = VelleNix.Configuration.RTDTypes.CALVELOR_03K;
                    }
                    else
                    {
                        parseObject = parseObject.Substring(3);
                        if (!parseObject.TryParse<VelleNix.Configuration.RTDTypes>(true, out rtdType))
                        {
                            LastError = Properties.ExcelRes.UnrecognizedRTDType;
                            return null;
                        }
                    }
                    foreach (VelleNix.Channels.Channel circulardependency in ret.Channels)
                    {
                        if (circulardependency.HasRTD) { circulardependency.RTDType = rtdType; }
                    }
                }
                //alarm
                if (ret.Features.AlarmFeatures.HasAlarm)
                {
                    // Alarm settings are read only for devices with alarms: the enabled and active
                    // flags, then the low and high alarm limits, then warning flags and limits
                    // where supported. Boolean.TryParse accepts True or False in any letter case.
                    VelleNix.AlarmSettings alarm = new VelleNix.AlarmSettings();
                    VelleNix.AlarmStatus alarmStatus = new VelleNix.AlarmStatus();
                    VelleNix.Configuration.SetpointLimits setpoint = new VelleNix.Configuration.SetpointLimits();
                    bool result;
                    double low, high;

                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.AlarmEnabled)].ToString(), out result))
                    {
                        LastError = Properties.ExcelRes.InvalidAlarmSettings;
                        return null;
                    }
                    alarmStatus.IsEnabled = result;
                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.AlarmActive)].ToString(), out result))
                    {
                        LastError = Properties.ExcelRes.InvalidAlarmSettings;
                        return null;
                    }

                    alarmStatus.IsActive = result;
                    // Limits are parsed with NumberStyles.Float in CurrentUICulture, so their
                    // decimal separator must match the user interface culture.
                    if (!double.TryParse(dictDevice[nameof(DeviceKeys.LowAlarm)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out low))
                    {
                        LastError = Properties.ExcelRes.InvalidAlarmSettings;
                        return null;
                    }
                    setpoint.Low = low;
                    if (!double.TryParse(dictDevice[nameof(DeviceKeys.HighAlarm)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out high))
                    {
                        LastError = Properties.ExcelRes.InvalidAlarmSettings;
                        return null;
                    }
                    setpoint.High = high;
                    alarm.AlarmSetpoint = setpoint;

                    // Warning settings are read only when the device supports them, and each flag
                    // is required.
                    if (ret.Features.AlarmFeatures.HasAlarmWarning)
                    {
                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.AlarmLowEnabled)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.IsLowAlarmEnabled = result;
                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.AlarmHighEnabled)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.IsHighAlarmEnabled = result;
                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.WarnActive)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.IsWarnActive = result;
                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.AlarmAllowClear)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.AllowClear = result;
                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.WarnLowEnabled)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.IsLowWarnEnabled = result;

                        if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.WarnHighEnabled)].ToString(), out result))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarmStatus.IsHighWarnEnabled = result;

                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.LowWarn)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out low))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        setpoint.Low = low;

                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.HighWarn)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out high))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        setpoint.High = high;
                        alarm.WarnSetpoint = setpoint;
                    }
                    alarm.Status = alarmStatus;
                    // AlarmDelay is a number of seconds, so 90 becomes a TimeSpan of 1 minute 30
                    // seconds.
                    if (ret.Features.AlarmFeatures.HasAlarmDelay)
                    {
                        double delay;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.AlarmDelay)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out delay))
                        {
                            LastError = Properties.ExcelRes.InvalidAlarmSettings;
                            return null;
                        }
                        alarm.Delay = TimeSpan.FromSeconds(delay);
                    }
                    // The finished settings go only to the first channel that has alarm settings;
                    // if no channel has them, they are not stored.
                    VelleNix.Channels.Channel channel = ret.Channels.FirstOrDefault(a => a.HasAlarmSettings);
                    if (channel != null) { channel.AlarmSettingsConfigParameter.Settings = alarm; }
                }
                // trigger
                if (ret.Features.TriggerFeatures.HasTrigger)
                {
                    // The trigger count is decimal and is read only when the device reports one.
                    if (ret.Features.TriggerFeatures.HasTriggerCount)
                    {
                        int count = 0;
                        if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.Triggers)].ToString(), out count))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerCount;
                            return null;
                        }
                        ret.TriggerCount = count;
                    }
                    // Every limit object starts non-null, so setpoints that the chosen mode does
                    // not read keep their default values.
                    VelleNix.Configuration.TriggerSettings triggerSettings = new VelleNix.Configuration.TriggerSettings()
                    {
                        Setpoint = new VelleNix.Configuration.SetpointLimits(),
                        StartSetpoint = new VelleNix.Configuration.SetpointLimits(),
                        StopSetpoint = new VelleNix.Configuration.SetpointLimits(),
                        XAxis = new VelleNix.Configuration.SetpointLimits(),
                        YAxis = new VelleNix.Configuration.SetpointLimits(),
                        ZAxis = new VelleNix.Configuration.SetpointLimits()
                    };
                    VelleNix.Configuration.TriggerStatus triggerStatus = new VelleNix.Configuration.TriggerStatus();
                    VelleNix.Configuration.SetpointLimits limits = new VelleNix.Configuration.SetpointLimits();
                    bool result;

                    // The mode text is lowercased and searched for a keyword: window gives Window,
                    // while threshold and button both give Simple. Any other text rejects the
                    // device.
                    parseObject = dictDevice[nameof(DeviceKeys.TriggerMode)].ToString().ToLower();
                    if (parseObject.Contains("window")) { triggerStatus.TriggerMode = VelleNix.Configuration.TriggerMode.Window; }
                    else if (parseObject.Contains("threshold")) { triggerStatus.TriggerMode = VelleNix.Configuration.TriggerMode.Simple; }
                    else if (parseObject.Contains("button")) { triggerStatus.TriggerMode = VelleNix.Configuration.TriggerMode.Simple; }
                    else { LastError = Properties.ExcelRes.UnrecognizedTriggerMode; return null; }

                    // The low, high and fill-memory flags are required in every trigger mode.
                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.TriggerEnabledLow)].ToString(), out result))
                    {
                        LastError = Properties.ExcelRes.InvalidTriggerSettings;
                        return null;
                    }
                    triggerStatus.IsLowTriggerEnabled = result;
                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.TriggerEnabledHigh)].ToString(), out result))
                    {
                        LastError = Properties.ExcelRes.InvalidTriggerSettings;
                        return null;
                    }
                    triggerStatus.IsHighTriggerEnabled = result;
                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.TriggerFillMemory)].ToString(), out result))
                    {
                        LastError = Properties.ExcelRes.InvalidTriggerSettings;
                        return null;
                    }
                    triggerStatus.FillMemoryOnFirstTrigger = result;
                    triggerSettings.Status = triggerStatus;
                    // Simple and Window modes read one low and high pair into Setpoint.
                    if (triggerSettings.Status.TriggerMode == VelleNix.Configuration.TriggerMode.Simple ||
                        triggerSettings.Status.TriggerMode == VelleNix.Configuration.TriggerMode.Window)
                    {
                        double low = 0.0, high = 0.0;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerLow)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out low))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.Low = low;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerHigh)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out high))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.High = high;
                        triggerSettings.Setpoint = limits;
                    }
                    else
                    {
                        // This path reads separate start and stop low and high pairs into
                        // StartSetpoint and StopSetpoint.
                        double low = 0.0, high = 0.0;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerStartLow)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out low))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.Low = low;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerStartHigh)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out high))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.High = high;
                        triggerSettings.StartSetpoint = limits;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerStopLow)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out low))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.Low = low;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.TriggerStopHigh)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out high))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        limits.High = high;
                        triggerSettings.StopSetpoint = limits;
                    }

                    // The sample count is decimal, and negative values are raised to 0, so -3 is
                    // stored as 0.
                    if (ret.Features.TriggerFeatures.HasTriggerSampleCount)
                    {
                        int num2;
                        if (!Int32.TryParse(dictDevice[nameof(DeviceKeys.TriggerWindowCount)].ToString(), out num2))
                        {
                            LastError = Properties.ExcelRes.InvalidTriggerSettings;
                            return null;
                        }
                        if (num2 < 0) { num2 = 0; }
                        triggerSettings.Samples = num2;
                    }
                    ret.TriggerSettings = triggerSettings;
                }
                // Engineering Units
                if (ret.Features.HasEngineeringUnits)
                {
                    // Engineering units come from one of two places. A non-portable configuration
                    // matches channel unit names against the unit sections ReadFile gathered; a
                    // portable one reads gain, offset, description and label straight from the
                    // device section.
                    VelleNix.Units.EngineeringUnit the_unit = new VelleNix.Units.EngineeringUnit(false);
                    VelleNix.Configuration.EngineeringUnitStatus eus = new VelleNix.Configuration.EngineeringUnitStatus();
                    double gain = 0, offset = 0;
                    bool res;
                    if (!bool.TryParse(dictDevice[nameof(DeviceKeys.EngineeringUnitsEnabled)].ToString(), out res))
                    {
                        LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                        return null;
                    }
                    eus.Enabled = res;
                    if (!Boolean.TryParse(dictDevice[nameof(DeviceKeys.EngineeringUnitsPrompt)].ToString(), out res))
                    {
                        LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                        return null;
                    }
                    eus.Prompt = res;
                    if (!bool.TryParse(dictDevice[nameof(DeviceKeys.EngineeringUnitsPortable)].ToString(), out res))
                    {
                        LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                        return null;
                    }
                    if (!res)
                    {
                        // Each channel unit name that does not contain none is looked up by
                        // LocalKey among the unit sections. Every match overwrites the_unit, so
                        // the last matching name decides the single unit applied to the channels
                        // below.
                        foreach (string unit in dictDevice[nameof(DeviceKeys.EngineeringUnitsUnit)] as List<string>)
                        {
                            if (!unit.ToLower().Contains("none"))
                            {
                                foreach (Dictionary<string, object> engUnit in EngineeringUnits)
                                {
                                    if (unit == engUnit[nameof(UnitKeys.LocalKey)].ToString())
                                    {
                                        the_unit = new VelleNix.Units.EngineeringUnit(false)
                                        {
                                            Description = engUnit[nameof(UnitKeys.Description)].ToString(),
                                            Label = engUnit[nameof(UnitKeys.Label)].ToString(),
                                        };
                                        double refUnitLow, refUnitHigh, userUnitLow, userUnitHigh;
                                        if (!double.TryParse(engUnit[nameof(UnitKeys.ReferenceUnitLow)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out refUnitLow))
                                        {
                                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                                            return null;
                                        }
                                        if (!double.TryParse(engUnit[nameof(UnitKeys.ReferenceUnitHigh)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out refUnitHigh))
                                        {
                                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                                            return null;
                                        }
                                        if (!double.TryParse(engUnit[nameof(UnitKeys.UserUnitLow)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out userUnitLow))
                                        {
                                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                                            return null;
                                        }
                                        if (!double.TryParse(engUnit[nameof(UnitKeys.UserUnitHigh)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out userUnitHigh))
                                        {
                                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                                            return null;
                                        }
                                        // Equal endpoints would divide by zero in the gain, so
                                        // they reject the device.
                                        if (refUnitHigh == refUnitLow || userUnitHigh == userUnitLow)
                                        {
                                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                                            return null;
                                        }
                                        // Gain and offset map the reference range linearly onto
                                        // the user range, rounded to 12 decimal places. For
                                        // reference 4 to 20 and user 0 to 100, gain is 100 / 16 =
                                        // 6.25 and offset is -6.25 * 4 + 0 = -25, so 4 maps to 0
                                        // and 20 to 100.
                                        gain = MathExtensions.Round((userUnitHigh - userUnitLow) / (refUnitHigh - refUnitLow), 12);
                                        offset = MathExtensions.Round(-gain * refUnitLow + userUnitLow, 12);
                                        the_unit.Gain = gain;
                                        the_unit.Offset = offset;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // In the portable form the description and label are taken as text from
                        // the device section.
                        the_unit = new VelleNix.Units.EngineeringUnit(false)
                        {
                            Description = dictDevice[nameof(DeviceKeys.EngineeringUnitsDescription)].ToString(),
                            Label = dictDevice[nameof(DeviceKeys.EngineeringUnitsLabel)].ToString(),
                        };

                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.EngineeringUnitsGain)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out gain))
                        {
                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                            return null;
                        }
                        // A gain of 0 in the file becomes 1.0, so such a unit leaves values
                        // unscaled.
                        if (gain == 0) { gain = 1.0; }
                        the_unit.Gain = gain;
                        if (!double.TryParse(dictDevice[nameof(DeviceKeys.EngineeringUnitsOffset)].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out offset))
                        {
                            LastError = Properties.ExcelRes.InvalidEngineeringUnit;
                            return null;
                        }
                        the_unit.Offset = offset;
                    }
                    // The status flags are stored even when no unit name matched; channels then
                    // get the default unit built at the start of this block.
                    ret.EngineeringUnitStatus = eus;
                    if (the_unit != null)
                    {
                        // Every channel that supports engineering units is given this one unit.
                        foreach (VelleNix.Channels.Channel channel in ret.Channels.Where(a => a.HasEngineeringUnits))
                        {
                            channel.EngineeringUnit = the_unit;
                        }
                    }
                }

                // Display Enabled entries become booleans in file order, and an entry that is not
                // True or False counts as enabled.
                List<string> enabled = dictDisplay[nameof(DisplayKeys.Enabled)] as List<string>;
                List<bool> responses = new List<bool>();
                bool tempBool = false;
                int index = 0;
                foreach (string s in enabled)
                    if (Boolean.TryParse(s, out tempBool))
                        responses.Add(tempBool);
                    else
                        responses.Add(true);
                var channelNames = dictDevice[nameof(DeviceKeys.ChannelName)] as List<string>;
                int nameIndex = 0;
                // Names and enabled flags are used in order through separate counters: only
                // nameable channels take a name, and only channels that can be disabled take a
                // flag. If a list runs short, the indexer throws and the general catch reports it.
                foreach (VelleNix.Channels.Channel c in ret.Channels)
                {
                    if (c.Nameable)
                        c.Name = channelNames[nameIndex++];
                    if (c.CanBeDisabled)
                        c.Enabled = responses[index++];
                }

                retDevice = ret;
            }
            catch (VelleNix.DeviceNotSupportedException e)
            {
                // A DeviceNotSupportedException from any step above reports its own message
                // instead of the generic device-settings text.
                LastError = e.Message;
                retDevice = null;
            }
            catch (Exception e)
            {
                LastError = string.Format(Properties.ExcelRes.DeviceSettingsReadErrorFormat, e.Message);
                retDevice = null;
            }
            return retDevice;
        }

        #endregion

        #region MiscMethods
        /// <summary>
        /// Parse the time from a double serial time, or a string time
        /// </summary>
        private static bool TryParseTime(string value, out DateTime dt)
        {
            // On any failure dt keeps DateTimeExtensions.MinValueUTC.
            dt = DateTimeExtensions.MinValueUTC;
            if (value == string.Empty) { return false; }
            double result = 0;
            // The text is an OLE Automation date, days from that format's epoch with the fraction
            // as time of day, parsed in CurrentUICulture; empty or non-numeric text fails.
            if (!Double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out result)) { return false; }
            // A value over 99999 is taken as a serial date whose decimal mark was lost, and
            // DECIMAL is inserted after the fifth character. For example 4512350000 becomes 45123,
            // DECIMAL, 50000, which is then parsed again.
            if (result > 99999d)
            {
                // A large value that already holds the mark cannot be fixed this way and is
                // rejected.
                if (value.Contains(Settings.DECIMAL))
                {
                    return false;
                }
                value = value.Insert(5, Settings.DECIMAL);
                if (!Double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out result)) { return false; }
            }
            // FromOADate throws for values outside its range; both callers run inside try blocks,
            // which turn that into LastError.
            dt = DateTime.SpecifyKind(DateTime.FromOADate(result), DateTimeKind.Utc);
            return true;
        }
        ///<summary>
        /// Clears all the state values in dictionaries
        /// </summary>
        ///<param name="dictionaries">dictionaries to clean</param>
        private static void ClearDictionaries(params Dictionary<string, object>[] dictionaries)
        {
            // Lists are emptied in place, so the List instances created by the initializers stay
            // in the dictionaries and the casts to List<string> keep working; every other value
            // goes back to an empty string.
            foreach (Dictionary<string, object> dict in dictionaries)
            {
                // Keys are copied to an array first, so values can be assigned in the loop without
                // enumerating the live key collection.
                string[] keys = new string[dict.Keys.Count];
                dict.Keys.CopyTo(keys, 0);
                foreach (string s in keys)
                {
                    if (dict[s] is List<string>)
                    {
                        (dict[s] as List<string>).Clear();
                    }
                    else
                    {
                        dict[s] = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Each enum name is a dictionary key and must match the key text in the file exactly,
        /// because the dictionaries use the default case-sensitive comparer. Adding a member adds a
        /// key, and a list-valued member must also be named in its initializer.
        /// </summary>
        private enum DatasetKeys
        {
            Title,
            Comment,
            Creator,
            Owner,
            Created,
            Updated,
            TimeZone,
            StartDate,
            EndDate,
            DataMode,
            Readings
        };
        /// <summary>
        /// Keys of the device section; the six named in InitializeDeviceProperties hold per-channel
        /// lists, and ParseDevice reads many of the others directly by nameof.
        /// </summary>
        private enum DeviceKeys
        {
            DeviceType,
            Revision,
            Subtype,
            Memory,
            Status,
            PowerStatus,
            Address,
            Wraps,
            Readings,
            Triggers,
            TimeZone,
            Clock,
            LaunchDate,
            StartDelay,
            StartTimer,
            StartDate,
            ReadingRate,
            BatteryTimer,
            SerialNumber,
            UserID,
            ExtendedID,
            Password,
            CalibrationDate,
            CalibrationOffset,
            CalibrationGain,
            ThermocoupleType,
            RTDType,
            AlarmEnabled,
            AlarmActive,
            WarnActive,
            AlarmAllowClear,
            AlarmLowEnabled,
            AlarmHighEnabled,
            WarnLowEnabled,
            WarnHighEnabled,
            LowAlarm,
            HighAlarm,
            LowWarn,
            HighWarn,
            AlarmDelay,
            TriggerMode,
            TriggerEnabledLow,
            TriggerEnabledHigh,
            TriggerFillMemory,
            TriggerLow,
            TriggerHigh,
            TriggerStartLow,
            TriggerStopLow,
            TriggerStartHigh,
            TriggerStopHigh,
            TriggerWindowCount,
            EngineeringUnitsEnabled,
            EngineeringUnitsPrompt,
            EngineeringUnitsPortable,
            EngineeringUnitsUnit,
            EngineeringUnitsDescription,
            EngineeringUnitsLabel,
            EngineeringUnitsGain,
            EngineeringUnitsOffset,
            Unit,
            UnitType,
            ChannelName
        };
        /// <summary>
        /// Keys of the display section; the thirteen list-valued ones are routed by the switch in
        /// InitializeDisplayProperties.
        /// </summary>
        private enum DisplayKeys
        {
            BackColor,
            ChartColor,
            GridMajor,
            GridMinor,
            TimeZone,
            StartTime,
            EndTime,
            Enabled,
            Visible,
            Unit,
            MinValue,
            MaxValue,
            ForeColor,
            FillColor,
            FillStyle,
            DrawWidth,
            SymbolStyle,
            SymbolSize,
            SymbolColor,
            Symbols
        };
        /// <summary>
        /// Keys of the cooling section; the last four hold lists, and ReadFile also matches them by
        /// their bare names.
        /// </summary>
        private enum USDACoolingKeys
        {
            TemperatureUnit,
            NumberOfCoolingFlags,
            TemperatureChannel,
            CoolingTemperature,
            CoolingFlagIsSet,
            CoolingDateTime,
            USDACoolingReadingID
        };
        /// <summary>
        /// Keys of one unit section; ParseDevice matches LocalKey against channel unit names and
        /// uses the four range values to compute gain and offset.
        /// </summary>
        private enum UnitKeys
        {
            LocalKey,
            Description,
            Label,
            ReferenceUnit,
            ReferenceUnitLow,
            ReferenceUnitHigh,
            UserUnitLow,
            UserUnitHigh,
        }
        #endregion

        /// <summary>
        /// Clears all the state values in dictionaries
        /// </summary>
        private static void ClearValues()
        {
            // Called at the start of every ReadFile, so nothing from an earlier file carries over:
            // the unit copies, the last error and all dictionary values are reset while the keys
            // stay.
            EngineeringUnits.Clear();
            lastError = string.Empty;
            ClearDictionaries(dictUnit, dictDevice, dictDataset, dictDisplay, dictUSDACooling);
        }
    }
}
