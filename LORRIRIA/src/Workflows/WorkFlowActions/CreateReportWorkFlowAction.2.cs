/*
 * Builds graph, data table and statistics reports from the data downloaded from each device in a
 * workflow result, and saves them to a database report folder, to files, or to both. Two bit-flag
 * fields choose which reports are built and where they go. Those flags drive Description, IsValid
 * and Execute. GetObjectData and the deserialization constructor share the key constants. Execute
 * gathers every dataset first, then builds, saves and disposes the reports on the UI task factory,
 * and blocks until that work finishes, so any exception reaches the caller wrapped in an
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using VelleNix;

using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using LORRIRIA.Workflows.WorkFlowTriggers;

using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public partial class CreateReportWorkFlowAction : WorkFlowAction
    {
        #region Constants

        /// <summary>
        /// Entry names written by GetObjectData and matched by the deserialization constructor. The
        /// last two also serve as property-change names. An entry stored under a different name is
        /// silently ignored on reading.
        /// </summary>
        private const string SaveLocationsPropertyString = "SaveLocations";
        private const string ReportTypesPropertyString = "ReportTypes";
        private const string FilePathPropertyString = "FilePath";
        private const string DatabaseFolderPropertyString = "DatabaseFolder";

        #endregion

        #region Fields

        /// <summary>
        /// Flag sets where zero means nothing was chosen, which UpdateDescription and IsValid both
        /// treat as invalid.
        /// </summary>
        private ReportCreationTypes _reportCreationTypes;
        private ReportSaveLocations _reportSaveLocations;

        private string _description;
        private string _filePath;
        private string _databaseFolder;

        #endregion

        #region Constructors

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private CreateReportWorkFlowAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Entries are matched by name, so absent entries leave their defaults and unknown
            // names, such as those handled by the base, are skipped.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case SaveLocationsPropertyString:
                        _reportSaveLocations = (ReportSaveLocations)info.GetValue(entry.Name, typeof(ReportSaveLocations));
                        break;
                    case ReportTypesPropertyString:
                        _reportCreationTypes = (ReportCreationTypes)info.GetValue(entry.Name, typeof(ReportCreationTypes));
                        break;
                    case FilePathPropertyString:
                        // The setter rebuilds the description. GetObjectData adds the two flag
                        // entries before the strings, so when entries come back in written order
                        // the flags are already set here.
                        FilePath = info.GetString(entry.Name);
                        break;
                    case DatabaseFolderPropertyString:
                        DatabaseFolder = info.GetString(entry.Name);
                        break;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of this work flow action
        /// </summary>
        public override String Name { get { return WorkflowsRes.ReportsActionName; } }

        /// <summary>
        /// Description of this work flow action.
        /// </summary>
        public String Description
        {
            // The string setters return early when the value is unchanged, for example null to
            // null, so the description may never have been built; it is built on first read
            // instead.
            get
            {
                if (String.IsNullOrWhiteSpace(_description))
                {
                    UpdateDescription();
                }
                return _description;
            }
            private set
            {
                // An unchanged value raises no PropertyChanged.
                if (Equals(_description, value))
                {
                    return;
                }

                _description = value;

                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Flag indicating if saving the report to a file or not.
        /// </summary>
        public Boolean SaveToFile { get { return (_reportSaveLocations & ReportSaveLocations.File) == ReportSaveLocations.File; } }

        /// <summary>
        /// Flag indicating if saving the report to the database or not.
        /// </summary>
        public Boolean SaveToDatabase { get { return (_reportSaveLocations & ReportSaveLocations.Database) == ReportSaveLocations.Database; } }

        /// <summary>
        /// Flag indicating if the graph report should be created or not.
        /// </summary>
        public Boolean CreateGraph { get { return (_reportCreationTypes & ReportCreationTypes.Graph) == ReportCreationTypes.Graph; } }

        /// <summary>
        /// Flag indicating if the data table report should be created or not.
        /// </summary>
        public Boolean CreateDataTable { get { return (_reportCreationTypes & ReportCreationTypes.Grid) == ReportCreationTypes.Grid; } }

        /// <summary>
        /// Flag indicating if the statistics report should be created or not.
        /// </summary>
        public Boolean CreateStatistics { get { return (_reportCreationTypes & ReportCreationTypes.Statistics) == ReportCreationTypes.Statistics; } }

        /// <summary>
        /// File path to save the report to.
        /// </summary>
        public String FilePath
        {
            get { return _filePath; }
            set
            {
                if (Equals(_filePath, value))
                    return;
                _filePath = value;
                UpdateDescription();
                OnPropertyChanged(FilePathPropertyString);
            }
        }

        /// <summary>
        /// Database folder for saving the report to, if required.
        /// </summary>
        public String DatabaseFolder
        {
            get { return _databaseFolder; }
            set
            {
                if (Equals(_databaseFolder, value))
                    return;
                _databaseFolder = value;
                UpdateDescription();
                OnPropertyChanged(DatabaseFolderPropertyString);
            }
        }
        #endregion

        #region Methods

        private void UpdateDescription()
        {
            // No report type or no save location gives the fixed invalid text instead of a list.
            if (_reportCreationTypes == 0 || _reportSaveLocations == 0)
            {
                Description = WorkflowsRes.ReportsActionInvalidDesc;
                return;
            }

            // Localized report names, collected in a fixed order: graph, data table, statistics.
            var sb = new List<String>();
            if ((_reportCreationTypes & ReportCreationTypes.Graph) == ReportCreationTypes.Graph)
            {
                sb.Add(WorkflowsRes.GraphLowercase);
            }

            if ((_reportCreationTypes & ReportCreationTypes.Grid) == ReportCreationTypes.Grid)
            {
                sb.Add(WorkflowsRes.DataTableLowercase);
            }

            if ((_reportCreationTypes & ReportCreationTypes.Statistics) == ReportCreationTypes.Statistics)
            {
                sb.Add(WorkflowsRes.StatisticsViewLowercase);
            }
            // The names are joined with the current culture's list separator plus a space. For
            // example, with the Graph and Statistics flags and a comma separator, this gives the
            // graph name, a comma and a space, then the statistics name.
            var reportString = string.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ", sb);

            var saveString = string.Empty;
            // Only these three exact values pick a format. Any other value leaves the format
            // empty, and string.Format then yields an empty Description, which the getter will
            // rebuild on each read.
            switch (_reportSaveLocations)
            {
                case ReportSaveLocations.Database:
                    saveString = WorkflowsRes.ReportsActionSaveDBFormat;
                    break;
                case ReportSaveLocations.File:
                    saveString = WorkflowsRes.ReportsActionSaveFileFormat;
                    break;
                case ReportSaveLocations.Database | ReportSaveLocations.File:
                    saveString = WorkflowsRes.ReportsActionSaveDBAndFileFormat;
                    break;

            }

            // Each save format takes the joined report list as its only argument.
            Description = string.Format(saveString, reportString);
        }

        /// <summary>
        /// Checks to determine validity of this action
        /// </summary>
        /// <returns></returns>
        public override Boolean IsValid()
        {
            // Both flag sets must be nonzero. A file path is required only when saving to a file;
            // DatabaseFolder is not checked.
            bool valid =
                    _reportSaveLocations > 0 &&
                    _reportCreationTypes > 0;

            if (SaveToFile)
            {
                valid &= !String.IsNullOrWhiteSpace(FilePath);
            }

            return valid;
        }

        /// <summary>
        /// Override method clone to perform a deep clone of the action.
        /// </summary>
        /// <returns>new Instance</returns>
        public override WorkFlowAction Clone()
        {
            // Object initializer assignments run in the order written, so the flags are copied
            // before the property setters call UpdateDescription with them. The description itself
            // is rebuilt rather than copied.
            var action = new CreateReportWorkFlowAction
            {
                _reportSaveLocations = _reportSaveLocations,

                _reportCreationTypes = _reportCreationTypes,

                DatabaseFolder = DatabaseFolder,
                FilePath = FilePath
            };

            return action;
        }

        /// <summary>
        /// Serializes the work flow trigger
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data goes first, then the four keyed entries read back by the
            // deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue(SaveLocationsPropertyString, _reportSaveLocations);
            info.AddValue(ReportTypesPropertyString, _reportCreationTypes);
            info.AddValue(FilePathPropertyString, FilePath);
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }

        /// <summary>
        /// Creates a report and saves it.
        /// </summary>
        /// <param name="result">The <see cref="WorkFlowExecutionResult"/> that contains information about the <see cref="ITrigger.Result"/>s that occurred.</param>
        public override void Execute(WorkFlowExecutionResult result)
        {
            // Get all the datasets for the report
            var datasets = new List<Dataset>();
            // Devices that returned no downloaded data are gathered so that one exception can name
            // all of them.
            var muddyDevices = new List<Device>();
            foreach (var device in result.DistinctDevices)
            {
                var dataset = device.GetDownloadedDataFromDevice();
                if (dataset != null)
                {
                    datasets.Add(dataset);
                }
                else
                {
                    muddyDevices.Add(device);
                }
            }
            // Throwing here, before any report is built, means no partial report is created or
            // saved.
            if (muddyDevices.Count > 0)
            {
                throw new DeviceWorkflowException(WorkflowsRes.UnableToFindDataset, muddyDevices);
            }

            var workflowName = result.WorkFlow.Name;
            var reports = new List<MTReport>();
            // The report folder is resolved on the calling thread, before the UI task starts.
            var dir = DatabaseFolder.GetReportFolder();

            // Use the UI task scheduler to create the graphs to avoid multi-threading issues with WPF
            UITaskFactoryHelper.UIFactory.StartNew(() =>
            {
                // The current setting is kept so that it can be restored after the reports are
                // built, because a value of 1 is replaced with 2 while they are created.
                var titleNamingMethod = Settings.Default.GraphTitleNamingMethod;
                if (titleNamingMethod == 1)
                {
                    //If you're going to zoom all of the charts then setting the naming to file name because the 
                    //stimulus file name is to long.
                    Settings.Default.GraphTitleNamingMethod = 2;
                }

                // Holds the first report created, whatever its type. Later reports are derived
                // from it, and the remaining datasets are added to it.
                MTReport graph = null;
                if (CreateGraph)
                {
                    // Only the first dataset is used here; the others are appended after all the
                    // reports exist.
                    graph = new MTGraph(datasets.First());
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, AuditTrailRes.GeneratedNewGraph));
                    reports.Add(graph);
                }

                if (CreateDataTable)
                {
                    // When a graph already exists, the data table is derived from it rather than
                    // from a dataset.
                    if (graph != null)
                    {
                        reports.Add(new MTGrid(graph));
                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, String.Format(AuditTrailRes.GeneratedNewDataTableFromReportFormat, graph.Title)));
                    }
                    else
                    {
                        // Without a graph, the data table becomes the base report. For example,
                        // with Grid and Statistics set, the grid is built from the first dataset
                        // and the statistics view from the grid.
                        graph = new MTGrid(datasets.First());
                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, AuditTrailRes.GeneratedNewDataTable));
                        reports.Add(graph);
                    }
                }

                if (CreateStatistics)
                {
                    if (graph != null)
                    {
                        reports.Add(new MTStatisticsView(graph));
                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, String.Format(AuditTrailRes.GeneratedNewStatisticsViewFromReportFormat, graph.Title)));
                    }
                    else
                    {
                        // The statistics view becomes the base only when it is the sole report
                        // type chosen.
                        graph = new MTStatisticsView(datasets.First());
                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, AuditTrailRes.GeneratedNewStatisticsView));
                        reports.Add(graph);
                    }
                }

                // Restore the graph title naming
                Settings.Default.GraphTitleNamingMethod = titleNamingMethod;

                //Append the rest of the datasets to the graph if there are more than 1 datasets
                foreach (var dataset in datasets.Skip(1))
                {
                    // Datasets after the first are added only to the base report, after the
                    // derived reports were created from it.
                    graph.AddDataset(dataset);
                }

                //Zoom the graph
                foreach (var graph1 in reports.OfType<MTGraph>())
                {
                    // Only reports that are MTGraph instances are zoomed; grids and statistics
                    // views are left as they are.
                    graph1.ZoomAll();
                }

                // The database save is skipped when no report folder was resolved. Each saved
                // report gets its own audit entry.
                if (SaveToDatabase && dir != null)
                {
                    foreach (var report in reports)
                    {
                        report.Save(SaveDestination.Database, dir);
                        Secure.WriteToAuditTrail(String.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, AuditTrailRes.SavedReportToDBFormat), report.Title));
                    }
                }
                if (SaveToFile)
                {
                    // The file name prefix is the first dataset's download time down to the
                    // minute, with dot separators, then a hyphen and the workflow name. Every
                    // report file from this run shares this prefix.
                    var nameBase = String.Format("{0:yyyy.MM.dd.HH.mm}-{1}", datasets.First().DownloadTime, workflowName);
                    const string fileNameFormat = "{0}-{1}";
                    var folder = FilePath;

                    foreach (var report in reports)
                    {
                        var reportName = string.Empty;
                        // The report type picks the file name suffix. A type not listed leaves it
                        // empty, and that report is not written to a file.
                        switch (report.Type)
                        {
                            case ReportType.Graph:
                                reportName = WorkflowsRes.GraphNoSpace;
                                break;
                            case ReportType.Grid:
                                reportName = WorkflowsRes.DataTableFileFormat;
                                break;

                            case ReportType.Statistics:
                                reportName = WorkflowsRes.StatisticsNoSpace;
                                break;
                        }
                        if (!String.IsNullOrWhiteSpace(reportName))
                        {
                            string fileName = String.Format(fileNameFormat, nameBase, reportName);
                            // Gives the folder plus the prefix, a hyphen and the suffix, followed
                            // by the lowercased VelleNix file extension.
                            string fullFilePath = String.Concat(System.IO.Path.Combine(folder, fileName),
                                FileFormat.VelleNixFileFormat.Extension.ToLower());
                            report.Save(fullFilePath);
                            var msg = string.Format(AuditTrailRes.SavedReportToFileFormat, report.Title, fullFilePath);
                            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WorkflowPerformedActionFormat,
                                workflowName, msg));
                        }
                    }
                }

                // Clean up
                foreach (var report in reports)
                {
                    // Reports are disposed inside the UI task, after both save steps have run.
                    report.Dispose();
                }
            }).Wait();
        }
        #endregion
    }
}
