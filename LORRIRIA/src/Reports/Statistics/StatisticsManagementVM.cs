/*
 * Drives the dialog that adds, removes and reorders a report's statistics. It keeps the dialog's
 * item order matched to the column order in the StatisticsWindow grid. The first two grid columns
 * are treated as non-statistic columns, and the rest are taken to follow Report.Statistics one per
 * statistic. Add and remove change Report.Statistics and write an audit-trail entry. New items are
 * clones of a template, given a default unit from the visible datasets.
 */
using VelleNix.Units;
using ObdaLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Reports.Statistics.StatTypes;

namespace LORRIRIA.Reports.Statistics
{
    public class StatisticsManagementVM : ReportItemManagementVM<Statistic, MTStatisticsView>
    {
        public override string DialogTitle
        {
            get
            {
                return string.Format(Properties.StatisticsRes.StatsWindowTitleFormat, Report.Title);
            }
        }

        public override string ItemListHeaderText
        {
            get
            {
                return Properties.StatisticsRes.CurrentStatistics;
            }
        }

        public override string PropertiesHeaderText
        {
            get
            {
                return Properties.Resources.Options;
            }
        }

        public override string SelectionDialogTitle
        {
            get
            {
                return Properties.Resources.AddStatistic;
            }
        }

        public override string NoneAddedText
        {
            get
            {
                return Properties.StatisticsRes.NoStatisticsAdded;
            }
        }

        public override string NoneSelectedText
        {
            get
            {
                return Properties.StatisticsRes.NoStatisticSelected;
            }
        }

        private ObservableCollection<Unit> _Units;
        /// <summary>
        /// ObservableCollection of Units associated with currently shown Datasets
        /// </summary>
        public ObservableCollection<Unit> Units
        {
            get { return _Units; }
            private set { _Units = value; }
        }

        protected override void PopulateItemsOverride()
        {
            //get statistic grid columns
            StatisticsWindow statWin = Report.Content as StatisticsWindow;
            DataGrid statGrid = statWin.StatGrid;
            List<DataGridColumn> columns = statGrid.Columns.ToList();
            List<Tuple<int, int>> statIndexDisplayIndex = new List<Tuple<int, int>>();
            // The display positions of the two leading columns are kept so they can be removed
            // from each statistic column's position.
            int[] primaryColumnsDisplayIndex = new int[] { columns[0].DisplayIndex, columns[1].DisplayIndex };
            columns = columns.Skip(2).ToList();

            //create a list of tuples of statistic indexes & display indexes
            for (int i = 0; i < Report.Statistics.Count; i++)
            {
                // The result is each statistic's rank among statistic columns only. A column at
                // display index 4, with both leading columns shown before it, maps to 4 − 2 = 2.
                statIndexDisplayIndex.Add(new Tuple<int, int>(i, columns[i].DisplayIndex - primaryColumnsDisplayIndex.Count(a => a < columns[i].DisplayIndex)));
            }

            //sort statistics by display indexes
            bool sorted = true;
            // Moving one item shifts the items between its old and new places. The pass therefore
            // repeats until a full pass makes no move.
            do
            {
                sorted = true;
                for (int i = 0; i < Items.Count; i++)
                {
                    int index = Report.Statistics.IndexOf(Items[i].Item);
                    Tuple<int, int> displayIndex = statIndexDisplayIndex.Single(a => a.Item1 == index);
                    if (i != displayIndex.Item2)
                    {
                        Items.Move(i, displayIndex.Item2);
                        sorted = false;
                    }
                }
            } while (!sorted);

            PopulatePotentialUnits();
        }

        protected virtual void PopulatePotentialUnits()
        {
            // Only visible dataset views contribute, and each unit appears once, in the order
            // first met.
            var viewStates = Report.Children.OfType<DatasetViewState>().Where(a => a.Visible);
            List<Unit> units = new List<Unit>(viewStates.Select(a => a.Unit).Distinct());
            Units = new ObservableCollection<Unit>(units);
        }

        protected override IEnumerable<Statistic> GetCurrentReportItems()
        {
            return Report.Statistics;
        }

        protected override void ProcessAddItem(Statistic item)
        {
            Report.Statistics.Add(item);
            // The entry records the statistic's name and the report title after the statistic is
            // added.
            Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AddedStatisticToReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessRemoveItem(Statistic item)
        {
            Report.Statistics.Remove(item);
            Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.RemovedStatisticFromReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessMove(int oldIndex, int newIndex)
        {
            //get statistic grid columns
            StatisticsWindow statWin = Report.Content as StatisticsWindow;
            DataGrid statGrid = statWin.StatGrid;
            List<DataGridColumn> columns = statGrid.Columns.ToList();
            int[] primaryColumnsDisplayIndex = new int[] { columns[0].DisplayIndex, columns[1].DisplayIndex };
            columns = columns.Skip(2).ToList();

            // Dialog positions are mapped to indices in Report.Statistics, and through those to
            // the statistic columns' current display positions.
            int oldDataIndex = Report.Statistics.IndexOf(Items[oldIndex].Item);
            int newDataIndex = Report.Statistics.IndexOf(Items[newIndex].Item);

            int oldDisplayIndex = columns[oldDataIndex].DisplayIndex;
            int newDisplayIndex = columns[newDataIndex].DisplayIndex;

            // Finds the column shown at the old position, which is then given the new one.
            var item = columns.FirstOrDefault(a => a.DisplayIndex == oldDisplayIndex);

            if (item != null)
                item.DisplayIndex = newDisplayIndex;
        }

        protected override Statistic CreateNewItem(Statistic selectedItem)
        {
            // The selected item is a template, so a clone is added and the template itself stays
            // unchanged.
            Statistic newItem = selectedItem.Clone() as Statistic;

            ISetUnitDefault newUnitDefault = newItem as ISetUnitDefault;
            if (newUnitDefault != null)
            {
                // The first unit from visible datasets is preferred. Failing that, the unit of the
                // report's first child is used, and with no children null is passed on.
                Unit unit = Units.FirstOrDefault();

                // If it is null, try to find a unit within the chart itself
                if (unit == null)
                {
                    // Get the absolute unit if all fails
                    if (Report.Children.Any())
                        unit = Report.Children.First().Unit;
                }

                newUnitDefault.SetUnitDefault(unit);
            }

            return newItem;
        }

        protected override ViewModelBase<Statistic> GetItemVM(Statistic item)
        {
            // Each statistic is wrapped in a StatisticVM so the dialog list shows its name.
            return new StatisticVM(item);
        }
    }
}
