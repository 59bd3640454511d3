/*
 * Presents one line color and thickness for all currently selected graph providers, and syncs them
 * both ways. When selection or a provider's style changes, UpdateAndNotify recomputes the shared
 * values through the two comparers. When a caller sets LineColor or LineThickness, the value is
 * written to every selected provider. Property observers are added per view state and per matching
 * provider as views are added, and removed as views leave. The IsUpdating flag keeps those writes
 * from feeding back into a recomputation.
 */
using MTCommon;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LORRIRIA.Reports.Grid.Models
{
    public class DataGraphProviderViewModel : NotifyPropertyChangedBase
    {
        private MTGraph _report;
        private ICommand _moarColors;
        private bool IsUpdating;
        private Color _LineColor;
        private double? _LineThickness;
        private List<DataGraphProvider> _cachedProviders;
        /// <summary>
        /// One observer per provider, watching LineColor and LineThickness.
        /// </summary>
        private readonly Dictionary<DataGraphProvider, PropertyObserver<DataGraphProvider>> _observer;
        /// <summary>
        /// One observer per view state, watching IsSelected.
        /// </summary>
        private readonly Dictionary<ViewStateBase, PropertyObserver<ViewStateBase>> _viewObserver;

        private LORRIRIA.Helper_Classes.Comparer<Color> _colorComparer;
        private LORRIRIA.Helper_Classes.Comparer<double> _doubleComparer;

        public ICommand MoarColorsCommand
        {
            get
            {
                if (_moarColors == null)
                {
                    // Created once on first read. It can execute only while at least one provider
                    // is selected.
                    _moarColors = new RelayCommand(GetMoarColors, (val) => { return Selected.Count() > 0; });
                }
                return _moarColors;
            }
        }
        private void GetMoarColors(object nullObj)
        {
            // The picker opens on the current shared color. Confirming assigns LineColor, which
            // writes the color to the selected providers. Cancelling changes nothing.
            var picker = new ColorPickerDialog(LineColor);
            picker.Owner = Application.Current.MainWindow;
            if (picker.ShowDialog() == true)
            {
                LineColor = picker.SelectedColor;
            }
        }
        private void AddProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (var child in children)
            {
                // A view without a provider in the report still gets a view observer below, but no
                // provider observer.
                var found = _report.Providers.FirstOrDefault(a => a.View == child);
                if (found != null)
                {
                    // Dictionary.Add throws if the same provider or view is added twice, so each
                    // item must arrive only once.
                    _observer.Add(found, new PropertyObserver<DataGraphProvider>(found)
                        .RegisterHandler(a => a.LineColor, nullObj => { UpdateAndNotify(); })
                        .RegisterHandler(a => a.LineThickness, nullObj => { UpdateAndNotify(); }));
                }
                _viewObserver.Add(child, new PropertyObserver<ViewStateBase>(child)
                    .RegisterHandler(a => a.IsSelected, view => { UpdateAndNotify(); }));
            }
            UpdateAndNotify();
        }

        private void RemoveProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (var child in children)
            {
                // Searches the observed providers rather than the report's list, so a provider no
                // longer in the report can still be unhooked.
                var found = _observer.Keys.FirstOrDefault(a => a.View == child);
                if (found != null)
                {
                    var view = _observer[found];
                    view.UnregisterHandler(a => a.LineThickness);
                    view.UnregisterHandler(a => a.LineColor);
                    _observer.Remove(found);
                }
                // The indexer throws if this view was never added.
                _viewObserver[child].UnregisterHandler(a => a.IsSelected);
                _viewObserver.Remove(child);
            }
            UpdateAndNotify();
        }

        /// <summary>
        /// Added, removed and replaced items arrive through NewItems and OldItems. Reset supplies
        /// no old items, so every observed view is unhooked instead.
        /// </summary>
        private void _providers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                AddProviders(e.NewItems.OfType<ViewStateBase>());
            }
            if (e.OldItems != null)
            {
                RemoveProviders(e.OldItems.OfType<ViewStateBase>());
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The keys are copied first because RemoveProviders removes entries from
                // _viewObserver while looping.
                RemoveProviders(_viewObserver.Keys.ToList());
            }
        }

        public IEnumerable<DataGraphProvider> Selected
        {
            get
            {
                // A deferred query, re-evaluated on every enumeration against each view's current
                // IsSelected.
                return _report.Providers.Where(a => a.View.IsSelected);
            }
        }

        private void UpdateAndNotify()
        {
            // Skipped while the setters are writing to providers, since each write fires the
            // provider observers.
            if (!IsUpdating)
            {
                if (_colorComparer.Recalculate(Selected.Select(a => a.LineColor)))
                {
                    // A null common color becomes Transparent, which the LineColor setter stores
                    // without writing to any provider.
                    LineColor = _colorComparer.Value ?? Colors.Transparent;
                }

                if (_doubleComparer.Recalculate(Selected.Select(a => a.LineThickness)))
                {
                    // A null thickness is stored as-is, and the LineThickness setter likewise
                    // writes nothing for it.
                    LineThickness = _doubleComparer.Value;
                }
            }
        }

        public Color LineColor
        {
            get { return _LineColor; }
            set
            {
                if (value == _LineColor)
                {
                    return;
                }

                _LineColor = value;
                // Transparent acts as a "no value" marker: it is stored and reported, but never
                // written to providers.
                if (LineColor != Colors.Transparent)
                {
                    // finally clears the flag even if a provider setter throws. Otherwise all
                    // later recomputation would stay blocked.
                    IsUpdating = true;
                    try
                    {
                        foreach (var item in Selected)
                        {
                            item.LineColor = value;
                        }
                    }
                    finally
                    {
                        IsUpdating = false;
                    }
                }

                OnPropertyChanged(gb.A(1023791187));
            }
        }

        public double? LineThickness
        {
            get { return _LineThickness; }
            set
            {
                if (value == _LineThickness)
                {
                    return;
                }

                _LineThickness = value;
                // A null thickness is only stored and reported. Writing happens only for a
                // concrete value.
                if (LineThickness != null)
                {
                    IsUpdating = true;
                    try
                    {
                        foreach (var item in Selected)
                        {
                            item.LineThickness = value.Value;
                        }
                    }
                    finally
                    {
                        IsUpdating = false;
                    }
                }

                OnPropertyChanged(gb.A(1023742072));
            }
        }
    }
}
