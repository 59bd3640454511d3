/*
 * Drives the dialog for editing the default list of statistics, built on the shared
 * ItemManagementVM flow. The constructor wraps each statistic from
 * Preferences.DefaultStatistics.DeepCopy() in a StatisticVM and selects the first one. The
 * overrides supply the dialog texts, define how a new item is made from a chosen one, and write an
 * audit trail entry after each add or remove.
 */
using System.Linq;
using System.Collections.ObjectModel;
using ObdaLio.ViewModels;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Statistics.StatTypes;
using VelleNix.Units;
using MTCommon.Extensions;
using LORRIRIA.Security;

namespace LORRIRIA.Reports.Statistics
{
    public class DefaultStatisticsManagementVM : ItemManagementVM<Statistic>
    {
        public DefaultStatisticsManagementVM()
            : base(StatisticsRes.StatisticAddedAlertMessageFormat, true)
        {
            // Created a new list from the one in Preferences
            var tempList = Preferences.DefaultStatistics.DeepCopy();

            // Gathers the Unit subitems of every entry in Preferences.Units into one list, with
            // Distinct removing repeats by the type's equality.
            Units = new ObservableCollection<Unit>(Preferences.Units.SelectMany(a => a.Subitems.OfType<Unit>()).Distinct());

            foreach (var item in tempList)
            {
                var tempVM = GetItemVM(item);
                Items.Add(tempVM);
            }

            // Selects the first item, or null when there are no default statistics.
            SelectedItem = Items.FirstOrDefault();
        }

        #region Properties
        public override string DialogTitle { get { return OptionsRes.DefaultStatistics; } }
        public override string ItemListHeaderText { get { return StatisticsRes.CurrentStatistics; } }
        public override string PropertiesHeaderText { get { return Resources.Options; } }
        public override string SelectionDialogTitle { get { return Resources.AddStatistic; } }
        public override string NoneAddedText { get { return StatisticsRes.NoStatisticsAdded; } }
        public override string NoneSelectedText { get { return StatisticsRes.NoStatisticSelected; } }
        public ObservableCollection<Unit> Units { get; private set; }
        #endregion // Properties

        protected override Statistic CreateNewItem(Statistic selectedItem)
        {
            // The 'as' cast yields null if Clone returns something other than a Statistic.
            return selectedItem.Clone() as Statistic;
        }

        protected override ViewModelBase<Statistic> GetItemVM(Statistic item)
        {
            return new StatisticVM(item);
        }

        protected override void ProcessAddItem(Statistic item)
        {
            // The base step runs first, so the audit entry is written after the item is handled;
            // removal follows the same order.
            base.ProcessAddItem(item);

            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.DefaultStatisticAddedFormat, item.Name));
        }

        protected override void ProcessRemoveItem(Statistic item)
        {
            base.ProcessRemoveItem(item);

            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.DefaultStatisticRemovedFormat, item.Name));
        }
    }
}
