/*
 * Supplies small helpers for reports and their views. Two entry generators turn a delay or a
 * device into a labeled name/value grid row. A WPF value converter negates whether a trigger type
 * displays a trigger count. Two store classes route load-by-id and import calls for view states
 * and reports to matching Db methods. The types share no state; only the converter keeps one
 * cached instance.
 */
namespace LORRIRIA
{
    #region Usings

    using VelleNix;
    using LORRIRIA.Printing;
    using LORRIRIA.Properties;
    using LORRIRIA.Reports;
    using System;

    #endregion

    #region InternalExtensions

    #region Class: DelayEntryGenerator

    internal sealed class DelayEntryGenerator : fj<TimeSpan>
    {
        /// <summary>
        /// TimeSpan.ToString() uses the constant format, so a 90-second delay shows as "00:01:30".
        /// </summary>
        public GridListEntry GenerateEntry(TimeSpan a) => new GridListEntry { Name = Resources.DelayColon, Value = a.ToString() };
    }

    #endregion

    #region Class: HidesTriggerCountConverter

    internal sealed class HidesTriggerCountConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Created eagerly once, so every binding that reads Instance shares the same converter.
        /// </summary>
        private static readonly HidesTriggerCountConverter instance = new HidesTriggerCountConverter();

        public static HidesTriggerCountConverter Instance => instance;

        /// <summary>
        /// The value must be a TriggerFeatures; anything else makes the as-cast give null and
        /// reading TriggerType then throws. The boxed result is true when the trigger type does not
        /// display a count.
        /// </summary>
        public object Convert(object a, Type b, object c, System.Globalization.CultureInfo d) => !Extensions.DisplaysTriggerCount((a as VelleNix.Device.TriggerFeatures).TriggerType);

        /// <summary>
        /// Conversion is one-way only, so bindings using this converter cannot write back.
        /// </summary>
        public object ConvertBack(object a, Type b, object c, System.Globalization.CultureInfo d) => throw new NotSupportedException();
    }

    #endregion

    #region Class: ViewStateDatabaseStore

    internal sealed class ViewStateDatabaseStore : ep<LORRIRIA.Reports.DSViewStates.ViewStateBase>
    {
        protected override LORRIRIA.Reports.DSViewStates.ViewStateBase GetItemFromDatabase(long a) => Db.GetDatasetViewState(a);

        protected override long PutItemToDatabase(LORRIRIA.Reports.DSViewStates.ViewStateBase a) => Db.ImportViewState(a);
    }

    #endregion

    #region Class: ReportDatabaseStore

    internal sealed class ReportDatabaseStore : ep<LORRIRIA.Reports.MTReport>
    {
        protected override Reports.MTReport GetItemFromDatabase(long a) => Db.GetReport(a);

        protected override long PutItemToDatabase(Reports.MTReport a) => Db.ImportReport(a);
    }

    #endregion

    #region Class: DeviceCountEntryGenerator

    internal sealed class DeviceCountEntryGenerator : fj<VelleNix.Device>
    {
        public GridListEntry GenerateEntry(VelleNix.Device a)
        {
            // This initial empty entry is always replaced by one of the two branches below.
            GridListEntry result = new GridListEntry();
            var triggerFeatures = a.Features.TriggerFeatures;

            // Both conditions are needed for a Triggers row; a device with a trigger whose type
            // does not display counts still falls back to its Readings value.
            if (triggerFeatures.HasTrigger && triggerFeatures.TriggerType.DisplaysTriggerCount())
                result = new GridListEntry(Resources.TriggersColon, a.TriggerCount.ToString());
            else
                result = new GridListEntry(Resources.ReadingsColon, a.Readings.ToString());

            return result;
        }
    }

    #endregion

    #endregion
}
