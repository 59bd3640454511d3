/*
 * Supplies the report-specific pieces for managing a report's time marker collections in a shared
 * item-management dialog: dialog texts from resources, the report's list, a TimeMarkerCollectionVM
 * per item, and add/remove handlers that change the report's list and record each change in the
 * audit trail.
 */
using System.Collections.Generic;
using ObdaLio.ViewModels;
using LORRIRIA.Properties;
using LORRIRIA.Security;

namespace LORRIRIA.Reports
{
    public sealed class TimeMarkerCollectionManagementVM : ReportItemManagementVM<TimeMarkerCollection, MTReport>
    {
        public override string DialogTitle
        {
            get
            {
                // With no report set, the title is formatted with an empty string in place of the
                // report title.
                return string.Format(LineManagementRes.ManageTimeMarkersTitleFormat, Report != null ? Report.Title : string.Empty);
            }
        }

        public override string ItemListHeaderText
        {
            get { return LineManagementRes.TimeMarkers; }
        }

        public override string PropertiesHeaderText
        {
            get { return Resources.ViewProperties; }
        }

        public override string SelectionDialogTitle
        {
            get { return LineManagementRes.AddTimeMarker; }
        }

        public override string NoneAddedText
        {
            get { return LineManagementRes.NoTimeMarkersAdded; }
        }

        public override string NoneSelectedText
        {
            get { return LineManagementRes.NoMarkerSelected; }
        }

        protected override IEnumerable<TimeMarkerCollection> GetCurrentReportItems()
        {
            // Returns null rather than an empty list when no report is set.
            return Report != null ? Report.TimeMarkerCollections : null;
        }

        protected override ViewModelBase<TimeMarkerCollection> GetItemVM(TimeMarkerCollection item)
        {
            return new TimeMarkerCollectionVM(item, Report);
        }

        /// <summary>
        /// Requires Report to be set; the audit entry is written only after the add and names just
        /// the report title.
        /// </summary>
        protected override void ProcessAddItem(TimeMarkerCollection item)
        {
            Report.TimeMarkerCollections.Add(item);
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedTimeMarkerCollectionToReportFormat, Report.Title));
        }

        protected override void ProcessRemoveItem(TimeMarkerCollection item)
        {
            Report.TimeMarkerCollections.Remove(item);
            // The audit message uses the removed collection's Name together with the report title.
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedTimeMarkerCollectionFromReportFormat, item.Name, Report.Title));
        }
    }
}
