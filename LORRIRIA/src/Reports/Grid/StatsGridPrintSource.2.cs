/*
 * Builds the row list and column descriptions used to print a statistics grid. The constructor
 * reads the grid's items through their default collection view, so the view's order and filtering
 * carry over, and keeps a snapshot of only the rows whose Visible is true. It then makes one
 * static PropertyDescription per statistic, reading that statistic's Result from each row, and one
 * reoccurring description that reads the row's Name. Everything is built once, so later changes to
 * the grid are only picked up by a new instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Reports.Statistics;
using System.Windows;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Util;
using LORRIRIA.Reports.Statistics.RangeControls;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Basic print source implementation with known type
    /// </summary>
    public class StatsGridPrintSource : IGridPrintSource<StatisticsGridRow>
    {
        private MTStatisticsView _source;
        private IList<StatisticsGridRow> dataObject;

        private ReadOnlyCollection<PropertyDescription> _properties;
        private ReadOnlyCollection<PropertyDescription> _reProperties;


        public StatsGridPrintSource(MTStatisticsView sourceGrid)
        {
            this._source = sourceGrid;
            List<PropertyDescription> staticPDs = new List<PropertyDescription>();

            // The default view is used rather than ItemsSource itself so that printed rows follow
            // the sort and filter the grid currently shows.
            ICollectionView dataView = CollectionViewSource.GetDefaultView((this._source.Content as StatisticsWindow).StatGrid.ItemsSource);
            // ToList fixes the visible rows at construction time; the DataObject property returns
            // this same list.
            dataObject = dataView.OfType<StatisticsGridRow>().Where(a => a.Visible).ToList();

            //Rows
            for (int i = 0; i < _source.Statistics.Count; i++)
            {
                // A fresh copy per iteration is needed because a for variable is shared by all the
                // lambdas; without it every getter would run with i equal to Statistics.Count and
                // index past the end.
                int locali = i;
                staticPDs.Add(new PropertyDescription(MarkerExtension.PrintRowsNameUniqueName(_source.Statistics[locali].UniqueName), 
                    _source.Statistics[locali].Name, 
                    (a) =>
                        {
                            // A row with no entry value for this statistic prints an empty cell
                            // instead of reading Result from null.
                            if ((a as StatisticsGridRow).Stats[_source.Statistics[locali].UniqueName] == null)
                                return null;
                            return (a as StatisticsGridRow).Stats[_source.Statistics[locali].UniqueName].Result;
                        })
                    );
            }

            List<PropertyDescription> reoccPDs = new List<PropertyDescription>();
            // The single reoccurring column shows the row's Name.
            reoccPDs.Add(new PropertyDescription(MarkerExtension.NamePropertyName, LORRIRIA.Properties.Resources.ChannelName, (a) => (a as StatisticsGridRow).Name));

            _properties = new ReadOnlyCollection<PropertyDescription>(staticPDs);
            _reProperties = new ReadOnlyCollection<PropertyDescription>(reoccPDs);
        }

        /// <summary>
        /// Static properties
        /// </summary>
        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get{return _properties;}
        }

        /// <summary>
        /// Reoccurring properties 
        /// </summary>
        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get { return _reProperties; }
        }

        public IList<StatisticsGridRow> DataObject
        {
            get { return dataObject; }
        }
    }
}
