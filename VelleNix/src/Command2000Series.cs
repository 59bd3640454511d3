/*
 * Builds the CommandStruct request descriptions for the 2000 Series command set: each method packs
 * a COM_MATABLE opcode plus any arguments and pairs it with a reply size, send pause, receive
 * timeout and retry count. The constructor sets the timing, retry and configuration-length fields
 * that almost every method reads. Subclasses that overwrite those fields in their own constructors
 * therefore change every inherited builder too. Several write overrides start from the base
 * class's struct and only switch on serial validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Text;

namespace VelleNix
{
    /// <summary>
    /// Command class that contains the commands specifically used for the 2000Series hardware.
    /// </summary>
    internal class Command2000Series : Command
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Command2000Series"/> class for use as a base class.
        /// </summary>
        /// <param name="b">If true this device requires validation, false otherwise.</param>
        internal Command2000Series(bool b)
        {
            // Subclass constructors run after this one, so any of these fields they assign replace
            // the values below; CommandMiWi, for example, lowers ConfigurationLength to 256.
            RequiresValidation = b;
            ByteSendPauseDuration = 100;
            ByteReceiveTimeout = 1250;
            DefaultRetries = 3;
            ConfigurationLength = 512;
        }

        #endregion Constructors

        #region Commands - Protected

        #region CommandTypes

        internal override Command.CommandStruct GetModelInfo()
        {
            // Uses a fixed send pause of 50 instead of ByteSendPauseDuration and scales timeout
            // and retries: with these defaults the timeout is 1250 × 5 = 6250 and the retries are
            // 3 × MaxCommandRetries.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.MODEL_INFO, 16, 50, ByteReceiveTimeout * 5, DefaultRetries * MaxCommandRetries);
        }

        internal override Command.CommandStruct GetConfiguration()
        {
            // The expected reply is the whole configuration block of ConfigurationLength bytes
            // (512 here), with a tripled timeout of 3750 and 9 retries under these defaults.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.READ_CONFIG, ConfigurationLength, ByteSendPauseDuration, ByteReceiveTimeout * 3, DefaultRetries * 3, RequiresValidation, false);
        }

        internal override Command.CommandStruct CommandNoResponse(COMCommand command)
        {
            // A zero receive length marks a command that expects no data back, and the final flag
            // is true, as in the other no-data writes in this class.
            return new Command.CommandStruct(command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
        }

        internal override Command.CommandStruct WriteConfigParameter(Configuration.ConfigurationParameter parameter)
        {
            // One extra leading byte holds the parameter's command and the config bytes fill
            // offsets 1 to Length; if ConfigBytes is longer than Length, CopyTo throws
            // ArgumentException.
            byte[] tempParameter = new byte[parameter.Length + 1];
            tempParameter[0] = (byte)parameter.AssociatedCommand;
            parameter.ConfigBytes.CopyTo(tempParameter, 1);

            return new CommandStruct(tempParameter, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
        }

        internal virtual Command.CommandStruct ReadPacket(int logIndex, int readLength)
        {
            // Seven-byte request: opcode at 0, the 4-byte log index at 1–4 and the 2-byte read
            // length at 5–6, both in BitConverter's host byte order (low byte first on
            // little-endian hosts); only the low 16 bits of readLength are sent.
            byte[] tempBuffer = new byte[7];
            tempBuffer[0] = (byte)COM_MATABLE.READ_SESSION_DATA;
            BitConverter.GetBytes(logIndex).CopyTo(tempBuffer, 1);
            BitConverter.GetBytes((ushort)readLength).CopyTo(tempBuffer, 5);

            // The expected reply is the data plus 8 bytes plus the size of ByteString.End, so a
            // readLength of 100 waits for 108 bytes plus End's size; the pause is a fixed 15 and
            // only one attempt is made.
            return new Command.CommandStruct(tempBuffer, readLength + 8 + Command.ByteString.End.SizeInBytes, (Int32)15, ByteReceiveTimeout * 3, 1, RequiresValidation);
        }

        internal override Command.CommandStruct GetRealtimeReading(int receiveLength)
        {
            // No send pause is used, and the caller sets how many bytes of reading to wait for.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.INST_READING, receiveLength, 0, ByteReceiveTimeout, DefaultRetries, RequiresValidation);
        }

        internal override Command.CommandStruct WriteCalibration(byte[] calibration)
        {
            // Keeps the base command's bytes and timing and only turns on serial validation in
            // both directions; the three write overrides below repeat the same pattern.
            Command.CommandStruct rtCommand = base.WriteCalibration(calibration);
            rtCommand.ValidateWithSerialOnSend = true;
            rtCommand.ValidateWithSerialOnReceive = true;
            return rtCommand;
        }

        internal override Command.CommandStruct WriteAlarmSettings(IList<byte> alarmSettings)
        {
            Command.CommandStruct rtCommand = base.WriteAlarmSettings(alarmSettings);
            rtCommand.ValidateWithSerialOnSend = true;
            rtCommand.ValidateWithSerialOnReceive = true;
            return rtCommand;
        }

        internal override Command.CommandStruct WriteEngineeringUnits(byte[] engineeringUnits)
        {
            Command.CommandStruct rtCommand = base.WriteEngineeringUnits(engineeringUnits);
            rtCommand.ValidateWithSerialOnSend = true;
            rtCommand.ValidateWithSerialOnReceive = true;
            return rtCommand;
        }

        internal override Command.CommandStruct WriteSerialNumber(byte[] serialNumber)
        {
            Command.CommandStruct rtCommand = base.WriteSerialNumber(serialNumber);
            rtCommand.ValidateWithSerialOnSend = true;
            rtCommand.ValidateWithSerialOnReceive = true;
            return rtCommand;
        }

        #endregion

        #region Additional Commands

        /// <summary>
        /// Expects a single-byte reply and, unlike most commands here, passes no validation flag.
        /// </summary>
        internal Command.CommandStruct EnterDDComms()
        {
            // 'F' = 0x46
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.F, 1, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal Command.CommandStruct FirmwareReset()
        {
            // Same shape as CommandNoResponse, but with the firmware-reset opcode fixed.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.FIRMWARE_RESET, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
        }

        internal Command.CommandStruct GetFirmwareChecksum()
        {
            // Expects an 8-byte reply.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.FW_CHECKSUM, 8, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal Command.CommandStruct GetDisplayImage()
        {
            // Expects a 1024-byte image and sets OverrideRXValidation on the struct, as the larger
            // variant below also does.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.DISPLAY_IMAGE, 1024, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true) { OverrideRXValidation = true };
        }

        /// <summary>
        /// Override the standard image return size to accommodate the larger reference data of the THERM ALert Test.
        /// </summary>
        internal Command.CommandStruct GetDisplayImageThermAlertTest()
        {
            // Waits for 3024 bytes and uses a fixed pause of 10 in place of ByteSendPauseDuration.
            return new Command.CommandStruct((COMCommand)(byte)COM_MATABLE.DISPLAY_IMAGE, 3024, 10, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true) { OverrideRXValidation = true };
        }

        internal Command.CommandStruct SendInterfaceCommand(byte interfaceCommand)
        {
            // Two bytes: the interface opcode followed by the caller's sub-command byte, with no
            // reply data expected.
            return new Command.CommandStruct(new byte[] { (Byte)(COM_MATABLE.INTERFACE_CMD) /*'U'*/, interfaceCommand }, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
        }

        #endregion

        #endregion Commands - Protected
    }
}
