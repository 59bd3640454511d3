/*
 * Wraps a database Report as a bindable preview item, exposing its title, dates, users, comment,
 * type and signature for display and drag previews. The constructor subscribes to the report's
 * change events, and the handler re-raises them under this view model's own property names so
 * bindings refresh. The signature is deserialized lazily and cached until the report's Signatures
 * value changes. GetReport loads a separate report object from the repository by the same ID.
 */
using VelleNix;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelleNix.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    public class ReportDBPreviewViewModel : NotifyPropertyChangedBase, IHaveDatabaseKey, IDragPreviewImage, IReportPreview
    {
        #region Constants

        /// <summary>
        /// Names raised through OnPropertyChanged when the matching Report fields change; each
        /// equals the name of the view model property that exposes that field.
        /// </summary>
        public const string CREATED_DATE = "CreatedDate";
        public const string CREATION_USER = "CreationUser";
        public const string LAST_MODIFIED_USER = "LastModifiedUser";
        public const string MODIFIED_DATE = "ModifiedDate";
        public const string SIGNED_USER = "SignedUser";

        #endregion Constants

        #region Fields

        private Report _report;

        /// <summary>
        /// Static, so one icon is created on first use and shared by every instance.
        /// </summary>
        private static ImageSource _previewImage;

        private LORRIRIA.Helper_Classes.CommandsViewModel _childCommands;
        private Signature _signature;

        #endregion Fields

        #region Constructor

        public ReportDBPreviewViewModel(Report report, CommandsViewModel childCommands)
        {
            _report = report;

            // Without this subscription, edits made directly on the report would not reach bound
            // views.
            _report.PropertyChanged += _report_PropertyChanged;

            CommandsVM = childCommands;
        }

        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// Translates Report property names into this class's names, for example Created becomes
        /// CreatedDate. Names with no case, such as Comment, are forwarded unchanged.
        /// </summary>
        private void _report_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Report.Title):
                    OnPropertyChanged("Title");
                    break;

                case nameof(Report.Created):
                    OnPropertyChanged(CREATED_DATE);
                    break;

                case nameof(Report.CreateUser):
                    OnPropertyChanged(CREATION_USER);
                    break;

                case nameof(Report.Modified):
                    OnPropertyChanged(MODIFIED_DATE);
                    break;

                case nameof(Report.ModifiedUser):
                    OnPropertyChanged(LAST_MODIFIED_USER);
                    break;

                case nameof(Report.Signatures):
                    // Clearing the cached signature makes the next SignedUser read deserialize the
                    // new value instead of returning the stale one.
                    _signature = null;
                    OnPropertyChanged(SIGNED_USER);
                    // IsSigned is derived from SignedUser, so it must be re-raised alongside it.
                    OnPropertyChanged("IsSigned");
                    break;

                default:
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        #endregion Event Handlers

        #region Properties

        public CommandsViewModel CommandsVM
        {
            get { return _childCommands; }
            private set { _childCommands = value; }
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
                // Loads the dataset view states from the database on every read before counting
                // them.
                DatabaseManager.LoadDatasetViewStates(_report);

                return _report.Collection.DatasetViewStates.Count;
            }
        }

        public string Comment
        {
            get { return _report.Comment; }
            set
            {
                // Writing and notifying only on a real change avoids redundant refreshes when a
                // binding writes back the same text.
                if (_report.Comment != value)
                {
                    _report.Comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }

        public string Type
        {
            // Casts the stored numeric type to ReportType and returns that value's description
            // text rather than the enum name.
            get { return ((ReportType)_report.Type).GetDescription(); }
        }

        public bool IsSigned
        {
            // Reading this forces SignedUser to deserialize the signature if it is not cached yet.
            get { return SignedUser != null; }
        }

        public Signature SignedUser
        {
            get
            {
                if (_signature == null)
                {
                    // A null Signatures value is not cached, so it is checked again on each read.
                    if (_report.Signatures == null) { return null; }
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

        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                {
                    _previewImage = new BitmapImage(new Uri(@"pack://application:,,,/LORRIRIA;component/Resources/Images/Report32.png"));
                }
                return _previewImage;
            }
        }

        public string PreviewName
        {
            get { return Title; }
        }

        #endregion Properties

        /// <summary>
        /// Each call makes a fresh repository fetch by ReportID; it does not return the Report
        /// instance held by this view model.
        /// </summary>
        public MTReport GetReport()
        {
            return RepositoryHub.Report.Fetch(Report.ReportID);
        }
    }
}
