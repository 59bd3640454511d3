/*
 * Describes one outgoing command and its delivery state: the UTC send time, a retry count, the
 * collected sequence numbers and flags for expiry, suspension, immediate sending and success.
 * Completion is reported through PacketSucceed or PacketFail. Each sets Succeeded, runs the
 * overridable OnAckEvent hook, then invokes the callback given to the constructor with this packet
 * as sender. After Dispose clears that callback, completions still update Succeeded but no longer
 * notify anyone.
 */
using MTCommon.Extensions;
using System;
using System.Collections.Generic;

namespace VelleNix.Communications.MiWi
{
    internal class TxPacket
    {
        internal TxPacket(Command.CommandStruct cmd, DateTime arrivalTime, enumSendMode sendMode, EventHandler SendMessageReturnCallBack, bool sendImmediate)
        {
            Payload = cmd;
            // ToUniversalTime treats a DateTime of Unspecified kind as local time, so callers
            // should pass a Local or Utc value.
            SendTime = arrivalTime.ToUniversalTime();
            Retries = 0;
            _eventHandlerSendMessageReturn = SendMessageReturnCallBack;
            SendMode = sendMode;
            SendImmediate = sendImmediate;

            SeqNum = new List<byte>();
        }

        internal enum enumSendMode
        {
            TimeofSend = 0,
            TimeofExpiration = 1
        }

        public override string ToString()
        {
            return Payload.Command.GetDescription();
        }

        //------------------------------------------------------------------------
        internal Command.CommandStruct Payload { get; private set; }

        //------------------------------------------------------------------------
        internal DateTime SendTime { get; private set; }

        //------------------------------------------------------------------------
        internal List<byte> SeqNum { get; private set; }

        //------------------------------------------------------------------------
        internal int Retries { get; private set; }

        //------------------------------------------------------------------------
        internal bool Expired { get; private set; }

        internal enumSendMode SendMode { get; private set; }
        internal bool Suspended { get; set; } = false;
        internal bool SendImmediate { get; private set; }
        internal bool Succeeded { get; private set; }

        /// <summary>
        /// Only sets Expired; nothing in this class removes the packet.
        /// </summary>
        internal void MarkForRemoval()
        {
            Expired = true;
        }

        //------------------------------------------------------------------------
        internal void AddSequence(byte seq)
        {
            // Every call appends, duplicates included, so SeqNum keeps every sequence number the
            // packet has been given.
            SeqNum.Add(seq);
        }

        //------------------------------------------------------------------------
        internal void IncrementRetry()
        {
            Retries++;
        }

        //------------------------------------------------------------------------
        internal void ResetSendTime()
        {
            // Uses the current UTC time, which matches the UTC value set in the constructor.
            SendTime = DateTime.UtcNow;
        }

        //------------------------------------------------------------------------
        internal void PacketSucceed()
        {
            Succeeded = true;
            OnAckEvent();

            // The handler runs after Succeeded and OnAckEvent, so it sees the final outcome.
            _eventHandlerSendMessageReturn?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnAckEvent()
        {
        }

        internal void PacketFail()
        {
            Succeeded = false;
            OnAckEvent();

            _eventHandlerSendMessageReturn?.Invoke(this, EventArgs.Empty);
        }

        //------------------------------------------------------------------------
        EventHandler _eventHandlerSendMessageReturn;

        /// <summary>
        /// Only drops the callback reference; the payload and lists remain reachable.
        /// </summary>
        internal void Dispose()
        {
            _eventHandlerSendMessageReturn = null;
        }
    }
}
