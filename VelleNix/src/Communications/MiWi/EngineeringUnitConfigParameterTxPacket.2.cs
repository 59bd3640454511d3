/*
 * Writes engineering-unit configuration bytes to a MiWi device. When the write is acknowledged as
 * successful, it copies the new settings into the device's cached configuration and into its
 * channel.
 */
using System;
using System.Linq;
using VelleNix.Configuration;
using VelleNix.Channels;

namespace VelleNix.Communications.MiWi
{
    internal class EngineeringUnitConfigParameterTxPacket : TxPacket
    {
        MiWiDevice _device;
        EngineeringUnitStatusConfigParameter _euStatusParameter;
        EngineeringUnitParameter _euParameter;

        public EngineeringUnitConfigParameterTxPacket(MiWiDevice device, EngineeringUnitStatusConfigParameter euStatusParameter,
                                                      EngineeringUnitParameter euParameter, EventHandler handler) :
            base(device.CommandSet.WriteEngineeringUnits(euParameter.ConfigBytes), handler)
        {
            //set the local variables for later use
            this._device = device;
            this._euStatusParameter = euStatusParameter;
            this._euParameter = euParameter;
        }

        protected override void OnAckEvent()
        {
            // A failed or unacknowledged write leaves the cached status and channel settings
            // untouched.
            if (Succeeded == true)
            {
                _device.ConfigParameters.ForceParameter(ConfigTypes.EngineeringUnitsStatus, _euStatusParameter);

                // Only the first channel that reports engineering units gets the new bytes. If no
                // channel does, only the status parameter is updated and nothing is logged.
                Channel channel = _device.Channels.FirstOrDefault(b => b.HasEngineeringUnits);
                if (channel != null)
                {
                    channel.EngineeringUnitConfigParameter.Update(_euParameter.ConfigBytes);
                    DebugOut.WriteFormat(h.A(379492959), h.A(379493296), _device.SerialNumber, _device.MyAddress);
                }
            }
        }
    }
}
