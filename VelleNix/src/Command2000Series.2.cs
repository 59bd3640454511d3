using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Definitions;
using System;

namespace VelleNix
{
    /// <summary>
    /// Supported commands for 2000-series
    /// </summary>
    internal class Command2000Series : Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command2000Series"/> class.
        /// </summary>
        /// <param name="validateWithCRC">whether commands require validation</param>
        internal Command2000Series(bool validateWithCRC)
        {
            // These defaults are set before a derived constructor body runs, so CommandMiWi and
            // CommandRFC101A overwrite them afterwards; every method below reads the values
            // current at call time.
            RequiresValidation = validateWithCRC;
            ByteSendPauseDuration = 100;
            ByteReceiveTimeout = 1250;
            DefaultRetries = 3;
            // Default expected length of the configuration reply used by GetConfiguration;
            // CommandMiWi lowers it to 256.
            ConfigurationLength = 512;
        }

        /// <summary>
        /// Gets or sets the model information
        /// </summary>
        /// <returns>command</returns>
        internal override CommandStruct GetModelInfo()
        {
            COMCommand Command = COMCommand.GetModelInfo;
            int Response = 16;
            int Time = 50;
            // This local shadows the ByteReceiveTimeout property, so model info always waits 250
            // per byte whatever the subclass sets.
            int ByteReceiveTimeout = 250;
            // With DefaultRetries of 3 this gives 24 attempts.
            int ResponseRetries = DefaultRetries * 8;

            CommandStruct dGetModelInfo = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries);

