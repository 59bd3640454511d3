/*
 * Builds CommandStruct requests for an RFC101A radio on top of the 2000-series command set, with
 * CRC validation on and shorter timing (25 ms send pause, 500 ms receive timeout instead of 100
 * and 1250). Outgoing reports go through SendReportByShortAddress, which frames a payload with
 * addresses and a length; broadcasts reuse it with 0xFFFF for both addresses.
 */
using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    internal class CommandRFC101A : Command2000Series
    {
        /// <summary>
        /// Static one-byte opcode arrays, shared by every instance, so they hold the opcode only
        /// and carry no per-call data.
        /// </summary>
        protected static byte[] Commands_SendReportShortAddress = new byte[] { (byte)COMCommand.SendPacket };
        protected static byte[] Commands_GetMyNetworkInfo = new byte[] { (byte)COMCommand.GetNetworkInfo };
        private CRCGenerator crcGen = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        internal CommandRFC101A()
            : base(validateWithCRC: true)
        {
            ByteSendPauseDuration = 25;
            ByteReceiveTimeout = 500;
            DefaultRetries = 3;
        }

        internal CommandStruct SendReportByShortAddress(ushort unDestinationAddress, ushort unSourceAddress, IEnumerable<byte> Payload)
        {
            // Materialise the payload once so the length written into the header matches the bytes
            // appended after it.
            var payload = Payload.ToArray();
            int nPayloadLength = payload.Length;
            CommandStruct dResult;

            var cmd = new List<byte> { Commands_SendReportShortAddress[0] };

            // Frame layout is opcode, destination, source, payload length (two bytes each via
            // BitConverter, host byte order), then payload; a 3-byte payload gives a 10-byte
            // command.
            cmd.AddRange(BitConverter.GetBytes(unDestinationAddress));
            cmd.AddRange(BitConverter.GetBytes(unSourceAddress));
            cmd.AddRange(BitConverter.GetBytes((ushort)nPayloadLength));
            cmd.AddRange(payload);

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            // Response 0 means no reply bytes are expected for a sent report.
            dResult = new CommandStruct(cmd.ToArray(), Response, Pause, ByteReceiveTimeout, ResponseRetries, RequiresValidation, overrideRxValidation: false);

            return dResult;
        }

        internal CommandStruct SendReportBroadcast(IEnumerable<byte> Payload)
        {
            // 0xFFFF fits in a ushort, so the casts below keep the value unchanged.
            int unDestinationAddress = 0xFFFF;
            int unSourceAddress = 0xFFFF;
            IEnumerable<byte> Command = Payload;
            CommandStruct dResult = SendReportByShortAddress((ushort)unDestinationAddress, (ushort)unSourceAddress, Command);

            return dResult;
        }

        /// <summary>
        /// Gets a packet containing information about the MRF's network info (PAN, short address, channel, long address)
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct GetMyNetworkInfo()
        {
            byte[] Command = Commands_GetMyNetworkInfo;
            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            CommandStruct dResult = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries, RequiresValidation, overrideRxValidation: false);

            return dResult;
        }

        internal CommandStruct RebootDevice()
        {
            // The reset is sent with no expected reply, using this instance's pause, timeout and
            // retry settings.
            CommandStruct dResult = CommandNoResponse(COMCommand.Reset);

            return dResult;
        }

        internal CommandStruct GetMRFDump()
        {
            // Send a dump command with no response
            CommandStruct dResult = CommandNoResponse(COMCommand.TIWIRAWMRFDUMP);

            return dResult;
        }
    }
}
