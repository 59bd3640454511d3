/*
 * Holds the page size, orientation and margin chosen for printing, and keeps a PrintTicket in step
 * with the page size and orientation selections. The main constructor clones the caller's ticket
 * and looks up a print queue and its capabilities. It fills in a missing orientation, then lists
 * the page sizes from those capabilities, or only the ticket's own size when there are none. The
 * second constructor takes the ticket and page sizes as given, so selection changes write into the
 * caller's ticket. Both constructors then match the initial selections against the lists; a stored
 * margin that matches no entry is added as a custom one.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MTCommon.Extensions;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using ObdaLio.Helpers;
using MTCommon;
using System.Collections.Generic;

namespace LORRIRIA.Printing
{
    public class PrintSettingsViewModel : NotifyPropertyChangedBase
    {

        #region Fields

        private OrientationITHolder _selectedOrientation;
        private ThicknessITHolder _selectedThickness;
        private PageSizeITHolder[] _availablePageSizes;
        private PageSizeITHolder _selectedPageSize;
        /// <summary>
        /// The ticket changed by the SelectedOrientation and SelectedPageSize setters, and exposed
        /// internally through PrintTicket.
        /// </summary>
        private PrintTicket _printTicket;

        #endregion

        #region Constructors

        public PrintSettingsViewModel(PrintOptions printOptions)
            : this()
        {
            /* Specify your printer's settings */
            var clonedTicket = printOptions.PrintTicket.Clone();
            // The clone keeps selection changes out of the caller's PrintOptions.
            _printTicket = clonedTicket;

            // The dialog is created only to read its PrintQueue; it is never shown.
            PrintDialog p = new PrintDialog();

            PrintCapabilities capabilities = null;
            var q = p.PrintQueue; /*Make sure it is populated when dialog is opened.*/

            try
            {
                //Try to get the print queue from the PrintDialog.  If that is null,
                // and there is at least 1 printer installed, grab the first printer.
                if (q == null && PrinterSettings.InstalledPrinters.Count > 0)
                {
                    // Used only when the dialog has no queue and at least one printer is
                    // installed: the first queue of the local print server.
                    q = new LocalPrintServer().GetPrintQueues().FirstOrDefault();
                }

                if (q != null)
                {
                    // Capabilities are requested for the cloned ticket. If this fails,
                    // capabilities stays null and the single-size fallback below is used.
                    capabilities = q.GetPrintCapabilities(clonedTicket);
                }
            }
            catch(Exception e)
            {
                // Errors are only reported, and construction continues.
                MessageBox.Show(e.GetInnerMessage());
            }
            
            // Get minimum capability settings.
            if(clonedTicket.PageOrientation == null)
            {
                // Takes the queue's user ticket orientation, then its default ticket orientation.
                // With no queue at all, Portrait is used; a queue with neither value leaves the
                // orientation unset.
                if (q != null)
                {
                    if (q.UserPrintTicket.PageOrientation.HasValue)
                    {
                        clonedTicket.PageOrientation = q.UserPrintTicket.PageOrientation.Value;
                    }
                    else if (q.DefaultPrintTicket.PageOrientation.HasValue)
                    {
                        clonedTicket.PageOrientation = q.DefaultPrintTicket.PageOrientation.Value;
                    }
                }
                else
                {
                    clonedTicket.PageOrientation = PageOrientation.Portrait;
                }
            }
            

            if (capabilities != null)
            {
                // One entry per size the printer reports. A missing size name becomes the enum's
                // zero value before being turned into a description, and a missing width or height
                // becomes 0.
                _availablePageSizes = (from PageMediaSize pageMediaSize in capabilities.PageMediaSizeCapability
                                       select new PageSizeITHolder()
                                       {
                                           Size = pageMediaSize,
                                           Text = ((PageMediaSizeNameDesc)pageMediaSize.PageMediaSizeName.GetValueOrDefault()).GetDescription(),
                                           Height = pageMediaSize.Height ?? 0,
                                           Width = pageMediaSize.Width ?? 0
                                       }).ToArray();
            }
            else
            {
                // Without capabilities, the only choice offered is the size already in the ticket.
                PageMediaSize settingSize = clonedTicket.PageMediaSize;

                _availablePageSizes = new List<PageSizeITHolder>() { new PageSizeITHolder()
                                       {
                                           Size = settingSize,
                                           Text = ((PageMediaSizeNameDesc)settingSize.PageMediaSizeName.GetValueOrDefault()).GetDescription(),
                                           Height = settingSize.Height ?? 0,
                                           Width = settingSize.Width ?? 0
                                       }}.ToArray();
            }

            SetSelections(printOptions);
        }


        public PrintSettingsViewModel(PrintOptions settings, IEnumerable<PageSizeITHolder> pageSizes)
            : this()
        {
            // The passed ticket is used directly, not cloned.
            _printTicket = settings.PrintTicket;

            _availablePageSizes = pageSizes.ToArray();

            SetSelections(settings);
        }

        /// <summary>
        /// Only portrait and landscape are offered.
        /// </summary>
        private OrientationITHolder[] _orientiations = new[]
        {
            new OrientationITHolder() {Orientation = PageOrientation.Portrait, Text = PrintingRes.Portrait},
            new OrientationITHolder() {Orientation = PageOrientation.Landscape, Text = PrintingRes.Landscape}
        };

        /// <summary>
        /// Shared by both public constructors through this(), so the SetCustomMargin command exists
        /// in either case.
        /// </summary>
        private PrintSettingsViewModel()
        {
            SetCustomMargin = new RelayCommand(SetCustomMarginSize);
        }
        #endregion

        #region Properties

        public OrientationITHolder[] Orientations => _orientiations;

        public OrientationITHolder SelectedOrientation
        {
            get => _selectedOrientation;
            set
            {
                if (value == _selectedOrientation) return;
                _selectedOrientation = value;
                // The ticket is updated before the notification, so a listener that rebuilds a
                // preview from PrintTicket sees the new orientation.
                _printTicket.PageOrientation = _selectedOrientation.Orientation;
                OnPropertyChanged(nameof(SelectedOrientation));
            }
        }

        /// <summary>
        /// Values are in 1/96-inch units. Normal is 1 inch on every side and Narrow is half an
        /// inch. Moderate is 0.75 inch left and right and 1 inch top and bottom. Wide is 2 inches
        /// left and right and 1 inch top and bottom.
        /// </summary>
        private ObservableCollection<ThicknessITHolder> _thicknesses = new ObservableCollection<ThicknessITHolder>()
        {
            new ThicknessITHolder() {Thickness = new Thickness(96), Text = PrintingRes.Normal}, 
            new ThicknessITHolder() {Thickness = new Thickness(48), Text = PrintingRes.Narrow}, 
            new ThicknessITHolder() {Thickness = new Thickness(72,96,72,96), Text = PrintingRes.Moderate}, 
            new ThicknessITHolder() {Thickness = new Thickness(192,96,192,96), Text = PrintingRes.Wide}
        };
        public ReadOnlyObservableCollection<ThicknessITHolder> Thicknesses
        {
            get
            {
                // A new read-only wrapper is made on each read, over the same collection, so
                // custom margins added later show up through it.
                return new ReadOnlyObservableCollection<ThicknessITHolder>(_thicknesses);
            }
        }

        public ThicknessITHolder SelectedThickness
        {
            get => _selectedThickness;
            set
            {
                if (value == _selectedThickness) return;
                // The margin is not written into the ticket; it leaves this class only through
                // SelectedThickness and GetOptions.
                _selectedThickness = value;
                OnPropertyChanged(nameof(SelectedThickness));
            }
        }

        public PageSizeITHolder[] AvailablePageSizes => _availablePageSizes;

        public PageSizeITHolder SelectedPageSize
        {
            get => _selectedPageSize;
            set
            {
                if (_selectedPageSize == value) return;
                _selectedPageSize = value;
                // Written into the ticket before notifying, for the same reason as the
                // orientation.
                _printTicket.PageMediaSize = _selectedPageSize.Size;
                OnPropertyChanged(nameof(SelectedPageSize));
            }
        }

        internal PrintTicket PrintTicket => _printTicket;
        public ICommand SetCustomMargin { get; private set; }

        #endregion

        #region Methods

        public PrintOptions GetOptions()
        {
            PrintOptions p = new PrintOptions();
            
            // The ticket is cloned so later selections here do not change the returned options.
            // SelectedThickness is always set once a constructor has run, because SetSelections
            // either matches an entry or adds a custom one.
            p.PrintTicket = this._printTicket.Clone();
            p.Margin = SelectedThickness.Thickness;

            return p;
        }
        
        private void SetCustomMarginSize(object nullObj)
        {
            var dialog = new PrintMarginInputDialog();
            // A custom margin is added only when the dialog returns true.
            if (dialog.ShowDialog() == true)
            {
                var marg = dialog.MarginResult;

                AddCustomMarginSize(marg);
            }
        }

        /// <summary>
        /// Each call appends a new entry, even when an equal margin is already listed. It then
        /// selects the entry through the setter, which raises SelectedThickness.
        /// </summary>
        private void AddCustomMarginSize(Thickness margin)
        {
            var thickness = new ThicknessITHolder()
            {
                Thickness = margin,
                Text = PrintingRes.CustomMargin
            };

            _thicknesses.Add(thickness);
            SelectedThickness = thickness;
        }

        /// <summary>
        /// Assigns the backing fields directly, so the ticket is not rewritten and no notifications
        /// are raised, except through AddCustomMarginSize when a custom margin has to be added.
        /// </summary>
        private void SetSelections(PrintOptions settings)
        {
            /*Find the set selections.*/
            PrintTicket printTicket = settings.PrintTicket;

            // Page sizes are matched by name only; the first match wins, and no match leaves the
            // selection null.
            _selectedPageSize = AvailablePageSizes.FirstOrDefault(a => a.Size.PageMediaSizeName == printTicket.PageMediaSize.PageMediaSizeName);
            
            // The orientation is matched against the ticket inside the passed options.
            _selectedOrientation = Orientations.FirstOrDefault(a => a.Orientation == printTicket.PageOrientation);

            // Requires exact Thickness equality. For example, 96 on all sides matches Normal,
            // while 100 on all sides becomes a new custom entry.
            ThicknessITHolder margThick = Thicknesses.FirstOrDefault(a => a.Thickness == settings.Margin);

            if (margThick != null)
            {
                _selectedThickness = margThick;
            }
            else
            {
                AddCustomMarginSize(settings.Margin);
            }
        }

        #endregion



    }
}
