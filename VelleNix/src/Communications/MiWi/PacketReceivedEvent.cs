namespace VelleNix.Communications.MiWi
{
    using System;

    /// <summary>
    /// Represents the method that will handle the PacketReceived event in the WinMeter DLL.
    /// </summary>
    /// <param name="sender">The object that originated the event.</param>
    /// <param name="e">Information about the operation.  Call the GetResponse method on this class to get the packet received.</param>
    internal delegate void PacketReceivedEvent(object sender, EventArgs e);
}
