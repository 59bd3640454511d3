using VelleNix.Configuration;
using VelleNix.Properties;
using System;
using System.Collections.Generic;
using static VelleNix.Device;

namespace VelleNix
{
    /// <summary>
    /// A command class that will construct a keeps track of the information required to send a command to a device.
    /// </summary>
    internal partial class Command
    {
        private bool _requiresValidation;
        private int _byteSendPauseDuration;
        private int _byteReceiveTimeout;
        private int _defaultRetries;
        private int _configLength;

        #region Constructor

        /// <summary>
        /// Defaults for every message builder below. Derived command sets can change them through
        /// the protected setters. ReadPacket doubles the receive timeout of 2 * 1000, and Erase
        /// replaces it.
        /// </summary>
        internal Command()
        {
            RequiresValidation = false;
            ByteSendPauseDuration = 200;
            ByteReceiveTimeout = 2 * 1000;
            DefaultRetries = 3;
            ConfigurationLength = 64;
        }

        #endregion Constructor

        #region Private Parameters

        protected bool RequiresValidation
        {
            get
            {
                return _requiresValidation;
            }
            set
            {
                _requiresValidation = value;
            }
        }

        protected int ByteSendPauseDuration
        {
            get
            {
                return _byteSendPauseDuration;
            }
            set
            {
                _byteSendPauseDuration = value;
            }
        }

        protected int ByteReceiveTimeout
        {
            get
            {
                return _byteReceiveTimeout;
            }
            set
            {
                _byteReceiveTimeout = value;
            }
        }

        protected int DefaultRetries
        {
            get
            {
                return _defaultRetries;
            }
            set
            {
                _defaultRetries = value;
            }
        }

        internal int ConfigurationLength
        {
            get
            {
                return _configLength;
            }
            set
            {
                _configLength = value;
            }
        }

        #endregion Private Parameters

        #region Static Methods

        /// <summary>
        /// Creates a CommandStruct for sending a wake (break) condition.
        /// </summary>
        /// <returns>CommandStruct for wake.</returns>
        internal static CommandStruct Wake()
        {
            // Static and built from fixed values, not the instance defaults, because it is sent
            // before a command set is chosen. GetCommandSet(byte[]) switches on the first byte of
            // the reply.
            return new CommandStruct(COMCommand.DEVICE_COMMAND_WAKE, 1, 3, 150, 12);
        }

        /// <summary>
        /// Instantiates the appropriate command interface for a device with capabilities specified by the <paramref name="b"/> byte.
        /// </summary>
        /// <param name="b">Byte in the format sent by a device when a wake command is issued.</param>
        /// <returns>The appropriate command interface.</returns>
        internal static Command GetCommandSet(byte[] b)
        {
            // A null or empty reply gives null, not an exception. Only the first byte is read, and
            // an unknown value throws NotSupportedException.
            if (b == null || b.Length == 0)
            {
                return null;
            }

            switch ((WakeResponse)b[0])
            {
                case WakeResponse.AA_101:
                    return new Command();
                // CC_ selects the protected 2000-series set and BB_ the unprotected one.
                case WakeResponse.CC_2000Protected:
                    return new Command2000Series(true);
                case WakeResponse.BB_2000Unprotected:
                    return new Command2000Series(false);
                default:
                    throw new NotSupportedException(ExceptionsRes.DeviceTypeNotSupported);
            }
        }

        /// <summary>
        /// The named models are tested before the numeric check, so they get their own set whatever
        /// their value. Other models below 256 get the base set, and everything else gets the
        /// protected 2000-series set.
        /// </summary>
        internal static Command GetCommandSet(DeviceModel model)
        {
            //OctPro
            if (model == DeviceModel.OctProAnalog)
            {
                return new Commands.CommandOctPro(0x800);
            }
            else if (model == DeviceModel.DAQXP8 || model == DeviceModel.DAQXP16)
            {
                return new Commands.CommandOctPro(0x7100);
            }
            else if ((int)model < 256)
            {
                return new Command();
            }

            return new Command2000Series(true);
        }

        #endregion Static Methods

        #region Message Structures

