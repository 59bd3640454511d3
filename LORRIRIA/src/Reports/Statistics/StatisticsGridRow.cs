using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VelleNix.Reports.Common.ViewModels;
using LORRIRIA.Helper_Classes;
using System.Collections.ObjectModel;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Statistics.StatTypes;

namespace LORRIRIA.Reports.Statistics
{
    /// <summary>
    /// Creates the Grid Row for each dataset in the Statistic Webpage, holds all statistics in the parent DSViewState.
    /// </summary>
    public class StatisticsGridRow : MTCommon.NotifyPropertyChangedBase, IDisposable
    {
        #region Observers
        private PropertyObserver<ViewStateBase> _viewObserver;
        #endregion
        #region FIELDS
        /// <summary>
        /// Dictionary of Statistic Types to their Statistics Applicator
        /// </summary>
        Dictionary<String, StatisticsApplicator> _parentStatistics = null;

        /// <summary>
        /// Current View
        /// </summary>
        private ClippedDatasetVM _view = null;
        #endregion
        #region FIELDS
        /// <summary>
        /// Whether the row is visible
        /// </summary>
        private bool _Visible;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Instantiate a StatisticsView Row
        /// </summary>
        /// <param name="items">Collection of statistics (found in the view state))</param>
        /// <param name="view">Clipped Dataset VM for the current dataset</param>
        public StatisticsGridRow(IEnumerable<Statistic> items, ClippedDatasetVM view)
        {
            // Keyed by UniqueName. Dictionary.Add throws ArgumentException if two statistics share
            // a UniqueName.
            _parentStatistics = new Dictionary<String, StatisticsApplicator>();
            foreach (Statistic s in items)
            {
                // Every applicator in the row works on the same dataset view.
                _parentStatistics.Add(s.UniqueName, new StatisticsApplicator(s, view));
            }
            _view = view;
            // The row's visibility follows the Visible flag of the dataset's view state.
            _viewObserver = new PropertyObserver<ViewStateBase>(_view.ViewState)
                                    .RegisterHandler(x => x.Visible, (val) =>
                                    {
                                        Visible = val.Visible;
                                    });
            // The observer fires only on later changes, so the current value is copied here.
            Visible = view.ViewState.Visible;
        }
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Gets the stats.
        /// </summary>
        /// <value>
        /// Collection of Stats to display in the grid.
        /// </value>
        public Dictionary<String, StatisticsApplicator> Stats
        {
            get { return _parentStatistics; }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>
        /// The Clipped Dataset View Model for this buffer.
        /// </value>
        public ClippedDatasetVM View
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        /// <value>
        /// Name of the dataset for display on webpage
        /// </value>
        public string Name
        {
            // Header text, title and unit label. For example, "1", "Probe" and "°C" give "1 Probe
            // (°C)".
            get { return string.Format("{0} {1} ({2})",View.ViewState.ChannelHeaderText, View.ViewState.Title, View.ViewState.Unit.Label); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="StatisticsGridRow"/> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // No change notification is raised when the value is unchanged.
                if (value == this._Visible)
                    return;

                this._Visible = value;

                OnPropertyChanged(nameof(Visible));
            }
        }
        #endregion

        /// <summary>
        /// Adds a statistic to the row.
        /// </summary>
        /// <param name="s">Statistic Type</param>
        public void AddStatistic(Statistic s)
        {
            // The same UniqueName rule applies here: a duplicate throws. The new applicator uses
            // this row's View.
            _parentStatistics.Add(s.UniqueName, new StatisticsApplicator(s, View));
        }

        #region IDisposable Support
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The Visible handler is removed before the row is dropped. The row also disposes its
            // View, and Stats returns null from then on.
            if (_viewObserver != null)
            {
                _viewObserver.UnregisterHandler(x => x.Visible);
                _viewObserver = null;
            }

            if (View != null)
                View.Dispose();

            _parentStatistics = null;
        }
        #endregion
    }
}
