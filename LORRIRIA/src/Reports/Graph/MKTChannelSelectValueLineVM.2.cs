/*
 * Limits a value-line graph's channel choices to dataset channels whose base unit has at least one
 * temperature conversion.
 */
using CalibrationReport.Controls;
using VelleNix.Units;
using LORRIRIA.DAL;
using LORRIRIA.Reports.DSViewStates;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
	public sealed class MKTChannelSelectValueLineVM : SingleChannelSelectValueLineVM
	{
		protected override bool FilterItem(ViewStateBase channel)
		{
			// Any other kind of view state is rejected.
			if (channel is DatasetViewState)
			{
				return (channel as DatasetViewState).ViewBaseUnit.AllConversions.Any(a => a.Type == UnitType.Temperature);
			}
			return false;
		}
	}
}
