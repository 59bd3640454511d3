using VelleNix.Channels;
using VelleNix.Configuration;
using System;
using System.Linq;
namespace VelleNix.Communications.MiWi
{
  /// <summary>
  /// Builds a packet that writes engineering-unit settings from param.ConfigBytes to a MiWi device.
  /// When the packet is acknowledged and has succeeded, it stores the status parameter in the
  /// device's configuration, updates the first channel that has engineering units, and writes a
  /// debug line.
  /// </summary>
  internal class EngineeringUnitConfigParameterTxPacket : TxPacket
  {
    private MiWiDevice device;
    private EngineeringUnitStatusConfigParameter configParameter;
    private EngineeringUnitParameter parameter;
    public EngineeringUnitConfigParameterTxPacket(
      MiWiDevice device,
      EngineeringUnitStatusConfigParameter cfgPar,
      EngineeringUnitParameter param,
      EventHandler txComplete)
      : base(device.CommandSet.WriteEngineeringUnits(param.ConfigBytes), txComplete)
    {
      this.device = device;
      configParameter = cfgPar;
      parameter = param;
    }

    protected override void OnAckEvent()
    {
      // Nothing in the device's local state changes unless the write succeeded.
      if (!Succeeded)
        return;
      device.ConfigParameters.ForceParameter(VelleNix.Configuration.ConfigTypes.EngineeringUnitsStatus, configParameter);
      // Only the first channel with HasEngineeringUnits is updated; if there is none, the debug
      // line is not written.
      VelleNix.Channels.Channel channel = device.Channels.FirstOrDefault<VelleNix.Channels.Channel>(candidate => candidate.HasEngineeringUnits);
      if (channel == null)
        return;
      channel.EngineeringUnitConfigParameter.Update(parameter.ConfigBytes);
      DebugOut.WriteFormat(f.A(-1943387074), f.A(-1943386963), (object) device.SerialNumber, (object) device.MyAddress);
    }
  }
}
