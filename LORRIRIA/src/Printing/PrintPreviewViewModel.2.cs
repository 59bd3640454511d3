/*
 * Builds an on-screen preview of a report and sends the report to a printer. PrintPreviewViewModel
 * owns a ReportPaginator and a PrintSettingsViewModel. Any property change raised by the settings,
 * and any change of ShowLegend, pushes page size, padding and legend visibility into the
 * paginator. The paginator is then rendered again into an in-memory XPS package, whose fixed
 * document sequence becomes Document. The stream, the package and its PackageStore registration
 * sit in shared fields that are released before each new render and on Dispose.
 * PrintSettingsViewModel holds a print ticket, the page sizes a printer offers and the margin
 * choices, and writes orientation and page-size selections back into that ticket.
 */
using MTCommon.Extensions;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps.Packaging;

namespace LORRIRIA.Printing
{
    public class PrintPreviewViewModel : VelleNix.Helpers.NotifyPropertyChangedBase, IDisposable
    {
        #region Fields
        /// <summary>
        /// The package is registered in PackageStore under this URI, and the XpsDocument is given
        /// the same string so its parts are resolved from memory. PackageStore accepts only one
        /// package per URI, so the previous one is removed by FinishPrintDocument before each new
        /// registration.
        /// </summary>
        private const string PACKAGE_URI_STRING = "memorystream://data.xps";
        private readonly Uri packageUri = new Uri(PACKAGE_URI_STRING);

        private IDocumentPaginatorSource _Document;
        private ReportPaginator _paginator;

        #endregion
        #region Constructor
        /// <summary>
        /// The order matters: ForceDocumentRefresh reads both Paginator and _settingsViewModel, so
        /// both are assigned before the first render. _showLegend is set on the field rather than
        /// through ShowLegend, so that the preview is built once, at the end, instead of twice.
        /// </summary>
        public PrintPreviewViewModel(ReportPaginator element, PrintOptions printOptions, bool showLegend)
            : base()
        {
            PrintMe = new RelayCommand(PrintDocument);
            SetDefaultCommand = new RelayCommand(SetDefault);

            Paginator = element;
            _settingsViewModel = new PrintSettingsViewModel(printOptions);

            _settingsViewModel.PropertyChanged += SettingsViewModel_PropertyChanged;

            _showLegend = showLegend;

            ForceDocumentRefresh();
        }
        #endregion

        #region Property
        public IDocumentPaginatorSource Document
        {
            get { return _Document; }
            set
            {
                // A reference comparison, so assigning the same document again raises no change
                // notification.
                if (value == _Document) return;
                _Document = value;
                OnPropertyChanged("Document");
            }
        }
        public ReportPaginator Paginator
        {
            get { return _paginator; }
            set
            {
                if (value == _paginator) return;
                _paginator = value;
                OnPropertyChanged("Paginator");
            }
        }

        public ICommand PrintMe { get; private set; }

        public ICommand SetCustomMargin { get; private set; }

        public ICommand SetDefaultCommand { get; private set; }

        private PrintSettingsViewModel _settingsViewModel;

        public PrintSettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
        }

        /// <summary>
        /// True only for graph reports. ForceDocumentRefresh relies on this to treat Paginator as
        /// an MTGraphPaginator, which is what GetPaginator creates for graphs.
        /// </summary>
        public bool HasLegend
        {
            get
            {
                return Paginator.Report.Type == ReportType.Graph;
            }
        }

        private bool _showLegend;
        /// <summary>
        /// Unlike the constructor's direct field write, this setter rebuilds the preview so the
        /// legend change shows immediately.
        /// </summary>
        public bool ShowLegend
        {
            get { return _showLegend; }
            set
            {
                if (_showLegend == value) return;
                _showLegend = value;
                OnPropertyChanged("ShowLegend");
                ForceDocumentRefresh();
            }
        }
        #endregion Property

