/*
 * A USB serial stream for one vendor/product ID at a single baud rate, whose send path frames each
 * command before writing it. A frame is a leading 0xFA, then the command bytes with an optional
 * CRC, with every 0xFA in that body doubled. Writes hold the base COMAccesslock and wait until at
 * least about 10 ms have passed since LastSentByte. While BlockMiWiSending is set, sends return
 * false without writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications
{
    internal class RFC1000Stream : USBStreamBase
    {
        #region Fields

        private bool _blockMiWiSending;

        #endregion Fields

        public RFC1000Stream(string serialNumber)
            : base(serialNumber, "VID_04D8&PID_0055", new eBaudRates[] { eBaudRates.br500000 })
        {
            DataCheckIntervalMS = 20;
        }

        #region Properties

        public bool BlockMiWiSending
        {
            get { return _blockMiWiSending; }
            set { _blockMiWiSending = value; }
        }

        #endregion Properties

        #region Overrides
        internal override bool SendCommandCollectResponse(Command.CommandStruct commandStruct)
        {
            // A blocked send returns before the mutex is taken, so the lock is never held.
            if (BlockMiWiSending)
                return false;
            List<byte> dataToSend = new List<byte>(commandStruct.CommandBytes);
            // The CRC is appended before escaping, so any CRC byte equal to 0xFA is doubled as
            // well.
            if (commandStruct.PerformValidation)
                dataToSend.AddRange(CRC.Generate(commandStruct.CommandBytes));

            // Escape 0xFA with another 0xFA.
            List<byte> modifiedBytes = new List<byte>();
            // Add a leading 0xFA ... the rest of the bytes will be after processing
            modifiedBytes.Add(0xFA);
            // Process bytes 1-end for escapes.
            foreach (byte b in dataToSend)
            {
                modifiedBytes.Add(b);
                // A data 0xFA becomes FA FA, so only a single 0xFA starts a frame. For example,
                // body 01 FA 02 is sent as FA 01 FA FA 02.
                if (b == 0xFA)
                {
                    modifiedBytes.Add(0xFA);
                }
            }

            try
            {
                COMAccesslock.WaitOne();
                var gap = DateTime.UtcNow - LastSentByte;
                if (gap.TotalMilliseconds < 10)
                {
                    // For example, if 4 ms have passed, this sleeps 7 ms.
                    Thread.Sleep(10 - (int)gap.TotalMilliseconds + 1);
                }
                this.Write(modifiedBytes.ToArray(), 0, modifiedBytes.Count);
                return true;
            }
            catch
            {
                // Any exception from the write is reported as a failed send.
                return false;
            }
            finally
            {
                COMAccesslock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Left empty, so this stream discards nothing from its input.
        /// </summary>
        protected override void FlushInputBuffer()
        {
        }

        #endregion Overrides
    }
}
