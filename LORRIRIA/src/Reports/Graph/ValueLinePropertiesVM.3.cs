using System;
using System.Collections.Generic;
using ObdaLio.ViewModels;
using LORRIRIA.Security;
using LORRIRIA.Properties;
using ObdaLio.ViewModels.BaseDialogs;

namespace LORRIRIA.Reports.Graph {
    /// <summary>
    /// Used for the managing of Lines for a report
    /// </summary>
    public sealed class ValueLinePropertiesVM : ReportItemManagementVM<ValueLine, MTGraph> {
        /// <summary>
        /// Gets the dialog title.
        /// </summary>
        /// <value>The dialog title.</value>
        public override String DialogTitle {
            get {
                // The title is formatted with an empty name when no report is attached.
                return String.Format(LineManagementRes.ManageLinesTitleFormat, (Report != null) ? Report.Title : String.Empty);
            }
        }

        /// <summary>
        /// Gets the item list header text.
        /// </summary>
        /// <value>The item list header text.</value>
        public override string ItemListHeaderText {
            get {
                return Resources.ValueLines;
            }
        }
        /// <summary>
        /// Gets the properties header text.
        /// </summary>
        /// <value>The properties header text.</value>
        public override string PropertiesHeaderText {
            get {
                return LineManagementRes.LineProperties;
            }
        }
        /// <summary>
        /// Gets the selection dialog title.
        /// </summary>
        /// <value>The selection dialog title.</value>
        public override string SelectionDialogTitle {
            get {
                return Resources.AddValueLine;
            }
        }

        /// <summary>
        /// Gets the text when no line has been added
        /// </summary>
        /// <value>The text shown when no line has been added.</value>
        public override string NoneAddedText {
            get {
                return LineManagementRes.NoLinesAdded;
            }
        }
        /// <summary>
        /// Gets the text when no line has been selected
        /// </summary>
        /// <value>The text shown when no line has been selected.</value>
        public override string NoneSelectedText {
            get {
                return LineManagementRes.NoLineSelected;
            }
        }

        protected override IEnumerable<ValueLine> GetCurrentReportItems() {
            // Null when no report is attached.
            return (Report != null) ? Report.ValueLines : null;
        }
        protected override ViewModelBase<ValueLine> GetItemVM(ValueLine item) {
            // Types are tested in this order, and the first match picks the editor. Every other
            // line goes to the single-channel editor.
            if (item is FixedValueLine) {
                return new FixedValueLineVM(item as FixedValueLine);
            } else if (item is MeanKineticTemperatureValueLine) {
                return new MKTChannelSelectValueLineVM(item as MeanKineticTemperatureValueLine, Report.Providers);
            }
            else if (item is MultiChannelCalculatedValueLine) {
                return new MultiChannelSelectValueLineVM(item as MultiChannelCalculatedValueLine, Report.Providers);            
            }
            else {
                return new SingleChannelSelectValueLineVM(item as SingleChannelCalculatedValueLine, Report.Providers);
            }
        }

        protected override void ProcessAddItem(ValueLine item) {
            // Null is ignored. The audit entry is written after the add and records the line name
            // and report title.
            if (item != null) {
                Report.ValueLines.Add(item);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedValueLineToReportFormat, item.Name, Report.Title));
            }
        }

        protected override void ProcessRemoveItem(ValueLine item) {
            // The audit entry is written whether or not the line was in the collection.
            if (item != null) {
                Report.ValueLines.Remove(item);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedValueLineFromReportFormat, item.Name, Report.Title));
            }
        }

    }
}
