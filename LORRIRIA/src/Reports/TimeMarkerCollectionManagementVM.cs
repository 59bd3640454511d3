using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using ObdaLio.ViewModels;
using Microsoft.Research.DynamicDataDisplay;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// View model to support the management of <see cref="TimeMarkerCollection"/> instances on a <see cref="MTReport"/>.
    /// </summary>
    public sealed class TimeMarkerCollectionManagementVM : ReportItemManagementVM<TimeMarkerCollection, MTReport>
    {
        /// <summary>
        /// Manages the time marker collections of the given report; items are listed by their Name.
        /// </summary>
        public TimeMarkerCollectionManagementVM(MTReport report) : base(report, "Item.Name")
        {
        }

        #region Methods
        /// <summary>
        /// Gets the items on the report being viewed.
        /// </summary>
        /// <returns>list of items on the report being viewed.</returns>
        protected override IEnumerable<TimeMarkerCollection> GetCurrentReportItems()
        {
            // When no report is set, this returns null rather than an empty sequence.
            if (Report != null)
            {
                return Report.TimeMarkerCollections;
            }
            return null;
        }

        /// <summary>
        /// Gets the view model for a given <paramref name="item"/> to display in the user interface.
        /// </summary>
        /// <param name="item">item</param>
        protected override ViewModelBase<TimeMarkerCollection> GetItemVM(TimeMarkerCollection item)
        {
            // A new view model is created on each call and is bound to the current report.
            return new TimeMarkerCollectionVM(item, Report);
        }

        /// <summary>
        /// Adds a given <paramref name="item"/> to the report and performs any other required actions.
        /// </summary>
        /// <param name="item">item</param>
        protected override void ProcessAddItem(TimeMarkerCollection item)
        {
            // The audit entry is written only after Add returns. This message names the report but
            // not the collection.
            Report.TimeMarkerCollections.Add(item);
            Secure.WriteToAuditTrail(
                string.Format(Properties.AuditTrailRes.AddedTimeMarkerCollectionToReportFormat, Report.Title));
        }

        /// <summary>
        /// Removes a given <paramref name="item"/> from the report and performs any other required actions.
        /// </summary>
        /// <param name="item">item</param>
        protected override void ProcessRemoveItem(TimeMarkerCollection item)
        {
            // Report must be set here, since it is dereferenced without a check. The item's name
            // is still readable after removal and is used in the audit text.
            Report.TimeMarkerCollections.Remove(item);
            Secure.WriteToAuditTrail(
                string.Format(Properties.AuditTrailRes.RemovedTimeMarkerCollectionFromReportFormat, item.Name, Report.Title));
        }

        /// <summary>
        /// Gets the text to use as a title for the dialog box based on the current 
        /// report the view is being used for.
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                // With no report, the title is formatted with an empty string in place of the
                // report title.
                return string.Format(Properties.LineManagementRes.ManageTimeMarkersTitleFormat,
                    Report != null ? Report.Title : string.Empty);
            }
        }

        /// <summary>
        /// Gets the header text to use for the item listing.
        /// </summary>
        public override string ItemListHeaderText
        {
            get { return LORRIRIA.Properties.LineManagementRes.TimeMarkers; }
        }

        /// <summary>
        /// Gets the header text to use for the item properties.
        /// </summary>
        public override string PropertiesHeaderText
        {
            get { return Properties.Resources.ViewProperties; }
        }

        /// <summary>
        /// Gets the title used for the <see cref="T:LORRIRIA.Reports.ReportItemSelectionDlg"/> based on the type of item being added 
        /// to the report.
        /// </summary>
        public override string SelectionDialogTitle
        {
            get { return LineManagementRes.AddTimeMarker; }
        }

        /// <summary>
        /// Gets the text indicating no items have been added.
        /// </summary>
        public override string NoneAddedText
        {
            get { return Properties.LineManagementRes.NoTimeMarkersAdded; }
        }

        /// <summary>
        /// Gets the text indicating nothing is selected.
        /// </summary>
        public override string NoneSelectedText
        {
            get { return Properties.LineManagementRes.NoMarkerSelected; }
        }
        #endregion
    }
}
