using VelleNix.Configuration;
using System.Collections.Generic;

namespace VelleNix.Commands
{
    /// <summary>
    /// BluetoothData device class
    /// </summary>
    class CommandBluetooth : Command2000Series
    {
        internal CommandBluetooth() : base(true)
        {
            ByteSendPauseDuration = 0;  // less reliable
        }

        #region COMMON COMMANDS
        /// <summary>
        /// Command to write device's serial number.
        /// CMD = [0x01] [0x34].[10 Bytes of Serial Number]
        /// </summary>
        /// <param name="bytes">10 byte device serial number</param>
        /// <returns>response:False, length:0</returns>
        internal override CommandStruct WriteSerialNumber(byte[] bytes)
        {
            CommandStruct tempCommand = base.WriteSerialNumber(bytes);
            // Replies to this write are not checked against the device serial.
            tempCommand.ValidateWithSerialOnReceive = false;
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to write device's engineering units.
        /// CMD = [0x01] [0x35] [Y].[4 Engineering Unit Strings]
        /// </summary>
        /// <param name="bytes">Y (1 byte), [4 engineering unit strings] formatted for device</param>
        /// <returns>response:False, length:0</returns>
        internal override CommandStruct WriteEngineeringUnits(byte[] bytes)
        {
            CommandStruct tempCommand = base.WriteEngineeringUnits(bytes);
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to write a value to EEPROM.
        /// Writing a nonzero value to the first byte of EEPROM will force the device to launch.
        /// CMD = [0x01] [0x36] [Y] [Z].[N Data Bytes]
        /// </summary>
        /// <param name="address">Y (1 byte), EEPROM address to start writing to</param>
        /// <param name="bytes">Z (1 byte) number of bytes to write [N Data Bytes] (up to Z = 62)</param>
        /// <returns>response:False, length:0</returns>
        internal override CommandStruct WriteEEPROMData(int address, byte[] bytes)
        {
            CommandStruct tempCommand = base.WriteEEPROMData(address, bytes);
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to write a calibration point.  Must be run while device is connected to a sensor.
        /// CMD = [0x01] [0x37] [Y].[N 8-byte Calibration Records]
        /// </summary>
        /// <param name="bytes">Y (1 byte), [N 8-byte Calibration Records]</param>
        /// <returns>response:False, length:0</returns>
        internal override CommandStruct WriteCalibration(byte[] bytes)
        {
            CommandStruct tempCommand = base.WriteCalibration(bytes);
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to write a device configuration parameter [i.e. data rate].
        /// CMD = [0x01] [0x38].[ConfigurationParameter bytes].[config value]
        /// </summary>
        /// <param name="parameter">0x38 + ConfigurationName enum, then [N ConfigurationParameter bytes].[config value]</param>
        /// <returns>response:True, length:1</returns>
        internal override CommandStruct WriteConfigParameter(ConfigurationParameter parameter)
        {
            // The base length of 1 is nonzero, so it survives the overrides unchanged.
            CommandStruct tempCommand = base.WriteConfigParameter(parameter);
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }
        #endregion

        #region UNCOMMON COMMANDS
        /// <summary>
        /// Command to get subset of realtime data reading.
        /// CMD = [0x01] [0x3D] [Channel Mask]
        /// </summary>
        /// <param name="channels">A channel to get the realtime data for</param>
        /// <returns>response:True, statusLength:4, length:depends on data type of channel[byte = 1, float = 4, etc]+sizeof(Timestamp)*channels</returns>
        internal override CommandStruct GetRealtimeReading(int channels)
        {
            CommandStruct tempCommand = base.GetRealtimeReading(channels);
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to get device configuration.
        /// </summary>
        /// <returns>response:True, length:configLength</returns>
        internal override CommandStruct GetConfiguration()
        {
            CommandStruct tempCommand = base.GetConfiguration();
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        /// <summary>
        /// Command to get the device's model info - formatted serial #, model #, and device name
        /// </summary>
        /// <returns>response:True, length:0x34 (52 decimal), Serial Number(10), Model Number(40), Device Name(2)</returns>
        internal override CommandStruct GetModelInfo()
        {
            CommandStruct tempCommand = base.GetModelInfo();
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }
        #endregion
        
        /// <summary>
        /// Command to write device's secondary serial number.
        /// CMD = [0x01] [0x35] [Secon Serial Number]
        /// </summary>
        /// <param name="bytes">4 byte device secondary serial number</param>
        /// <returns>response:False, length:0</returns>
        internal CommandStruct WriteSecondarySerialNumber(byte[] bytes)
        {
            // This makes room for the leading 0x35 byte, so 4 serial bytes give a 5-byte buffer. A
            // null array throws here.
            byte[] buf = new byte[bytes.Length + 1];

            buf[0] = 0x35;
            bytes.CopyTo(buf, 1);

            // This is built directly rather than through a base builder, so its zero length
            // becomes 2 in ApplyCommandOverrides.
            CommandStruct tempCommand = new CommandStruct(buf, 0, ByteSendPauseDuration, ByteReceiveTimeout, DefaultRetries, RequiresValidation, true);
            tempCommand.ValidateWithSerialOnReceive = false;
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }
        /// <summary>
        /// Command to activate locate mode on device.
        /// CMD = [0x60] [Time]
        /// </summary>
        /// <param name="b">Byte directly after command</param>
        /// <returns>response:False, length:2</returns>
        internal CommandStruct Locate(byte b)
        {
            // Only the bytes, validation and retries are set here. The pause, minimum timeout and
            // 2-byte length come from ApplyCommandOverrides.
            CommandStruct tempCommand = new CommandStruct();
            // The caller's byte is sent unchanged straight after 0x60.
            tempCommand.CommandBytes = new byte[] { 0x60, b };
            tempCommand.PerformValidation = true;
            tempCommand.Retries = DefaultRetries;
            ApplyCommandOverrides(ref tempCommand);
            return tempCommand;
        }

        #region OVERRIDED METHODS
        /// <summary>
        /// Each override builds through the base and then applies the Bluetooth overrides. A base
        /// builder not overridden here keeps base pacing and timeouts.
        /// </summary>
        internal override CommandStruct CommandNoResponse(COMCommand cmd)
        {
            CommandStruct commandNoResponse = base.CommandNoResponse(cmd);
            ApplyCommandOverrides(ref commandNoResponse);
            return commandNoResponse;
        }

        internal override CommandStruct CommandNoResponse(COMCommand cmd, IList<byte> values)
        {
            CommandStruct commandNoResponse = base.CommandNoResponse(cmd, values);
            ApplyCommandOverrides(ref commandNoResponse);
            return commandNoResponse;
        }

        /// <summary>
        /// Whatever timeout the base derives, ByteReceiveTimeout is raised to 8000 ms when it is
        /// lower.
        /// </summary>
        internal override CommandStruct ReadPacket(int channelCount, int timeout)
        {
            CommandStruct readPacket = base.ReadPacket(channelCount, timeout);
            ApplyCommandOverrides(ref readPacket);
            return readPacket;
        }

        internal override CommandStruct ReadPacket(byte[] cmdBytes, int timeout)
        {
            CommandStruct readPacket = base.ReadPacket(cmdBytes, timeout);
            ApplyCommandOverrides(ref readPacket);
            return readPacket;
        }

        internal override CommandStruct WriteAlarmSettings(IList<byte> values)
        {
            CommandStruct writeAlarm = base.WriteAlarmSettings(values);
            ApplyCommandOverrides(ref writeAlarm);
            return writeAlarm;
        }

        /// <summary>
        /// This runs last in every builder, so these values win over anything the base set. For
        /// example, a 2000 ms timeout becomes 8000 ms, while 12000 ms stays 12000 ms.
        /// </summary>
        private void ApplyCommandOverrides(ref CommandStruct tempCommand)
        {
            tempCommand.ByteSendPauseDuration = 0;

            tempCommand.OverrideRXValidation = true;

            // Bluetooth must have a minimum timeout of 8 seconds
            tempCommand.ByteReceiveTimeout = System.Math.Max(tempCommand.ByteReceiveTimeout, 8000);

            // A command built with zero expected length is read as a 2-byte reply on this link.
            if (tempCommand.ExpectedResponseLength == 0)
            {
                tempCommand.ExpectedResponseLength = 2;
            }
        }
        #endregion
    }
}