        #region Methods
        #region Action
        /// <summary>
        /// Shows the print dialog. On OK, the page size and orientation chosen in the settings
        /// overwrite whatever the dialog's ticket holds. The full paginator, not the preview
        /// paginator, is then printed. A PrintQueueException gets a fixed message, and any other
        /// failure shows its own message.
        /// </summary>
        private void PrintDocument(object o)
        {
            PrintDialog dialog = new PrintDialog
            {
                UserPageRangeEnabled = true
            };

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                //if we've got something to force on the print ticket, do it!
                PageSizeITHolder pageSize = _settingsViewModel.SelectedPageSize;
                OrientationITHolder printOrientation = _settingsViewModel.SelectedOrientation;
                // A null selection leaves the dialog's own value in place.
                if (pageSize != null)
                {
                    dialog.PrintTicket.PageMediaSize = pageSize.Size;
                }
                if (printOrientation != null)
                {
                    dialog.PrintTicket.PageOrientation = printOrientation.Orientation;
                }

                try
                {
                    // Wraps the paginator so that only the page range the user typed is printed.
                    if (dialog.PageRangeSelection == PageRangeSelection.UserPages)
                    {
                        dialog.PrintDocument(new PageRangeDocumentPaginator(Paginator, dialog.PageRange), Paginator.Report.Title);
                    }
                    else
                    {
                        dialog.PrintDocument(Paginator, Paginator.Report.Title);
                    }
                }
                catch (PrintQueueException)
                {
                    MessageBox.Show(PrintingRes.ReportCouldNotBePrinted, Resources.UnableToPrint);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format(PrintingRes.ReportCouldNotBePrintedErrorFormat, ex.Message),
                                    Resources.UnableToPrint);
                }
            }
        }
        /// <summary>
        /// Applies the current settings to the paginator and rebuilds the preview. If rendering
        /// fails, the previous page size and padding are put back and the preview is built again
        /// from them. If that second build also fails, only an error message is shown.
        /// </summary>
        private void ForceDocumentRefresh()
        {
            // The current values are saved so the catch block can put them back if rendering with
            // the new settings throws.
            Size oldSize = Paginator.PageSize;
            Thickness oldPadding = Paginator.Padding;

            // The page size comes from the settings' print ticket, which SelectedPageSize and
            // SelectedOrientation keep up to date. The Paginator setters call the paginator's
            // change hooks only when a value actually differs.
            Paginator.PageSize = PrintHelper.GetPrintSize(_settingsViewModel.PrintTicket);
            Paginator.Padding = _settingsViewModel.SelectedThickness.Thickness;

            if (HasLegend)
                (Paginator as MTGraphPaginator).UpdateLegendVisibility(ShowLegend);
            try
            {
                // GetPrintDocument writes the whole paginator into a fresh XPS package, so each
                // refresh renders every page again.
                Document = GetPrintDocument(Paginator.GetPreviewPaginator());
            }
            catch (Exception ex)
            {
                // Restoring through the setters runs the paginator's change hooks again, so the
                // retry renders with the old layout. The settings view model keeps showing the new
                // selection.
                Paginator.PageSize = oldSize;
                Paginator.Padding = oldPadding;
                try
                {
                    Document = GetPrintDocument(Paginator.GetPreviewPaginator());
                }
                catch (Exception retryEx)
                {
                    MessageBox.Show(PrintingRes.UnableToLoadPrintPreviewColon + "\n" + retryEx.GetInnerMessage(), Resources.UnableToLoad);
                    return;
                }

                // This message is reached only when the retry succeeded, so it tells the user that
                // the old settings are now in effect.
                MessageBox.Show(PrintingRes.UnableToLoadPrintPreviewColon + "\n" + ex.GetInnerMessage() +
                                System.Environment.NewLine + System.Environment.NewLine +
                                PrintingRes.PreviousSettingsRestored, Resources.UnableToLoad);
            }
        }
        #region xps doc helpers

        /// <summary>
        /// Tears down any previous package first, because the same URI is reused. It then opens a
        /// package on a new MemoryStream, registers it, writes the paginator into it and returns
        /// the package's fixed document sequence. The package and stream stay open and registered;
        /// FinishPrintDocument releases them on the next call or in Dispose.
        /// </summary>
        private FixedDocumentSequence GetPrintDocument(DocumentPaginator data)
        {
            if (_currentDocument != null)
            {
                FinishPrintDocument();
            }

            xpsStream = new MemoryStream();
            package = Package.Open(xpsStream, FileMode.Create, FileAccess.ReadWrite);

            PackageStore.AddPackage(packageUri, package);
            _currentDocument = new XpsDocument(package, CompressionOption.Maximum, PACKAGE_URI_STRING);

            System.Windows.Xps.XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(_currentDocument);
            // PageMediaSize takes device-independent units of 1/96 inch. For example, a 816 x 1056
            // page size becomes an 8.5 x 11 inch media size.
            PrintTicket pt = new PrintTicket
            {
                PageMediaSize = new PageMediaSize(data.PageSize.Width, data.PageSize.Height)
            };
            writer.Write(data, pt);
            FixedDocumentSequence fixedDoc = _currentDocument.GetFixedDocumentSequence();
            // Only the XpsDocument is closed here; the returned sequence still refers to the
            // package held in the fields.
            _currentDocument.Close();
            return fixedDoc;
        }

        /// <summary>
        /// Unregisters the URI, then disposes the package before its underlying stream. Each field
        /// is nulled, so repeated calls (from GetPrintDocument and then Dispose) do nothing the
        /// second time.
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
        #endregion xps doc helpers

        private MemoryStream xpsStream;
        private Package package;
        private XpsDocument _currentDocument;

        /// <summary>
        /// After the user confirms, this stores the current legend choice and the current options
        /// as the defaults for this report's type. The options are a cloned ticket plus the
        /// selected margin. The modified settings object is then assigned back to
        /// Preferences.PrintSettings.
        /// </summary>
        private void SetDefault(object a)
        {
            if (MessageBox.Show(Resources.ConfirmChangeDefault,
                                    CoolingFlagsRes.ChangeDefaultCoolingFlagsTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
            ReportPrintOptions printSettings = Preferences.PrintSettings;
            printSettings.ShowLegend = ShowLegend;
            PrintOptions currentPreferences = _settingsViewModel.GetOptions();
            printSettings.UpdateSettings(Paginator.Report.Type, currentPreferences);
            Preferences.PrintSettings = printSettings;
        }
        /// <summary>
        /// Reacts to every property name, so any selection change in the settings rebuilds the
        /// preview.
        /// </summary>
        private void SettingsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ForceDocumentRefresh();
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Releases the XPS resources and detaches from the settings. Removing a newly created
        /// delegate works because delegates for the same method and target compare equal. The
        /// paginator is not disposed here.
        /// </summary>
        public void Dispose()
        {
            FinishPrintDocument();
            _settingsViewModel.PropertyChanged -= new PropertyChangedEventHandler(SettingsViewModel_PropertyChanged);
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Holds the orientation, page-size and margin choices shown next to the preview. Orientation
    /// and page size are written straight into _printTicket, while the margin is only carried in
    /// SelectedThickness and returned by GetOptions.
    /// </summary>
    public class PrintSettingsViewModel : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        #region Fields

        private OrientationITHolder[] _orientations = new OrientationITHolder[] {
                new OrientationITHolder{Orientation = PageOrientation.Portrait, Text = PrintingRes.Portrait},new OrientationITHolder{Orientation = PageOrientation.Landscape, Text = PrintingRes.Landscape}
        };

        private OrientationITHolder _selectedOrientation;
        private ThicknessITHolder _selectedThickness;
        /// <summary>
        /// Margins are in device-independent units, where 96 is one inch. Thickness(72, 96, 72, 96)
        /// means 0.75 inch left and right and 1 inch top and bottom. The collection is observable
        /// because custom margins are appended to it at run time.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ThicknessITHolder> _thicknesses =
        new System.Collections.ObjectModel.ObservableCollection<ThicknessITHolder>()
        {
            new ThicknessITHolder{Thickness = new Thickness(96), Text = PrintingRes.Normal},
            new ThicknessITHolder{Thickness = new Thickness(48), Text = PrintingRes.Narrow},
            new ThicknessITHolder{Thickness = new Thickness(72, 96, 72, 96), Text = PrintingRes.Moderate},
            new ThicknessITHolder{Thickness = new Thickness(192, 96, 192, 96), Text = PrintingRes.Wide},
        };

        private PageSizeITHolder[] _availablePageSizes;
        private PageSizeITHolder _selectedPageSize;
        private PrintTicket _printTicket;
        #endregion
        #region Constructors

        /// <summary>
        /// Shared by both public constructors, so the custom-margin command always exists.
        /// </summary>
        private PrintSettingsViewModel()
        {
            SetCustomMargin = new RelayCommand(SetCustomMarginSize);
        }

        /// <summary>
        /// Finds a printer through a default PrintDialog and falls back to the first local queue
        /// when printers are installed. It then asks that printer which media sizes it supports for
        /// the ticket. If the lookup throws, the message is shown and construction goes on with no
        /// capabilities.
        /// </summary>
        public PrintSettingsViewModel(PrintOptions printOptions)
            : this()
        {
            //clone our PrintTicket so that the document's isn't modified
            PrintTicket pt = printOptions.PrintTicket.Clone();
            _printTicket = pt;

            //get us a list of all the page sizes supported by the default or first printer we find
            PrintDialog dialog = new PrintDialog();
            PrintCapabilities capabilities = null;

            //get our printer through the dialog, though ultimately this shouldn't matter too much for a preview
            PrintQueue printer = dialog.PrintQueue;
            try
            {
                // The System.Drawing printer list is checked first so that a local queue is only
                // looked up when some printer is installed.
                if (printer == null && System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                {
                    //get us a valid printer queue, if we can
                    printer = new LocalPrintServer().GetPrintQueues().FirstOrDefault();
                }
                if (printer != null)
                {
                    capabilities = printer.GetPrintCapabilities(pt);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetInnerMessage());
            }
            // Only an empty orientation is filled in. With a printer, the user ticket wins over
            // the default ticket; if neither has a value, the orientation stays empty. Portrait is
            // forced only when no printer was found.
            if (!pt.PageOrientation.HasValue)
            {
                if (printer != null)
                {
                    //try to get out user-set page orientation
                    if (printer.UserPrintTicket.PageOrientation.HasValue)
                        pt.PageOrientation = printer.UserPrintTicket.PageOrientation.Value;
                    else if (printer.DefaultPrintTicket.PageOrientation.HasValue)
                        pt.PageOrientation = printer.DefaultPrintTicket.PageOrientation.Value;
                }
                else
                {
                    pt.PageOrientation = PageOrientation.Portrait;
                }
            }

            System.Collections.Generic.List<PageSizeITHolder> sizes = new System.Collections.Generic.List<PageSizeITHolder>();
            if (capabilities != null)
            {
                // A missing media name falls back to the enum's default value before the
                // description is looked up. A missing height or width becomes 0.
                foreach (PageMediaSize size in capabilities.PageMediaSizeCapability)
                {
                    //we can have multiple valid media types for the same page-size, strangely enough
                    sizes.Add(new PageSizeITHolder
                        {
                            Size = size
                            ,
                            Text = ((PageMediaSizeNameDesc)size.PageMediaSizeName.GetValueOrDefault()).GetDescription()
                            ,
                            Height = size.Height.GetValueOrDefault()
                            ,
                            Width = size.Width.GetValueOrDefault()
                        });
                }
            }
            else //if we couldn't get the capabilities, then just add our print ticket
            {
                // Without capabilities, the only choice offered is the ticket's own media size.
                PageMediaSize size = pt.PageMediaSize;
                sizes.Add(new PageSizeITHolder
                {
                    Size = size
                    ,
                    Text = ((PageMediaSizeNameDesc)size.PageMediaSizeName.GetValueOrDefault()).GetDescription()
                    ,
                    Height = size.Height.GetValueOrDefault()
                    ,
                    Width = size.Width.GetValueOrDefault()
                });
            }
            _availablePageSizes = sizes.ToArray();
            SetSelections(printOptions);
        }

        /// <summary>
        /// Unlike the other constructor, this one uses the caller's ticket without cloning it, so
        /// selection changes here write into that ticket. The page sizes are supplied instead of
        /// being queried from a printer.
        /// </summary>
        public PrintSettingsViewModel(PrintOptions settings, System.Collections.Generic.IEnumerable<PageSizeITHolder> pageSizes)
            : this()
        {
            _printTicket = settings.PrintTicket;
            _availablePageSizes = pageSizes.ToArray();
            SetSelections(settings); //select our things
        }


        #endregion
        #region Properties

        public OrientationITHolder[] Orientations
        {
            get { return _orientations; }
        }

        /// <summary>
        /// The ticket is updated before the change is raised, so a listener that refreshes from
        /// PrintTicket already sees the new orientation.
        /// </summary>
        public OrientationITHolder SelectedOrientation
        {
            get { return _selectedOrientation; }
            set
            {
                if (value == _selectedOrientation) return;
                _selectedOrientation = value;
                _printTicket.PageOrientation = _selectedOrientation.Orientation;
                OnPropertyChanged("SelectedOrientation");
            }
        }

        /// <summary>
        /// A new read-only wrapper is returned on each get, but it wraps the same collection, so
        /// appended custom margins show up through it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ThicknessITHolder> Thicknesses
        {
            get { return new System.Collections.ObjectModel.ReadOnlyObservableCollection<ThicknessITHolder>(_thicknesses); }
        }
        public ThicknessITHolder SelectedThickness
        {
            get { return _selectedThickness; }
            set
            {
                if (value == _selectedThickness) return;
                _selectedThickness = value;
                OnPropertyChanged("SelectedThickness");
            }
        }
        public PageSizeITHolder[] AvailablePageSizes
        {
            get { return _availablePageSizes; }
        }
        public PageSizeITHolder SelectedPageSize
        {
            get { return _selectedPageSize; }
            set
            {
                if (value == _selectedPageSize) return;
                _selectedPageSize = value;
                // As with orientation, the ticket changes before the notification, so the preview
                // refresh reads the new media size.
                _printTicket.PageMediaSize = _selectedPageSize.Size;
                OnPropertyChanged("SelectedPageSize");
            }
        }

        internal PrintTicket PrintTicket
        {
            get { return _printTicket; }
        }

        public ICommand SetCustomMargin { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// The ticket is cloned, so later selection changes do not alter the options already
        /// returned.
        /// </summary>
        public PrintOptions GetOptions()
        {
            PrintOptions newOptions = new PrintOptions();
            newOptions.PrintTicket = _printTicket.Clone();
            newOptions.Margin = SelectedThickness.Thickness;
            return newOptions;
        }

        /// <summary>
        /// If the dialog is cancelled, nothing changes.
        /// </summary>
        private void SetCustomMarginSize(object nullObj)
        {
            PrintMarginInputDialog dialogBox = new PrintMarginInputDialog();
            if (!dialogBox.ShowDialog().GetValueOrDefault()) return;
            AddCustomMarginSize(dialogBox.MarginResult);
        }

        /// <summary>
        /// Selecting the new entry through the setter raises SelectedThickness, which makes a
        /// subscribed preview re-render. When SetSelections calls this from a constructor, nothing
        /// is subscribed yet.
        /// </summary>
        private void AddCustomMarginSize(Thickness margin)
        {
            ThicknessITHolder thickness = new ThicknessITHolder { Thickness = margin, Text = PrintingRes.CustomMargin };
            _thicknesses.Add(thickness);
            SelectedThickness = thickness;
        }

        /// <summary>
        /// Fields are set directly, so no notifications fire and the ticket is not rewritten. Page
        /// size is matched on media name only, taking the first of several sizes that share a name.
        /// An empty orientation in the ticket matches nothing and leaves no selection. The margin
        /// must equal an entry on all four sides. For example, Thickness(72, 96, 72, 96) selects
        /// Moderate, while Thickness(50) adds a custom entry.
        /// </summary>
        private void SetSelections(PrintOptions settings)
        {
            PrintTicket pt = settings.PrintTicket;
            _selectedPageSize = AvailablePageSizes.FirstOrDefault(a => a.Size.PageMediaSizeName == pt.PageMediaSize.PageMediaSizeName);
            _selectedOrientation = Orientations.FirstOrDefault(a => a.Orientation == pt.PageOrientation);

            ThicknessITHolder thickness = Thicknesses.FirstOrDefault(a => a.Thickness == settings.Margin);
            if (thickness != null)
            {
                _selectedThickness = thickness;
            }
            else
            {
                AddCustomMarginSize(settings.Margin);
            }
        }
        #endregion
    }
}
