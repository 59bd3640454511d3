/*
 * Manages the statistics on a statistics report: it keeps the item list in the same order as the
 * grid's statistic columns, writes additions and removals to the audit trail, and gathers the
 * units of visible dataset views to use as defaults for new statistics. PopulateItemsOverride
 * reorders the items and then fills Units, which CreateNewItem reads. ProcessMove changes a grid
 * column's display index and leaves Report.Statistics in its order. The code assumes the report
 * content is a StatisticsWindow whose grid has two leading dataset columns followed by one column
 * per statistic, in Report.Statistics order.
 */
using VelleNix.Reports.Service.ReportItems;
using VelleNix.Reports.Service.ReportItems.Statistics;
using VelleNix.Units;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DataObjects.Common.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA.Reports.Statistics
{
    public class StatisticsManagementVM : ReportItemManagementVM<LORRIRIA.Reports.Statistics.StatTypes.Statistic, MTStatisticsView>
    {
        #region Overrides
        public override string DialogTitle
        {
            get { return string.Format(LORRIRIA.Properties.StatisticsRes.StatsWindowTitleFormat, Report.Title); }
        }

        public override string ItemListHeaderText
        {
            get { return LORRIRIA.Properties.StatisticsRes.CurrentStatistics; }
        }

        public override string PropertiesHeaderText
        {
            get { return LORRIRIA.Properties.Resources.Options; }
        }

        public override string SelectionDialogTitle
        {
            get { return LORRIRIA.Properties.Resources.AddStatistic; }
        }

        public override string NoneAddedText
        {
            get { return LORRIRIA.Properties.StatisticsRes.NoStatisticsAdded; }
        }

        public override string NoneSelectedText
        {
            get { return LORRIRIA.Properties.StatisticsRes.NoStatisticSelected; }
        }

        /// <summary>
        /// Backing field for Units; it is set only through PopulatePotentialUnits.
        /// </summary>
        ObservableCollection<Unit> Unit;
        public ObservableCollection<Unit> Units
        {
            get { return Unit; }
            private set
            {
                Unit = value;
            }
        }

        protected override void PopulateItemsOverride()
        {
            var columns = (Report.Content as Grid.StatisticsWindow).StatGrid.Columns.ToList();
            // The display indices of the two dataset columns are kept so they can be left out when
            // counting statistic positions.
            int[] datasetDisplayIndices = new[] { columns[0].DisplayIndex, columns[1].DisplayIndex };
            columns = columns.Skip(2).ToList();

            List<Tuple<int, int>> indexDisplayIndex = new List<Tuple<int, int>>();
            for (int i = 0; i < Report.Statistics.Count; i++)
            {
                // Maps each statistic index to its position among the statistic columns alone: its
                // display index minus the number of dataset columns shown before it. Example:
                // dataset columns at display indices 0 and 3 and a statistic column at 4 give
                // position 2.
                indexDisplayIndex.Add(new Tuple<int, int>(i, columns[i].DisplayIndex - datasetDisplayIndices.Count(a => a < columns[i].DisplayIndex)));
            }

            bool loop = true;
            // Each Move shifts the items after it, so passes repeat until one makes no move. An
            // item missing from Report.Statistics gives index -1, which matches no entry and makes
            // Single throw.
            do // repeat until the items are in the same order as the grid's statistic columns
            {
                loop = true;
                for (int i = 0; i < Items.Count; i++)
                {
                    int index = Report.Statistics.IndexOf(Items[i].Item);
                    Tuple<int, int> dispIndex = indexDisplayIndex.Single(a => a.Item1 == index);
                    if (i != dispIndex.Item2)
                    {
                        Items.Move(i, dispIndex.Item2);
                        loop = false;
                    }
                }
            } while (!loop);

            PopulatePotentialUnits();
        }

        protected virtual void PopulatePotentialUnits()
        {
            // Only visible dataset view states contribute units, and Distinct drops repeats using
            // Unit's equality.
            var statViewStates = Report.Children.OfType<DSViewStates.DatasetViewState>().Where(a => a.Visible);
            var viewStateUnits = statViewStates.Select(a => a.Unit);
            var newUnit = viewStateUnits.Distinct();
            var unit = new List<Unit>(newUnit);
            this.Units = new ObservableCollection<Unit>(unit);
        }

        protected override IEnumerable<LORRIRIA.Reports.Statistics.StatTypes.Statistic> GetCurrentReportItems()
        {
            return Report.Statistics;
        }

        protected override void ProcessAddItem(LORRIRIA.Reports.Statistics.StatTypes.Statistic item)
        {
            Report.Statistics.Add(item);
            LORRIRIA.Security.Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.AddedStatisticToReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessRemoveItem(LORRIRIA.Reports.Statistics.StatTypes.Statistic item)
        {
            Report.Statistics.Remove(item);
            LORRIRIA.Security.Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.RemovedStatisticFromReportFormat, item.Name, Report.Title));
        }

        protected override void ProcessMove(int oldIndex, int newIndex)
        {
            var columns = (Report.Content as Grid.StatisticsWindow).StatGrid.Columns.ToList();
            columns = columns.Skip(2).ToList();

            // Item positions are turned into statistic indices because columns after the first two
            // follow Report.Statistics order, not the item list order.
            var oldStatIndex = Report.Statistics.IndexOf(Items[oldIndex].Item);
            var newStatIndex = Report.Statistics.IndexOf(Items[newIndex].Item);

            int oldDisplayIndex = columns[oldStatIndex].DisplayIndex,
                newDisplayIndex = columns[newStatIndex].DisplayIndex;

            // Only the moved column's DisplayIndex is assigned here; the item list is reordered by
            // the base class.
            var col = columns.FirstOrDefault(a => a.DisplayIndex == oldDisplayIndex);
            if (col != null)
                col.DisplayIndex = newDisplayIndex;
        }

        protected override LORRIRIA.Reports.Statistics.StatTypes.Statistic CreateNewItem(LORRIRIA.Reports.Statistics.StatTypes.Statistic selectedItem)
        {
            // The selected item is cloned, so the report receives a new statistic each time.
            var newStat = selectedItem.Clone() as LORRIRIA.Reports.Statistics.StatTypes.Statistic;
            LORRIRIA.Reports.Statistics.StatTypes.ISetUnitDefault unitDefault = newStat as LORRIRIA.Reports.Statistics.StatTypes.ISetUnitDefault;
            if (unitDefault != null)
            {
                // Units is filled only by PopulatePotentialUnits, so that must run before this
                // call. The first visible dataset unit is preferred, then the unit of the report's
                // first child; with neither, SetUnitDefault receives null.
                Unit Default = this.Units.FirstOrDefault();
                if (Default == null)
                {
                    if (Report.Children.Any())
                        Default = Report.Children.First().Unit;
                }
                unitDefault.SetUnitDefault(Default);
            }
            return newStat;
        }

        protected override ObdaLio.ViewModels.ViewModelBase<LORRIRIA.Reports.Statistics.StatTypes.Statistic> GetItemVM(LORRIRIA.Reports.Statistics.StatTypes.Statistic item)
        {
            return new StatisticVM(item);
        }
        #endregion
    }
}
