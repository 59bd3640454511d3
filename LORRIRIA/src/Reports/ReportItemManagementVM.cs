/*
 * Base view model that fills its item list from a report once, during construction. Subclasses
 * supply the report's items, and each is wrapped by GetItemVM. A hook may add more, and then the
 * first item is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports
{
	public abstract class ReportItemManagementVM<TItem, TReport> : ItemManagementVM<TItem> where TItem : class, IComparable
		where TReport : MTReport
	{
		private readonly TReport _report;

		public TReport Report => _report;

		protected ReportItemManagementVM(TReport report, string displayMemberPath, bool canRearrange = false) : base(displayMemberPath, canRearrange)
		{
			// The report is stored before PopulateItems runs, because the overrides read it from
			// inside this base constructor, before any subclass constructor body has set its own
			// fields.
			_report = report;
			PopulateItems();
		}
	
		protected abstract IEnumerable<TItem> GetCurrentReportItems();

		private void PopulateItems()
		{
			var currentItems = GetCurrentReportItems();
			if (currentItems != null)
				foreach (var currentItem in currentItems)
				{
					Items.Add(GetItemVM(currentItem));
				}
		
			PopulateItemsOverride();
			SelectedItem = Items.FirstOrDefault();
		}

		protected virtual void PopulateItemsOverride()
		{
		}
	}
}
