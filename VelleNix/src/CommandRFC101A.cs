/*
 * Adds the RFC 101 radio commands on top of the 2000 Series set: report sends to a short address
 * or to everyone, a network-info query, and reboot and dump requests that reuse CommandNoResponse.
 * The constructor keeps validation on and shortens the pause and timeout. Both the builders here
 * and the inherited ones read these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelleNix.Device.ExtensionMethods;

namespace VelleNix
{
    /// <summary>
    /// Command class that contains the commands specifically used for the 2000Series hardware with the RFC 101 add on board.
    /// </summary>
    internal class CommandRFC101A : Command2000Series
    {
        /// <summary>
        /// Single-byte opcodes kept as shared static arrays; GetMyNetworkInfo passes its array
        /// directly, not a copy.
        /// </summary>
        protected static byte[] Commands_SendReportShortAddress = { 0x26 };
        protected static byte[] Commands_GetMyNetworkInfo = { 0x72 };

        private CRCGenerator _crc = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        #region Constructors

        internal CommandRFC101A()
            : base(true)
        {
            RequiresValidation = true;
            ByteSendPauseDuration = 25;
            ByteReceiveTimeout = 500;
            DefaultRetries = 3;
        }

        #endregion Constructors

        #region Commands - Protected

        #region CommandTypes

        internal Command.CommandStruct SendReportByShortAddress(ushort destinationAddr, ushort lifeSpan, IEnumerable<byte> payload)
        {
            byte[] payloadBuffer = payload.ToArray();
            int payloadLength = payloadBuffer.Length;

            // The layout is the opcode, then destination, lifespan and payload length as 2 bytes
            // each in host byte order, then the payload, so a 3-byte payload gives 1 + 6 + 3 = 10
            // bytes.
            List<byte> commandBytes = new List<byte>() { Commands_SendReportShortAddress[0] };
            commandBytes.AddRange(BitConverter.GetBytes(destinationAddr));
            commandBytes.AddRange(BitConverter.GetBytes(lifeSpan));
            commandBytes.AddRange(BitConverter.GetBytes((ushort)payloadLength));
            commandBytes.AddRange(payloadBuffer);

            return new Command.CommandStruct(commandBytes.ToArray(), 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal Command.CommandStruct SendReportBroadcast(IEnumerable<byte> payload)
        {
            // A broadcast is a short-address send with 0xFFFF as both destination and lifespan.
            return SendReportByShortAddress(0xFFFF, 0xFFFF, payload);
        }

        internal Command.CommandStruct GetMyNetworkInfo()
        {
            return new Command.CommandStruct(Commands_GetMyNetworkInfo, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal Command.CommandStruct RebootDevice()
        {
            // Goes through CommandNoResponse, so it gets a zero receive length along with this
            // class's pause, timeout and validation settings.
            return CommandNoResponse((COMCommand)(byte)COM_MATABLE.FIRMWARE_RESET);
        }

        internal Command.CommandStruct GetMRFDump()
        {
            return CommandNoResponse((COMCommand)(byte)COM_MATABLE.RFC_DUMP);
        }

        #endregion

        #endregion Commands - Protected
    }
}
