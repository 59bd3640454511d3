using System;
using System.Collections.Generic;
using MTCommon.Extensions;
using static VelleNix.Command;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Represents a Macro about to be sent to the Radio
    /// </summary>
    internal class TxPacket
    {
        private EventHandler _ackEvent;

        /// <summary>
        /// Create a new TxPacket that expires after <see cref="DefaultLifetime"/>
        /// </summary>
        /// <param name="cmd">Command to be sent</param>
        internal TxPacket(CommandStruct cmd)
            : this(cmd, null)
        {
        }

        /// <summary>
        /// Create a new TxPacket that expires after <see cref="DefaultLifetime"/>
        /// </summary>
        /// <param name="cmd">Command to be sent</param>
        /// <param name="AckEvent">Event that the packet will signal when it has been sent or has expired</param>
        internal TxPacket(CommandStruct cmd, EventHandler AckEvent)
            : this(cmd, DateTime.UtcNow.Add(DefaultLifetime), enumSendMode.TimeofExpiration, AckEvent, false)
        {
        }

        /// <summary>
        /// Time a packet made without an expiry waits for its logger.
        /// </summary>
        private static readonly TimeSpan DefaultLifetime = TimeSpan.FromDays(1);

        /// <summary>
        /// Create a new TxPacket
        /// </summary>
        /// <param name="cmd">Command to be sent</param>
        /// <param name="expire">When the packet will expire in UTC times</param>
        /// <param name="mode">How the packet will be sent</param>
        /// <param name="AckEvent">Event that the packet will signal when it has been sent or has expired</param>
        /// <param name="disableRetry">Should disable result</param>
        internal TxPacket(CommandStruct cmd, DateTime expire, enumSendMode mode, EventHandler AckEvent, bool disableRetry)
        {
            Payload = cmd;
            // Stored as UTC; a DateTime of Unspecified kind is treated as local time by
            // ToUniversalTime.
            SendTime = expire.ToUniversalTime();
            SeqNum = new List<byte>();
            Retries = 0;
            _ackEvent = AckEvent;
            SendMode = mode;
            SendImmediate = disableRetry;
        }

        public override string ToString()
        {
            // Uses the command's description text.
            return Payload.Command.GetDescription();
        }

        /// <summary>
        /// Payload of the request
        /// </summary>
        internal CommandStruct Payload { get; private set; }
        /// <summary>
        /// UTC time for when we should send, if the SendMode is TimeOfSend
        /// </summary>
        internal DateTime SendTime { get; private set; }

        /// <summary>
        /// Reference to any sequence numbers generated for this transmission
        /// </summary>
        internal List<byte> SeqNum { get; private set; }
        /// <summary>
        /// How many times this packet has been retried
        /// </summary>
        internal int Retries { get; private set; }

        /// <summary>
        /// Whether the packet has expired (or exceeded the number of retries)
        /// </summary>
        internal bool Expired { get; private set; }
        /// <summary>
        /// How this packet should be sent
        /// </summary>
        internal enumSendMode SendMode { get; private set; }
        /// <summary>
        /// Whether or not the packet is currently being transmitted
        /// </summary>
        internal bool Suspended { get; set; }

        /// <summary>
        /// Whether this packet should sent skipping its retry queue.
        /// </summary>
        internal bool SendImmediate { get; private set; }

        /// <summary>
        /// Whether this packet succeeded or failed
        /// </summary>
        internal bool Succeeded { get; private set; }

        /// <summary>
        /// Whether this packet is marked for removal from the message queue.
        /// </summary>
        internal void MarkForRemoval()
        {
            // Removal is signalled through Expired; there is no separate removal flag.
            Expired = true;
        }

        internal void AddSequence(byte seqNum)
        {
            SeqNum.Add(seqNum);
        }

        internal void IncrementRetry()
        {
            // No retry limit is enforced here; Retries only counts.
            Retries++;
        }
        internal void ResetSendTime()
        {
            // Replaces the time given to the constructor with the current UTC time.
            SendTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Succeeded is set before the OnAckEvent hook and the handler run, so both see the
        /// outcome. The hook always runs before the external handler.
        /// </summary>
        internal void PacketSucceed() {
            Succeeded = true;

            OnAckEvent();

            _ackEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subclasses override this to react before the ack handler is raised.
        /// </summary>
        protected virtual void OnAckEvent() { }

        internal void PacketFail() {
            Succeeded = false;

            OnAckEvent();

            _ackEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// After this, PacketSucceed and PacketFail still update Succeeded but no longer raise the
        /// handler, and the packet no longer holds a reference to the handler's target.
        /// </summary>
        internal void Dispose()
        {
            _ackEvent = null;
        }

        internal enum enumSendMode
        {
            /// <summary>
            /// Try to send the packet at SendTime
            /// </summary>
            TimeofSend = 0,
            /// <summary>
            /// Try to send the packet after May Retries, deliverable by SendTime.
            /// </summary>
            TimeofExpiration = 1,
        }
    }
}
