/*
 * Holds the page size, orientation and margin choices for printing a report, and keeps a
 * `PrintTicket` in step with them. The options-only constructor clones the caller's ticket. It
 * then finds a print queue, reads that queue's capabilities to build the page-size list, and fills
 * in a missing orientation. `SetSelections` then matches the incoming options against the
 * available entries. Size and orientation setters write straight into the ticket, while the margin
 * lives only in `SelectedThickness`. `GetOptions` packages the ticket and the margin back into a
 * new `PrintOptions`.
 */
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using ObdaLio.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Printing
{
    public class PrintSettingsViewModel : NotifyPropertyChangedBase
    {
        private OrientationITHolder _selectedOrientation;
        private ThicknessITHolder _selectedThickness;
        private PageSizeITHolder[] _availablePageSizes;
        private PageSizeITHolder _selectedPageSize;
        private PrintTicket _printTicket;
        private ICommand _setCustomMargin;

        public PrintSettingsViewModel(PrintOptions printOptions) : this()
        {
            // The ticket is cloned so that choices made here do not alter the caller's
            // `PrintOptions` until `GetOptions` is called.
            PrintTicket pt = printOptions.PrintTicket.Clone();
            _printTicket = pt;

            System.Windows.Controls.PrintDialog pDialog = new System.Windows.Controls.PrintDialog();
            PrintCapabilities cap = null;
            PrintQueue q = pDialog.PrintQueue;
            try
            {
                // PrintDialog.PrintQueue is null in some rare cases, most likely lack of permissions. Check if no dialog is available to try and make one of our own.
                if (q == null)
                {
                    if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                    {
                        // Falls back to the first queue on the local print server, but only when
                        // the system reports at least one installed printer.
                        q = (new LocalPrintServer()).GetPrintQueues().FirstOrDefault();
                    }
                }
                if (q != null)
                {
                    cap = q.GetPrintCapabilities(pt);
                }
            }
            catch (Exception ex)
            {
                // Any failure while finding a queue or reading capabilities is only shown to the
                // user, and `cap` stays null, so the page-size list falls back to the ticket's own
                // size.
                MessageBox.Show(AppExtensions.GetInnerMessage(ex));
            }

            // Orientation is filled in only when the ticket lacks it: first from the queue's user
            // ticket, then from its default ticket. Portrait is used only when no queue was found.
            // With a queue but no orientation on either ticket, it stays unset, and
            // `SetSelections` then finds no matching orientation.
            if (pt.PageOrientation.HasValue == false)
            {
                if (q != null)
                {
                    if (q.UserPrintTicket.PageOrientation.HasValue)
                    {
                        pt.PageOrientation = q.UserPrintTicket.PageOrientation.Value;
                    }
                    else if (q.DefaultPrintTicket.PageOrientation.HasValue)
                    {
                        pt.PageOrientation = q.DefaultPrintTicket.PageOrientation.Value;
                    }
                }
                else
                {
                    pt.PageOrientation = PageOrientation.Portrait;
                }
            }

            List<PageSizeITHolder> list = new List<PageSizeITHolder>();
            if (cap != null)
            {
                foreach (PageMediaSize pm in cap.PageMediaSizeCapability)
                {
                    // The label comes from the size's name enum viewed as `PageMediaSizeNameDesc`;
                    // a size without a name, width or height gets the default value for that
                    // field.
                    list.Add(new PageSizeITHolder() { Size = pm, Text = ((PageMediaSizeNameDesc)pm.PageMediaSizeName.GetValueOrDefault()).GetDescription(), Height = pm.Height.GetValueOrDefault(), Width = pm.Width.GetValueOrDefault() });
                }
            }
            else
            {
                PageMediaSize pm = pt.PageMediaSize;
                list.Add(new PageSizeITHolder() { Size = pm, Text = ((PageMediaSizeNameDesc)pm.PageMediaSizeName.GetValueOrDefault()).GetDescription(), Height = pm.Height.GetValueOrDefault(), Width = pm.Width.GetValueOrDefault() });
            }
            _availablePageSizes = list.ToArray();

            this.SetSelections(printOptions);
        }

        /// <summary>
        /// Uses the given ticket directly, without cloning, so selection changes write into
        /// `settings.PrintTicket` itself.
        /// </summary>
        public PrintSettingsViewModel(PrintOptions settings, IEnumerable<PageSizeITHolder> pageSizes) : this()
        {
            _printTicket = settings.PrintTicket;
            _availablePageSizes = pageSizes.ToArray();

            this.SetSelections(settings);
        }

        private OrientationITHolder[] _orientiations = new[] {
          new OrientationITHolder() {Orientation=PageOrientation.Portrait, Text=PrintingRes.Portrait},
          new OrientationITHolder() {Orientation=PageOrientation.Landscape, Text=PrintingRes.Landscape}
         };

        /// <summary>
        /// Preset margins in WPF device-independent units of 1/96 inch, given as left, top, right,
        /// bottom. For example, Normal is 1 inch on every side. Moderate is 0.75 inch left and
        /// right with 1 inch top and bottom, and Wide is 2 inches left and right.
        /// </summary>
        private ObservableCollection<ThicknessITHolder> _thicknesses = new ObservableCollection<ThicknessITHolder>(){
                                                                                new ThicknessITHolder(){Thickness=new Thickness(96), Text=PrintingRes.Normal},
                                                                                new ThicknessITHolder(){Thickness=new Thickness(48), Text=PrintingRes.Narrow},
                                                                                new ThicknessITHolder(){Thickness=new Thickness(72, 96, 72, 96), Text=PrintingRes.Moderate},
                                                                                new ThicknessITHolder(){Thickness=new Thickness(192, 96, 192, 96), Text=PrintingRes.Wide}
                                                                                };

        /// <summary>
        /// Both public constructors chain here, so the margin command exists whatever construction
        /// path is taken.
        /// </summary>
        private PrintSettingsViewModel()
        {
            SetCustomMargin = new RelayCommand(SetCustomMarginSize);
        }

        public OrientationITHolder[] Orientations
        {
            get { return _orientiations; }
        }

        public OrientationITHolder SelectedOrientation
        {
            get { return _selectedOrientation; }
            // Writes the orientation into the ticket before notifying, so listeners see an
            // up-to-date ticket. The value must not be null, because its `Orientation` is read.
            set
            {
                if (value == _selectedOrientation) return;

                _selectedOrientation = value;

                _printTicket.PageOrientation = _selectedOrientation.Orientation;

                OnPropertyChanged(nameof(SelectedOrientation));
            }
        }

        public ReadOnlyObservableCollection<ThicknessITHolder> Thicknesses
        {
            // A new read-only wrapper is returned on each get, but every wrapper views the same
            // collection, so custom margins added later appear in it.
            get { return new ReadOnlyObservableCollection<ThicknessITHolder>(_thicknesses); }
        }

        public ThicknessITHolder SelectedThickness
        {
            get { return _selectedThickness; }
            // Changes only the selection; the margin never goes into the ticket and reaches
            // callers through `GetOptions` or a listener reading `Thickness`.
            set
            {
                if (value == _selectedThickness) return;

                _selectedThickness = value;

                OnPropertyChanged(nameof(SelectedThickness));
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

                _printTicket.PageMediaSize = _selectedPageSize.Size;

                OnPropertyChanged(nameof(SelectedPageSize));
            }
        }

        internal PrintTicket PrintTicket
        {
            get { return _printTicket; }
        }

        public ICommand SetCustomMargin
        {
            get { return _setCustomMargin; }
            private set { _setCustomMargin = value; }
        }

        public PrintOptions GetOptions()
        {
            // The ticket is cloned again so the returned options stay fixed when the user keeps
            // editing. `SelectedThickness` is always set by `SetSelections`.
            PrintOptions options = new PrintOptions();

            options.PrintTicket = this._printTicket.Clone();
            options.Margin = SelectedThickness.Thickness;

            return options;
        }

        private void SetCustomMarginSize(object nullObj)
        {
            PrintMarginInputDialog d = new PrintMarginInputDialog();
            if (d.ShowDialog().GetValueOrDefault())
            {
                AddCustomMarginSize(d.MarginResult);
            }
        }

        /// <summary>
        /// Appends a new Custom entry on every call, even for a margin already listed, and selects
        /// it through the setter, so `PropertyChanged` is raised.
        /// </summary>
        private void AddCustomMarginSize(Thickness margin)
        {
            ThicknessITHolder t = new ThicknessITHolder() { Thickness = margin, Text = PrintingRes.CustomMargin };
            _thicknesses.Add(t);
            SelectedThickness = t;
        }

        /// <summary>
        /// Page size and orientation are assigned to the fields directly, bypassing their setters,
        /// so the ticket is not rewritten and no change is announced. Either may end up null when
        /// nothing matches.
        /// </summary>
        private void SetSelections(PrintOptions settings)
        {
            var printTicket = settings.PrintTicket;

            // Sizes are matched by name only; when several share a name, the first in the list
            // wins.
            _selectedPageSize = AvailablePageSizes.FirstOrDefault((a) => a.Size.PageMediaSizeName == printTicket.PageMediaSize.PageMediaSizeName);
            _selectedOrientation = Orientations.FirstOrDefault((a) => a.Orientation == printTicket.PageOrientation);

            // `Thickness` equality compares all four sides. For example, a saved margin of
            // (72,96,72,96) selects Moderate, while (50,50,50,50) matches nothing and becomes a
            // new Custom entry.
            var selectedThickness = Thicknesses.FirstOrDefault((a) => a.Thickness == settings.Margin);
            if (selectedThickness != null)
            {
                _selectedThickness = selectedThickness;
            }
            else
            {
                AddCustomMarginSize(settings.Margin);
            }
        }
    }
}
