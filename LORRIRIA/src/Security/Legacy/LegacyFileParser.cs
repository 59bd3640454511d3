/*
 * Reads two legacy file kinds: an OLE DB audit trail loaded into a DataTable, and a tagged binary
 * report file rebuilt into a graph report. SectionReader turns the binary file into a tree of
 * Section objects. Each section is a '<Header>' tag, an Int32 length and a payload, and a payload
 * starting with '{<' holds nested sections followed by a hash section for the block. The whole
 * file is also checked against its final top-level section. OpenSdf looks up sections and fields
 * through the SectionNames and FieldNames constants, builds a device from the Device section and
 * loads readings from Dataset or RealTime. It then adds title, display, cooling flag and signature
 * settings before constructing the report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using VelleNix;
using VelleNix.Units;

namespace LORRIRIA.Security.Legacy
{
    public static class LegacyFileParser
    {
        public static IEnumerable<string> SupportedExtensions = new[] { "", "" };
        /// <summary>
        /// Builds a connection string from the provider, the given path as data source and one
        /// extra property, then runs the adapter's select command. Fill opens and closes a closed
        /// connection itself, so the table stays populated after both using blocks dispose their
        /// objects.
        /// </summary>
        public static DataTable OpenAuditTrail(string filePath)
        {
            DataTable dataTable = new DataTable();
            using (OleDbConnection dbConnection = new OleDbConnection(new OleDbConnectionStringBuilder
            {
                Provider = "",
                DataSource = filePath,
                [""] = ""
            }.ConnectionString))
            using (OleDbDataAdapter dataAdapter = new OleDbDataAdapter("", dbConnection))
            {
                dataAdapter.Fill(dataTable);
            }

            return dataTable;
        }

        /// <summary>
        /// Parses and hash-checks the file through SectionReader, then reads the optional settings.
        /// Throws FileFormatException when the device fields or the readings are missing, or when
        /// there are fewer per-channel or signature entries than their counts. Sections absent from
        /// the file leave the defaults declared below: empty lists, null chart color and times,
        /// empty title, cooling flags not enabled and no signature.
        /// </summary>
        public static Reports.MTReport OpenSdf(string filePath)
        {
            // These lists stay empty unless the Display section carries a Channels count; they are
            // then filled in step, one entry per channel index.
            List<Color> foreColorList = new List<Color>();
            List<bool> visibleList = new List<bool>();
            List<int> drawWidthList = new List<int>();
            List<Unit> unitList = new List<Unit>();
            List<double> minScaleList = new List<double>();
            List<double> maxScaleList = new List<double>();
            Dataset dataset = null;
            Reports.CoolingFlagCollection coolingFlags = new Reports.CoolingFlagCollection(null);
            Signature signature = null;

            // load file setup
            Color? chartColor = null;
            DateTime? chartStartTime = null, chartEndTime = null;
            string title = string.Empty;

            // prepare sections
            var sections = SectionReader.ReadFile(filePath);
            // Only the first Device section counts, and it must have both the model info and
            // configuration fields, because the virtual device that decodes all readings is built
            // from them.
            var deviceSection = sections[SectionNames.Device].FirstOrDefault();
            if (deviceSection == null || !deviceSection[FieldNames.DeviceModelInformation].Any() || !deviceSection[FieldNames.DeviceConfiguration].Any())
            {
                throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData);
            }

            var MIBytes = deviceSection[FieldNames.DeviceModelInformation].First().Bytes;
            var CFGBytes = deviceSection[FieldNames.DeviceConfiguration].First().Bytes;

            // device
            var device = VelleNix.Device.CreateVirtualDevice(MIBytes, CFGBytes);
            Console.WriteLine(device.FullName);

            // datasets
            var datasetSections = sections[SectionNames.Dataset];
            // Only the first Dataset and RealTime sections are used; if both hold readings, the
            // RealTime block below replaces the dataset built from the Dataset section.
            var datasetSection = datasetSections.FirstOrDefault();
            var realTimeSection = sections[SectionNames.RealTime].FirstOrDefault();

            // annotations
            if (datasetSection != null)
            {
                if (datasetSection[FieldNames.DatasetData].Any())
                {
                    var dataBytes = datasetSection[FieldNames.DatasetData].First().Bytes;
                    dataset = device.TranslateDataToReading(dataBytes, false, null);
                    if (sections[SectionNames.Annotations].Any())
                    {
                        // Annotations are the subsections of the first annotation section, in file
                        // order, laid out reading by reading with one slot per channel.
                        var annotationSections = sections[SectionNames.Annotations].First().Subsections.ToList();
                        for (int i = 0; i < annotationSections.Count; i++)
                        {
                            string annotationText = annotationSections[i].Bytes.ToUnicodeString();
                            // Blank entries are skipped, so that channel value keeps whatever
                            // annotation the dataset decoding gave it.
                            if (!string.IsNullOrWhiteSpace(annotationText))
                            {
                                // Example: with 3 channels, entry 7 maps to channel 7 % 3 = 1 of
                                // reading 7 / 3 = 2.
                                int channelIndex = i % device.Channels.Count;
                                int readingIndex = i / device.Channels.Count;
                                dataset.Readings[readingIndex].ChannelValues[channelIndex].Annotation = annotationText;
                            }
                        }
                    }
                }
            }

            if (realTimeSection != null)
            {
                // All four real-time fields must be present; otherwise this block is skipped and
                // the dataset from the Dataset section, if any, stays.
                if (realTimeSection[FieldNames.RealTimeStartTime].Any() &&
                    realTimeSection[FieldNames.RealTimeTimestamp].Any() &&
                    realTimeSection[FieldNames.RealTimeValue].Any() &&
                    realTimeSection[FieldNames.RealTimeAnnotation].Any())
                {
                    // A fresh dataset at the device's reading rate; readings are appended in the
                    // order of the timestamp fields.
                    dataset = new Dataset(device, device.ReadingRate, true);

                    DateTime _startTime = realTimeSection[FieldNames.RealTimeStartTime].First().Bytes.OADateToDateTime();
                    _startTime.ToLocalTime();
                    List<Section> startTimes = realTimeSection[FieldNames.RealTimeTimestamp].ToList();
                    List<Section> valueSections = realTimeSection[FieldNames.RealTimeValue].ToList();
                    List<Section> annotations = realTimeSection[FieldNames.RealTimeAnnotation].ToList();
                    // When there is one annotation per timestamp, that text is reused for every
                    // channel of the reading; otherwise annotations are indexed like values, one
                    // per channel value.
                    bool sharedAnnotation = annotations.Count == startTimes.Count;
                    for (int i = 0; i < startTimes.Count; i++)
                    {
                        var _st = startTimes[i].Bytes.OADateToDateTime();
                        var currentTime = _st.ToLocalTime();
                        // Values are stored reading-major: with 2 channels, reading 3 takes value
                        // entries 6 and 7.
                        int firstValue = i * device.Channels.Count;
                        List<VelleNix.Device.ReadingData> readingData = new List<VelleNix.Device.ReadingData>();
                        for (int j = 0; j < device.Channels.Count; j++)
                        {
                            var valueBytes = valueSections[firstValue].Bytes;
                            string annotation = (sharedAnnotation ? annotations[i] : annotations[firstValue]).Bytes.ToUnicodeString();
                            // Each value payload is read as an 8-byte double from offset 0, and
                            // the reading status is left at its default.
                            double doubleValue = BitConverter.ToDouble(valueBytes, 0);

                            readingData.Add(new VelleNix.Device.ReadingData(doubleValue, default(VelleNix.Device.ReadingStatus), annotation));
                            firstValue++;
                        }

                        dataset.Readings.Add(new VelleNix.Device.ReadingValue(readingData, currentTime));
                    }
                }
            }

            // Reached when neither a Dataset data field nor a complete RealTime section produced
            // readings.
            if (dataset == null)
            {
                throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData);
            }

            // The title comes from the Title field of the first display-setup section; without it
            // the title stays empty.
            if (sections[SectionNames.TitleComment].Any())
            {
                var titleSection = sections[SectionNames.TitleComment].First();
                if (titleSection[FieldNames.ReportTitle].Any())
                {
                    title = titleSection[FieldNames.ReportTitle].First().Bytes.ToUnicodeString();
                }
            }
            if (sections[SectionNames.Display].Any())
            {
                int channelCount = 0;
                var displaySection = sections[SectionNames.Display].First();
                var chartColorSection = displaySection[FieldNames.ChartColor].FirstOrDefault();
                var chartStartSection = displaySection[FieldNames.ChartStartTime].FirstOrDefault();
                var chartEndSection = displaySection[FieldNames.ChartEndTime].FirstOrDefault();
                var channelCountSection = displaySection[FieldNames.ChannelCount].FirstOrDefault();
                var visibleSections = displaySection[FieldNames.ChannelVisible].ToList();
                var unitSections = displaySection[FieldNames.ChannelUnitCode].ToList();
                var minScaleSections = displaySection[FieldNames.ChannelMinimumScaleValue].ToList();
                var maxScaleSections = displaySection[FieldNames.ChannelMaximumScaleValue].ToList();
                var foreColorSections = displaySection[FieldNames.ChannelLineColor].ToList();
                var drawWidthSections = displaySection[FieldNames.ChannelLineThickness].ToList();

                if (chartColorSection != null)
                {
                    chartColor = chartColorSection.Bytes.ToColor();
                }

                if (chartStartSection != null)
                {
                    chartStartTime = chartStartSection.Bytes.OADateToDateTime().ToLocalTime();
                }

                if (chartEndSection != null)
                {
                    chartEndTime = chartEndSection.Bytes.OADateToDateTime().ToLocalTime();
                }

                if (channelCountSection != null)
                {
                    // The count from the file is capped at the device's channel count. For
                    // example, a file listing 8 channels for a 4-channel device yields 4, and only
                    // the first 4 entries of each per-channel field are read. Without this field,
                    // channelCount stays 0 and no per-channel settings are loaded.
                    channelCount = Math.Min(device.Channels.Count, BitConverter.ToInt32(channelCountSection.Bytes, 0));
                    // Every per-channel field must supply at least channelCount entries, or the
                    // indexing in the loop below would run past a list.
                    if (visibleSections.Count < channelCount || unitSections.Count < channelCount || minScaleSections.Count < channelCount || maxScaleSections.Count < channelCount || foreColorSections.Count < channelCount || drawWidthSections.Count < channelCount) { throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData); }
                }

                // Index i in each of the six lists describes the same channel, so all six end with
                // the same length.
                for (int i = 0; i < channelCount; i++)
                {
                    visibleList.Add(visibleSections[i].Bytes.ToBoolean());
                    unitList.Add(unitSections[i].Bytes.ToUnit());
                    minScaleList.Add(BitConverter.ToDouble(minScaleSections[i].Bytes, 0));
                    maxScaleList.Add(BitConverter.ToDouble(maxScaleSections[i].Bytes, 0));
                    foreColorList.Add(foreColorSections[i].Bytes.ToColor());
                    drawWidthList.Add(BitConverter.ToInt32(drawWidthSections[i].Bytes, 0));
                }
            }

            if (sections[SectionNames.CoolingFlags].Any())
            {
                var coolingSection = sections[SectionNames.CoolingFlags].First();
                var unitSection = coolingSection[FieldNames.CoolingFlagUnitCode].FirstOrDefault();
                var temperatureSections = coolingSection[FieldNames.CoolingFlagTemperature].ToList();
                // A cooling section must carry its unit; temperature entries may be absent, which
                // gives an enabled collection with no flags.
                if (unitSection == null) { throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData); }
                coolingFlags.DisplayFlags = true;
                coolingFlags.Unit = unitSection.Bytes.ToUnit();
                int flagCount = 1;
                foreach (var temperatureSection in temperatureSections)
                {
                    // Flags are numbered from 1 in file order: the resource label followed by "
                    // 1", " 2" and so on.
                    var flagName = string.Format(LORRIRIA.Properties.CoolingFlagsRes.Flag + " {0}", flagCount++);
                    var temperature = BitConverter.ToDouble(temperatureSection.Bytes, 0);
                    coolingFlags.Flags.Add(new Reports.CoolingFlag(flagName, temperature));
                }
            }

            // Defaults used when there is no signature section: the epoch constant as the creation
            // time, and empty creator and owner.
            DateTime creationTime = VelleNix.Extensions.MTEPOCH;
            string creator = string.Empty, owner = string.Empty;
            if (sections[SectionNames.Signature].Any())
            {
                var signatureSection = sections[SectionNames.Signature].First();
                var creatorSection = signatureSection[FieldNames.SignatureReportCreator].FirstOrDefault();
                var ownerSection = signatureSection[FieldNames.SignatureOwner].FirstOrDefault();
                var creationTimeSection = signatureSection[FieldNames.SignatureCreationTime].FirstOrDefault();
                var signatureCountSection = signatureSection[FieldNames.ReportSignatureCount].FirstOrDefault();

                var usernameSections = signatureSection[FieldNames.SignatureUsername].ToList();
                var fullNameSections = signatureSection[FieldNames.SignatureFullName].ToList();
                var dateSections = signatureSection[FieldNames.SignatureDate].ToList();
                var meaningSections = signatureSection[FieldNames.SignatureMeaning].ToList();

                if (creatorSection != null) { creator = creatorSection.Bytes.ToUnicodeString(); }
                // The owner falls back to the creator, and the creation time falls back to the
                // dataset's start time, when their fields are missing.
                if (ownerSection != null) { owner = ownerSection.Bytes.ToUnicodeString(); } else { owner = creator; }
                if (creationTimeSection != null) { creationTime = creationTimeSection.Bytes.OADateToDateTime().ToLocalTime(); } else { creationTime = dataset.StartTime; }
                int sigCount = 0;
                // Without a signature count field, sigCount stays 0 and no signature is built;
                // with it, each signature field must hold at least that many entries.
                if (signatureCountSection != null)
                {
                    sigCount = BitConverter.ToInt32(signatureCountSection.Bytes, 0);
                    if (usernameSections.Count < sigCount || fullNameSections.Count < sigCount || dateSections.Count < sigCount || meaningSections.Count < sigCount) { throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData); }
                }
                DateTime largestDate = DateTime.MinValue;
                for (int i = 0; i < sigCount; i++)
                {
                    DateTime currentTime = dateSections[i].Bytes.OADateToDateTime().ToLocalTime();
                    // Only the signature with the latest date is kept. The comparison is strict,
                    // so of two equal dates the earlier entry wins, and each new maximum replaces
                    // the signature with a newly built and locked one.
                    if (currentTime > largestDate)
                    {
                        largestDate = currentTime;
                        string username = usernameSections[i].Bytes.ToUnicodeString();
                        string fullname = fullNameSections[i].Bytes.ToUnicodeString();
                        // The meaning text is split on spaces: the first token sets the owner
                        // flag, and the remaining tokens are joined with no separator into the ID
                        // passed to Signature.
                        var installIDandOwner = meaningSections[i].Bytes.ToUnicodeString().Split(' ');
                        bool isOwner = !installIDandOwner[0].Equals("");
                        string signidOwnerID = string.Join("", installIDandOwner.Skip(1));

                        signature = new Signature(new User { Username = username, FirstName = fullname }, isOwner, signidOwnerID, largestDate);
                        signature.Lock();
                    }
                }
            }

            // The report records the file path as its last save location, with File as the
            // destination.
            return new Reports.Graph.MTGraph(dataset, title, chartColor, chartStartTime, chartEndTime, visibleList, minScaleList, maxScaleList, foreColorList, drawWidthList, unitList, coolingFlags, creator, owner, creationTime, signature) { LastSaveDestination = Reports.SaveDestination.File, LastSaveLocation = filePath };
        }

        /// <summary>
        /// One parsed tag: its header text, the stream offset of its '&lt;', its payload bytes and
        /// any nested sections. The indexer returns every direct subsection whose header matches
        /// exactly (ordinal and case-sensitive), which may be none or several.
        /// </summary>
        private class Section
        {
            public string Header { get; private set; }
            public long HeaderStartAddress { get; private set; }
            public byte[] Bytes { get; private set; }
            private readonly IEnumerable<Section> _subsections;
            public IEnumerable<Section> Subsections => _subsections;
            public IEnumerable<Section> this[string header] => Subsections.Where(s => string.Equals(s.Header, header));

            /// <summary>
            /// The second argument is stored as HeaderStartAddress, the offset of the header's
            /// '&lt;'.
            /// </summary>
            public Section(string head, long end, byte[] bytes, IEnumerable<Section> subsections)
            {
                Header = head;
                HeaderStartAddress = end;
                Bytes = bytes;
                _subsections = subsections;
            }
        }

        private static class SectionReader
        {
            /// <summary>
            /// Reads the whole file into memory and parses top-level sections until the end of the
            /// stream. Each block section consumes its own trailing hash section, so those hash
            /// sections do not appear in this list.
            /// </summary>
            public static Section ReadFile(string path)
            {
                byte[] b = File.ReadAllBytes(path);

                List<Section> sections = new List<Section>();
                // ASCII encoding makes each ReadChar consume one byte, so stream positions line up
                // with byte offsets in the file.
                using (BinaryReader reader = new BinaryReader(new MemoryStream(b), Encoding.ASCII))
                {
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        sections.Add(ReadNextSection(reader));
                    }
                }

                if (sections.Count == 0)
                {
                    throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData);
                }

                Section first = sections.First();
                Section last = sections.Last();

                // Copy everything from the first section up to the last section
                long byteCount = last.HeaderStartAddress - first.HeaderStartAddress;
                byte[] allBytes = new byte[byteCount];
                Array.Copy(b, first.HeaderStartAddress, allBytes, 0, byteCount);
                // The root section has an empty header and holds every top-level section, the hash
                // section included, as its subsections.
                Section result = new Section(string.Empty, 0, allBytes, sections.ToArray());
                if (!MatchHash(allBytes, last.Bytes))
                {
                    throw new FileFormatException(LORRIRIA.Properties.Resources.FileValidationFailed);
                }

                return result;
            }

            /// <summary>
            /// Skips any bytes up to the next '&lt;', reads the header up to '&gt;', then reads a
            /// 4-byte length. The first two payload bytes decide the section's kind: '{' followed
            /// by '&lt;' marks a block of nested sections.
            /// </summary>
            private static Section ReadNextSection(BinaryReader reader)
            {
                while (!reader.ReadChar().Equals('<'))
                {
                }

                long headerStart = reader.BaseStream.Position - 1;
                StringBuilder header = new StringBuilder();
                char current;
                while (!(current = reader.ReadChar()).Equals('>'))
                {
                    header.Append(current);
                }

                int length = reader.ReadInt32();
                long contentStart = reader.BaseStream.Position;
                bool opensBlock = reader.ReadChar().Equals('{');
                // The non-short-circuit & runs both ReadChar calls every time, so exactly two
                // bytes have been read past contentStart and the fixed rewind of 2 always returns
                // to it.
                bool hasSubsections = opensBlock & reader.ReadChar().Equals('<');
                long rewind = 2;
                // For a block, the rewind goes back to headerStart, so the length counts from the
                // header's '<' and the hashed bytes include the tag itself. Example: '<Device>' at
                // offset 0 puts the length at 8 and contentStart at 12, and a rewind of 2 + 12 =
                // 14 lands on 0. A leaf's bytes start at contentStart instead.
                if (hasSubsections)
                {
                    rewind += contentStart - headerStart;
                }

                reader.BaseStream.Seek(-rewind, SeekOrigin.Current);
                // Rejects a negative length, or one reaching past the end of the stream, before
                // any bytes are allocated.
                if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
                {
                    throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData);
                }

                byte[] bytes = reader.ReadBytes(length);
                if (bytes.Length != length)
                {
                    throw new FileFormatException(LORRIRIA.Properties.Resources.FileIsMissingData);
                }

                List<Section> subsections = new List<Section>();
                if (hasSubsections)
                {
                    // Returns to the '{' at contentStart; the recursive call skips over it while
                    // searching for the next '<'.
                    reader.BaseStream.Seek(-(reader.BaseStream.Position - contentStart), SeekOrigin.Current);
                    // Nested sections are read until the next byte is '}'. The section after the
                    // closing brace is the block's hash, which is checked against the block's
                    // bytes.
                    while (reader.PeekChar() != '}')
                    {
                        subsections.Add(ReadNextSection(reader));
                    }

                    Section hashSection = ReadNextSection(reader);
                    if (!MatchHash(bytes, hashSection.Bytes))
                    {
                        throw new FileFormatException(LORRIRIA.Properties.Resources.FileValidationFailed);
                    }
                }

                return new Section(header.ToString(), headerStart, bytes, subsections.ToArray());
            }

            /// <summary>
            /// Checks data against hash with the verifier and returns its result; on a mismatch,
            /// both callers throw FileValidationFailed.
            /// </summary>
            private static bool MatchHash(byte[] data, byte[] hash)
            {
                var verifier = new System.Security.Cryptography.SHA256Check();
                verifier.Initialize();
                return verifier.VerifyHash(data, hash);
            }
        }

        /// <summary>
        /// Field headers, matched exactly by the Section indexer among the subsections of a
        /// section.
        /// </summary>
        private static class FieldNames
        {
            public const string DeviceModelInformation = "ModelInfo";
            public const string DeviceConfiguration = "Configuration";
            public const string DatasetData = "Data";
            public const string Annotation = "RDA";

            public const string ChartColor = "ChartColor";
            public const string ChartStartTime = "StartTime";
            public const string ChartEndTime = "EndTime";

            public const string ChannelCount = "Channels";
            public const string ChannelVisible = "Visible";
            public const string ChannelUnitCode = "Unit";
            public const string ChannelMinimumScaleValue = "MinValue";
            public const string ChannelMaximumScaleValue = "MaxValue";

            public const string ChannelLineColor = "ForeColor";
            public const string ChannelLineThickness = "DrawWidth";

            public const string RealTimeStartTime = "StDa";
            public const string RealTimeTimestamp = "SomeT";
            public const string RealTimeValue = "SomeV";
            public const string RealTimeAnnotation = "RTA";

            public const string ReportTitle = "Title";
            public const string SignatureReportCreator = "Creator";
            public const string SignatureOwner = "Owner";
            public const string SignatureCreationTime = "CreationTime";

            public const string ReportSignatureCount = "ESignatures";
            public const string SignatureUsername = "ESigUserName";
            public const string SignatureFullName = "ESigFullName";
            public const string SignatureDate = "ESigDate";
            public const string SignatureMeaning = "ESigMeaning";

            public const string CoolingFlagUnitCode = "USDACoolingZoneUnit";
            public const string CoolingFlagTemperature = "USDACoolingTemperature";
        }

        /// <summary>
        /// Headers of the top-level sections, looked up on the root section that ReadFile returns.
        /// </summary>
        private static class SectionNames
        {
            public const string Device = "Device";
            public const string Dataset = "Dataset";
            public const string Display = "Display";
            public const string RealTime = "RealTime";
            public const string CoolingFlags = "USDACooling";
            public const string Annotations = "ReadDataAnnotation";
            public const string Signature = "ElectronicSignature";
            public const string TitleComment = "UserDisplaySetup";
        }
    }
}
