/*
 * Declares a disposable sender that delivers one EmailMessage2 per Send call.
 */
using System;

internal interface IMessageSender : IDisposable
{
    void Send(EmailMessage2 message);
}
