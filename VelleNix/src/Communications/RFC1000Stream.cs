/*
 * A USB stream for the RFC1000 device at a fixed 500000 baud. It frames each command with a
 * leading 0xFA byte, an optional CRC and byte stuffing, then writes it under the shared port
 * mutex. Writes are spaced at least about 10 ms after LastSentByte. A blocking flag can suppress
 * all sends.
 */
using System;
using System.Collections.Generic;

namespace VelleNix.Communications {
    internal class RFC1000Stream : USBStreamBase {
        private bool _blockMiWiSend;

        public RFC1000Stream(string serialNumber) : base(serialNumber, "RFC1000", new eBaudRates[] { eBaudRates.br500000 }) {
            DataCheckIntervalMS = 20;
        }

        public bool BlockMiWiSending { get => _blockMiWiSend; set => _blockMiWiSend = value; }

        internal override bool SendCommandCollectResponse(Command.CommandStruct cmd) {
            // While blocked, the port is never touched and the caller sees failure.
            if (BlockMiWiSending) { return false; }
            List<byte> command = new List<byte>(cmd.CommandBytes);
            // The CRC is computed over the unstuffed bytes and appended before stuffing, so its
            // bytes are escaped too.
            if (cmd.PerformValidation) { command.AddRange(CRC.Generate(cmd.CommandBytes)); }

            List<byte> sendBytes = new List<byte>();
            sendBytes.Add(0xFA);
            foreach (byte o in command) {
                sendBytes.Add(o);
                // Doubling 0xFA leaves the leading header as the only single 0xFA. Example: body
                // 01 FA 02 is sent as FA 01 FA FA 02.
                if (o == 0xFA) {
                    sendBytes.Add(0xFA);
                }
            }
            try {
                COMAccesslock.WaitOne();
                TimeSpan since = DateTime.UtcNow - LastSentByte;
                if (since.TotalMilliseconds < 10) {
                    // Waits out the rest of the 10 ms gap, plus 1 ms. Example: 3.4 ms elapsed
                    // gives a sleep of 10 - 3 + 1 = 8 ms.
                    System.Threading.Thread.Sleep(10 - (int)since.TotalMilliseconds + 1);
                }
                this.Write(sendBytes.ToArray(), 0, sendBytes.Count);
            } catch { return false; } finally { COMAccesslock.ReleaseMutex(); }
            return true;
        }

        /// <summary>
        /// The empty override means any flush the base class performs leaves pending input
        /// untouched.
        /// </summary>
        protected override void FlushInputBuffer() { }
    }
}
