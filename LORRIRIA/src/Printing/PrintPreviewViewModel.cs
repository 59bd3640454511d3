/*
 * Builds and shows a print preview for a report, and prints it. The view model holds a
 * ReportPaginator, a PrintSettingsViewModel built from the passed options, and a legend flag. It
 * rebuilds the preview whenever the settings view model raises PropertyChanged or ShowLegend
 * changes. Each rebuild renders the paginator's preview paginator into an in-memory XPS package,
 * registered in PackageStore under one fixed URI, and exposes the resulting fixed document
 * sequence as Document. Printing goes through a WPF PrintDialog, using the chosen page size and
 * orientation, optionally limited to a user page range.
 */
using MTCommon;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using ObdaLio.Helpers;

namespace LORRIRIA.Printing
{
    public class PrintPreviewViewModel : NotifyPropertyChangedBase, IDisposable
    {
        #region Fields

        private IDocumentPaginatorSource _Document;
        private ReportPaginator _paginator;
        private PrintSettingsViewModel _settingsViewModel;
        private bool _showLegend;
        /// <summary>
        /// A single fixed URI is reused for every rebuild, so the package registered under it by
        /// the previous build must be removed before the next one is added.
        /// </summary>
        private const string PACKAGE_URI_STRING = "memorystream://data.xps";
        private readonly Uri packageUri = new Uri(PACKAGE_URI_STRING);
        /// <summary>
        /// The stream, the package and the document below belong to this instance. They live from
        /// one build until the next build or Dispose, and are released together by
        /// FinishPrintDocument.
        /// </summary>
        private MemoryStream xpsStream;
        private Package package;
        private XpsDocument _currentDocument;

        #endregion

        #region Constructors

        public PrintPreviewViewModel(ReportPaginator element, PrintOptions printOptions, bool showLegend)
        {
            PrintMe = new RelayCommand(PrintDocument);
            SetDefaultCommand = new RelayCommand(SetDefault);

            // The paginator is assigned before the settings are built and before the first
            // refresh, because ForceDocumentRefresh reads its PageSize, Padding and Report.
            Paginator = element;

            _settingsViewModel = new PrintSettingsViewModel(printOptions);
            _settingsViewModel.PropertyChanged += SettingsViewModel_PropertyChanged;

            _showLegend = showLegend;

            // The first preview is built last, because the refresh reads the paginator, the
            // settings view model and the legend flag, and all three must already be set.
            ForceDocumentRefresh();
        }

        #endregion

        #region Properties


        public IDocumentPaginatorSource Document
        {
            get => _Document;
            set
            {
                // Assigning the same instance again raises no notification.
                if (value == _Document) return;
                _Document = value;
                OnPropertyChanged(nameof(Document));
            }
        }

        public ReportPaginator Paginator
        {
            get => _paginator;
            set
            {
                if (value == _paginator) return;
                _paginator = value;
                OnPropertyChanged(nameof(Paginator));
            }
        }
        public ICommand PrintMe { get; private set; }
        public ICommand SetCustomMargin { get; private set; }
        public ICommand SetDefaultCommand { get; private set; }

        public PrintSettingsViewModel SettingsViewModel
        {
            get => _settingsViewModel;
        }

        public bool HasLegend
        {
            get
            {
                // Only graph reports have a legend; ForceDocumentRefresh relies on this when it
                // casts the paginator to MTGraphPaginator.
                return Paginator.Report.Type == ReportType.Graph;
            }
        }

        public bool ShowLegend
        {
            get => _showLegend;
            set
            {
                if (_showLegend == value) return;
                _showLegend = value;

                OnPropertyChanged(nameof(ShowLegend));
                // Rebuilds the preview so the legend appears or disappears at once. The
                // notification is raised first.
                ForceDocumentRefresh();
            }
        }

        #endregion

        #region Methods

        private void PrintDocument(object o)
        {
            // Users may type a page range. On OK, the page size and orientation chosen in the
            // preview overwrite the dialog's ticket; a null selection leaves the dialog's own
            // value in place.
            PrintDialog pDialog = new PrintDialog();
            pDialog.UserPageRangeEnabled = true;

            if (pDialog.ShowDialog() == true)
            {
                PageSizeITHolder previewPageSize = _settingsViewModel.SelectedPageSize;
                OrientationITHolder previewOrientation = _settingsViewModel.SelectedOrientation;

                if (previewPageSize != null)
                {
                    pDialog.PrintTicket.PageMediaSize = previewPageSize.Size;
                }

                if (previewOrientation != null)
                {
                    pDialog.PrintTicket.PageOrientation = previewOrientation.Orientation;
                }

                try
                {

                    // For a user range, the paginator is wrapped so only the requested pages are
                    // sent. Either way the full Paginator is printed, not the preview paginator,
                    // with the report title as the job name.
                    if (pDialog.PageRangeSelection == PageRangeSelection.UserPages)
                    {
                        pDialog.PrintDocument(new PageRangeDocumentPaginator(Paginator, pDialog.PageRange), Paginator.Report.Title);
                    }
                    else
                    {
                        pDialog.PrintDocument(Paginator, Paginator.Report.Title);
                    }

                }
                catch (PrintQueueException)
                {
                    // Print queue failures get a fixed message without details.
                    MessageBox.Show(PrintingRes.ReportCouldNotBePrinted, Resources.UnableToPrint);
                }
                catch (Exception e)
                {
                    // Any other failure shows its own message inside the formatted text.
                    MessageBox.Show(String.Format(PrintingRes.ReportCouldNotBePrintedErrorFormat, e.Message), Resources.UnableToPrint);
                }
            }
        }

