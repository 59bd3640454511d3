/*
 * A single-channel state logger on the standard 64 base. It enables engineering units, sets its
 * name and icon, and loads reading rates with an argument of 0. It defines one state channel with
 * no calibration bytes, and defaults that channel's engineering unit to a voltage scale with a
 * gain of 120 and an offset of 0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
   internal class State101 : Device_Standard64
   {
      internal State101(ModelInformation modelInformation)
         : base(modelInformation)
      {
         // Its channel takes engineering units, kept at 40 as a Bridge110 keeps them.
         Features.HasEngineeringUnits = true;
      }

      protected override void IntializeSupportedReadingRates()
      {
         LoadReadingRates(0);
      }

      protected override void InitializeName()
      {
         Name = "HOBO State Logger";
         Description = "4-Channel State Logger with Alarm Outputs";
         DefaultID = "101ED18C";
      }

      protected override void InitializeIcon()
      {
         Icon = Resources._101;
      }

      protected override void DefineChannels()
      {
         Channel channel = new StateChannel();

         channel.HasEngineeringUnits = true;

         // A reading is exactly the one state channel, so its length sets the reading size.
         ReadingByteLength = channel.Length;

         MeasurementChannels.Add(channel);

         // No calibration is stored for this logger.
         CalibrationByteLength = 0;
      }

      protected override void InitializeDefaultEngineeringUnits()
      {
         EngineeringUnitStatus.Enabled = true;

         MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
         {
            Description = "Voltage",
            Label = "V",
            Gain = 120,
            Offset = 0,
         };
      }
   }
}
