// Stand-in for the maker's raw log-file library (VelleNixFile, LogFile, LogFileReport), which is not in
// this repo and which no registry here serves. The layout of its log files is not known here and can't be
// derived from the repo, so this reads no log: GetLogFiles finds none in a file, and TryGetData returns no
// data (Data is null), which its callers treat as a log with nothing to show. Opening a file still needs
// the file to exist, and keeps it open for reading until disposed.
using System;
using System.Collections.Generic;
using System.IO;

namespace VelleNix
{
    /// <summary>
    /// A device's log file, opened for reading.
    /// </summary>
    public sealed class VelleNixFile : IDisposable
    {
        private readonly string fileName;
        private readonly string serialNumber;
        private FileStream stream;

        /// <summary>
        /// Opens the file; its first log is read.
        /// </summary>
        public VelleNixFile(string fileName)
            : this(fileName, null)
        {
        }

        /// <summary>
        /// Opens the file; the log of the device with this serial number is read.
        /// </summary>
        public VelleNixFile(string fileName, string serialNumber)
        {
            this.fileName = fileName;
            this.serialNumber = serialNumber;
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// The logs a file holds, one per device. The layout is not known here, so none is found.
        /// </summary>
        public static IEnumerable<LogFile> GetLogFiles(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException(null, fileName);

            return new LogFile[0];
        }

        /// <summary>
        /// Reads the log's data. The layout is not known here, so Data is null; the report is named
        /// after the device's serial number, or the file when none was given.
        /// </summary>
        public LogFileReport TryGetData()
        {
            if (stream == null)
                throw new ObjectDisposedException(GetType().Name);

            return new LogFileReport(null, new LogImportReport(serialNumber ?? Path.GetFileNameWithoutExtension(fileName)));
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }

    /// <summary>
    /// One device's log in a log file.
    /// </summary>
    public sealed class LogFile
    {
        public LogFile(LogDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public LogDeviceInfo DeviceInfo { get; }
    }

    /// <summary>
    /// The device a log came from.
    /// </summary>
    public sealed class LogDeviceInfo
    {
        public LogDeviceInfo(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; }
    }

    /// <summary>
    /// A log's data, one row of text cells per line, and the report it is imported as. Data is null when
    /// the log could not be read.
    /// </summary>
    public sealed class LogFileReport
    {
        public LogFileReport(List<string[]> data, LogImportReport importReport)
        {
            Data = data;
            ImportReport = importReport;
        }

        public List<string[]> Data { get; }

        public LogImportReport ImportReport { get; }
    }

    /// <summary>
    /// The report a log is imported as.
    /// </summary>
    public sealed class LogImportReport
    {
        public LogImportReport(string reportName)
        {
            ReportName = reportName;
        }

        public string ReportName { get; set; }
    }
}
