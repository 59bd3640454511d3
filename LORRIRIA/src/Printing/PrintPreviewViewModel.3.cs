/*
 * Builds the print preview for a report and sends it to the printer. A `ReportPaginator` supplies
 * the pages, and a `PrintSettingsViewModel` supplies the page size, orientation and margin. Each
 * settings change, and each legend toggle, calls `ForceDocumentRefresh`. That pushes the settings
 * into the paginator and renders it to an in-memory XPS package, which becomes the bindable
 * `Document`. Only one package exists at a time, registered in `PackageStore` under a fixed URI,
 * so each render first releases the previous one. `Dispose` releases the last package.
 */
using MTCommon;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using ObdaLio.Helpers;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace LORRIRIA.Printing
{
    public class PrintPreviewViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private IDocumentPaginatorSource _Document;
        private ReportPaginator _paginator;
        private ICommand _printMe;
        private ICommand _setCustomMargin;
        private ICommand _setDefaultCommand;
        private PrintSettingsViewModel _settingsViewModel;
        private bool _showLegend;

        /// <summary>
        /// Fixed URI under which the in-memory package is registered in `PackageStore`; because it
        /// never varies, only one preview package may be registered at once.
        /// </summary>
        private const string PACKAGE_URI_STRING = "memorystream://data.xps";
        private MemoryStream xpsStream;
        private Package package;
        private XpsDocument _currentDocument;
        private readonly Uri packageUri = new Uri(PACKAGE_URI_STRING);

        /// <summary>
        /// `Paginator` must be set and the settings view model built before `ForceDocumentRefresh`,
        /// because the refresh reads both. The handler is attached only after the settings view
        /// model's constructor has run, so selections made inside that constructor do not trigger a
        /// refresh.
        /// </summary>
        public PrintPreviewViewModel(ReportPaginator element, PrintOptions printOptions, bool showLegend)
        {
            PrintMe = new RelayCommand(PrintDocument);
            SetDefaultCommand = new RelayCommand(SetDefault);
            Paginator = element;
            _settingsViewModel = new PrintSettingsViewModel(printOptions);
            _settingsViewModel.PropertyChanged += SettingsViewModel_PropertyChanged;

            _showLegend = showLegend;

            ForceDocumentRefresh();
        }

        public IDocumentPaginatorSource Document
        {
            get { return _Document; }
            set
            {
                if (value == _Document) return;

                _Document = value;

                OnPropertyChanged(nameof(Document));
            }
        }

        public ReportPaginator Paginator
        {
            get { return _paginator; }
            set
            {
                if (value == _paginator) return;

                _paginator = value;

                OnPropertyChanged(nameof(Paginator));
            }
        }

        public ICommand PrintMe
        {
            get { return _printMe; }
            private set { _printMe = value; }
        }

        public ICommand SetCustomMargin
        {
            get { return _setCustomMargin; }
            private set { _setCustomMargin = value; }
        }

        public ICommand SetDefaultCommand
        {
            get { return _setDefaultCommand; }
            private set { _setDefaultCommand = value; }
        }

        public PrintSettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
        }

        public bool HasLegend
        {
            // `ForceDocumentRefresh` relies on this to cast `Paginator` to `MTGraphPaginator`, so
            // a graph-type report must always come with that paginator type.
            get { return Paginator.Report.Type == ReportType.Graph; }
        }

        public bool ShowLegend
        {
            get { return _showLegend; }
            set
            {
                if (_showLegend == value) return;

                _showLegend = value;

                OnPropertyChanged(nameof(ShowLegend));

                // Re-renders the preview so that the legend change shows immediately.
                ForceDocumentRefresh();
            }
        }

        /// <summary>
        /// Shows the system print dialog. The size and orientation chosen in the preview are
        /// written over the dialog's ticket after the user confirms, so they take precedence over
        /// what was picked in the dialog. A print-queue failure and any other failure each get
        /// their own message, and nothing is rethrown.
        /// </summary>
        private void PrintDocument(object o)
        {
            System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();
            dialog.UserPageRangeEnabled = true;
            if (dialog.ShowDialog().GetValueOrDefault() == true)
            {
                PageSizeITHolder size = _settingsViewModel.SelectedPageSize;
                OrientationITHolder orientation = _settingsViewModel.SelectedOrientation;

                if (size != null)
                {
                    dialog.PrintTicket.PageMediaSize = size.Size;
                }

                if (orientation != null)
                {
                    dialog.PrintTicket.PageOrientation = orientation.Orientation;
                }

                try
                {
                    if (dialog.PageRangeSelection == System.Windows.Controls.PageRangeSelection.UserPages)
                    {
                        // Get the paginator for the main report
                        PageRangeDocumentPaginator paginator = new PageRangeDocumentPaginator(Paginator, dialog.PageRange);

                        // Print the paginator
                        dialog.PrintDocument(paginator, Paginator.Report.Title);
                    }
                    else
                    {
                        // Print the main report
                        dialog.PrintDocument(Paginator, Paginator.Report.Title);
                    }
                }
                catch (PrintQueueException)
                {
                    MessageBox.Show(PrintingRes.ReportCouldNotBePrinted, Resources.UnableToPrint);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(PrintingRes.ReportCouldNotBePrintedErrorFormat, ex.Message), Resources.UnableToPrint);
                }
            }
        }

        /// <summary>
        /// Applies the current settings to the paginator and re-renders the preview. The previous
        /// size and padding are captured first so a failed render can be rolled back. The preview
        /// is then rebuilt with the old values, and the user is told the earlier settings were
        /// restored.
        /// </summary>
        private void ForceDocumentRefresh()
        {
            var oldSize = Paginator.PageSize;
            var oldPadding = Paginator.Padding;
            // The page size is derived from the settings ticket, which the settings view model
            // keeps in step with the selected page size and orientation.
            Paginator.PageSize = PrintHelper.GetPrintSize(_settingsViewModel.PrintTicket);
            Paginator.Padding = _settingsViewModel.SelectedThickness.Thickness;

            if (HasLegend)
                ((MTGraphPaginator)Paginator).UpdateLegendVisibility(ShowLegend);

            try
            {
                Document = GetPrintDocument(Paginator.GetPreviewPaginator());
            }
            catch (Exception ex)
            {
                Paginator.PageSize = oldSize;
                Paginator.Padding = oldPadding;
                Document = GetPrintDocument(Paginator.GetPreviewPaginator());
                MessageBox.Show(PrintingRes.UnableToLoadPrintPreviewColon + Resources.Left_bracket_Error_paren + AppExtensions.GetInnerMessage(ex) + Environment.NewLine + Environment.NewLine + PrintingRes.PreviousSettingsRestored, Resources.UnableToLoad);
            }
        }

        /// <summary>
        /// Renders a paginator into a fresh XPS package held in memory. The package is registered
        /// in `PackageStore` so the `XpsDocument` can resolve its parts through the fixed URI. The
        /// previous package is released first, because registering the same URI twice is rejected.
        /// The returned sequence is read from that package, so the stream and package stay open
        /// until the next render or `Dispose`.
        /// </summary>
        private FixedDocumentSequence GetPrintDocument(System.Windows.Documents.DocumentPaginator data)
        {
            if (_currentDocument != null)
            {
                FinishPrintDocument();
            }

            xpsStream = new MemoryStream();
            package = Package.Open(xpsStream, FileMode.Create, FileAccess.ReadWrite);
            PackageStore.AddPackage(packageUri, package);
            _currentDocument = new XpsDocument(package, System.IO.Packaging.CompressionOption.Maximum, PACKAGE_URI_STRING);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(_currentDocument);

            PrintTicket printTicket = new PrintTicket();
            // The ticket's media size is taken from the paginator's own page size, so the written
            // pages keep the dimensions the paginator laid out.
            printTicket.PageMediaSize = new PageMediaSize(data.PageSize.Width, data.PageSize.Height);

            writer.Write(data, printTicket);

            FixedDocumentSequence fixedDocumentSequence = _currentDocument.GetFixedDocumentSequence();
            // Only the `XpsDocument` wrapper is closed here; the package and stream stay
            // referenced in fields so `FinishPrintDocument` can release them later.
            _currentDocument.Close();

            return fixedDocumentSequence;
        }

        /// <summary>
        /// Tears down in reverse order of creation: unregister the URI, then dispose the package,
        /// then the stream beneath it. Each step is null-checked, so calling this repeatedly or
        /// before any render does nothing further.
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

        /// <summary>
        /// After a Yes/No confirmation, stores the legend flag and a copy of the current options as
        /// defaults for this report's type. The settings object is assigned back to
        /// `Preferences.PrintSettings` after being changed. Answering anything but Yes leaves the
        /// preferences untouched.
        /// </summary>
        private void SetDefault(object a)
        {
            PrintOptions options;

            if (MessageBox.Show(Resources.ConfirmChangeDefault, CoolingFlagsRes.ChangeDefaultCoolingFlagsTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            var settings = Preferences.PrintSettings;

            settings.ShowLegend = ShowLegend;

            options = _settingsViewModel.GetOptions();

            settings.UpdateSettings(Paginator.Report.Type, options);

            Preferences.PrintSettings = settings;
        }

        /// <summary>
        /// Any property change on the settings view model re-renders the preview, whatever property
        /// it was.
        /// </summary>
        private void SettingsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ForceDocumentRefresh();
        }

        public void Dispose()
        {
            FinishPrintDocument();
            _settingsViewModel.PropertyChanged -= SettingsViewModel_PropertyChanged;
        }
    }
}
