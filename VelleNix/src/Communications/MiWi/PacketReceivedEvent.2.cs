/*
 * Declares the signature of a handler that takes a sender and event arguments.
 */
using System;

namespace VelleNix.Communications.MiWi
{
    internal delegate void PacketReceivedEvent(Object sender, EventArgs e);
}
