/*
 * Keeps a change-notifying summary of one stored report, so a report list can show its details
 * without loading the whole report. Construct builds it from a stored Report record and its key,
 * Update refreshes it from a loaded MTReport, and GetReport asks the owning collection for the
 * full report. Serialize and Deserialize convert it to and from bytes through SerializerHelper.
 */
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System;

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

		private int dps;

		private string _Title;

		private int _SeriesCount;

		private Signature _SignedUser;

		/// <summary>
		/// The owning collection; GetReport depends on it, so it must be set before that call.
		/// </summary>
		private MTReportCollection _parent;

		private ReportType _type;

		public string Comment
		{
			get
			{
				return _Comment;
			}
			set
			{
				// Raises the change event only when the text actually changes, so assigning the
				// same value twice notifies once. The other setters follow the same rule.
				if (!(value == _Comment))
				{
					_Comment = value;
					OnPropertyChanged("Comment");
				}
			}
		}

		public DateTime Created
		{
			get
			{
				return _Created;
			}
			set
			{
				if (!(value == _Created))
				{
					_Created = value;
					OnPropertyChanged("Created");
				}
			}
		}

		public DateTime Modified
		{
			get
			{
				return _Modified;
			}
			set
			{
				if (!(value == _Modified))
				{
					_Modified = value;
					OnPropertyChanged("Modified");
				}
			}
		}

		public string CreateUser
		{
			get
			{
				return _CreateUser;
			}
			set
			{
				if (!(value == _CreateUser))
				{
					_CreateUser = value;
					OnPropertyChanged("CreateUser");
				}
			}
		}

		public string ModifiedUser
		{
			get
			{
				return _ModifiedUser;
			}
			set
			{
				if (!(value == _ModifiedUser))
				{
					_ModifiedUser = value;
					OnPropertyChanged("ModifiedUser");
				}
			}
		}

		public int ReportID
		{
			get
			{
				return dps;
			}
			// Unlike the other properties, this setter raises no change event.
			set
			{
				dps = value;
			}
		}

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				if (!(value == _Title))
				{
					_Title = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public int SeriesCount
		{
			get
			{
				return _SeriesCount;
			}
			set
			{
				if (value != _SeriesCount)
				{
					_SeriesCount = value;
					OnPropertyChanged("SeriesCount");
				}
			}
		}

		public Signature SignedUser
		{
			get
			{
				return _SignedUser;
			}
			set
			{
				// Compares by reference, so a different Signature instance with equal content
				// still counts as a change.
				if (!ReferenceEquals(value, _SignedUser))
				{
					_SignedUser = value;
					OnPropertyChanged("SignedUser");
				}
			}
		}

		public ReportType Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (value != _type)
				{
					_type = value;
					OnPropertyChanged("Type");
				}
			}
		}

		public ReportFileDB(MTReportCollection parent)
		{
			_parent = parent;
		}

		public MTReport GetReport()
		{
			return _parent.GetReport(this);
		}

		public static ReportFileDB Construct(Report report, MTReportCollection parent, int key)
		{
			ReportFileDB reportFileDB = new ReportFileDB(parent);
			reportFileDB.Comment = report.Comment;
			// The stored dates are in a UTC binary form and are converted here before assignment.
			reportFileDB.Created = report.Created.FromUTCBinary();
			reportFileDB.Modified = report.Modified.FromUTCBinary();
			reportFileDB.CreateUser = report.CreateUser;
			reportFileDB.ModifiedUser = report.ModifiedUser;
			reportFileDB.Title = report.Title;
			reportFileDB.ReportID = key;
			// The stored type value is cast to the ReportType enum.
			reportFileDB.Type = (ReportType)report.Type;
			// The series count is the number of dataset view states in the report's collection.
			reportFileDB.SeriesCount = report.Collection.DatasetViewStates.Count;
			reportFileDB.SignedUser = Signature.Deserialize(report.Signatures);
			return reportFileDB;
		}

		public void Update(MTReport report)
		{
			// ReportID, SeriesCount and SignedUser are left unchanged here. Only the listed fields
			// are copied from the loaded report, and each one raises its change event only if its
			// value differs.
			Comment = report.Comment;
			Created = report.CreatedDate;
			Modified = report.ModifiedDate;
			CreateUser = report.CreationUser;
			ModifiedUser = report.LastModifiedUser;
			Title = report.Title;
			Type = report.Type;
		}

		public static ReportFileDB Deserialize(byte[] inbytes)
		{
			return (ReportFileDB)SerializerHelper.DeserializeFromFile(inbytes);
		}

		public byte[] Serialize()
		{
			return SerializerHelper.SerializeToFile(this);
		}
	}
}
