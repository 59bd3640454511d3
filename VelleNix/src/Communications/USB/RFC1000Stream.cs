using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Represents a communication stream that is directly to a radio MCU (such as a wireless sensor MCU).  
    /// </summary>
    /// <remarks>
    /// RFC1000Stream is used for VelleNix wireless sensors.
    /// The software appended bytes are sent to the MCU on the HOST system to off load processing to 
    /// the sensor.
    /// </remarks>
    internal partial class RFC1000Stream : USBStreamBase
    {
        // Blocks all sending while set, to work around issue IN-1361.
        bool m_blocMiWiSending;
        public bool BlockMiWiSending
        {
            get { return m_blocMiWiSending; }
            set { m_blocMiWiSending = value; }
        }

        /// <summary>
        /// Sends a <see cref="VelleNix.Communications.Command"/> to the device and prepares the stream to recieve the device's response. 
        /// </summary>
        /// <param name="command">The <see cref="VelleNix.Communications.Command"/> to send.</param>
        /// <returns>True if the command was successfully sent to the device.</returns>
        internal override bool SendCommandCollectResponse(Command.CommandStruct command)
        {
            // While set, nothing is written and the caller gets false without the port lock being
            // taken.
            if (BlockMiWiSending)
                return false;

            //Before sending the command bytes, we need to escape any byte with the value of 0xFA.
            // this byte value will throw off the MCUs when it comes to parsing the command on their end.

            List<byte> originalCommandbytes = new List<byte>(command.CommandBytes);

            // The CRC covers the unescaped bytes and is then escaped along with them.
            if (command.PerformValidation)
                originalCommandbytes.AddRange(CRC.Generate(command.CommandBytes));

            List<byte> modifiedCommand = new List<byte>();

            //All commands start with FA.  So, automatically set the first byte as fa. 
            modifiedCommand.Add(0xFA);

            //Go through and escape any 'magic' bytes and add that to the list of command bytes that will be sent.
            foreach (byte commandByte in originalCommandbytes)
            {
                // Example: payload 01 FA 02 goes out as FA 01 FA FA 02, so the leading 0xFA is the
                // only unpaired one in a frame.
                modifiedCommand.Add(commandByte);

                // Escape special characters.
                if (commandByte == 0xFA)
                    modifiedCommand.Add(0xFA);
            }

            //Need to send the command and collect the response from the device.  Abort the command if something goes wrong.
            try
            {
                COMAccesslock.WaitOne();

                //If there has been less than a 10ms delay since the last byte was received by the IS, then pause for a moment to allow the IS to rest.  This is done to prevent the IS from locking up.
                TimeSpan ts = DateTime.Now - LastSentByte;
                // Keeps at least 10 ms after LastSentByte; with 4 ms elapsed this sleeps 10 - 4 +
                // 1 = 7 ms.
                if (ts.TotalMilliseconds < 10)
                    Thread.Sleep(10 - ((int)ts.TotalMilliseconds) + 1);

                //  Send the command
                Write(modifiedCommand.ToArray(), 0, modifiedCommand.Count);
            }
            catch
            {
                // Any failure while writing is reported as false rather than thrown.
                return false;
            }
            finally
            {
                COMAccesslock.ReleaseMutex();
            }

            return true;
        }

        /// <summary>
        /// Overridden as a no-op so the FlushInputBuffer call in PortWrite keeps bytes already
        /// received for this stream.
        /// </summary>
        protected override void FlushInputBuffer()
        {
            //  We do not want to flush the input buffer at any time since this can cause
            //  problems with running commands.
        }
    }
}
