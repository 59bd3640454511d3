using System;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using MTCommon;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using VelleNix.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// Provides data for data grid binding for the report file preview.
    /// </summary>
    public class ReportFilePreviewViewModel : NotifyPropertyChangedBase, IDragPreviewImage, IReportPreview
    {
        private ReportFileDB _report;
        private static ImageSource _previewImage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportFilePreviewViewModel" /> class.
        /// </summary>
        /// <param name="report">The report file.</param>
        public ReportFilePreviewViewModel(ReportFileDB report)
        {
            _report = report;
            // The handler subscribes to the report and is never removed, so the report keeps this
            // view model alive for as long as it lives.
            _report.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_report_PropertyChanged);
        }

        void _report_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Report property names are mapped to the names this view model exposes; any other
            // name is forwarded unchanged, so it only reaches the grid if this class has a
            // property with that name.
            switch (e.PropertyName)
            {
                // A change of the signer is raised under the signer and the signed flag.
                case nameof(ReportFileDB.SignedUser):
                    OnPropertyChanged(nameof(SignedUser));
                    OnPropertyChanged(nameof(IsSigned));
                    break;
                case "SignatureId": 
                    OnPropertyChanged(nameof(IsSigned));
                    break;
                case "Title":
                    OnPropertyChanged(nameof(Title));
                    OnPropertyChanged(nameof(PreviewName));
                    break;
                case nameof(ReportFileDB.Created):
                    OnPropertyChanged(nameof(CreatedDate));
                    break;
                case nameof(ReportFileDB.Modified):
                    OnPropertyChanged(nameof(ModifiedDate));
                    break;
                case nameof(ReportFileDB.CreateUser):
                    OnPropertyChanged(nameof(CreationUser));
                    break;
                case nameof(ReportFileDB.ModifiedUser):
                    OnPropertyChanged(nameof(LastModifiedUser));
                    break;
                default:
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets the report.
        /// </summary>
        /// <value>The report.</value>
        internal ReportFileDB Report
        {
            get { return _report; }
        }

        /// <summary>
        /// Gets the report title.
        /// </summary>
        /// <value>The report title.</value>
        public string Title
        {
            get { return _report.Title; }
            // The setter discards the value; it is present only so bindings that expect a writable
            // Title accept it.
            set { }
        }

        /// <summary>
        /// Gets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        public DateTime CreatedDate
        {
            get { return _report.Created; }
        }

        /// <summary>
        /// Gets the creation user.
        /// </summary>
        /// <value>The creation user.</value>
        public string CreationUser
        {
            get { return _report.CreateUser; }
        }

        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        /// <value>The last modified date.</value>
        public DateTime ModifiedDate
        {
            get { return _report.Modified; }
        }

        /// <summary>
        /// Gets the last modified user.
        /// </summary>
        /// <value>The last modified user.</value>
        public string LastModifiedUser
        {
            get { return _report.ModifiedUser; }
        }

        /// <summary>
        /// Gets the number of experiments.
        /// </summary>
        /// <value>The number of experiments.</value>
        public int SeriesCount
        {
            get { return _report.SeriesCount; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get { return _report.Comment; }
            set
            {
                // Only a real change is written through and raised, so setting an equal comment
                // raises no event.
                if (_report.Comment != value)
                {
                    _report.Comment = value;
                    OnPropertyChanged(nameof(Comment));
                }
            }
        }

        /// <summary>
        /// Gets the report type.
        /// </summary>
        /// <value>The type.</value>
        public string Type
        {
            get { return _report.Type.ToString(); }
        }

        public Signature SignedUser
        {
            get { return _report.SignedUser; }
        }

        public bool IsSigned
        {
            // Signed means a signature record is present, not that a signature id is set.
            get { return _report.SignedUser != null; }
        }

        public ImageSource PreviewImage
        {
            get
            {
                // The icon is static and loaded on first use, so every preview of every report
                // shares one image.
                if (_previewImage == null)
                {
                    _previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/RTF-docs-icon.png"));
                }

                return _previewImage;
            }
        }

        public string PreviewName
        {
            // Follows Title; a report Title change is raised as PreviewName.
            get { return Title; }
        }

        public MTReport GetReport()
        {
            return Report.GetReport();
        }

        #endregion

    }
}
