using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Supported commands for MiWi products
    /// </summary>
    internal class CommandMiWi : Command2000Series
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandMiWi"/> class.
        /// </summary>
        internal CommandMiWi()
            : base(false)
        {
            // These run after the 2000-series constructor and replace its timing; ReadPacket
            // inherits the 5000 timeout, so it waits 15000.
            ConfigurationLength = 256;
            // Already false from base(false); assigned again here along with the other settings.
            RequiresValidation = false;
            ByteSendPauseDuration = 25;
            ByteReceiveTimeout = 5000;
            DefaultRetries = 3;
        }

        /// <summary>
        /// Gets a string representing the configuration XML file
        /// </summary>
        /// <returns>command</returns>
        internal override CommandStruct GetConfiguration()
        {
            COMCommand Command = COMCommand.GetConfiguration;
            // Unlike the base override, this sends the bare command and reads no fixed-length
            // reply.
            int Response = 0;
            int Time = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dConfiguration = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries, RequiresValidation, overrideRxValidation: false);

            return dConfiguration;
        }

        /// <summary>
        /// Writes a configuration parameter to the connected device.
        /// </summary>
        /// <param name="nStartingConfigOffset">The starting configuration XML file offset to read</param>
        /// <param name="Bytes">The bytes to read</param>
        /// <returns>command</returns>
        internal CommandStruct GetConfiguration(int nStartingConfigOffset, int Bytes)
        {
            var Command = new byte[4];

            // The offset must fit in two bytes and the count in one; larger values throw before
            // any bytes are written.
            if (nStartingConfigOffset > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException(string.Empty);
            }

            if (Bytes > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException(string.Empty);
            }

            Command[0] = (byte)COMCommand.GetConfiguration;
            // The offset is sent low byte first, so offset 0x0123 becomes 0x23 then 0x01.
            Command[1] = (byte)nStartingConfigOffset;
            Command[2] = (byte)(nStartingConfigOffset >> 8);
            Command[3] = (byte)Bytes;
            CommandStruct dConfigParameter = new CommandStruct(Command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);

            return dConfigParameter;
        }

        /// <summary>
        /// Claims the node
        /// </summary>
        /// <param name="MaCAddress">MAC address</param>
        /// <returns>command</returns>
        internal CommandStruct Claim(MiWiAddressStruct MaCAddress)
        {
            // The command length follows the address length: one command byte plus every address
            // byte.
            var Command = new byte[1 + MaCAddress.Bytes.Length];

            Command[0] = (byte)'B';
            MaCAddress.Bytes.CopyTo(Command, 1);

            CommandStruct dClaim = new CommandStruct(Command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);

            return dClaim;
        }

        /// <summary>
        /// Releases the node
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct Release()
        {
            var Command = new byte[] { (byte)'"' };

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dRelease = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dRelease;
        }

        /// <summary>
        /// Force the node offline
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct ForceOffline()
        {
            var Command = new byte[] { (byte)'#' };

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dForceOffline = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dForceOffline;
        }

        /// <summary>
        /// Acknowledgement of reading
        /// </summary>
        /// <param name="PositiveAck">is it a positive ack?</param>
        /// <param name="NodeIndex">the node index</param>
        /// <returns>command</returns>
        internal CommandStruct ACKReading(bool PositiveAck, byte NodeIndex)
        {
            // Three bytes: command, ack flag (1 or 0), node index.
            var Command = new byte[3];

            // Acknowledge Data
            Command[0] = (byte)'$';

            // Acknowledgement status
            Command[1] = PositiveAck ? (byte)1 : (byte)0;

            // The Node Index
            Command[2] = NodeIndex;

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dACKReading = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dACKReading;
        }

        /// <summary>
        /// Acknowledgement of reading
        /// </summary>
        /// <param name="PositiveAck">is it a positive ack</param>
        /// <param name="Time">the time sent from the device</param>
        /// <returns>command</returns>
        internal CommandStruct ACKReading(bool PositiveAck, DateTime Time)
        {
            // Six bytes: command, ack flag, and four bytes for the converted time; a larger value
            // from GetBytes would make CopyTo throw.
            var Command = new byte[6];

            // Acknowledge Data
            Command[0] = (byte)'$';

            // Acknowledgement status
            Command[1] = PositiveAck ? (byte)1 : (byte)0;

            var mtTime = Time.ToMTInt();

            BitConverter.GetBytes(mtTime).CopyTo(Command, 2);

            CommandStruct dACKReading = new CommandStruct(Command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);

            return dACKReading;
        }

        /// <summary>
        /// Toggles the wrap mode
        /// </summary>
        /// <param name="Enable">whether or not to enable wrap mode</param>
        /// <returns>command</returns>
        internal CommandStruct ToggleWrap(bool Enable)
        {
            var Command = new byte[2];

            Command[0] = (byte)'W';
            // Sent as 1 to enable and 0 to disable.
            Command[1] = (byte)((Enable == true) ? 1 : 0);

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dToggleWrap = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dToggleWrap;
        }

        /// <summary>
        /// Toggles the trigger edge
        /// </summary>
        /// <param name="TriggerEdge">whether or not to enable rising edge</param>
        /// <returns>command</returns>
        internal CommandStruct ToggleTriggerEdge(TriggerEdge TriggerEdge)
        {
            var Command = new byte[2];

            Command[0] = (byte)'H';
            // The enum value is cast straight to one byte.
            Command[1] = (byte)TriggerEdge;

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dToggleTriggerEdge = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dToggleTriggerEdge;
        }

        /// <summary>
        /// Resets the unit's download to a specified time
        /// </summary>
        /// <param name="TimeToSet">time to set</param>
        /// <returns>command</returns>
        internal CommandStruct ResetDownload(DateTime TimeToSet)
        {
            // Five bytes: the command character followed by four bytes of converted time.
            var Command = new byte[5];
            Command[0] = (byte)'_';

            var mtTime = TimeToSet.ToMTInt();

            BitConverter.GetBytes(mtTime).CopyTo(Command, 1);

            CommandStruct dResetDownload = new CommandStruct(Command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);

            return dResetDownload;
        }

        /// <summary>
        /// Acknowledgment that the alarm has been silenced on the device
        /// </summary>
        /// <param name="silenceTime">The time with seconds since the device started up at which to silence until</param>
        /// <returns>command</returns>
        internal CommandStruct ACKAlarmSilenced(uint silenceTime)
        {
            var Command = new List<byte> { (byte)'_' };
            // The uint adds four bytes in machine byte order, giving a five-byte command.
            Command.AddRange(BitConverter.GetBytes(silenceTime));

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            CommandStruct dACKAlarm = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dACKAlarm;
        }

        internal CommandStruct ACKAlarm(uint silenceTime)
        {
            // Same layout as ACKAlarmSilenced with a different leading character.
            var Command = new List<byte> { (byte)']' };
            Command.AddRange(BitConverter.GetBytes(silenceTime));

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            CommandStruct dACKAlarm = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dACKAlarm;
        }

        /// <summary>
        /// Tell device to beep on key press (for unit location purposes)
        /// <param name="beepOnKey">The beeper behavior mode transmitted by client</param>
        /// <returns>command</returns>
        /// </summary>
        internal CommandStruct BeepMe(byte beepOnKey)
        {
            // Create a value to hold the Command string
            var Command = new byte[2];

            // Tell device to beep on key press (for unit location purposes)
            Command[0] = (byte)COMCommand.BeepMe;
            Command[1] = beepOnKey;

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            CommandStruct dBeepMe = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries);

            return dBeepMe;
        }

        /// <summary>
        /// Tell device to play a song
        /// <param name="song">The song for the device to play</param>
        /// <returns>command</returns>
        /// </summary>
        internal CommandStruct SongMe(IList<BoardWMiWiDevice.Note> song)
        {
            var command = new List<byte>();
            command.Add((byte)COMCommand.PlaySong);
            // The note count is cast to one byte, so 256 notes are sent as 0; an empty list sends
            // just the two header bytes.
            command.Add((byte)song.Count);

            foreach (var note in song)
            {
                // Note bytes are appended in list order directly after the count.
                command.AddRange(note.GetBytes());
            }

            return new CommandStruct(command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }
    }
}
