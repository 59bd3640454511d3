using System.Collections.Generic;
using System.Linq;
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Manages the value lines of a graph in the manage-lines dialog. Each add and remove writes an
	/// audit trail entry naming the line and the report title.
	/// </summary>
	public sealed class ValueLinePropertiesVM : ReportItemManagementVM<ValueLine, MTGraph>
	{
		#region Properties

		/// <summary>
		/// Gets the dialog title key.
		/// </summary>
		public override string DialogTitle => string.Format(Properties.LineManagementRes.ManageLinesTitleFormat, Report != null ? Report.Title : string.Empty);

		/// <summary>
		/// Gets the item list header key.
		/// </summary>
		public override string ItemListHeaderText => Properties.Resources.ValueLines;

		/// <summary>
		/// Gets the properties header key.
		/// </summary>
		public override string PropertiesHeaderText => Properties.LineManagementRes.LineProperties;

		/// <summary>
		/// Gets the selection dialog title.
		/// </summary>
		public override string SelectionDialogTitle => Properties.Resources.AddValueLine;

		/// <summary>
		/// Gets the none added text key.
		/// </summary>
		public override string NoneAddedText => Properties.LineManagementRes.NoLinesAdded;

		/// <summary>
		/// Gets the none selected text key.
		/// </summary>
		public override string NoneSelectedText => Properties.LineManagementRes.NoLineSelected;

		#endregion

		#region Methods

		protected override IEnumerable<ValueLine> GetCurrentReportItems()
		{
			// Determine if there is not yet a report.
			if (Report == null)
			{
				// Null, not an empty list, when no report is attached.
				return null;
			}

			// Return the available value lines.
			return Report.ValueLines;
		}

		/// <summary>
		/// Checks run in order, so the first matching type wins. Anything not matched is cast to
		/// SingleChannelCalculatedValueLine; for any other type that cast yields null, and the null
		/// is passed to the view model. Report must be attached, because its Providers are read
		/// here.
		/// </summary>
		protected override ViewModelBase<ValueLine> GetItemVM(ValueLine item)
		{
			// Check if the line is a fixed value line.
			if (item is FixedValueLine)
			{
				// This will be read-only.
				return new FixedValueLineVM(item as FixedValueLine);
			}

			// Check if the line is a MKT calc.
			if (item is MeanKineticTemperatureValueLine)
			{
				// Return a mean kinetic temp calc line.
				return new MKTChannelSelectValueLineVM(item as MeanKineticTemperatureValueLine, Report.Providers);
			}

			// Determine if the line is a Multi-Channel calc line.
			if (item is MultiChannelCalculatedValueLine)
			{
				// Return a multi-channel select value line.
				return new MultiChannelSelectValueLineVM(item as MultiChannelCalculatedValueLine, Report.Providers);
			}

			// Return a single-channel select value line.
			return new SingleChannelSelectValueLineVM(item as SingleChannelCalculatedValueLine, Report.Providers);
		}

		/// <summary>Processes adding the item to the attached report.</summary>
		/// <param name="item">The item to add.</param>
		protected override void ProcessAddItem(ValueLine item)
		{
			// Determine if the item is not null.
			if (item != null)
			{
				// Add the new item.
				Report.ValueLines.Add(item);

				// Send an audit trail message.
				LORRIRIA.Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AddedValueLineToReportFormat, item.Name, Report.Title));
			}
		}

		/// <summary>Processes removing the item from the attached report.</summary>
		/// <param name="item">The item to remove.</param>
		protected override void ProcessRemoveItem(ValueLine item)
		{
			// Determine if the item is not null.
			if (item != null)
			{
				// Remove the specified item.
				Report.ValueLines.Remove(item);

				// Send an audit trail message.
				LORRIRIA.Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.RemovedValueLineFromReportFormat, item.Name, Report.Title));
			}
		}

		#endregion
	}
}
