/*
 * Keeps one line colour and one line thickness in step with the graph's selected series, both
 * ways. Changes to the graph's child views attach or detach observers on each view's IsSelected
 * and on its matching provider's LineColor and LineThickness, and any of those events recomputes
 * the two shared values. Setting either value writes it to every selected provider, with
 * IsUpdating raised so that any observer callbacks during the write skip the recompute. Dispose
 * must be called to detach the collection handler and every observer.
 */
using VelleNix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using MTCommon;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using System.Collections.Specialized;

namespace LORRIRIA.Reports.Grid.Models
{
    public class DataGraphProviderViewModel : NotifyPropertyChangedBase
    {
        #region Private Members

        Graph.MTGraph _report;
        ICommand _moarColors;
        bool IsUpdating;
        Color _LineColor;
        double? _LineThickness;
        List<DataGraphProvider> _cachedProviders;
        /// <summary>
        /// Keyed by provider and not by view, so RemoveProviders can still find a provider after it
        /// has left _report.Providers.
        /// </summary>
        readonly Dictionary<DataGraphProvider, PropertyObserver<DataGraphProvider>> _observer;
        readonly Dictionary<ViewStateBase, PropertyObserver<ViewStateBase>> _viewObserver;
        Helper_Classes.Comparer<Color> _colorComparer;
        Helper_Classes.Comparer<double> _doubleComparer;

        #endregion

        #region Constructor

        /// <summary>
        /// Follows the graph's views: the line colour and thickness shown are those shared by the
        /// selected series.
        /// </summary>
        public DataGraphProviderViewModel(Graph.MTGraph report)
        {
            _report = report;
            _observer = new Dictionary<DataGraphProvider, PropertyObserver<DataGraphProvider>>();
            _viewObserver = new Dictionary<ViewStateBase, PropertyObserver<ViewStateBase>>();
            _colorComparer = new Helper_Classes.Comparer<Color>();
            _doubleComparer = new Helper_Classes.Comparer<double>();
            _report.Children.CollectionChanged += _providers_CollectionChanged;
            AddProviders(_report.Children);
        }

        /// <summary>
        /// Stops following the graph's views.
        /// </summary>
        public void Dispose()
        {
            _report.Children.CollectionChanged -= _providers_CollectionChanged;
            // The keys are copied with ToList because RemoveProviders removes entries from this
            // dictionary while it loops.
            RemoveProviders(_viewObserver.Keys.ToList());
        }

        #endregion

        #region Commands

        public ICommand MoarColorsCommand
        {
            get
            {
                if (_moarColors == null)
                {
                    // Built once on first read; it can run only while at least one series is
                    // selected.
                    _moarColors = new RelayCommand(GetMoarColors, val => Selected.Count() > 0);
                }

                return _moarColors;
            }
        }

        #endregion

        #region Private Methods

        private void GetMoarColors(object nullObj)
        {
            // The dialog opens on the current shared colour, and only an accepted dialog assigns
            // LineColor, which then writes the colour to each selected series.
            var dialog = new ObdaLio.ColorPickerDialog(this.LineColor);
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            if (dialog.ShowDialog() == true)
            {
                this.LineColor = dialog.SelectedColor;
            }
        }

        private void AddProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (var child in children)
            {
                // A view without a matching provider still gets a selection observer below, so
                // selecting it still triggers a recompute.
                var provider = (from n in _report.Providers
                                where n.View == child
                                select n).FirstOrDefault();
                if (provider != null)
                {
                    // Dictionary.Add throws ArgumentException if this provider or view is already
                    // tracked, so a child must not be added twice without being removed first.
                    _observer.Add(provider, new PropertyObserver<DataGraphProvider>(provider)
                    .RegisterHandler(n => n.LineColor, nullObj => UpdateAndNotify())
                    .RegisterHandler(n => n.LineThickness, nullObj => UpdateAndNotify()));
                }

                _viewObserver.Add(child, new PropertyObserver<ViewStateBase>(child)
                    .RegisterHandler(n => n.IsSelected, view => UpdateAndNotify()));
            }
            UpdateAndNotify();
        }

        private void RemoveProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (var child in children)
            {
                // Searches the tracked providers, since the view's provider may already be gone
                // from the report.
                var provider = (from n in _observer.Keys
                                where n.View == child
                                select n).FirstOrDefault();

                if (provider != null)
                {
                    _observer[provider]
                        .UnregisterHandler(n => n.LineThickness);

                    _observer[provider]
                        .UnregisterHandler(n => n.LineColor);

                    _observer.Remove(provider);
                }


                // The indexer throws KeyNotFoundException for a view that was never added.
                _viewObserver[child].UnregisterHandler(n => n.IsSelected);
                _viewObserver.Remove(child);
            }
            UpdateAndNotify();
        }


        private void _providers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Replace fills both lists, so the new items are added before the old ones are
            // removed. A Reset fills neither, so every view is let go.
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
                // Copied with ToList for the same reason as in Dispose.
                RemoveProviders(_viewObserver.Keys.ToList());
            }
        }

        /// <summary>
        /// Selected refers to the views that are selected
        /// </summary>
        public IEnumerable<DataGraphProvider> Selected
        {
            get
            {
                // A deferred query, so every use reads the selection as it is at that moment.
                return _report.Providers.Where(a => a.View.IsSelected);
            }
        }
        #endregion


        private void UpdateAndNotify()
        {
            // While a setter is writing to the selected providers, recomputing would read a mix of
            // old and new values, so the step is skipped.
            if (!IsUpdating)
            {
                // The property is assigned only when Recalculate returns true; a null Value
                // becomes Transparent, which the setter stores without writing to any series.
                if (_colorComparer.Recalculate(Selected.Select(a => a.LineColor)))
                    this.LineColor = _colorComparer.Value ?? Colors.Transparent;

                if (_doubleComparer.Recalculate(Selected.Select(a => a.LineThickness)))
                    this.LineThickness = _doubleComparer.Value;
            }
        }

        #region Public Properties

        public Color LineColor
        {
            get
            {
                return _LineColor;
            }
            set
            {
                if (value == _LineColor)
                    return;

                _LineColor = value;

                // Transparent serves as the no-shared-colour value, so showing it never overwrites
                // the series' own colours.
                if (this.LineColor != Colors.Transparent)
                {

                    IsUpdating = true;
                    try
                    {
                        foreach (var provider in Selected)
                            provider.LineColor = value;
                    }
                    finally
                    {
                        IsUpdating = false;
                    }
                }
                OnPropertyChanged("LineColor");
            }
        }

        public double? LineThickness
        {
            get
            {
                return _LineThickness;
            }
            set
            {
                if (value == _LineThickness)
                    return;

                _LineThickness = value;

                // Null likewise means no shared thickness: it is shown but not written, which also
                // makes the cast below safe.
                if (this.LineThickness != null)
                {
                    IsUpdating = true;
                    try
                    {
                        foreach (var provider in Selected)
                            provider.LineThickness = (Double)value;
                    }
                    finally
                    {
                        IsUpdating = false;
                    }
                }
                OnPropertyChanged("LineThickness");
            }
        }

        #endregion

    }
}
