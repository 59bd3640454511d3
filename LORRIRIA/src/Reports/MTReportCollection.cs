/*
 * Keeps a set of reports plus a list of previews and serializes them through ISerializable as two
 * entries: the byte helper that stores the reports and the preview collection. When built from a
 * directory, the header report is taken from that directory, and at serialization time every
 * directory report is fetched from the repository into the helper before the previews are rebuilt.
 * When the helper raises ReportSaved, the matching preview is updated and the whole collection is
 * written again to OldFileName. Writing to disk wraps the collection in an MTFFCollectionReport.
 */
using VelleNix.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using MTCommon;
using LORRIRIA.Database;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Valid Report File that may be opened by OmegaReader
    /// </summary>
    [Serializable]
    public class MTReportCollection : NotifyPropertyChangedBase, IReportModifications, ISerializable
    {
        private Report HeaderDB
        {
            get { return _headerDB; }
            set { _headerDB = value; }
        }

        private ReportFileDB HeaderFile
        {
            // First throws if no preview has the CollectionHeader type. Name reads this only when
            // HeaderDB is null, which is the case after deserialization or after using the
            // parameterless constructor.
            get { return _previews.First(a => a.Type == ReportType.CollectionHeader); }
        }

        public ObservableCollection<ReportFileDB> Previews
        {
            get { return _previews; }
        }

        private List<byte[]> _reportStreams = new List<byte[]>();
        protected ByteBinSerializerHelper _helper = new ByteBinSerializerHelper();
        private Report _headerDB;

        public MTReportCollection()
        {
            _previews = new ObservableCollection<ReportFileDB>();
            _helper.ReportSaved += _helper_ReportSaved;
        }
        public MTReportCollection(RPTCollectionDirectory directory)
            : this()
        {
            _directory = directory;

            // Throws if the directory has no report whose integer Type equals CollectionHeader.
            HeaderDB = _directory.Reports.First(a => a.Type == (int)ReportType.CollectionHeader);
        }

        public string Name
        {
            get
            {
                if (HeaderDB != null)
                    return HeaderDB.Title;

                return HeaderFile.Title;
            }
        }
        protected void UpdateLastUser()
        {
            // Only raises the Modified flag; nothing about a user is recorded here.
            Modified = true;
        }

        public bool Modified
        {
            get { return _modified; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises no
                // PropertyChanged.
                if (value != _modified)
                {
                    _modified = value;
                    OnPropertyChanged("Modified");
                }
            }
        }

        void _helper_ReportSaved(object sender, ReportSavedEventArgs e)
        {
            Console.WriteLine(sender + ": For Report: " + e.Report + " Name: " + e.Report.Title);
            // The preview is matched by ReportID against the report's DatabaseKey, and First
            // throws if none matches. Save() then needs OldFileName to be set, or it throws
            // ArgumentException.
            _previews.First(a => a.ReportID == e.Report.DatabaseKey).Update(e.Report);
            Save();
        }

        #region Serialization
        private bool _modified;
        /// <summary>
        /// After deserialization _directory stays null, so GetObjectData skips the database
        /// rebuild.
        /// </summary>
        [NonSerialized]
        protected RPTCollectionDirectory _directory;

        protected MTReportCollection(SerializationInfo info, StreamingContext context)
        {
            // The keys must match those written in GetObjectData. This constructor doesn't chain
            // to the parameterless one, so the ReportSaved handler is attached here.
            _helper = (ByteBinSerializerHelper)info.GetValue("Reports", typeof(ByteBinSerializerHelper));
            _helper.ReportSaved += _helper_ReportSaved;
            _previews = (ObservableCollection<ReportFileDB>)info.GetValue("CollectionPreviews", typeof(ObservableCollection<ReportFileDB>));
        }


        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (_directory != null)
                BuildReportFromDB();

            info.AddValue("Reports", _helper);
            info.AddValue("CollectionPreviews", _previews);

            // A successful write of the object data clears Modified.
            Modified = false;
        }
        public virtual void AddReport(ReportDBPreviewViewModel model)
        {
            long key = _helper.StoreObject(model.GetReport());
            // The new preview's index is the current count, so with three previews it gets 3.
            Previews.Add(ReportFileDB.Construct(model.Report, this, Previews.Count));
        }

        private void BuildReportFromDB()
        {
            // The query is deferred, so each Fetch runs during the foreach below, and each result
            // is cast to MTReport there.
            var storedReports = from report in _directory.Reports
                                let serializableReport = RepositoryHub.Report.Fetch(report.ReportID)
                                select serializableReport;

            foreach (MTReport report in storedReports)
            {
                _helper.StoreObject(report);

            }

            int i = 0;

            // i++ runs once per report while the collection is built, giving indexes 0, 1, 2 in
            // directory order. This replaces the _previews instance, so Previews afterwards
            // returns the new collection.
            _previews = new ObservableCollection<ReportFileDB>(from report in _directory.Reports
                                                               select ReportFileDB.Construct(report, this, i++));
        }


        public byte[] Serialize()
        {
            return SerializerHelper.SerializeToFile(this);
        }

        public static MTReportCollection Deserialize(byte[] inBytes)
        {
            return (MTReportCollection)SerializerHelper.DeserializeFromFile(inBytes);
        }



        #endregion

        public MTReport GetReport(ReportFileDB fromPreview)
        {
            return _helper.FetchReportByKey(fromPreview.ReportID);
        }


        private ObservableCollection<ReportFileDB> _previews;



        /// <summary>
        /// Gets or sets the name of the old file.
        /// </summary>
        /// <value>The name of the old file.</value>
        public string OldFileName { get; set; }

        public void Save()
        {
            Save(OldFileName);
        }

        /// <summary>
        /// Saves the specified file as a MTFF file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void Save(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentException(ExceptionsRes.InvalidFileName);

            MTFFCollectionReport file = new MTFFCollectionReport(this);

            file.Save(fileName);
            // OldFileName changes only after file.Save returns, so a failed write keeps the
            // earlier name.
            OldFileName = fileName;
        }

    }
}
