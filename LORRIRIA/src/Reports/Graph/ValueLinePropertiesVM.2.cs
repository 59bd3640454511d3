namespace LORRIRIA.Reports.Graph
{
    using System.Collections.Generic;
    using System.Linq;
    using LORRIRIA.Properties;
    using LORRIRIA.Security;

    /// <summary>
    /// Manages the value lines in a <see cref="MTGraph"/>
    /// </summary>
    public sealed class ValueLinePropertiesVM : ReportItemManagementVM<ValueLine, MTGraph>
    {
        #region Constructors

        /// <summary>
        /// Manages the value lines of the given graph; lines are listed by their full label.
        /// </summary>
        public ValueLinePropertiesVM(MTGraph report) : base(report, "Item.FullLabel")
        {
        }

        #endregion Constructors

        #region Inherited

        /// <summary>
        /// Gets the dialog title from the specified resources
        /// </summary>
        public override string DialogTitle
        {
            get
            {
                return string.Format(LineManagementRes.ManageLinesTitleFormat, this.Report != null ? this.Report.Title : string.Empty);
            }
        }

        /// <summary>
        /// Gets the item list header text from the specified resources
        /// </summary>
        public override string ItemListHeaderText
        {
            get { return Resources.ValueLines; }
        }

        /// <summary>
        /// Gets the properties header text from the specified resources
        /// </summary>
        public override string PropertiesHeaderText
        {
            get { return LineManagementRes.LineProperties; }
        }

        /// <summary>
        /// Gets the selection dialog title from the specified resources
        /// </summary>
        public override string SelectionDialogTitle
        {
            get { return Resources.AddValueLine; }
        }

        /// <summary>
        /// Gets the none added text from the specified resources
        /// </summary>
        public override string NoneAddedText
        {
            get { return LineManagementRes.NoLinesAdded; }
        }

        /// <summary>
        /// Gets the none selected text from the specified resources
        /// </summary>
        public override string NoneSelectedText
        {
            get { return LineManagementRes.NoLineSelected; }
        }
        #endregion Inherited

        #region Methods
        /// <summary>
        /// Gets the current items from the graph
        /// </summary>
        /// <returns>The current items of the list</returns>
        protected override IEnumerable<ValueLine> GetCurrentReportItems()
        {
            if (this.Report != null)
            {
                return this.Report.ValueLines;
            }
            // Returns null instead of an empty sequence when no graph is set.
            return null;
        }

        /// <summary>
        /// Gets an item VM from a value line
        /// </summary>
        /// <param name="item">The value line, or null if a new line should be created</param>
        /// <returns>A VM for a value line item</returns>
        protected override ObdaLio.ViewModels.ViewModelBase<ValueLine> GetItemVM(ValueLine item)
        {
            // Type checks run from most to least specific. Anything left over, including a null
            // item for a new line, is given to the single-channel VM.
            if (item is FixedValueLine)
            {
                return new FixedValueLineVM(item as FixedValueLine);
            }
            else if (item is MeanKineticTemperatureValueLine)
            {
                // Channel-based VMs need Report.Providers, so they depend on Report having been
                // set.
                return new MKTChannelSelectValueLineVM(item as MeanKineticTemperatureValueLine, this.Report.Providers);
            }
            else if (item is MultiChannelCalculatedValueLine)
            {
                return new MultiChannelSelectValueLineVM(item as MultiChannelCalculatedValueLine, this.Report.Providers);
            }
            return new SingleChannelSelectValueLineVM(item as SingleChannelCalculatedValueLine, this.Report.Providers);
        }

        /// <summary>
        /// Processes adding an item to the graph
        /// </summary>
        /// <param name="item">The item to add</param>
        protected override void ProcessAddItem(ValueLine item)
        {
            if (item != null)
            {
                this.Report.ValueLines.Add(item);
                // The audit entry is written only once the line has been added, and a null item
                // records nothing.
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedValueLineToReportFormat, item.Name, this.Report.Title));
            }
        }

        /// <summary>
        /// Processes removing an item from the graph
        /// </summary>
        /// <param name="item">The item to remove</param>
        protected override void ProcessRemoveItem(ValueLine item)
        {
            if (item != null)
            {
                this.Report.ValueLines.Remove(item);
                // The audit entry is written whether or not Remove actually found the line.
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedValueLineFromReportFormat, item.Name, this.Report.Title));
            }
        }
        #endregion Methods
    }
}
