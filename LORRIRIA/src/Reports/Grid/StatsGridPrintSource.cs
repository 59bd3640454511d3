/*
 * Adapts a statistics view for grid printing. Each statistic becomes a column that reads that
 * statistic's result from a row, and the channel name becomes a column repeated across pages. The
 * rows are the visible ones from the grid's default collection view. The column count and the row
 * list are fixed when the instance is built, so a changed grid needs a new instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Statistics;
namespace LORRIRIA.Reports.Grid
{
    public class StatsGridPrintSource : IGridPrintSource<StatisticsGridRow>
    {
        private readonly MTStatisticsView _source;
        private readonly IList<StatisticsGridRow> dataObject;
        /// <summary>
        /// The column properties.
        /// </summary>
        private readonly ReadOnlyCollection<PropertyDescription> _properties;

        /// <summary>
        /// The column properties for additional headers that repeat up the page.
        /// </summary>
        private readonly ReadOnlyCollection<PropertyDescription> _reProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatsGridPrintSource"/> class.
        /// </summary>
        /// <param name="sourceGrid">The statistics view.</param>
        public StatsGridPrintSource(MTStatisticsView sourceGrid)
        {
            _source = sourceGrid;
            var properties = new List<PropertyDescription>();
            for (int i = 0; i < _source.Statistics.Count; i++)
            {
                // Each lambda captures its own copy of the index. Capturing the loop variable
                // would leave every lambda reading the final value, Count, which is out of range.
                var locali = i;
                properties.Add(new PropertyDescription("Stats[" + _source.Statistics[locali].UniqueName + "].Result",
                    _source.Statistics[locali].Name,
                    (a =>
                    {
                        var stats = ((StatisticsGridRow)a).Stats;
                        var statistic = _source.Statistics[locali].UniqueName;
                        // A row with no entry for this statistic yields null, so its cell prints
                        // empty instead of throwing.
                        if (stats[statistic] == null)
                        {
                            return null;
                        }

                        // The statistic is looked up again by index when the cell is read, so it
                        // reflects the list at print time.
                        return ((StatisticsGridRow)a).Stats[_source.Statistics[locali].UniqueName].Result;

                    } )));
            }

            var reProperties = new List<PropertyDescription>();
            reProperties.Add(new PropertyDescription("Name", Resources.ChannelName, (a => (a as StatisticsGridRow).Name)));

            // The view's Content must be a StatisticsWindow. Reading through the default view
            // keeps the grid's current sort and filter order.
            ICollectionView view = CollectionViewSource.GetDefaultView(((_source.Content as StatisticsWindow).StatGrid).ItemsSource);
            // Only rows whose Visible is true are taken, and ToList freezes them as a snapshot.
            dataObject = view.OfType<StatisticsGridRow>().Where(a => a.Visible).ToList();
            _properties = new ReadOnlyCollection<PropertyDescription>(properties);
            _reProperties = new ReadOnlyCollection<PropertyDescription>(reProperties);
            
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get { return _reProperties; }
        }

        /// <summary>
        /// Gets the data object.
        /// </summary>
        /// <value>The data object.</value>
        public IList<StatisticsGridRow> DataObject
        {
            get { return dataObject; }
        }
    }
}
