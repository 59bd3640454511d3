/*
 * Holds one report's metadata (title, comment, dates, users, type, series count and signature) as
 * a serializable object that raises property-change notifications. Construct builds an instance
 * from a stored Report record and a caller-supplied key, and Update later refreshes the editable
 * fields from a loaded MTReport. The full report is not kept here: GetReport asks the owning
 * MTReportCollection for it. Serialize and Deserialize turn an instance into bytes and back
 * through a shared serializer helper.
 */
using VelleNix.Helpers;
using System;
using System.Linq;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Database;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class ReportFileDB : NotifyPropertyChangedBase
    {
        private string _Comment;
        private DateTime _Created;
        private DateTime _Modified;
        private string _CreateUser;
        private string _ModifiedUser;
        private int _ReportID;
        private string _Title;
        private int _SeriesCount;
        private Security.Signature _SignedUser;
        /// <summary>
        /// Owning collection passed in by the constructor; GetReport relies on it to load the full
        /// report for this entry.
        /// </summary>
        private MTReportCollection _parent;

        private ReportType _type;

        public ReportFileDB(MTReportCollection parent)
        {
            // Only the parent is set here; every metadata field stays at its default until
            // Construct or the setters fill it.
            this._parent = parent;
        }

        public string Comment
        {
            get { return _Comment; }
            set
            {
                // The early return on an equal value means PropertyChanged fires only on a real
                // change; the other notifying setters in this class follow the same pattern.
                if (value == _Comment) return;
                _Comment = value;
                OnPropertyChanged("Comment");
            }
        }

        public DateTime Created
        {
            get { return _Created; }
            set
            {
                if (value == _Created) return;
                _Created = value;
                OnPropertyChanged("Created");
            }
        }

        public DateTime Modified
        {
            get { return _Modified; }
            set
            {
                if (value == _Modified) return;
                _Modified = value;
                OnPropertyChanged("Modified");
            }
        }

        public string CreateUser
        {
            get { return _CreateUser; }
            set
            {
                if (value == _CreateUser) return;
                _CreateUser = value;
                OnPropertyChanged("CreateUser");
            }
        }

        public string ModifiedUser
        {
            get { return _ModifiedUser; }
            set
            {
                if (value == _ModifiedUser) return;
                _ModifiedUser = value;
                OnPropertyChanged("ModifiedUser");
            }
        }

        public int ReportID
        {
            get { return _ReportID; }
            // Unlike the other properties, ReportID neither compares values nor raises
            // PropertyChanged, so bound views are not told when it changes.
            set { _ReportID = value; }
        }

        public string Title
        {
            get { return _Title; }
            set
            {
                if (value == _Title) return;
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        public int SeriesCount
        {
            get { return _SeriesCount; }
            set
            {
                if (value == _SeriesCount) return;
                _SeriesCount = value;
                OnPropertyChanged("SeriesCount");
            }
        }

        public Security.Signature SignedUser
        {
            get { return _SignedUser; }
            set
            {
                if (value == _SignedUser) return;
                _SignedUser = value;
                OnPropertyChanged("SignedUser");
            }
        }

        public MTReport GetReport()
        {
            // The lookup is handed to the parent with this entry as the argument.
            return this._parent.GetReport(this);
        }

        public ReportType Type
        {
            get { return _type; }
            set
            {
                if (value == _type) return;
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public static ReportFileDB Construct(Report report, MTReportCollection parent, int key)
        {
            ReportFileDB r = new ReportFileDB(parent);
            r.Comment = report.Comment;
            // Created and Modified are converted with FromUTCBinary rather than copied as they
            // are.
            r.Created = report.Created.FromUTCBinary();
            r.Modified = report.Modified.FromUTCBinary();
            r.CreateUser = report.CreateUser;
            r.ModifiedUser = report.ModifiedUser;
            r.Title = report.Title;
            // The ID comes from the key argument, not from the report record.
            r.ReportID = key;
            // The stored numeric type is cast straight to the ReportType enum.
            r.Type = (ReportType)report.Type;
            // SeriesCount is the number of dataset view states in the report's collection at build
            // time.
            r.SeriesCount = report.Collection.DatasetViewStates.Count;
            // The signer is rebuilt from the report's stored Signatures data.
            r.SignedUser = LORRIRIA.Security.Signature.Deserialize(report.Signatures);
            return r;
        }

        /// <summary>
        /// Updates info with supplied report
        /// </summary>
        /// <param name="report">Report that contains the information to update with</param>
        public void Update(MTReport report)
        {
            // ReportID is left as it is, and since each value goes through its setter, only fields
            // that actually differ raise notifications.
            this.Comment = report.Comment;
            this.Created = report.CreatedDate;
            this.Modified = report.ModifiedDate;
            this.CreateUser = report.CreationUser;
            this.ModifiedUser = report.LastModifiedUser;
            this.Title = report.Title;
            this.Type = report.Type;
            //We don't update series and signed users, as this functionality does not exist in the UI yet
        }

        /// <summary>
        /// Reads an object from an array of bytes
        /// </summary>
        /// <param name="inbytes">array of bytes to read object from</param>
        /// <returns>Object</returns>
        public static ReportFileDB Deserialize(byte[] inbytes)
        {
            // The direct cast throws InvalidCastException if the bytes hold an object of another
            // type.
            return (ReportFileDB) Helper_Classes.SerializerHelper.DeserializeFromFile(inbytes);
        }

        /// <summary>
        /// Serializes an object to bytes
        /// </summary>
        public byte[] Serialize()
        {
            // The whole instance is passed to the helper, so every serializable field is written.
            return Helper_Classes.SerializerHelper.SerializeToFile(this);
        }
    }
}
