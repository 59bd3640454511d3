/*
 * Builds the data a grid report prints from an on-screen MTGrid, all at once in the constructor.
 * It takes a fixed snapshot of the rows and two ordered lists of column descriptions: one for the
 * visible data columns, and one for fixed columns such as reading number, date, time, time zone,
 * delta and alarms. Each description pairs a header with a getter that pulls one value from a row,
 * plus optional formatting. Later changes to the grid are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    public class GridPrintSource : IGridPrintSource<MTGridRow>
    {
        private MTGrid _sourceGrid;

        private IList<MTGridRow> dataObject;

        private ReadOnlyCollection<PropertyDescription> _properties;

        private ReadOnlyCollection<PropertyDescription> _reProperties;

        public GridPrintSource(MTGrid sourceGrid)
        {
            _sourceGrid = sourceGrid;
            // Enumerating the default view yields rows in the view's current order and filter, and
            // only rows whose Visibility is Visible are kept.
            var rows = CollectionViewSource.GetDefaultView(((DataGrid)_sourceGrid.Grid).ItemsSource).OfType<MTGridRow>().Where(a => a.Visibility == Visibility.Visible).ToList();
            // Sorting by DisplayIndex makes printed data columns follow the on-screen column order
            // rather than the declaration order.
            var childrenColumns = ((DataGrid)_sourceGrid.Grid).Columns.OfType<TaggableDataGridTextColumn>().OrderBy(a => a.DisplayIndex);
            dataObject = rows;
            
            List<PropertyDescription> properties = new List<PropertyDescription>();
            foreach (var column in childrenColumns)
            {
                int childIdx;
                // The column's Index selects both the entry in Children and the slot in each row's
                // Values, and childIdx is declared inside the loop so each getter closure captures
                // its own index.
                childIdx = column.Index;
                if (!_sourceGrid.Children[childIdx].Visible)
                    continue;
                // The getter returns null for rows that are not MTDataGridRow or have no value at
                // that index; the format string, rounding converter and resolution come from the
                // matching child.
                properties.Add(new PropertyDescription("Children[" + childIdx.ToString() + "]", _sourceGrid.GetColumnHeaderString(childIdx), new Func<object, object>((a )=> 
                {
                    if (!(a is MTDataGridRow))
                        return null;

                    if ((a as MTDataGridRow).Values[childIdx] == null)
                        return null;

                    return (a as MTDataGridRow).Values[childIdx].Value; 
                }), _sourceGrid.Children[childIdx].ValueStringFormat, RoundValueConverter.Instance, _sourceGrid.Children[childIdx].Resolution));
            }

            var reProperties = new List<PropertyDescription>();
            // With no children the fixed-column list stays empty, so only data columns (if any)
            // are printed.
            if (sourceGrid.Children.Count > 0)
            {
                var pdList = new List<Tuple<int, PropertyDescription>>();

                // Each entry keeps the column's DisplayIndex beside its description so the fixed
                // columns can be sorted into on-screen order afterwards.
                if (_sourceGrid.ColVisibleNumber)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnReading.DisplayIndex, new PropertyDescription("Children[0]", LORRIRIA.Properties.Resources.Reading, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;

                        return (a as MTDataGridRow).RowNumber;
                    }))));

                // Date, Time, Time zone and Delta all read the row's Time and differ only in the
                // format string or converter applied to it.
                if (_sourceGrid.ColVisibleDate)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnDate.DisplayIndex, new PropertyDescription("Column['Children[0]']", LORRIRIA.Properties.Resources.Date, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;

                        return (a as MTDataGridRow).Time;
                    }), Helpers.GetShortDateFormat())));

                // The time format is chosen from the smallest ReadingRate.Seconds across all
                // datasets, so the fastest reading rate decides how much time detail is shown.
                if (_sourceGrid.ColVisibleTime)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnTime.DisplayIndex, new PropertyDescription("Column['Children[0]']", LORRIRIA.Properties.Resources.Time, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;

                        return (a as MTDataGridRow).Time;
                    }), MTReport.GetTimeBaseString(sourceGrid.Children.Datasets.Min(a => a.ReadingRate.Seconds)))));

                if (_sourceGrid.ColVisibleTimeZone)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnTimeZone.DisplayIndex, new PropertyDescription("Column['Children[0]']", LORRIRIA.Properties.Resources.TimeZone, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;
                        return (a as MTDataGridRow).Time;
                    }), "K")));

                // Delta passes the delta column's TimeSync as the extra argument alongside
                // TimeDeltaSingleValueConverter and the "c" format.
                if (_sourceGrid.ColVisibleDelta)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.deltaColumn.DisplayIndex, new PropertyDescription("Column['Children[0]']", LORRIRIA.Properties.Resources.Delta, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;

                        return (a as MTDataGridRow).Time;
                    }), "c", TimeDeltaSingleValueConverter.Instance, _sourceGrid.Grid.deltaColumn.TimeSync)));

                if (_sourceGrid.ColVisibleAlarms)
                    pdList.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnAlarms.DisplayIndex, new PropertyDescription("Column['Children[0]']", LORRIRIA.Properties.AlarmRuleRes.Alarms, new Func<object, object>((a) =>
                    {
                        if (!(a is MTDataGridRow))
                            return null;

                        return (a as MTDataGridRow).AlarmAggregator.Alarms;
                    }), (string)null, AlarmTypesToStringConverter.Instance)));

                // OrderBy is a stable sort, so columns that share a DisplayIndex keep the order in
                // which they were added above.
                foreach (var item in pdList.OrderBy(a => a.Item1))
                {
                    reProperties.Add(item.Item2);
                }
            }

            _properties = new ReadOnlyCollection<PropertyDescription>(properties);
            _reProperties = new ReadOnlyCollection<PropertyDescription>(reProperties);
        }

        #region IGridPrintSource<MTGridRow> Members

        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get { return _properties; }
        }

        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get { return _reProperties; }
        }

        public System.Collections.Generic.IList<MTGridRow> DataObject
        {
            get { return dataObject; }
        }

        #endregion
    }
}