            return dGetModelInfo;
        }

        /// <summary>
        /// Gets a string representing the configuration XML file
        /// </summary>
        /// <returns>command</returns>
        internal override CommandStruct GetConfiguration()
        {
            COMCommand Command = COMCommand.GetConfiguration;
            // Reply length follows ConfigurationLength, so 512 bytes here unless a subclass
            // changes it.
            int Response = ConfigurationLength;
            int Time = 50;
            int ByteReceiveTimeout = 600;
            // With DefaultRetries of 3 this gives 9 attempts.
            int ResponseRetries = DefaultRetries * 3;

            var Configuration = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries, RequiresValidation, false);

            return Configuration;
        }

        /// <summary>
        /// The command does not require a response.
        /// </summary>
        /// <param name="Command">command</param>
        /// <returns>command</returns>
        internal override CommandStruct CommandNoResponse(COMCommand Command)
        {
            var c = Command;

            // No reply is read; the last constructor argument is the overrideRxValidation flag, as
            // the named argument in CommandMiWi shows.
            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int Timeout = ByteReceiveTimeout;
            int Retries = DefaultRetries;

            var Value = new CommandStruct(c, Response, Pause, Timeout, Retries, RequiresValidation, true);

            return Value;
        }

        /// <summary>
        /// Writes a configuration parameter to the connected device.
        /// </summary>
        /// <param name="cp">The configuration parameter to write to the device</param>
        /// <returns>command</returns>
        internal override CommandStruct WriteConfigParameter(ConfigurationParameter cp)
        {
            // Create a variable to hold the Command bytes
            var Command = new byte[cp.Length + 1];

            // Layout is the parameter's command code followed by exactly cp.Length config bytes.
            Command[0] = (byte)cp.AssociatedCommand;
            // Array.CopyTo throws if ConfigBytes is longer than cp.Length; a shorter array leaves
            // the trailing bytes zero.
            cp.ConfigBytes.CopyTo(Command, 1);

            // Create a command object with the command bytes
            var sValue = new CommandStruct(Command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);

            return sValue;
        }

        /// <summary>
        /// Gets the ReadPacket command
        /// </summary>
        /// <param name="Offset">The ReadPacket Offset</param>
        /// <param name="Length">The ReadPacket Length</param>
        /// <returns>command</returns>
        internal virtual CommandStruct ReadPacket(int Offset, int Length)
        {
            // Create a value to hold the Command bytes
            var Command = new byte[7];

            // Read from Offset to Offset + Length
            Command[0] = (byte)COMCommand.ReadPacket;
            // Bytes 1 to 4 hold the offset in machine byte order, which is little-endian on .NET
            // Framework on Windows.
            BitConverter.GetBytes(Offset).CopyTo(Command, 1);
            // Bytes 5 and 6 hold the length; it is cast to ushort, so lengths above 65535 wrap.
            // Offset 256 with length 64 sends [code, 00 01 00 00, 40 00].
            BitConverter.GetBytes((ushort)Length).CopyTo(Command, 5);

            // The expected reply is 10 bytes longer than the requested data; a 64-byte read
            // expects 74 bytes.
            int Response = Length + 8 + 2;
            int Pause = 10;
            // Three times the per-byte timeout: 3750 here, 1500 for CommandRFC101A, 15000 for
            // CommandMiWi.
            int Timeout = ByteReceiveTimeout * 3;
            // Only a single attempt; the caller handles a failed block.
            int Retries = 1;

            CommandStruct dResult = new CommandStruct(Command, Response, Pause, Timeout, Retries, RequiresValidation, true);
            // The reply ends with the packet trailer, not a CRC: Packet2000Series checks its CRC.
            dResult.OverrideRXValidation = true;

            return dResult;
        }

        /// <summary>
        /// Gets the realtime reading.
        /// </summary>
        /// <returns>command</returns>
        internal override CommandStruct GetRealtimeReading(int ChannelNumber)
        {
            COMCommand Command = COMCommand.ReadValue;
            int Value = ChannelNumber;
            int Response = 4;
            int Pause = 0;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            return new CommandStruct(Command, Value, Pause, ByteReceiveTimeout, ResponseRetries, RequiresValidation, true);
        }

        #region Write Commands

        /// <summary>
        /// Writes calibration values to device
        /// </summary>
        /// <param name="Value">Value</param>
        /// <returns>command</returns>
        internal override CommandStruct WriteCalibration(byte[] Value)
        {
            // Each write override keeps the command built by the base class and only turns on
            // ValidateWithSerial.
            CommandStruct Result = base.WriteCalibration(Value);
            Result.ValidateWithSerial = true;
            return Result;
        }

        /// <summary>
        /// Writes alarm values to device
        /// </summary>
        /// <param name="Value">Value</param>
        /// <returns>command</returns>
        internal override CommandStruct WriteAlarmSettings(System.Collections.Generic.IList<byte> Value)
        {
            CommandStruct Result = base.WriteAlarmSettings(Value);
            Result.ValidateWithSerial = true;
            return Result;
        }

        /// <summary>
        /// Writes engineering units to device
        /// </summary>
        /// <param name="Value">Value</param>
        /// <returns>command</returns>
        internal override CommandStruct WriteEngineeringUnits(byte[] Value)
        {
            CommandStruct Result = base.WriteEngineeringUnits(Value);
            Result.ValidateWithSerial = true;
            return Result;
        }

        /// <summary>
        /// Writes serial number to device
        /// </summary>
        /// <param name="Value">Value</param>
        /// <returns>command</returns>
        internal override CommandStruct WriteSerialNumber(byte[] Value)
        {
            CommandStruct Result = base.WriteSerialNumber(Value);
            Result.ValidateWithSerial = true;
            return Result;
        }
        #endregion

        #region Dev commands

        /// <summary>
        /// Enters DD communications mode
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct EnterDDComms()
        {
            COMCommand Command = COMCommand.DD1;
            // Entering this mode expects a single byte back.
            int Response = 1;
            int Time = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dEnterDDComms = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries);

            return dEnterDDComms;
        }

        /// <summary>
        /// Reset Firmware
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct FirmwareReset()
        {
            COMCommand Command = COMCommand.DDReset;
            int Response = 0;
            int Time = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dFirmwareReset = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries, RequiresValidation, true);

            return dFirmwareReset;
        }

        /// <summary>
        /// Gets Firmware checksum
        /// </summary>
        /// <returns>command</returns>
        internal CommandStruct GetFirmwareChecksum()
        {
            COMCommand Command = COMCommand.CRC;
            // The checksum reply is 8 bytes and is not marked to override receive validation.
            int Response = 8;
            int Time = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dGetFirmwareChecksum = new CommandStruct(Command, Response, Time, ByteReceiveTimeout, ResponseRetries, RequiresValidation, false);

            return dGetFirmwareChecksum;
        }

        /// <summary>
        /// Gets the display image.
        /// </summary>
        /// <returns>getting display image</returns>
        internal CommandStruct GetDisplayImage()
        {
            // The display image reply is read as 1024 bytes.
            var Value = new CommandStruct(COMCommand.DisplayImage, 1024, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
            Value.OverrideRXValidation = true;

            return Value;
        }

        internal CommandStruct GetDisplayImageThermAlertTest()
        {
            // Same command as GetDisplayImage but expects 3024 bytes and uses a fixed 10 pause.
            var Value = new CommandStruct(COMCommand.DisplayImage, 3024, 10, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
            Value.OverrideRXValidation = true;

            return Value;
        }

        /// <summary>
        /// Sends an Interface Command to the device
        /// </summary>
        /// <param name="bInterfaceCommand">Command</param>
        /// <returns>command</returns>
        internal CommandStruct SendInterfaceCommand(byte bInterfaceCommand)
        {
            var Command = new byte[2];
            // Every interface command is sent as the 0x55 byte followed by the caller's command
            // byte, with no reply expected.
            Command[0] = 0x55;
            Command[1] = bInterfaceCommand;

            int Response = 0;
            int Pause = ByteSendPauseDuration;
            int ByteReceiveTimeout = this.ByteReceiveTimeout;
            int ResponseRetries = DefaultRetries;

            var dSendInterfaceCommand = new CommandStruct(Command, Response, Pause, ByteReceiveTimeout, ResponseRetries, RequiresValidation, true);

            return dSendInterfaceCommand;
        }

        #endregion
    }
}
