/*
 * Wraps a ReportFileDB as a preview view model for lists and drag previews. Most properties read
 * straight through to the report, and the report's PropertyChanged events are forwarded, with some
 * report names translated into this class's property names. The preview image is loaded once and
 * shared by every instance, and GetReport hands back the report's own MTReport.
 */
using MTCommon;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System;
using System.Windows.Media;

namespace LORRIRIA.DirectoryClasses
{
	public class ReportFilePreviewViewModel : NotifyPropertyChangedBase, IReportPreview, IDragPreviewImage
	{ 
		private readonly ReportFileDB _report;

        public ReportFilePreviewViewModel(ReportFileDB report)
		{
            _report = report;
            _report.PropertyChanged += _report_PropertyChanged;
		}

        void _report_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Most names are raised under the same name; report names that differ from this view
            // model's property names are raised under the view model's names instead.
            switch(e.PropertyName)
            {
                case ReportFileDB.ColorSchemePropName:
                    OnPropertyChanged(ReportFileDB.ColorSchemePropName);
                    break;
                case ReportFileDB.SortFieldsPropName:
                    OnPropertyChanged(ReportFileDB.SortFieldsPropName);
                    break;
                case ReportFileDB.SeriesPropName:
                    OnPropertyChanged(ReportFileDB.SeriesPropName);
                    break;
                // For example, a change to the report's ModifiedUser is raised here as
                // LastModifiedUser, so bindings to the view model's name refresh.
                case nameof(ReportFileDB.ModifiedUser):
                    OnPropertyChanged(nameof(LastModifiedUser));
                    break;
                case nameof(ReportFileDB.Modified):
                    OnPropertyChanged(nameof(ModifiedDate));
                    break;
                case nameof(ReportFileDB.CreateUser):
                    OnPropertyChanged(nameof(CreationUser));
                    break;
                default:
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }
        internal ReportFileDB Report { get { return _report;} }
		public string Title
		{
			get { return _report.Title; }
			// Writes are ignored, so the title cannot be changed through this view model.
			set { }
		}
		public DateTime CreatedDate
		{
			get { return _report.Created; }
		}
		public string CreationUser
		{
			get { return _report.CreateUser; }
		}
		public DateTime ModifiedDate
		{
			get { return _report.Modified; }
		}
		public string LastModifiedUser
		{
			get { return _report.ModifiedUser; }
		}
        public int SeriesCount
        {
            get { return _report.SeriesCount; }
        }
        public string Comment
        {
            get { return  _report.Comment; }
            set
            {
                // Writes through to the report only when the text differs; if the report also
                // raises its own Comment change, the forwarding handler raises Comment a second
                // time.
                if (_report.Comment != value)
                {
                    _report.Comment  = value;
                    OnPropertyChanged(nameof(Comment));
                }
            }
        }
		public string Type
		{
			// The report's type value as text, through its ToString.
			get { return _report.Type.ToString(); }
		}

        public Signature SignedUser
        {
            get { return _report.SignedUser; }
        }
        public bool IsSigned
        {
            // Signed status is derived from whether a signer is recorded on the report.
            get { return _report .SignedUser!= null; }
        }
        #region Static Properties
        /// <summary>
        /// Static, so the first PreviewImage read from any instance loads the image from the
        /// resource path, and every later read from any instance returns that same image.
        /// </summary>
        static ImageSource _previewImage = null;
        public ImageSource PreviewImage
        {
            get {
                if (_previewImage == null)
                    _previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(Resources.ReportPreviewImagePath));
                return _previewImage;
            }
        }
	    /// <summary>
	    /// Drag previews show the same text as Title.
	    /// </summary>
	    public string PreviewName { get { return Title;} }
	    #endregion

        public MTReport GetReport()
        {
            // Delegates to the wrapped report to produce the MTReport.
            return Report.GetReport();
        }
    }
}
