/*
 * Builds reports from the data downloaded from each device in a workflow run and saves them to the
 * database, to a folder, or to both. Two flag fields hold the chosen save locations and report
 * kinds. The bool properties set or clear single bits, and each change rebuilds the localized
 * Description. GetObjectData and the private constructor store and read the settings under the
 * same key names. Execute collects every dataset first, then builds, saves and disposes the
 * reports inside one task on the UI factory, and waits for that task to finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Database;
using Dataset = VelleNix.Dataset;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public partial class CreateReportWorkFlowAction : WorkFlowAction
    {
        /// <summary>
        /// Serialization keys: GetObjectData and the deserializing constructor must use identical
        /// strings, so renaming one stops older saved workflows from restoring that setting. The
        /// Description key is only used as a property-changed name.
        /// </summary>
        private const string SaveLocationsPropertyString = "SaveLocations";
        private const string ReportTypesPropertyString = "ReportTypes";
        private const string FilePathPropertyString = "FilePath";
        private const string DatabaseFolderPropertyString = "DatabaseFolder";
        private const string DescriptionPropertyString = "Description";

        /// <summary>
        /// The start of each saved file's name: the download time, without the "/" and ":" a file
        /// name can't hold, and the workflow name.
        /// </summary>
        private const string FileNameFormat = "{0:yyyy-MM-dd HH-mm-ss}-{1}";

        #region Fields (5) 

        /// <summary>
        /// Bit flags in which zero means nothing is chosen; IsValid rejects zero and
        /// UpdateDescription shows the invalid text for it.
        /// </summary>
        private ReportCreationTypes _reportCreationTypes;
        private ReportSaveLocations _reportSaveLocations;
        private string _description;

        private string _filePath;
        private string _databaseFolder;

        #endregion Fields 

        public CreateReportWorkFlowAction() { }

        #region Properties (9) 

        public override string Name
        {
            get
            {
                return WorkflowsRes.ReportsActionName;
            }
        }

        /// <summary>
        /// The getter builds the text on demand while it is still null or blank, so a freshly
        /// constructed action has a description before any setter has run.
        /// </summary>
        public string Description
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_description))
                    UpdateDescription();

                return _description;
            }
            private set
            {
                // Equal values return early, so rebuilding the description with an unchanged
                // result raises no PropertyChanged.
                if (Equals(_description, value))
                    return;

                _description = value;
                OnPropertyChanged(DescriptionPropertyString);
            }
        }

        public bool SaveToFile
        {
            get { return (_reportSaveLocations & ReportSaveLocations.File) == ReportSaveLocations.File; }
            // Only the File bit is changed and the other bits are kept; for example, Database plus
            // true gives Database | File. The description is rebuilt and the notification is
            // raised even when the bit was already in that state.
            set { _reportSaveLocations = value ? _reportSaveLocations | ReportSaveLocations.File : _reportSaveLocations & ~ReportSaveLocations.File; UpdateDescription(); OnPropertyChanged(nameof(SaveToFile)); }
        }
        public bool SaveToDatabase
        {
            get { return (_reportSaveLocations & ReportSaveLocations.Database) == ReportSaveLocations.Database; }
            set { _reportSaveLocations = value ? _reportSaveLocations | ReportSaveLocations.Database : _reportSaveLocations & ~ReportSaveLocations.Database; UpdateDescription(); OnPropertyChanged(nameof(SaveToDatabase)); }
        }

        public bool CreateGraph
        {
            get { return (_reportCreationTypes & ReportCreationTypes.Graph) == ReportCreationTypes.Graph; }
            set { _reportCreationTypes = value ? _reportCreationTypes | ReportCreationTypes.Graph : _reportCreationTypes & ~ReportCreationTypes.Graph; UpdateDescription(); OnPropertyChanged(nameof(CreateGraph)); }
        }

        public bool CreateDataTable
        {
            get { return (_reportCreationTypes & ReportCreationTypes.Grid) == ReportCreationTypes.Grid; }
            set { _reportCreationTypes = value ? _reportCreationTypes | ReportCreationTypes.Grid : _reportCreationTypes & ~ReportCreationTypes.Grid; UpdateDescription(); OnPropertyChanged(nameof(CreateDataTable)); }
        }

        public bool CreateStatistics
        {
            get { return (_reportCreationTypes & ReportCreationTypes.Statistics) == ReportCreationTypes.Statistics; }
            set { _reportCreationTypes = value ? _reportCreationTypes | ReportCreationTypes.Statistics : _reportCreationTypes & ~ReportCreationTypes.Statistics; UpdateDescription(); OnPropertyChanged(nameof(CreateStatistics)); }
        }
        public string FilePath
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
        public string DatabaseFolder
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
        #endregion Properties 

        /// <summary>
        /// Looping over the stored entries, instead of asking for each key, means a missing key
        /// leaves its field at the default rather than throwing. The flags are written straight to
        /// the fields, while the paths go through their setters, which also rebuild Description.
        /// </summary>
        private CreateReportWorkFlowAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            var e = info.GetEnumerator();
            while (e.MoveNext())
            {
                var entry = e.Current;

                switch (entry.Name)
                {
                    case (SaveLocationsPropertyString):
                        _reportSaveLocations = (ReportSaveLocations)info.GetValue(entry.Name, typeof(ReportSaveLocations));
                        break;
                    case (ReportTypesPropertyString):
                        _reportCreationTypes = (ReportCreationTypes)info.GetValue(entry.Name, typeof(ReportCreationTypes));
                        break;
                    case (FilePathPropertyString):
                        FilePath = info.GetString(entry.Name);
                        break;
                    case (DatabaseFolderPropertyString):
                        DatabaseFolder = info.GetString(entry.Name);
                        break;
                }
            }
        }

        #region Public Methods (4) 

        /// <summary>
        /// At least one save location and one report kind must be set, and a folder is required
        /// only when saving to file. For example, Database + Graph with an empty FilePath is valid.
        /// </summary>
        public override bool IsValid()
        {
            var result = _reportSaveLocations > 0 && _reportCreationTypes > 0;

            if (SaveToFile)
                result &= !string.IsNullOrWhiteSpace(FilePath);

            return result;
        }

        /// <summary>
        /// The settings are copied through the public setters, so the copy raises its own
        /// notifications and rebuilds its own description as each value arrives.
        /// </summary>
        public override WorkFlowAction Clone()
        {
            var action = new CreateReportWorkFlowAction();

            action.SaveToFile = SaveToFile;
            action.SaveToDatabase = SaveToDatabase;

            action.CreateGraph = CreateGraph;
            action.CreateDataTable = CreateDataTable;
            action.CreateStatistics = CreateStatistics;

            action.DatabaseFolder = DatabaseFolder;
            action.FilePath = FilePath;

            return action;
        }

        /// <summary>
        /// Description is not written because it is derived from the other four values when it is
        /// read again.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(SaveLocationsPropertyString, _reportSaveLocations);
            info.AddValue(ReportTypesPropertyString, _reportCreationTypes);
            info.AddValue(FilePathPropertyString, FilePath);
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }

        /// <summary>
        /// Runs in two phases. First, every distinct device must have downloaded data, or nothing
        /// is built. Then the reports are created and saved on the UI factory while this thread
        /// waits.
        /// </summary>
        public override void Execute(WorkFlowExecutionResult result)
        {
            var datasets = new List<Dataset>();

            var errorDevices = new List<Device>();
            foreach (var device in result.DistinctDevices)
            {
                var data = DatabaseManager.GetDownloadedDataFromDevice(device);

                if (data != null)
                    datasets.Add(data);
                else
                    errorDevices.Add(device);
            }

            // A single exception lists every device that has no dataset, not just the first one
            // found.
            if (errorDevices.Count > 0)
                throw new DeviceWorkflowException(WorkflowsRes.UnableToFindDataset, errorDevices);

            var workflowName = result.WorkFlow.Name;

            var reports = new List<MTReport>();

            // Resolved before the UI task starts; a null folder later causes the database save to
            // be skipped without an error.
            var dir = DatabaseManager.GetReportFolder(DatabaseFolder);

            // Wait blocks the workflow thread until the reports are saved and disposed, so the
            // action counts as finished only after that work is done. An exception thrown inside
            // the task reaches the caller through Wait.
            UITaskFactoryHelper.UIFactory.StartNew(() =>
                                                   {
                                                       // The Prompt title naming method is swapped for
                                                       // Automatic only while the first report is created. The
                                                       // user's setting is restored afterwards, before
                                                       // further datasets are added.
                                                       var graphNamingConvention = Properties.Settings.Default.GraphTitleNamingMethod;

                                                       // Only Prompt is replaced; any other naming method
                                                       // is left as the user set it.
                                                       if (graphNamingConvention == (int)GraphNamingMethod.Prompt)
                                                           Properties.Settings.Default.GraphTitleNamingMethod = (int) GraphNamingMethod.Automatic;

                                                       MTReport report = null;
                                                       // First throws when the run had no distinct devices,
                                                       // because the datasets list is then empty.
                                                       var firstDataset = datasets.First();

                                                       // The first report created becomes the primary
                                                       // report. The table and statistics view are then
                                                       // built from it instead of from the dataset. For
                                                       // example, with Graph and Statistics chosen, the
                                                       // graph comes from the dataset and the statistics
                                                       // view comes from the graph.
                                                       if (CreateGraph)
                                                       {
                                                           //create graph
                                                           report = new MTGraph(firstDataset);
                                                           Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.GeneratedNewGraphFromDatasetFormat, firstDataset.GetFullString())));
                                                           reports.Add(report);
                                                       }

                                                       if (CreateDataTable)
                                                       {
                                                           if (report != null)
                                                           {
                                                               //add data table created from graph
                                                               reports.Add(new MTGrid(report));
                                                               Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.GeneratedNewDataTableFromReportFormat, report.Title)));
                                                           }
                                                           else
                                                           {
                                                               //create and add data table generated from dataset
                                                               report = new MTGrid(firstDataset);
                                                               Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.GeneratedNewDataTableFromDatasetFormat, firstDataset.GetFullString())));
                                                               reports.Add(report);
                                                           }
                                                       }

                                                       if (CreateStatistics)
                                                       {
                                                           if (report != null)
                                                           {
                                                               //create and add statistics view generated from report
                                                               reports.Add(new MTStatisticsView(report));
                                                               Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.GeneratedNewStatisticsViewFromReportFormat, report.Title)));
                                                           }
                                                           else
                                                           {
                                                               //create and add statistics view generated from dataset
                                                               report = new MTStatisticsView(firstDataset);
                                                               Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.GeneratedNewStatisticsViewFromDatasetFormat, firstDataset.GetFullString())));
                                                               reports.Add(report);
                                                           }
                                                       }

                                                       Properties.Settings.Default.GraphTitleNamingMethod = graphNamingConvention;

                                                       //add rest of datasets
                                                       foreach (var dataset in datasets.Skip(1))
                                                       {
                                                           // The remaining datasets go into the primary report
                                                           // only; derived views in reports are not given them
                                                           // directly here.
                                                           report.AddDataset(dataset);
                                                           Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, string.Format(AuditTrailRes.AddedDatasetToReportFormat, dataset.GetFullString(), report.Title)));
                                                       }

                                                       // Zooming runs after every dataset has been added,
                                                       // so the view spans all of them.
                                                       foreach (var graph in reports.OfType<MTGraph>())
                                                           graph.ZoomAll();

                                                       if (SaveToDatabase && dir != null)
                                                       {
                                                           foreach (var rpt in reports)
                                                           {
                                                               rpt.Save(SaveDestination.Database, dir);
                                                               // The inner Format puts the raw save-to-database
                                                               // format into the workflow wrapper, and the outer
                                                               // Format then fills that combined string's
                                                               // placeholder with the report title.
                                                               Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, AuditTrailRes.SavedReportToDBFormat), rpt.Title));
                                                           }
                                                       }

                                                       if (SaveToFile)
                                                       {
                                                           // Every file in this run shares one base name, taken
                                                           // from the first dataset's download time and the
                                                           // workflow name. The files differ only by the
                                                           // report-kind suffix added below.
                                                           var fileName = string.Format(FileNameFormat, datasets.First().DownloadTime, workflowName);
                                                           const string fileNameWithExtensionFormat = "{0} - {1}";
                                                           var dirPath = FilePath;
                                                           foreach (var rpt in reports)
                                                           {
                                                               var fileNamePart = string.Empty;
                                                               // A report type outside these three cases keeps an
                                                               // empty part and is not written to file.
                                                               switch (rpt.Type)
                                                               {
                                                                   case (ReportType.Graph):
                                                                       fileNamePart = Resources.Graph;
                                                                       break;
                                                                   case (ReportType.Grid):
                                                                       fileNamePart = Resources.DataTable;
                                                                       break;
                                                                   case (ReportType.Statistics):
                                                                       fileNamePart = Resources.StatisticsView;
                                                                       break;
                                                               }

                                                               if (!string.IsNullOrWhiteSpace(fileNamePart))
                                                               {
                                                                   var fileNameWithExtension = string.Format(fileNameWithExtensionFormat, fileName, fileNamePart);

                                                                   // The extension is appended after Combine and
                                                                   // lower-cased, giving a path such as
                                                                   // "<folder>/<base> - <kind name>" followed by the
                                                                   // lower-cased extension.
                                                                   var path = Path.Combine(dirPath, fileNameWithExtension) + VelleNixFileFormat.Extension.ToLower();
                                                                   rpt.Save(path);

                                                                   var auditTrailFormattedString = string.Format(AuditTrailRes.SavedReportToFileFormat, rpt.Title, path);
                                                                   Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflowName, auditTrailFormattedString));
                                                               }
                                                           }
                                                       }

                                                       // The reports are created inside this task and
                                                       // disposed here after both save steps, so they must
                                                       // not be used once Execute returns.
                                                       foreach (var rpt in reports)
                                                           rpt.Dispose();
                                                   }).Wait();
        }

        #endregion Public Methods 

        #region Private Methods (1) 

        /// <summary>
        /// If either flag field is zero, the invalid text is used. Otherwise the lowercase names of
        /// the chosen kinds are joined with the current culture's list separator plus a space. For
        /// example, Graph and Statistics with a comma separator give "&lt;graph&gt;, &lt;statistics
        /// view&gt;". That list is put into the format that matches the save-location combination.
        /// </summary>
        private void UpdateDescription()
        {
            if (_reportCreationTypes == 0 || _reportSaveLocations == 0)
            {
                Description = WorkflowsRes.ReportsActionInvalidDesc;
                return;
            }

            var createList = new List<string>();

            if ((_reportCreationTypes & ReportCreationTypes.Graph) == ReportCreationTypes.Graph)
                createList.Add(WorkflowsRes.GraphLowercase);

            if ((_reportCreationTypes & ReportCreationTypes.Grid) == ReportCreationTypes.Grid)
                createList.Add(WorkflowsRes.DataTableLowercase);

            if ((_reportCreationTypes & ReportCreationTypes.Statistics) == ReportCreationTypes.Statistics)
                createList.Add(WorkflowsRes.StatisticsViewLowercase);

            var createString = string.Join($"{LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator} ", createList);

            var description = string.Empty;
            // Each non-zero combination of the two location bits has its own format, and each
            // format takes the joined list as its only argument.
            switch (_reportSaveLocations)
            {
                case (ReportSaveLocations.Database):
                    description = WorkflowsRes.ReportsActionSaveDBFormat;
                    break;
                case (ReportSaveLocations.File):
                    description = WorkflowsRes.ReportsActionSaveFileFormat;
                    break;
                case (ReportSaveLocations.Database | ReportSaveLocations.File):
                    description = WorkflowsRes.ReportsActionSaveDBAndFileFormat;
                    break;
            }

            // Going through the setter means PropertyChanged is raised only when the resulting
            // text actually differs.
            Description = string.Format(description, createString);
        }

        #endregion Private Methods 
    }
}
