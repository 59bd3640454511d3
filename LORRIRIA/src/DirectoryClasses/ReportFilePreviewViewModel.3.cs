/*
 * Wraps a report record as a bindable preview item, exposing its title, dates, users, series
 * count, comment and signature. The constructor subscribes to the record's change notifications.
 * The handler re-raises each one under this class's property name, so bound views refresh whenever
 * the record changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses {

  public class ReportFilePreviewViewModel : MTCommon.NotifyPropertyChangedBase, IDragPreviewImage, IReportPreview {

    #region Field(s)

    private readonly ReportFileDB _report;
    private static ImageSource _previewImage;

    #endregion

    public ReportFilePreviewViewModel(ReportFileDB report) {
      _report = report;
      _report.PropertyChanged += _report_PropertyChanged;
    }

    /// <summary>
    /// Maps record property names onto the names exposed here. For example, a change to
    /// ModifiedUser raises LastModifiedUser. Any other name, such as Title or SeriesCount, is
    /// forwarded unchanged because a property of the same name exists here.
    /// </summary>
    private void _report_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      switch (e.PropertyName) {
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

    internal ReportFileDB Report => _report;

    /// <summary>
    /// Assignments are ignored, and the title always comes from the record.
    /// </summary>
    public string Title { get => _report.Title; set { } }

    public DateTime CreatedDate => _report.Created;

    public string CreationUser => _report.CreateUser;

    public DateTime ModifiedDate => _report.Modified;

    public string LastModifiedUser => _report.ModifiedUser;

    public int SeriesCount => _report.SeriesCount;

    public string Comment { 
      get => _report.Comment;
      set {
        if (_report.Comment != value) {
          _report.Comment = value;
          OnPropertyChanged(nameof(Comment));
        }
      }
    }

    public string Type => _report.Type.ToString();

    public Signature SignedUser => _report.SignedUser;

    public bool IsSigned => _report.SignedUser != null;

    /// <summary>
    /// The field is static, so the icon is built on the first request and then shared by every
    /// instance.
    /// </summary>
    public ImageSource PreviewImage => _previewImage ?? (_previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PRIRONOR;component/Resources/Report.ico")));

    public string PreviewName => Title;

    public MTReport GetReport() => Report.GetReport();
  }
}
