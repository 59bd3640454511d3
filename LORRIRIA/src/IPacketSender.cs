/*
 * Contract for sending a Packet; every implementer must also be IDisposable.
 */
using System;
using LORRIRIA.Exporters;

internal interface IPacketSender : IDisposable
{
    void Send(Packet packet);
}
