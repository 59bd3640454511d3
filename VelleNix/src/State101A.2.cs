using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
   /// <summary>
   /// Board-mounted variant of the state logger with the same single state channel.
   /// </summary>
   internal class State101A : Device_BoardR
   {
      // The factory hands this class the older boards of its model by major revision, so
      // the logger's own revision is the one supported.
      internal State101A(ModelInformation modelInformation)
         : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
      {
      }

      protected override void InitializeName()
      {
         Name = "Board Mountable State Logger";
         Description = "4-Channel State Logger with Alarm Outputs";
      }

      protected override void IntializeSupportedReadingRates()
      {
         // Passes .25 to the rate loader, where State101 passes 0.
         LoadReadingRates(.25);
      }

      protected override void InitializeRealtimeFeatures()
      {
         Features.RealTime = new RealTimeFeatures(900, 1, true); // Max Number of Points for Realtime is 900
      }

      protected override void DefineChannels()
      {
         Channel channel = new StateChannel();

         // Engineering units follow this model's feature flag rather than being always on.
         channel.HasEngineeringUnits = Features.HasEngineeringUnits;

         ReadingByteLength = channel.Length;

         MeasurementChannels.Add(channel);

         // Zero because this model keeps no calibration data.
         CalibrationByteLength = 0;
      }
   }
}