        /// <summary>
        /// Pushes the current settings into the paginator and rebuilds the preview. If the build
        /// fails, the previous size and padding are put back and the preview is rebuilt with them.
        /// If that second build also fails, only an error message is shown.
        /// </summary>
        private void ForceDocumentRefresh()
        {
            // The current size and padding are saved before being overwritten, so they can be put
            // back if the preview cannot be built with the new values.
            Size prevSize = Paginator.PageSize;
            Thickness prevPaging = Paginator.Padding;

            // The page size comes from the settings' ticket, and the padding from the selected
            // margin. Each setter calls the paginator's change hook only when the value actually
            // differs.
            Paginator.PageSize = PrintHelper.GetPrintSize(_settingsViewModel.PrintTicket);
            Paginator.Padding = _settingsViewModel.SelectedThickness.Thickness;

            if (HasLegend)
            {
                (Paginator as MTGraphPaginator).UpdateLegendVisibility(ShowLegend);
            }

            try
            {
                // GetPreviewPaginator returns the paginator itself unless a subclass overrides it.
                Document = GetPrintDocument(Paginator.GetPreviewPaginator());
            }
            catch (Exception e)
            {
                /*Restore previous settings.*/
                Paginator.PageSize = prevSize;
                // Restoring goes through the same setters, so the change hooks run again with the
                // old values.
                Paginator.Padding = prevPaging;

                try
                {
                    Document = GetPrintDocument(Paginator.GetPreviewPaginator());
                }
                catch (Exception retryError)
                {
                    // The retry failed as well: only the retry's error is shown, and the method
                    // returns without a new Document.
                    MessageBox.Show(PrintingRes.UnableToLoadPrintPreviewColon + Environment.NewLine + Environment.NewLine + retryError.GetInnerMessage(), Resources.UnableToLoad);
                    return;
                }

                // Reached only when the retry succeeded. The message reports the original error
                // and notes that the previous settings were restored.
                MessageBox.Show(PrintingRes.UnableToLoadPrintPreviewColon + Environment.NewLine + Environment.NewLine + e.GetInnerMessage() + Environment.NewLine + Environment.NewLine + PrintingRes.PreviousSettingsRestored, Resources.UnableToLoad);
            }
        }

        /// <summary>
        /// Releases the previous package, then opens a new package over a fresh memory stream. The
        /// package is registered under packageUri, and the XpsDocument is created with that URI.
        /// The paginator is written into it, and its fixed document sequence is returned. The
        /// XpsDocument is closed here, but the package and stream are kept until the next call or
        /// Dispose.
        /// </summary>
        private FixedDocumentSequence GetPrintDocument(DocumentPaginator data)
        {
            if (_currentDocument != null)
            {
                FinishPrintDocument();
            }

            xpsStream = new System.IO.MemoryStream();
            package = Package.Open(xpsStream, FileMode.Create, FileAccess.ReadWrite);
            PackageStore.AddPackage(packageUri, package);

            _currentDocument = new XpsDocument(package, System.IO.Packaging.CompressionOption.Maximum, PACKAGE_URI_STRING);
            XpsDocumentWriter docWriter = XpsDocument.CreateXpsDocumentWriter(_currentDocument);

            PrintTicket p = new PrintTicket();
            // PrintTicket sizes use 1/96-inch units, the same as WPF sizes, so the paginator's
            // size passes through unchanged. For example, 816 x 1056 is 8.5 x 11 inches.
            p.PageMediaSize = new PageMediaSize(data.PageSize.Width, data.PageSize.Height);

            docWriter.Write(data, p);
            

            FixedDocumentSequence sequence = _currentDocument.GetFixedDocumentSequence();
            _currentDocument.Close();
            return sequence;
        }

        /// <summary>
        /// Unregisters the URI, disposes the package, then disposes the stream. Each step is
        /// null-checked and clears its field, so calling this twice, or before any build, does
        /// nothing.
        /// </summary>
        private void FinishPrintDocument()
        {
            if (_currentDocument != null)
            {
                PackageStore.RemovePackage(packageUri);
                _currentDocument = null;
            }

            if (package != null)
            {
                ((IDisposable)package).Dispose();
                package = null;
            }

            if (xpsStream != null)
            {
                xpsStream.Dispose();
                xpsStream = null;
            }
        }

        private void SetDefault(object a)
        {
            // Proceeds only on an explicit Yes.
            if (MessageBox.Show(Resources.ConfirmChangeDefault, CoolingFlagsRes.ChangeDefaultCoolingFlagsTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
            ReportPrintOptions p = Preferences.PrintSettings;
            // The legend flag is stored for all report types; the page options are stored only
            // under this report's type.
            p.ShowLegend = ShowLegend;

            // GetOptions returns a cloned ticket, so later edits in this preview do not change the
            // stored defaults.
            p.UpdateSettings(Paginator.Report.Type, _settingsViewModel.GetOptions());

			Preferences.PrintSettings = p;
        }
        
        /// <summary>
        /// Any property change on the settings view model, not just a selection, triggers a full
        /// rebuild of the preview.
        /// </summary>
        private void SettingsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ForceDocumentRefresh();
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Releases the preview package and stream, and unsubscribes so the settings view model no
        /// longer triggers rebuilds. The paginator is not disposed here.
        /// </summary>
        public void Dispose()
        {
            FinishPrintDocument();
            _settingsViewModel.PropertyChanged -= SettingsViewModel_PropertyChanged;
        }

        #endregion

    }
}
