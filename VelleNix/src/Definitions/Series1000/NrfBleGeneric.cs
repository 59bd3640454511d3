/*
 * Defines a generic nRF Bluetooth model with no measurement channels, icon, trigger or engineering
 * units. It only sets a name, a two-byte reading length and alarm features.
 */
using VelleNix.Channels;
using VelleNix.Commands;
using VelleNix.Communications;
using VelleNix.Communications.Bluetooth;
using VelleNix.Communications.Connection;
using VelleNix.Data;
using VelleNix.Helpers;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series1000
{
  [XmlDeviceAttribute(null)]
  internal class NrfBleGeneric : NrfBleDevice
  {
    /// <inheritdoc/>
    protected override void InitializeName()
    {
      Name = Resources.NRFBLE;
      Description = Resources.ModelDescription;
    }

    protected override void InitializeIcon()
    {
      //Nothing...
    }

    protected override void DefineChannels()
    {
      // No channels are added, but readings are still split into two-byte slots by the realtime
      // and download code.
      ReadingByteLength = 2;
    }

    protected override void InitializeAlarmFeatures(bool _Init)
    {
      // The base alarm setup always receives false, whatever the caller passes.
      base.InitializeAlarmFeatures(false);
    }

    protected override void SetTriggerConfigParameter()
    {
      //Nothing...
    }

    protected override void InitializeEngineeringUnitsFeature()
    {
      Features.HasEngineeringUnits = false;
    }
  }
}
