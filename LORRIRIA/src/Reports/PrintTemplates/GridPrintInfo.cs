/*
 * Holds a single flag saying whether grid printing shows the alarms column.
 */
namespace LORRIRIA.Reports.PrintTemplates
{
	public class GridPrintInfo
	{
		public bool IsAlarmsColumnVisible
		{
			get
			{
				return this.isAlarmsColumnVisible;
			}
			set
			{
				this.isAlarmsColumnVisible = value;
			}
		}

		private bool isAlarmsColumnVisible;
	}
}
