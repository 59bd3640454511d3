#region Using Directives
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System.Linq;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="TriState101A" />
    /// <para/> TriState101A device
    /// <para/> Inherits from Device_BoardR 
    /// <para/> Name: TRISTATE_101       Description: TriState 101A Data Recorder
    /// <para/> Supported Reading Rates: 1 second
    /// </summary>
    internal class TriState101A : Device_BoardR
    {
        internal TriState101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "TRISTATE_101";
            Description = "TriState 101A Data Recorder";
        }

        protected override void IntializeSupportedReadingRates()
        {
            // Only the 1 second rate is offered.
            LoadReadingRates(1.0);
        }

        protected override void InitializeRealtimeFeatures()
        {
            // Arguments are 900.0, 1.0 and true, in the order RealTimeFeatures takes them.
            Features.RealTime = new RealTimeFeatures(900.0, 1.0, true);
        }


        protected override void DefineChannels()
        {
            Channel stateC = new TriStateChannel();
            // The state channel copies the device's engineering-unit setting at the time channels
            // are defined.
            stateC.HasEngineeringUnits = Features.HasEngineeringUnits;

            ReadingByteLength = stateC.Length; // Calculate the size of the ReadingBytes
            MeasurementChannels.Add(stateC);

            // This device has no calibration bytes, so calibration reads nothing.
            CalibrationByteLength = 0;
        }
    }
}
