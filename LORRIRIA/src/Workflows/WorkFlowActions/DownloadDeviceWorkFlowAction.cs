using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Database;
using Dataset = VelleNix.Dataset;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;

namespace LORRIRIA.Workflows.WorkFlowActions
{
  /// <summary>
  /// A workflow action that will download data from the devices and place the data in a database.
  /// </summary>
  [Serializable]
  public partial class DownloadDeviceWorkFlowAction : MultipleDeviceWorkFlowAction, ISerializable
  {
    #region Constants

    //Strings to use in serialization
    private const string DatabaseFolderPropertyString = "DatabaseFolder";

    #endregion

    #region Fields

    //The database folder to import the data to.
    private string _databaseFolder;

    #endregion

    #region Constructors

    public DownloadDeviceWorkFlowAction() { }

    /// <summary>
    /// Takes the serialized data for this object and makes a duplicate of it.
    /// </summary>
    /// <param name="info">The information about the serialized object.</param>
    /// <param name="context">The structure that describes the source and destination of a given serialized stream.</param>
    private DownloadDeviceWorkFlowAction(SerializationInfo info, StreamingContext context) : this()
    {
      // Only the folder entry is read back here; other entries are ignored, and a missing entry
      // leaves the folder null.
      foreach (SerializationEntry entry in info)
      {
        if (entry.Name == DatabaseFolderPropertyString)
        {
          DatabaseFolder = info.GetString(entry.Name);
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The friendly name of the object
    /// </summary>
    public override string Name { get { return WorkflowsRes.DownloadActionName; } }

    /// <summary>
    /// The database folder to download to.
    /// </summary>
    public string DatabaseFolder
    {
      get { return _databaseFolder; }
      set
      {
        // Assigning the same folder again raises no change notification.
        if (Equals(_databaseFolder, value)) { return; }

        _databaseFolder = value;
        OnPropertyChanged(DatabaseFolderPropertyString);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Downloads data from connected devices and saves it to a database.
    /// </summary>
    protected override void Execute(Device d, WorkFlow workflow)
    {
      //if duplicate dataset, throw exception
      if (DatabaseManager.CheckForDuplicateDataset(d))
      {
        throw new ArgumentException(string.Format(WorkflowsRes.DataPreviouslyImportedFormat, d.SerialNumber, d.ID));
      }
      // Downloading while the device is busy must wait until it is free.
      ExtensionMethods.WaitUntilNotBusy(d);
      Dataset dataset = d.Download();
      // The dataset is already downloaded before the folder is looked up, so if no folder matches,
      // the download is done but nothing is imported, counted or audited.
      DSDirectory folder = DatabaseManager.GetDatasetFolder(DatabaseFolder);
      if (folder != null)
      {
        // Statistics and the first audit entry are written before the import, so a failing import
        // still leaves the download recorded.
        StatisticsManager.UsageStats.AppendDownloadStatistics(dataset);
        string str = string.Format(AuditTrailRes.DownloadedDataFromDeviceFormat, d.SerialNumber, d.ID);
        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, str));
        DatabaseManager.ImportDataset(dataset, folder);
        str = string.Format(AuditTrailRes.ImportedDataForDeviceFormat, d.SerialNumber, d.ID);
        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, str));
      }
    }

    /// <summary>
    /// Clones the action so that it can be put in another workflow.
    /// </summary>
    /// <returns>A clone of the action.</returns>
    public override WorkFlowAction Clone()
    {
      DownloadDeviceWorkFlowAction download = new DownloadDeviceWorkFlowAction();
      // Only the folder is copied; the clone starts otherwise fresh.
      download.DatabaseFolder = DatabaseFolder; 
      return download;
    }

    /// <summary>
    /// Processes the action into a format that can be serialized and written to the configuration file.
    /// </summary>
    /// <param name="info">All the information to serialize this action.</param>
    /// <param name="context">The structure that describes the source and destination of a given serialized stream.</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Base data goes first so this action's folder is stored alongside whatever the base class
      // writes.
      base.GetObjectData(info, context);
      info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
    }

    #endregion
  }
}
