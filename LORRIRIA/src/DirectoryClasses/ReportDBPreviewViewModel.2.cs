/*
 * Wraps a database Report as a bindable preview item, reading title, dates, users, type, comment
 * and signature straight from the Report. The constructor subscribes to the Report's
 * PropertyChanged, and the handler re-raises each change under this view model's property names. A
 * signature change first clears the cached signature, so SignedUser and IsSigned are re-read.
 * GetReport looks up the full report by its ID.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{
	public class ReportDBPreviewViewModel : MTCommon.NotifyPropertyChangedBase, IHaveDatabaseKey, IReportPreview, IDragPreviewImage
	{
        /// <summary>
        /// Each constant equals the name of a property below; MODIFIED_DATE and SIGNED_USER are
        /// raised from the report handler.
        /// </summary>
        public const string CREATED_DATE = "CreatedDate";
        public const string CREATION_USER = "CreationUser";
        public const string LAST_MODIFIED_USER = "LastModifiedUser";
        public const string MODIFIED_DATE = "ModifiedDate";
        public const string SIGNED_USER = "SignedUser";

		private Report _report;
		private CommandsViewModel _commandsVM;
		private Signature _signature;
		/// <summary>
		/// Static, so one image is shared by every instance and loaded on the first PreviewImage
		/// read.
		/// </summary>
		private static ImageSource _previewImage;

		public ReportDBPreviewViewModel(Report report, CommandsViewModel childCommands)
		{
			_report = report;

			_report.PropertyChanged += _report_PropertyChanged;

			CommandsVM = childCommands;
		}

		void _report_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case MTDB.DB.FLD_Report.TITLE:
					OnPropertyChanged(nameof(Title));
					break;
				case MTDB.DB.FLD_COMMENT:
					OnPropertyChanged(nameof(Comment));
					break;
				case MTDB.DB.FLD_Report.REPORT_TYPE:
					OnPropertyChanged(nameof(Type));
					break;
				case MTDB.DB.FLD_Report.MODIFIED:
					OnPropertyChanged(MODIFIED_DATE);
					break;
				case MTDB.DB.FLD_Report.SIGNATURES:
					// Clearing the cache makes the next SignedUser read deserialize the new
					// signature data.
					_signature = null;
					OnPropertyChanged(SIGNED_USER);
					OnPropertyChanged(nameof(IsSigned));
					break;
				default:
					// Unmapped field names are forwarded unchanged, so they reach a binding only
					// if they match a property name here.
					OnPropertyChanged(e.PropertyName);
					break;
			}
		}

		public LORRIRIA.Helper_Classes.CommandsViewModel CommandsVM
		{
			get { return _commandsVM; }
			private set { _commandsVM = value; }
		}

        internal Report Report
		{
			get { return _report; }
		}

		public string Title
		{
			get { return _report.Title; }
			set { }
		}

		public DateTime CreatedDate
		{
			get { return _report.Created.FromUTCBinary(); }
		}

		public string CreationUser
		{
			get { return _report.CreateUser; }
		}

		public DateTime ModifiedDate
		{
			get { return _report.Modified.FromUTCBinary(); }
		}

		public string LastModifiedUser
		{
			get { return _report.ModifiedUser; }
		}

		public int SeriesCount
		{
			get
			{
                // The view states are loaded on every read before counting, so this getter touches
                // the database each time.
                MTDB.LoadDatasetViewStates(_report);

				return _report.Collection.DatasetViewStates.Count;
			}
		}

		public string Comment
		{
			get { return _report.Comment; }
			set
			{
				if (_report.Comment != value)
				{
					_report.Comment = value;
					OnPropertyChanged(MTDB.DB.FLD_COMMENT);
				}
			}
		}

		public string Type
		{
			// Casts the stored number to ReportType and returns that value's description text.
			get { return ((ReportType)_report.Type).GetDescription(); }
		}

		public bool IsSigned
		{
            // Reading SignedUser here may trigger the first deserialization.
            get { return SignedUser != null; }
		}

		public Signature SignedUser
		{
			get
			{
				if (_signature == null)
				{
                    // A null result is not cached, so each read rechecks the report until
                    // signatures exist.
                    if (_report.Signatures == null)
                    {
                        return null;
                    }
					_signature = Signature.Deserialize(_report.Signatures);
				}
				return _signature;
			}
		}

		public long DatabaseKey
		{
			get { return _report.ReportID; }
			set { }
		}

        public System.Windows.Media.ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                {
                    _previewImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Graphitti_16.png"));
                }

                return _previewImage;
            }
        }


        public string PreviewName
        {
            get { return Title; }
        }

        public MTReport GetReport()
        {
            // Fetches the report by ID on every call rather than reusing the wrapped Report.
            return MTReportFactory.Report.Fetch(Report.ReportID);
        }
	}
}