        internal virtual CommandStruct GetModelInfo()
        {
            return new CommandStruct(COMCommand.DEVICE_COMMAND_GET_MODEL_INFORMATION, 4, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal virtual CommandStruct GetConfiguration()
        {
            // The expected reply length is ConfigurationLength, which is 64 unless a derived set
            // changes it.
            return new CommandStruct(COMCommand.DEVICE_COMMAND_GET_CONFIG, ConfigurationLength, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal virtual CommandStruct CommandNoResponse(COMCommand command)
        {
            // Expects zero response bytes.
            return new CommandStruct(command, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal virtual CommandStruct CommandNoResponse(COMCommand command, IList<byte> bytes)
        {
            // The frame is the command byte followed by the payload. A null payload makes AddRange
            // throw ArgumentNullException.
            List<byte> commandBytes = new List<byte> { (byte)command };
            commandBytes.AddRange(bytes);

            return new CommandStruct(commandBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries);
        }

        internal CommandStruct Erase()
        {
            // Not virtual, so every command set erases the same way. The receive timeout is fixed
            // at 12 * 1000 instead of ByteReceiveTimeout.
            return new CommandStruct(COMCommand.DEVICE_COMMAND_ERASE, 1, ByteSendPauseDuration, 12 * 1000, DefaultRetries);
        }

        internal virtual CommandStruct WriteConfigParameter(ConfigurationParameter parameter)
        {
            // The frame is AssociatedCommand followed by Length bytes. If ConfigBytes holds more
            // than Length bytes the copy fails; if it holds fewer, zero bytes are left at the end.
            byte[] bytes = new byte[parameter.Length + 1];
            bytes[0] = (byte)parameter.AssociatedCommand;
            parameter.ConfigBytes.CopyTo(bytes, 1);

            return new CommandStruct(bytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct ReadPacket(byte[] bytes, int expectedReadLength)
        {
            byte[] cmdBytes = new byte[bytes.Length + 1];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_READ_PACKET;
            bytes.CopyTo(cmdBytes, 1);

            // Twice the usual receive timeout. The caller gives the expected reply length.
            return new CommandStruct(cmdBytes, expectedReadLength, ByteSendPauseDuration, ByteReceiveTimeout * 2, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct GetRealtimeReading(int currentChannel)
        {
            return new CommandStruct(COMCommand.DEVICE_COMMAND_REALTIME_READ_REQ, currentChannel, 0, ByteReceiveTimeout, DefaultRetries);
        }

        /// <summary>
        /// The frame is the command byte followed by the calibration bytes as given.
        /// </summary>
        internal virtual CommandStruct WriteCalibration(byte[] b)
        {
            byte[] cmdBytes = new byte[b.Length + 1];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_WRITE_CALIBRATION;
            b.CopyTo(cmdBytes, 1);

            return new CommandStruct(cmdBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct WriteAlarmSettings(IList<byte> bytes)
        {
            byte[] cmdBytes = new byte[bytes.Count + 1];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_SET_ALARM_SETTINGS;
            bytes.CopyTo(cmdBytes, 1);

            return new CommandStruct(cmdBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct WriteEngineeringUnits(byte[] bytes)
        {
            byte[] cmdBytes = new byte[bytes.Length + 1];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_WRITE_ENGINEERING_UNITS;
            bytes.CopyTo(cmdBytes, 1);

            return new CommandStruct(cmdBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct WriteSerialNumber(byte[] bytes)
        {
            byte[] cmdBytes = new byte[bytes.Length + 1];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_SET_SERIAL_NUMBER;
            bytes.CopyTo(cmdBytes, 1);

            return new CommandStruct(cmdBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, false);
        }

        internal virtual CommandStruct WriteEEPROMData(int address, byte[] bytes)
        {
            // Layout: command byte, address in bytes 1-2, byte count in 3-4, data from 5.
            // BitConverter writes in the host's byte order, which is little-endian on x86 and x64.
            // Both fields are cast to ushort, so only their low 16 bits are sent: address 0x12345
            // goes out as 0x2345.
            byte[] cmdBytes = new byte[bytes.Length + 5];
            cmdBytes[0] = (byte)COMCommand.DEVICE_COMMAND_WRITE_EEPROM_DATA;

            // Address
            BitConverter.GetBytes((ushort)address).CopyTo(cmdBytes, 1);

            // Byte count
            BitConverter.GetBytes((ushort)bytes.Length).CopyTo(cmdBytes, 3);

            // Data
            bytes.CopyTo(cmdBytes, 5);

            // The last flag asks for serial-number validation. RequiresValidation still sets
            // PerformValidation.
            return new CommandStruct(cmdBytes, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true); // SN Validation
        }

        internal CommandStruct GetVendorInformation()
        {
            // Expects a 16-byte reply and uses serial validation, like WriteEEPROMData.
            return new CommandStruct(COMCommand.DEVICE_COMMAND_GET_EEPROM_INFORMATION, 16, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true); // SN Validation
        }

        #endregion Message Structures

        #region CommandStruct

        /// <summary>
        /// A structure that maintains the parameters for sending a command to a device.
        /// </summary>
        internal partial struct CommandStruct
        {
            internal IList<byte> CommandBytes;
            internal int ExpectedResponseLength;
            internal int ByteSendPauseDuration;
            internal int ByteReceiveTimeout;
            internal int Retries;
            internal bool PerformValidation;
            internal bool ValidateWithSerial; // In devices that support this, this is used to validate a check sum.
            internal bool OverrideRXValidation; // Used to ignore receive validation on message end for certain things that would be otherwise flagged negative on read.

            /// <summary>
            /// Constructs a command structure.
            /// </summary>
            /// <param name="commandBytes">The data that should be sent to the device as commands only.</param>
            /// <param name="expectedResponseLength">Expected response length from the device.</param>
            internal CommandStruct(IList<byte> commandBytes, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries)
            {
                // Keeps a reference to the caller's list, not a copy, so later changes to that
                // list change the frame. All validation flags are false with this constructor.
                CommandBytes = commandBytes;
                ExpectedResponseLength = expectedResponseLength;
                ByteSendPauseDuration = byteSendPauseDuration;
                ByteReceiveTimeout = byteReceiveTimeout;
                Retries = retries;
                PerformValidation = false;
                ValidateWithSerial = false;
                OverrideRXValidation = false;
            }

            /// <summary>
            /// Constructs a command structure.
            /// </summary>
            /// <param name="command">Device command to assume at the start of the command bytes.</param>
            /// <param name="expectedResponseLength">Expected response length from the device.</param>
            /// <param name="performValidation">Indicates whether this command requires validation.</param>
            internal CommandStruct(COMCommand command, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries, bool performValidation, bool validateWithSerial)
                : this(new byte[] { (byte)command }, expectedResponseLength, byteSendPauseDuration, byteReceiveTimeout, retries, performValidation, validateWithSerial)
            {
            }

            /// <summary>
            /// Constructs a command structure.
            /// </summary>
            /// <param name="commandBytes">A byte array representing the data that should be sent to the device as commands only.</param>
            /// <param name="expectedResponseLength">Expected response length from the device.</param>
            /// <param name="performValidation">Indicates whether this command requires validation.</param>
            internal CommandStruct(byte[] commandBytes, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries, bool performValidation, bool validateWithSerial) : this()
            {
                // The : this() call zeroes every field first, which meets the rule that a struct
                // constructor assign all fields. It also leaves OverrideRXValidation false.
                CommandBytes = commandBytes;
                ExpectedResponseLength = expectedResponseLength;
                ByteSendPauseDuration = byteSendPauseDuration;
                ByteReceiveTimeout = byteReceiveTimeout;
                Retries = retries;
                PerformValidation = performValidation;
                ValidateWithSerial = validateWithSerial;
            }

            /// <summary>
            /// First byte in <see cref="CommandBytes"/> as a <see cref="COMCommand"/>.
            /// </summary>
            internal COMCommand Command
            {
                get
                {
                    // Throws if CommandBytes is null, as in default(CommandStruct), or empty.
                    return (COMCommand)CommandBytes[0];
                }
            }
        }

        #endregion CommandStruct
    }
}
