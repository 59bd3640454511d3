/*
 * Collects a grid's visible rows and columns into descriptions that a report can print. The
 * constructor does all the work once. It snapshots the visible rows, builds one description per
 * visible value column, and builds a second list for the fixed columns (reading number, date,
 * time, time zone, delta, alarms) that are switched on. Both lists are sorted by the columns'
 * on-screen display order. The properties then just expose these results; nothing is rebuilt if
 * the grid changes later.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Linq;
using VelleNix;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Utility for printing the contents of a MTGrid
    /// </summary>
    public class GridPrintSource : IGridPrintSource<MTGridRow>
    {
        #region Member Variables

        /// <summary>
        /// The grid that generated this print source
        /// </summary>
        private MTGrid _sourceGrid;
        /// <summary>
        /// The data object (the collection of MTGridRows)
        /// </summary>
        private IList<MTGridRow> dataObject;

        /// <summary>
        /// Value-column descriptions, one per visible tagged text column, in display order.
        /// </summary>
        private ReadOnlyCollection<PropertyDescription> _properties;

        /// <summary>
        /// Descriptions for the fixed columns, sorted by their display index.
        /// </summary>
        private ReadOnlyCollection<PropertyDescription> _reProperties;

        #endregion


        #region Properties

        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get { return _properties; }
        }

        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get { return _reProperties; }
        }

        public IList<MTGridRow> DataObject
        {
            get { return dataObject; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor that accepts the grid that will compose the print source
        /// </summary>
        /// <param name="sourceGrid">The grid whose visible rows and columns are printed</param>
        public GridPrintSource(MTGrid sourceGrid)
        {
            _sourceGrid = sourceGrid;
            // Enumerating the default collection view yields rows in the grid's current sort and
            // filter order. Items that are not MTGridRow are dropped, as are rows whose Visibility
            // is not Visible, and ToList freezes the result.
            dataObject = ((ICollectionView)CollectionViewSource.GetDefaultView(_sourceGrid.Grid.ItemsSource)).OfType<MTGridRow>().Where(a => a.Visibility == Visibility.Visible).ToList();

            List<PropertyDescription> properties = new List<PropertyDescription>();

            // Ordering by DisplayIndex makes the print match the on-screen order after the user
            // drags columns; columns of other types are ignored here.
            foreach (TaggableDataGridTextColumn column in _sourceGrid.Grid.Columns.OfType<TaggableDataGridTextColumn>().OrderBy(a=>a.DisplayIndex))
            {
                // Declared inside the loop so each getter delegate captures its own column index
                // rather than the last one.
                int index = column.Index;
                // The column's Index also selects its view state in Children, and that view state
                // decides visibility, format and resolution.
                ViewStateBase child = _sourceGrid.Children[index];

                if (!child.Visible)
                {
                    continue;
                }

                // Each description gets a binding-style path into Values, the header text, a
                // getter, the child's format string, and the rounding converter with the child's
                // resolution.
                properties.Add(new PropertyDescription(string.Format("Values[{0}].Value", index), _sourceGrid.GetColumnHeaderString(index),
                        delegate(object a)
                        {
                            // Rows that are not MTDataGridRow, and empty value slots, print as
                            // null instead of throwing.
                            if (!(a is MTDataGridRow))
                            {
                                return null;
                            }

                            if ((a as MTDataGridRow).Values[index] == null)
                            {
                                return null;
                            }

                            return ((a as MTDataGridRow).Values[index]).Value;
                        }, child.ValueStringFormat, Helper_Classes.RoundToStepConverter.Instance, child.Resolution));
            }


            List<PropertyDescription> reProperties = new List<PropertyDescription>();

            if(sourceGrid.Children.Count > 0)
            {
                // Each entry pairs a column's DisplayIndex with its description so the list can be
                // sorted later. For example, Date at index 1 and Reading at index 0 come out as
                // Reading, Date.
                List<Tuple<int, PropertyDescription>> namedColProperties = new List<Tuple<int, PropertyDescription>>();

                if (_sourceGrid.ColVisibleNumber)
                {
                    namedColProperties.Add(new Tuple<int,PropertyDescription>(_sourceGrid.Grid.ColumnReading.DisplayIndex,
                        new PropertyDescription("RowNumber", LORRIRIA.Properties.Resources.Reading,  
                        delegate(object a)
                        {
                            if (!(a is MTDataGridRow))
                            {
                                return null;
                            }
                            return (a as MTDataGridRow).RowNumber;
                        })));
                }
                if (_sourceGrid.ColVisibleDate)
                {
                    // Date, Time, Time zone and Delta all read the row's Time; only their header,
                    // format and converter differ.
                    namedColProperties.Add(new Tuple<int, PropertyDescription>(_sourceGrid.Grid.ColumnDate.DisplayIndex,
                        new PropertyDescription("Time", LORRIRIA.Properties.Resources.Date,  
                        delegate(object a)
                        {
                            if (!(a is MTDataGridRow))
                            {
                                return null;
                            }
                            return (a as MTDataGridRow).Time;
                        },"{0:"+ Helpers.GetShortDateFormat() + "}")));
                }

                if (sourceGrid.Children.Count > 0)
                {
                    if (_sourceGrid.ColVisibleTime)
                    {
                        namedColProperties.Add(new Tuple<int,PropertyDescription>(_sourceGrid.Grid.ColumnTime.DisplayIndex, 
                            new PropertyDescription("Time", LORRIRIA.Properties.Resources.Time, 
                            delegate(object a)
                            {
                                if (!(a is MTDataGridRow))
                                {
                                    return null;
                                }
                                return (a as MTDataGridRow).Time;
                            },MTReport.GetTimeBaseString(sourceGrid.Children.Datasets.Min(a=>a.ReadingRate.Seconds)))));
                    }

                    if (_sourceGrid.ColVisibleTimeZone)
                    {
                        namedColProperties.Add(new Tuple<int,PropertyDescription>(_sourceGrid.Grid.ColumnTimeZone.DisplayIndex,
                           new PropertyDescription("Time", LORRIRIA.Properties.Resources.TimeZone,  
                           delegate(object a)
                           {
                               if (!(a is MTDataGridRow))
                               {
                                   return null;
                               }
                               return (a as MTDataGridRow).Time;
                           }, "HH:mm:ss z")));
                    }

                    if (_sourceGrid.ColVisibleDelta)
                    {
                        namedColProperties.Add(new Tuple<int,PropertyDescription>( _sourceGrid.Grid.deltaColumn.DisplayIndex,
                            new PropertyDescription("Time", LORRIRIA.Properties.Resources.Delta, 
                            delegate(object a)
                            {
                                if (!(a is MTDataGridRow))
                                {
                                    return null;
                                }
                                return (a as MTDataGridRow).Time;
                            }, "h\\:mm\\:ss", TimeDeltaSingleValueConverter.Instance, _sourceGrid.Grid.deltaColumn.TimeSync)));
                    }

                    if (_sourceGrid.ColVisibleAlarms)
                    {
                        namedColProperties.Add(new Tuple<int,PropertyDescription>( _sourceGrid.Grid.ColumnAlarms.DisplayIndex,
                            new PropertyDescription("AlarmAggregator.Alarms", LORRIRIA.Properties.AlarmRuleRes.Alarms,
                            delegate(object a)
                            {
                                if (!(a is MTDataGridRow))
                                {
                                    return null;
                                }
                                return (a as MTDataGridRow).AlarmAggregator.Alarms;
                            }, null, AlarmTypesToStringConverter.Instance)));
                    }
                }

                // The sort is on display index, so the order in which the entries were added above
                // does not affect the output.
                foreach (Tuple<int, PropertyDescription> propertyDescription in namedColProperties.OrderBy(a=>a.Item1))
                {
                    reProperties.Add(propertyDescription.Item2);
                }
            }

            // Wrapping the lists keeps callers from adding or removing descriptions after
            // construction.
            this._properties = new ReadOnlyCollection<PropertyDescription>(properties);
            this._reProperties = new ReadOnlyCollection<PropertyDescription>(reProperties);
        }

        #endregion
    }
}
