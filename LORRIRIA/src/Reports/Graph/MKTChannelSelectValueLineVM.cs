/*
 * Limits the channels offered to a mean kinetic temperature value line to dataset view states
 * whose base unit has a temperature conversion.
 */
using LORRIRIA.Reports.DSViewStates;
using VelleNix.Units;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
    public sealed class MKTChannelSelectValueLineVM : SingleChannelSelectValueLineVM
    {
        public MKTChannelSelectValueLineVM(MeanKineticTemperatureValueLine item, ObservableCollection<DataGraphProvider> channels)
            : base(item, channels)
        {
        }

        protected override bool FilterItem(ViewStateBase channel)
        {
            var isMkt = channel is DatasetViewState;

            if(isMkt)
            {
                var dvs = (channel as DatasetViewState);
                // A dataset is kept when at least one of its unit conversions is of temperature
                // type.
                return dvs.ViewBaseUnit.AllConversions.Any(a => a.Type == UnitType.Temperature);
            }

            // Reached only for non-dataset view states, so this always returns false.
            return isMkt;
        }
    }
}
