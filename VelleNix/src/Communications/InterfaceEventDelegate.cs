using System;

namespace VelleNix.Communications
{
    internal delegate void DeviceProviderChangedDelegate(DeviceProviderBase deviceProvider); //!< Called when the driver is configured.
    internal delegate void InterfaceEventDelegate(CommStream intf); //!< Called when an interface event occurs such as being preempted, etc.
    internal delegate void PushbuttonEvent(object p, PushbuttonEventArgs e); //!< Called when the pushbutton is pressed.
    /// <summary>
    /// The exception comes before the sender, the reverse of the usual event order.
    /// </summary>
    internal delegate void IDeviceProviderExceptionEventHandler(Exception e, object sender);
}
