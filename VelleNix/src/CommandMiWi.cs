/*
 * Extends the 2000 Series builders for the MiWi link. The constructor retunes the shared fields
 * (pause 25, receive timeout 5000, configuration length 256), so every inherited builder also
 * picks up those values. Most new commands are short byte arrays of an opcode followed by small
 * arguments, sent with a zero receive length and no validation flag. Configuration can be read
 * whole or in windows of at most 255 bytes from a 16-bit start index. Timestamps for
 * acknowledgements and download resets pass through Extensions.ToMTInt before being packed.
 */
using System;
using System.Collections.Generic;

using VelleNix.Communications.MiWi;
using VelleNix.Definitions.BoardWMiWiDevice;

namespace VelleNix
{
    /// <summary>
    /// Command class that contains commands specifically used for the 2000Series hardware.
    /// </summary>
    /// <seealso cref="Command2000Series" />
    internal class CommandMiWi : Command2000Series
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandMiWi" /> class.
        /// </summary>
        internal CommandMiWi()
            : base(false)
        {
            // These assignments run after the base constructor and replace its defaults;
            // RequiresValidation is already false from base(false), so setting it again changes
            // nothing.
            ConfigurationLength = 256;
            RequiresValidation = false;
            ByteSendPauseDuration = 25;
            ByteReceiveTimeout = 5000;
            DefaultRetries = 3;
        }

        #endregion Constructors

        #region Commands - Protected

        #region CommandTypes

        /// <summary>
        /// Reads the device's memory from 0 to ConfigurationLength
        /// Length of this command in MiWi is parsed out, once read, for section type, starting address, and length starting at byte 7
        /// 7-8 byte of configuration are always the length denote as ushort with least significant byte first
        /// </summary>
        /// <returns>
        /// CommandStruct object that will tell the LowLevelCommunication what to send and retrieve.
        /// </returns>
        internal override Command.CommandStruct GetConfiguration()
        {
            // Unlike the base override, the timeout and retries are not scaled, so with these
            // defaults the wait is 5000 with 3 retries.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.READ_CONFIG, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        /// <summary>
        /// Gets the individual configuration.
        /// </summary>
        /// <param name="configIndex">Byte Index</param>
        /// <param name="configRunLength">Number of Bytes to read.</param>
        internal Command.CommandStruct GetConfiguration(Int32 configIndex, Int32 configRunLength)
        {
            byte[] commandBytes = new Byte[4];

            // Only upper bounds are checked; negative values are not rejected and would be sent as
            // their low bytes.
            if (configIndex > ushort.MaxValue) { throw new ArgumentOutOfRangeException("configIndex"); }
            if (configRunLength > Byte.MaxValue) { throw new ArgumentOutOfRangeException("configRunLength"); }

            commandBytes[0] = (Byte)(COM_MATABLE.READ_CONFIG);
            // The index goes out low byte first whatever the host byte order, so 0x0123 becomes
            // 0x23 then 0x01, with the run length in byte 3.
            commandBytes[1] = (byte)configIndex;
            commandBytes[2] = (byte)(configIndex >> 8);
            commandBytes[3] = (byte)(configRunLength);

            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct Claim(MiWiAddressStruct serialNum)
        {
            // Opcode byte followed by the address bytes from offset 1, which leaves room for 12; a
            // longer Bytes array makes CopyTo throw.
            byte[] commandBytes = new byte[13];
            commandBytes[0] = (Byte)0x42;
            serialNum.Bytes.CopyTo(commandBytes, 1);

            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct Release()
        {
            return new Command.CommandStruct(new Byte[] { (Byte)COM_MATABLE.RELEASE }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ForceOffline()
        {
            return new Command.CommandStruct(new Byte[] { (Byte)COM_MATABLE.FORCE_OFFLINE }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ACKReading(Boolean explicitACK, byte lastAcceptedID)
        {
            // Three bytes: the same opcode as the timestamp overload, a 0/1 explicit flag, and the
            // last accepted ID.
            byte[] commandBytes = new byte[3];
            commandBytes[0] = 36;
            commandBytes[1] = (byte)(explicitACK ? 1 : 0);
            commandBytes[2] = lastAcceptedID;

            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ACKReading(Boolean explicitACK, DateTime dt)
        {
            byte[] commandBytes = new byte[6];

            commandBytes[0] = 36;   //ACK Reading
            commandBytes[1] = (byte)(explicitACK ? 1 : 0);
            // The converted time fills bytes 2–5 in BitConverter's host byte order; the buffer has
            // room for exactly four bytes there.
            BitConverter.GetBytes(Extensions.ToMTInt(dt)).CopyTo(commandBytes, 2);

            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ToggleWrap(Boolean state)
        {
            // The boolean is sent as one byte, 1 for true and 0 for false.
            return new Command.CommandStruct(new Byte[] { 87, (Byte)(state == true ? 1 : 0) }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ToggleTriggerEdge(VelleNix.Configuration.TriggerEdge state)
        {
            // The enum is cast straight to a byte, so its numeric value goes on the wire
            // unchanged.
            return new Command.CommandStruct(new Byte[] { 72, (byte)state }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ResetDownload(DateTime dt)
        {
            byte[] commandBytes = new byte[5];
            commandBytes[0] = 95;
            // The converted time fills bytes 1–4 after the opcode, in host byte order.
            BitConverter.GetBytes(Extensions.ToMTInt(dt)).CopyTo(commandBytes, 1);
            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ACKAlarmSilenced(UInt32 crc32)
        {
            List<byte> commandBytes = new List<byte>() { 95 };
            // The CRC's four bytes follow the opcode in host byte order; ACKAlarm below builds the
            // same shape with a different opcode.
            commandBytes.AddRange(BitConverter.GetBytes(crc32));
            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct ACKAlarm(UInt32 crc32)
        {
            List<byte> commandBytes = new List<byte>() { 93 };
            commandBytes.AddRange(BitConverter.GetBytes(crc32));
            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct BeepMe(byte beepCount)
        {
            return new Command.CommandStruct(new byte[] { 96, beepCount }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct SongMe(IList<Note> notes)
        {
            // The second byte is the note count cast to byte, so a list of more than 255 notes
            // sends the count modulo 256 while every note's bytes are still appended.
            var songCommand = new List<byte> { 128, (byte)notes.Count };
            foreach (var note in notes)
            {
                // Each note adds whatever Note.GetBytes returns, with no separator between notes.
                songCommand.AddRange(note.GetBytes());
            }

            return new CommandStruct(songCommand, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        #endregion CommandTypes

        #endregion Commands - Protected
    }
}
