/*
 * Carries the device that caused a trigger to fire to Triggered event handlers.
 */
using System;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    public class DeviceTriggerEventArgs : EventArgs
    {
        public DeviceTriggerEventArgs(VelleNix.Device d)
        {
            Device = d;
        }

        public VelleNix.Device Device { get; private set; }
    }
}
