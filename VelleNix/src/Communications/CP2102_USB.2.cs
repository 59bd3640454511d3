/*
 * Wraps two native USB-to-UART bridge libraries: the SI_ functions handle finding, opening and
 * talking to fitted devices, and the nested CP2102Manufacturing class handles programming blank
 * devices. Device selection rests on the serial string: BuildSerialPrefix and BuildSerialNumber
 * write a type number into each programmed serial, and GetDeviceTypeFromSerial reads it back to
 * filter devices by eDeviceType. Every native call returns a status code. ParseSIReturnCode or
 * ParseSIManufacturingReturnCode turns failures into USBInterfaceException, except where a method
 * only logs the failure or ignores it. Handles returned by Open are tracked in a list guarded by
 * Padlock until Close removes them. The static constructor loads the library and records its
 * version and the driver version first, and GetInterfaceDevices consults DriverReady before
 * enumerating.
 */
using VelleNix.Communications.CP2102N;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using static VelleNix.Communications.CP2102_USB.CP2102Manufacturing;

namespace VelleNix.Communications
{
    /// <summary>
    /// Keeps all state in static fields, so it holds one process-wide view of the library, the
    /// driver and the open handles.
    /// </summary>
    internal static class CP2102_USB
    {
        #region DLL Imports

        /// <summary>
        /// The SI_ entry points are bound by name to the native library, and each returns a
        /// SIReturnCode that callers pass to ParseSIReturnCode. SetLastError lets the
        /// Win32Exception built there read the error code that the call left behind.
        /// </summary>
        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetNumDevices(ref int lpdwNumDevices);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetProductString(int dwDeviceNum, StringBuilder lpvDeviceString, int dwFlags);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_Open(int dwDevice, ref IntPtr cyHandle);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_Close(IntPtr cyHandle);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_Read(IntPtr cyHandle, ref byte lpBuffer, int dwBytesToRead, ref int lpdwBytesReturned, IntPtr lpOverlapped);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_Write(IntPtr cyHandle, ref byte lpBuffer, int dwBytesToWrite, ref int lpdwBytesWritten, IntPtr lpOverlapped);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_SetTimeouts(int dwReadTimeout, int dwWriteTimeout);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetTimeouts(ref int dwReadTimeout, ref int dwWriteTimeout);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_CheckRXQueue(IntPtr cyHandle, ref uint lpdwNumBytesInQueue, ref uint lpdwQueueStatus);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetPartNumber(IntPtr cyHandle, ref PartNumber lpbPartNum);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetDLLVersion(ref uint HighVersion, ref uint LowVersion);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetDriverVersion(ref uint HighVersion, ref uint LowVersion);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_SetBaudRate(IntPtr cyHandle, uint dwBaudRate);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetBaudRate(IntPtr cyHandle, ref uint dwBaudRate);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_SetBaudDivisor(IntPtr cyHandle, ushort wBaudDivisor);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_FlushBuffers(IntPtr cyHandle, byte FlushTransmit, byte FlushReceive);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_SetLineControl(IntPtr cyHandle, uint LineControl);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_SetFlowControl(IntPtr cyHandle, byte CTS, byte RTS, byte DTR, byte DSR, byte DCD, byte FlowXOnXOff);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_GetModemStatus(IntPtr cyHandle, ref byte CTS);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_ReadLatch(IntPtr cyHandle, ref byte latch);

        [DllImport("SiUSBXp.dll", SetLastError = true)]
        private static extern SIReturnCode SI_WriteLatch(IntPtr cyHandle, byte mask, byte latch);

        /// <summary>
        /// Unlike the other imports, this one is public and returns a plain int rather than
        /// SIReturnCode, so its result bypasses ParseSIReturnCode.
        /// </summary>
        [DllImport("SiUSBXp.dll", SetLastError = true)]
        public static extern int SI_GetDeviceProductString(IntPtr cyHandle, byte[] lpProduct, ref byte lpbLength, bool bConvertToASCII);

        #endregion

        #region enums and structs

        /// <summary>
        /// Numeric status values of the SI_ calls. Only SI_SUCCESS passes ParseSIReturnCode
        /// quietly, and each other listed value throws there; SI_DEVICE_NOT_FOUND is 0xFF, outside
        /// the run of small codes.
        /// </summary>
        internal enum SIReturnCode : int
        {
            SI_SUCCESS = 0x00,
            SI_DEVICE_NOT_FOUND = 0xFF,
            SI_INVALID_HANDLE = 0x01,
            SI_READ_ERROR = 0x02,
            SI_RX_QUEUE_NOT_READY = 0x03,
            SI_WRITE_ERROR = 0x04,
            SI_RESET_ERROR = 0x05,
            SI_INVALID_PARAMETER = 0x06,
            SI_INVALID_REQUEST_LENGTH = 0x07,
            SI_DEVICE_IO_FAILED = 0x08,
            SI_INVALID_BAUDRATE = 0x09,
            SI_FUNCTION_NOT_SUPPORTED = 0x0A,
            SI_GLOBAL_DATA_ERROR = 0x0B,
            SI_SYSTEM_ERROR_CODE = 0x0C,
            SI_READ_TIMED_OUT = 0x0D,
            SI_WRITE_TIMED_OUT = 0x0E,
            SI_IO_PENDING = 0x0F,
        }

        /// <summary>
        /// BuildSerialPrefix starts from this same text as a literal, so the StartsWith check in
        /// ProgramMuxDevices only recognises serials made here while the two stay identical.
        /// </summary>
        private const string SNPREFIX = "LORRIRIA_00000000000I";

        private const int SI_RX_NO_OVERRUN = 0x00;
        private const int SI_RX_EMPTY = 0x00;
        private const int SI_RX_OVERRUN = 0x01;
        private const int SI_RX_READY = 0x02;

        /// <summary>
        /// Used as both initial and maximum capacity of the StringBuilders that receive product
        /// strings, so a native string can never grow the buffer past 256 characters.
        /// </summary>
        private const int SI_MAX_DEVICE_STRLEN = 256;
        private const int SI_MAX_READ_SIZE = 4096;
        private const int SI_MAX_WRITE_SIZE = 4096;

        private const int SI_HELD_INACTIVE = 0x00;
        private const int SI_HELD_ACTIVE = 0x01;
        private const int SI_FIRMWARE_CONTROLLED = 0x02;
        private const int SI_RECEIVE_FLOW_CONTROL = 0x02;
        private const int SI_TRANSMIT_ACTIVE_SIGNAL = 0x03;

        private const int SI_STATUS_INPUT = 0x00;
        private const int SI_HANDSHAKE_LINE = 0x01;

        private const int SI_GPIO_0 = 0x01;
        private const int SI_GPIO_1 = 0x02;
        private const int SI_GPIO_2 = 0x04;
        private const int SI_GPIO_3 = 0x08;

        private const int SI_CP2101_VERSION = 0x01;
        private const int SI_CP2102_VERSION = 0x02;
        private const int SI_CP2103_VERSION = 0x03;

        private const string DllName = "SiUSBXp.dll";

        /// <summary>
        /// Passed as the flag argument of SI_GetProductString and CP210x_GetProductString to choose
        /// which string a device reports; PID comes back as text, which GetGenericInterfaceDevices
        /// and ProgramMuxDevices compare or parse as hex.
        /// </summary>
        internal enum eProductReturnString : int
        {
            SerialNumber = 0x00,
            Description = 0x01,
            LinkName = 0x02,
            VID = 0x03,
            PID = 0x04
        }

        /// <summary>
        /// Marshalled by ref from SI_GetPartNumber and CP210x_GetPartNumber, so its values must
        /// equal the raw part codes. IsCP2102N accepts only the three CP2102N members, and
        /// ProgramMuxDevices also handles CP2104.
        /// </summary>
        private enum PartNumber
        {
            Unknown = 0x00,
            CP2101 = 0x01,
            CP2102 = 0x02,
            CP2103 = 0x03,
            CP2104 = 0x04,
            CP2105 = 0x05,
            CP2108 = 0x08,
            CP2109 = 0x09,
            CP2102N_28 = 0x20,
            CP2102N_24 = 0x21,
            CP2102N_20 = 0x22,
        }

        /// <summary>
        /// Status values of the CP210x_ manufacturing calls, mapped to exceptions by
        /// ParseSIManufacturingReturnCode. The numbering differs from SIReturnCode, so the two
        /// enums cannot be swapped.
        /// </summary>
        internal enum SIManuReturnCode : int
        {
            CP210x_SUCCESS = 0x00,
            CP210x_DEVICE_NOT_FOUND = 0xFF,
            CP210x_INVALID_HANDLE = 0x01,
            CP210x_INVALID_PARAMETER = 0x02,
            CP210x_DEVICE_IO_FAILED = 0x03,
            CP210x_FUNCTION_NOT_SUPPORTED = 0x04,
            CP210x_GLOBAL_DATA_ERROR = 0x05,
            CP210x_FILE_ERROR = 0x06,
            CP210x_COMMAND_FAILED = 0x08,
            CP210x_INVALID_ACCESS_TYPE = 0x09,
        }

        /// <summary>
        /// Byte values passed for the RTS and DTR arguments of SetFlowControl.
        /// </summary>
        internal enum OutputStatusFlags : byte
        {
            SI_HELD_INACTIVE = 0x00,
            SI_HELD_ACTIVE = 0x01
        }

        /// <summary>
        /// Byte values passed for the CTS, DSR and DCD arguments of SetFlowControl.
        /// </summary>
        internal enum InputStatusFlags : byte
        {
            SI_STATUS_INPUT = 0x00,
            SI_HANDSHAKE_LINE = 0x01
        }

        /// <summary>
        /// Any covers every flag bit, so it selects both groups IsVelleNixDevice knows.
        /// </summary>
        [Flags]
        internal enum eDeviceType : int
        {
            None = 0,
            SingleChannel = 1,
            MultiChannel = 2,
            RFC1000 = 4,
            /// <summary>
            /// 0x7FFF sets bits 0 to 14, which includes SingleChannel, MultiChannel and RFC1000, so
            /// a test such as (Any &amp; RFC1000) == RFC1000 holds for every defined flag.
            /// </summary>
            Any = 0x7FFF
        }

        #endregion

        /// <summary>
        /// Handles that Open has returned and Close has not yet removed; AddUSBHandle and
        /// RemoveUSBHandle change it only under Padlock.
        /// </summary>
        private static List<IntPtr> _OpenHandles;
        internal const string LatestLegacyDriverVersion = "3.5.0.0";

        /// <summary>
        /// Backing fields for DLLPresent and DriverPresent, set by LoadVersions.
        /// </summary>
        private static bool dllPresent;
        private static bool driverPresent;

        /// <summary>
        /// Lock object that serialises changes to _OpenHandles.
        /// </summary>
        private static object Padlock;
        /// <summary>
        /// Both versions pack the native high word into the upper 32 bits and the low word into the
        /// lower 32 bits, as LoadVersions builds them.
        /// </summary>
        private static ulong _DLLVersion;
        private static ulong _DriverVersion;

        /// <summary>
        /// Runs before any member of the class is used. The list and lock are created before
        /// LoadVersions so that they exist for every later call.
        /// </summary>
        static CP2102_USB()
        {
            _OpenHandles = new List<IntPtr>();
            Padlock = new object();
            // Overwritten by LoadVersions, which sets DLLPresent from the outcome of the
            // SI_GetDLLVersion call.
            DLLPresent = true;
            // A critical exception that LoadVersions rethrows escapes this static constructor, so
            // the runtime reports a TypeInitializationException on this and every later use of the
            // class.
            LoadVersions();
        }
        #region Interface Methods

        internal static bool DLLPresent
        {
            get { return dllPresent; }
            private set { dllPresent = value; }
        }

        internal static bool DriverPresent
        {
            get { return driverPresent; }
            private set { driverPresent = value; }
        }

        /// <summary>
        /// True only when LoadVersions got both a DLL version and a driver result;
        /// GetInterfaceDevices returns an empty list while it is false.
        /// </summary>
        internal static bool DriverReady { get { return (DLLPresent && DriverPresent); } }

        /// <summary>
        /// Closes every tracked handle. Close removes entries from _OpenHandles, so the loop walks
        /// a snapshot array rather than the live list.
        /// </summary>
        private static void Dispose()
        {
            var temp = _OpenHandles.ToArray();

            for (int i = 0; i < temp.Length; i++)
            {
                Close(temp[i]);
            }
        }

        internal static ulong DLLVersion
        {
            get { return _DLLVersion; }
        }

        internal static ulong DriverVersion
        {
            get { return _DriverVersion; }
        }

        internal static string DLLVersionString
        {
            get
            {
                var bytes = BitConverter.GetBytes(_DLLVersion);
                // BitConverter.GetBytes follows the machine byte order; on a little-endian machine
                // index 6 holds the top 16 bits, so the parts come out most significant first.
                return string.Format(@"{0}.{1}.{2}.{3}", BitConverter.ToInt16(bytes, 6), BitConverter.ToInt16(bytes, 4), BitConverter.ToInt16(bytes, 2), BitConverter.ToInt16(bytes, 0));
            }
        }

        internal static string DriverVersionString
        {
            get
            {
                var bytes = BitConverter.GetBytes(_DriverVersion);
                return string.Format(@"{0}.{1}.{2}.{3}", BitConverter.ToInt16(bytes, 6), BitConverter.ToInt16(bytes, 4), BitConverter.ToInt16(bytes, 2), BitConverter.ToInt16(bytes, 0));
            }
        }
        #endregion

        /// <summary>
        /// Method to parse the SI return code and handle error cases.
        /// </summary>
        private static void ParseSIReturnCode(SIReturnCode SIStatus)
        {
            // A parameterless Win32Exception takes its message from the last Win32 error code,
            // which SetLastError on the imports preserves. The text is built on every call,
            // including success, but only the device-IO and system-error cases append it.
            string winError = $"({new Win32Exception().Message})";

            // Each listed failure code throws a USBInterfaceException carrying a resource message.
            // SI_SUCCESS and any value not listed return normally, so callers treat an unknown
            // code as success.
            switch (SIStatus)
            {
                case SIReturnCode.SI_SUCCESS:
                    break;

                case SIReturnCode.SI_INVALID_HANDLE:
                    throw new USBInterfaceException(ExceptionsRes.InvalidHandle);

                case SIReturnCode.SI_READ_ERROR:
                    throw new USBInterfaceException(ExceptionsRes.ReadError);

                case SIReturnCode.SI_RX_QUEUE_NOT_READY:
                    throw new USBInterfaceException(ExceptionsRes.RXQueueNotReady);

                case SIReturnCode.SI_WRITE_ERROR:
                    throw new USBInterfaceException(ExceptionsRes.WriteError);

                case SIReturnCode.SI_RESET_ERROR:
                    throw new USBInterfaceException(ExceptionsRes.ResetError);

                case SIReturnCode.SI_INVALID_PARAMETER:
                    throw new USBInterfaceException(ExceptionsRes.InvalidParameter);

                case SIReturnCode.SI_INVALID_REQUEST_LENGTH:
                    throw new USBInterfaceException(ExceptionsRes.InvalidRequestLength);

                case SIReturnCode.SI_DEVICE_IO_FAILED:
                    // The bracketed Win32 message is appended to the resource text, for example
                    // "...(Access is denied)" when the last error carries that message.
                    throw new USBInterfaceException(ExceptionsRes.DeviceIOFailed + $"{winError}");

                case SIReturnCode.SI_INVALID_BAUDRATE:
                    throw new USBInterfaceException(ExceptionsRes.InvalidBaudrate);

                case SIReturnCode.SI_FUNCTION_NOT_SUPPORTED:
                    throw new USBInterfaceException(ExceptionsRes.FunctionNotSupported);

                case SIReturnCode.SI_GLOBAL_DATA_ERROR:
                    throw new USBInterfaceException(ExceptionsRes.GlobalDataError);

                case SIReturnCode.SI_SYSTEM_ERROR_CODE:
                    // This is the only case that also stores the status in the exception's Data,
                    // keyed by the SIReturnCode type, so a catcher can look the code up by type.
                    throw new USBInterfaceException(ExceptionsRes.SystemErrorCodeIsPortOpen + $"{winError}")
                    { Data = { { SIStatus.GetType(), SIStatus } } };

                case SIReturnCode.SI_READ_TIMED_OUT:
                    throw new USBInterfaceException(ExceptionsRes.ReadTimeout);

                case SIReturnCode.SI_WRITE_TIMED_OUT:
                    throw new USBInterfaceException(ExceptionsRes.WriteTimedOut);

                case SIReturnCode.SI_IO_PENDING:
                    throw new USBInterfaceException(ExceptionsRes.IOPending);

                case SIReturnCode.SI_DEVICE_NOT_FOUND:
                    throw new USBInterfaceException(ExceptionsRes.DeviceNotFound);

                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the handle under Padlock; an unknown handle leaves the list unchanged.
        /// </summary>
        private static void RemoveUSBHandle(IntPtr cyHandle)
        {
            lock (Padlock)
            {
                if (_OpenHandles.Contains(cyHandle))
                    _OpenHandles.Remove(cyHandle);
            }
        }

        /// <summary>
        /// Adds the handle under Padlock unless it is already present, so the list holds no
        /// duplicates.
        /// </summary>
        private static void AddUSBHandle(IntPtr cyHandle)
        {
            lock (Padlock)
            {
                if (!_OpenHandles.Contains(cyHandle))
                    _OpenHandles.Add(cyHandle);
            }
        }

        /// <summary>
        /// Serials built from this prefix are the ones GetDeviceTypeFromSerial and IsVelleNixDevice
        /// classify by the embedded type number, and ProgramMuxDevices recognises them by the
        /// shared SNPREFIX text.
        /// </summary>
        private static string BuildSerialPrefix(USBDevice type)
        {
            int enumInteger = 0;
            string serialNumber = @"LORRIRIA_00000000000I";
            enumInteger = ((int)type);
            // The prefix is the SNPREFIX text, then the type number as four digits, then "S"; type
            // 12 gives "LORRIRIA_00000000000I0012S". GetDeviceTypeFromSerial reads exactly those four
            // digits at index 16, so type numbers must stay within 0..9999.
            serialNumber += enumInteger.ToString(@"D4") + @"S";

            return serialNumber;
        }

        /// <summary>
        /// Picks the native library location, then queries the DLL version and the driver version
        /// in turn, each in its own try block. A non-critical failure in either step clears only
        /// that step's flag, so DLLPresent and DriverPresent are set independently.
        /// </summary>
        private static void LoadVersions()
        {
            uint high = 0, low = 0;

            string fileFormat = @"{0}\{1}";
            // If the library is found under either Program Files folder of the bridge driver
            // install, the System32 path is passed to NativeMethods.LoadDll; otherwise the bare
            // file name is passed.
            if (File.Exists(string.Format(fileFormat, @"C:\Program Files\Silicon Labs\CP210xUSBtoUARTBridgeVCP", @"SiUSBXp.dll")) || File.Exists(string.Format(fileFormat, @"C:\Program Files (x86)\Silicon Labs\CP210xUSBtoUARTBridgeVCP", @"SiUSBXp.dll")))
                NativeMethods.LoadDll(Path.Combine(@"C:\Windows\System32", @"SiUSBXp.dll"));
            else
                NativeMethods.LoadDll(@"SiUSBXp.dll");

            // If the native library cannot be bound, the first SI_ call throws, and that exception
            // lands in this catch like a failing status code.
            try
            {
                ParseSIReturnCode(SI_GetDLLVersion(ref high, ref low));

                _DLLVersion = ((ulong)high << 32) | low;

                // Set only after ParseSIReturnCode returns, so any status other than success
                // leaves the flag false via the catch.
                DLLPresent = true;
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex))
                {
                    throw;
                }

                // Utils.IsCriticalException decides which exceptions are rethrown; every other
                // exception only marks the library as unavailable.
                DLLPresent = false;
            }

            // Reset so that a driver query that writes nothing yields a zero driver version rather
            // than the DLL numbers.
            high = 0;
            low = 0;

            try
            {
                // The status is kept in a local so the SI_FUNCTION_NOT_SUPPORTED case can be
                // judged before ParseSIReturnCode would throw.
                var retCode = SI_GetDriverVersion(ref high, ref low);
                if (!((retCode == SIReturnCode.SI_FUNCTION_NOT_SUPPORTED) && (DLLPresent && Version.Parse(DLLVersionString) > new Version(@"1.3.9.0"))))
                    ParseSIReturnCode(retCode);

                // In the tolerated case the driver wrote nothing, so DriverVersion stays zero
                // while DriverPresent still becomes true.
                _DriverVersion = ((ulong)high << 32) | low;
                DriverPresent = true;
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex))
                {
                    throw;
                }
                DriverPresent = false;
            }
        }

        /// <summary>
        /// Fetches one string of the device at this enumeration index into a 256-character buffer;
        /// any non-success status throws through ParseSIReturnCode.
        /// </summary>
        private static string GetProductString(int iDeviceNum, eProductReturnString ePRS)
        {
            var SerialBuf = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);

            ParseSIReturnCode(SI_GetProductString(iDeviceNum, SerialBuf, (int)ePRS));

            return SerialBuf.ToString();
        }

        /// <summary>
        /// Returns the serial numbers of attached devices whose embedded type falls in the groups
        /// chosen by edtDevice. It returns an empty array when the driver is not ready, when
        /// counting fails or when a USBInterfaceException is raised; other exceptions propagate.
        /// </summary>
        internal static string[] GetInterfaceDevices(eDeviceType edtDevice)
        {
            string[] deviceList;

            List<string> retVal = new List<string>();
            int iNumDevs = 0;

            // Checked first so that no SI_ call is made when LoadVersions found the library or
            // driver missing.
            if (!DriverReady)
                return new string[] { };

            try
            {
                // The count status is compared with 0 (SI_SUCCESS) directly instead of going
                // through ParseSIReturnCode, so a failure here returns empty without throwing.
                if (SI_GetNumDevices(ref iNumDevs) != 0)
                {
                    return new string[0]; //index - num elem
                }

                for (int i = 0; i < iNumDevs; i++)
                {
                    // IsVelleNixDevice reads the serial once to classify it, and the serial is
                    // fetched again here to add it, so each match costs two native string reads.
                    if (IsVelleNixDevice(i, edtDevice))
                        retVal.Add(GetProductString(i, eProductReturnString.SerialNumber));
                }

                deviceList = retVal.ToArray(); //index - num elem
            }
            catch (USBInterfaceException)
            { deviceList = new string[0]; } //index - num elem

            return deviceList;
        }

        /// <summary>
        /// Builds the set of USBDevice values allowed by the flags, then classifies the device by
        /// the type number in its serial. With None no flag adds anything, so the result is always
        /// false.
        /// </summary>
        private static bool IsVelleNixDevice(int iDevice, eDeviceType edtDevice)
        {
            USBDevice device;
            List<USBDevice> usbDeviceTypes = new List<USBDevice>();

            // Each group is added only when its whole flag value is set, so Any and combined flags
            // add every group they contain.
            if ((edtDevice & eDeviceType.SingleChannel) == eDeviceType.SingleChannel)
            {
                usbDeviceTypes.Add(USBDevice.IFC200);
                usbDeviceTypes.Add(USBDevice.IFC200A);
                usbDeviceTypes.Add(USBDevice.IFC300);
                usbDeviceTypes.Add(USBDevice.IFC400);
                usbDeviceTypes.Add(USBDevice.IFC400_CalEdition);
                usbDeviceTypes.Add(USBDevice.IFC406_0);
                usbDeviceTypes.Add(USBDevice.IFC406_1);
                usbDeviceTypes.Add(USBDevice.IFC406_2);
                usbDeviceTypes.Add(USBDevice.IFC406_3);
                usbDeviceTypes.Add(USBDevice.IFC406_4);
                usbDeviceTypes.Add(USBDevice.IFC406_5);
                usbDeviceTypes.Add(USBDevice.IUSB);
            }
            if ((edtDevice & eDeviceType.RFC1000) == eDeviceType.RFC1000)
            {
                usbDeviceTypes.Add(USBDevice.RFC1000);
            }


            // Outside the try below, so a failing product-string read throws USBInterfaceException
            // to the caller, where GetInterfaceDevices catches it.
            string SerialString = GetProductString(iDevice, eProductReturnString.SerialNumber);

            // A serial too short or without digits at the expected place means a device not
            // programmed with this scheme; it is reported as not matching rather than as an error.
            try
            {
                device = GetDeviceTypeFromSerial(SerialString);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return usbDeviceTypes.Contains(device);
        }

        /// <summary>
        /// Takes the four characters starting at index 16 and casts their integer value to
        /// USBDevice. Serials shorter than 20 characters, or whose four characters do not parse,
        /// throw ArgumentException with the resource message and an empty parameter name.
        /// </summary>
        internal static USBDevice GetDeviceTypeFromSerial(string Serial)
        {
            const string badStringReaction = "";
            // Twenty characters is the minimum length for Substring(16, 4) to stay in range; a
            // null Serial throws NullReferenceException here.
            if (Serial.Length < 20)
                throw new ArgumentException(ExceptionsRes.UnrecognizedDeviceType, badStringReaction);

            int iEnumInt;
            // int.TryParse accepts a leading sign or surrounding spaces, so text such as " 12 " or
            // "-001" also parses.
            if (!int.TryParse(Serial.Substring(16, 4), out iEnumInt))
                throw new ArgumentException(ExceptionsRes.UnrecognizedDeviceType, badStringReaction);

            // The cast does not check that the value is a defined USBDevice member; undefined
            // numbers simply fail the Contains check in IsVelleNixDevice.
            return (USBDevice)iEnumInt;
        }

        /// <summary>
        /// Maps a serial number to the enumeration index that SI_Open needs, returning the first
        /// match. Both sides are upper-cased, so the comparison ignores case; no match throws
        /// USBInterfaceException, and a null serial throws at ToUpper.
        /// </summary>
        private static int DeviceNumberFromSN(string strSerialNumber)
        {
            int iNumDevs = 0;
            ParseSIReturnCode(SI_GetNumDevices(ref iNumDevs));

            strSerialNumber = strSerialNumber.ToUpper();

            for (int i = 0; i < iNumDevs; i++)
            {
                if (GetProductString(i, eProductReturnString.SerialNumber).ToUpper() == strSerialNumber)
                    return i;
            }

            throw new USBInterfaceException(ExceptionsRes.SerialNumberNotFound);
        }

        /// <summary>
        /// Finds the device by serial, opens it, applies the baud rate and only then records the
        /// handle, so a failure in any step throws before the handle is added to _OpenHandles.
        /// </summary>
        internal static IntPtr Open(string strSerialNumber, eBaudRates ebrBaudRate)
        {
            IntPtr handle = IntPtr.Zero;
            ParseSIReturnCode(SI_Open(DeviceNumberFromSN(strSerialNumber), ref handle));

            // The enum value is passed unchanged as the rate, so each eBaudRates member's number
            // must be the rate itself.
            ParseSIReturnCode(SI_SetBaudRate(handle, (uint)ebrBaudRate));

            AddUSBHandle(handle);

            return handle;
        }

        /// <summary>
        /// Changes the baud rate of an already open handle; any non-success status throws.
        /// </summary>
        internal static void SetBaudRate(IntPtr handle, eBaudRates ebrBaudRate)
        { ParseSIReturnCode(SI_SetBaudRate(handle, (uint)ebrBaudRate)); }

        /// <summary>
        /// The handle leaves _OpenHandles before SI_Close runs, so it is no longer tracked even
        /// when closing throws.
        /// </summary>
        internal static void Close(IntPtr cyHandle)
        {
            RemoveUSBHandle(cyHandle);

            ParseSIReturnCode(SI_Close(cyHandle));
        }

        /// <summary>
        /// Returns how many bytes are waiting in the receive queue; the queue status flags that the
        /// call also returns are discarded.
        /// </summary>
        internal static uint CheckRXQueue(IntPtr cyHandle)
        {
            uint queueSize = 0, queueStatus = 0;

            ParseSIReturnCode(SI_CheckRXQueue(cyHandle, ref queueSize, ref queueStatus));

            return queueSize;
        }

        /// <summary>
        /// The native call fills the array starting at element iOffset, so the caller must keep
        /// iOffset plus the count within the array; an empty array or an out-of-range offset throws
        /// IndexOutOfRangeException before the native call.
        /// </summary>
        internal static int Read(IntPtr cyHandle, ref byte[] abytInBuffer, int iOffset, int i32BytesToRead)
        {
            int ref_iBytesRead = 0;

            ParseSIReturnCode(SI_Read(cyHandle, ref abytInBuffer[iOffset], i32BytesToRead, ref ref_iBytesRead, IntPtr.Zero));

            return ref_iBytesRead;
        }

        /// <summary>
        /// Writes the whole array from offset 0; an empty array throws IndexOutOfRangeException at
        /// abytOutBuffer[0] in the overload.
        /// </summary>
        internal static int Write(IntPtr cyHandle, byte[] abytOutBuffer)
        { return Write(cyHandle, abytOutBuffer, 0, abytOutBuffer.Length); }

        /// <summary>
        /// Trims the count to the bytes left after iOffset and returns how many the native call
        /// reports written. For a 10-byte array with offset 4 and count 8, only 6 bytes are sent.
        /// </summary>
        internal static int Write(IntPtr cyHandle, byte[] abytOutBuffer, int iOffset, int iBytesToWrite)
        {
            int iBytesToBeWritten = iBytesToWrite;
            int iBytesWritten = 0;
            if (iBytesToWrite > abytOutBuffer.Length - iOffset)
                iBytesToBeWritten = abytOutBuffer.Length - iOffset;

            ParseSIReturnCode(SI_Write(cyHandle, ref abytOutBuffer[iOffset], iBytesToBeWritten, ref iBytesWritten, IntPtr.Zero));

            return iBytesWritten;
        }

        /// <summary>
        /// Converts the two flags to the 0/1 bytes the native call expects; the transmit flag goes
        /// first and the receive flag second, matching the SI_FlushBuffers parameter order.
        /// </summary>
        internal static void FlushBuffers(IntPtr cyHandle, bool blnFlushInput, bool blnFlushOutput)
        {
            byte abytInput = ((blnFlushInput) ? (byte)1 : (byte)0);
            byte abytOutput = ((blnFlushOutput) ? (byte)1 : (byte)0);

            ParseSIReturnCode(SI_FlushBuffers(cyHandle, abytOutput, abytInput));
        }

        /// <summary>
        /// Sets the CTS, RTS, DTR, DSR and DCD handshake modes, with XOn/XOff always 0. A failure
        /// is only written to DebugOut and never thrown, so callers cannot tell whether the change
        /// took effect.
        /// </summary>
        internal static void SetFlowControl(IntPtr cyHandle, InputStatusFlags CTS, OutputStatusFlags RTS, OutputStatusFlags DTR, InputStatusFlags DSR, InputStatusFlags DCD)
        {
            var retVal = SI_SetFlowControl(cyHandle, (byte)CTS, (byte)RTS, (byte)DTR, (byte)DSR, (byte)DCD, (byte)0);

            if (retVal != SIReturnCode.SI_SUCCESS)
            {
                DebugOut.WriteLine(@"USB Driver", string.Format("SetFlowControl Failed\n\tSIReturnCode: {0}", retVal));
            }
        }

        /// <summary>
        /// Drives one latch bit: the mask selects only bit latchNumber and the value byte is all
        /// ones or all zeros. For latchNumber 2 the mask is 0x04, so only that bit changes.
        /// Failures are logged to DebugOut, not thrown.
        /// </summary>
        internal static void SetLatch(IntPtr handle, int latchNumber, bool set)
        {
            byte mask = ((byte)0).BitSet(latchNumber);
            byte latch = ((set) ? (byte)0xFF : (byte)0x00);

            SIReturnCode status = SI_WriteLatch(handle, mask, latch);

            if (status != SIReturnCode.SI_SUCCESS)
            {

                DebugOut.WriteLine(@"USB Driver", string.Format("SetLatch({0}) Failed\n\tSIReturnCode: {1}", latchNumber, status));
            }
        }

        /// <summary>
        /// Reads the modem-status byte and unpacks it into sModemStatus; any non-success status
        /// throws.
        /// </summary>
        internal static sModemStatus GetModemStatus(IntPtr cyHandle)
        {
            byte dataByte = 0;
            ParseSIReturnCode(SI_GetModemStatus(cyHandle, ref dataByte));
            return new sModemStatus(dataByte);
        }

        /// <summary>
        /// Combines three inputs into a channel number from 0 to 7: bit 0 is RI inverted, bit 1 is
        /// latch bit 0 and bit 2 is latch bit 1. With RI false and latch 0b10, the result is 1 + 0
        /// + 4 = 5.
        /// </summary>
        internal static int MuxReadChannel(IntPtr handle)
        {
            byte latch = 0;
            ParseSIReturnCode(SI_ReadLatch(handle, ref latch));

            // GetModemStatus is a second native read after SI_ReadLatch, so the two inputs are
            // sampled at slightly different moments.
            return (GetModemStatus(handle).RI ? 0 : 1) + (latch.BitTest(0) ? 2 : 0) + (latch.BitTest(1) ? 4 : 0);
        }

        /// <summary>
        /// Queries the part number through the SI_ library on an open handle and checks it with the
        /// private overload.
        /// </summary>
        internal static bool IsCP2102N(IntPtr handle)
        {
            PartNumber partNumber = PartNumber.Unknown;
            ParseSIReturnCode(SI_GetPartNumber(handle, ref partNumber));
            return IsCP2102N(partNumber);
        }
        /// <summary>
        /// True for the three CP2102N part codes only; CP2102 and every other part give false.
        /// </summary>
        private static bool IsCP2102N(PartNumber partNumber)
        {
            return partNumber == PartNumber.CP2102N_20 || partNumber == PartNumber.CP2102N_24 || partNumber == PartNumber.CP2102N_28;
        }


        /// <summary>
        /// Programs bridge devices through the manufacturing library: it picks candidates, opens
        /// them by index, writes identity, power and pin settings, then resets and closes them. The
        /// public entry ProgramUSBDevices returns the serials it wrote so they can be recorded.
        /// </summary>
        internal static class CP2102Manufacturing
        {
            private static bool dllPresent;

            /// <summary>
            /// Checks for the manufacturing library by relative path, which File.Exists resolves
            /// against the current working directory rather than the application folder.
            /// </summary>
            static CP2102Manufacturing()
            {
                if (!File.Exists(@"CP210xManufacturing.dll"))
                {
                    SetDllPresent(false);
                    return;
                }

                SetDllPresent(true);
            }

            #region Interface Methods
            /// <summary>
            /// Only GetGenericInterfaceDevices consults this flag; the programming methods call
            /// into the library without checking it.
            /// </summary>
            internal static bool DLLPresent
            {
                get { return dllPresent; }
            }

            private static void SetDllPresent(bool blnDLLPresent)
            {
                dllPresent = blnDLLPresent;
            }
            /// <summary>
            /// Lists serials of devices whose PID string is not "8102", which is
            /// (0x8102).ToString("X"). Despite being nested here, it enumerates through the outer
            /// SI_ functions. Only InterfaceException is caught, and any other exception
            /// propagates.
            /// </summary>
            internal static string[] GetGenericInterfaceDevices()
            {
                string[] deviceList;

                List<string> retVal = new List<string>();
                int iNumDevs = 0;

                // When the manufacturing library file was not found, an empty array is returned
                // without any native call.
                if (!DLLPresent)
                    return new string[] { };

                try
                {
                    ParseSIReturnCode(SI_GetNumDevices(ref iNumDevs));

                    for (int i = 0; i < iNumDevs; i++)
                    {
                        // GetProductString throws on a failing read, so one unreadable device ends
                        // the whole listing.
                        if (GetProductString(i, eProductReturnString.PID) != (0x8102).ToString(@"X"))
                            retVal.Add(GetProductString(i, eProductReturnString.SerialNumber));
                    }

                    deviceList = retVal.ToArray(); //index - num elem
                }
                catch (InterfaceException)
                { deviceList = new string[0]; } //index - num elem

                return deviceList;
            }

            /// <summary>
            /// Returns the serial numbers written, in programming order. Any IFC406 variant hands
            /// the work to ProgramMuxDevices; every other type programs each device with the
            /// default VID and PID.
            /// </summary>
            internal static string[] ProgramUSBDevices(USBDevice device)
            {
                List<string> databaseEntryString = new List<string>();
                // The six IFC406 variants share one path, and ProgramMuxDevices builds its serials
                // from IFC406_0 whatever variant was passed.
                if (device == USBDevice.IFC406_0 ||
                    device == USBDevice.IFC406_1 ||
                    device == USBDevice.IFC406_2 ||
                    device == USBDevice.IFC406_3 ||
                    device == USBDevice.IFC406_4 ||
                    device == USBDevice.IFC406_5)
                {
                    databaseEntryString.AddRange(ProgramMuxDevices());
                }
                else
                {
                    // Holds the manufacturing-library indexes of devices reporting VID 0x10C4 and
                    // PID 0xEA60; those that cannot be opened or queried are already left out.
                    int[] deviceList = GetGenericInterfaceDevicesAsDeviceNumber();
                    string serialNumber = string.Empty;

                    foreach (int i in deviceList)
                    {
                        DebugOut.WriteLine(@"Starting Interface Device Programming");

                        // This resolves to the nested Open(int), so the handle is not added to
                        // _OpenHandles.
                        IntPtr handle = Open(i);

                        //BuildSerialNumber is time dependant.
                        //must build the serial number as close as possible to when the serial number is used.
                        serialNumber = BuildSerialNumber(device);
                        // Any exception from programming leaves this loop without Reset or Close
                        // for the current handle, and the serials already programmed are not
                        // returned.
                        ProgramUSBDevice(handle, device, serialNumber);
                        databaseEntryString.Add(serialNumber);

                        // Reset ignores its status, so only Close can throw at this point.
                        Reset(handle);
                        Close(handle);

                        DebugOut.WriteLine(@"Finishing Interface Device Programming");
                    }
                }

                return databaseEntryString.ToArray();
            }

            /// <summary>
            /// Two passes. The SI_ library first collects serials of devices already carrying PID
            /// 0x8102 and a serial starting with SNPREFIX. Then every manufacturing-library device
            /// not in that set is opened and, if it is a CP2102N or CP2104, given the IFC406_0
            /// description, a new serial and fixed pin settings. Other parts are only reset and
            /// closed. It returns the new serials.
            /// </summary>
            internal static IList<string> ProgramMuxDevices()
            {
                int numDevices = 0;

                List<string> programmed = new List<string>();

                USBDevice usb = USBDevice.IFC406_0;

                List<string> existing = new List<string>();

                // The status of this count is not checked; if the call fails numDevices stays 0
                // and no existing serials are collected.
                SI_GetNumDevices(ref numDevices);
                // Both passes walk indexes from the highest down to 0.
                for (int i = numDevices - 1; i >= 0; i--)
                {
                    var productDescription = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);
                    var productPid = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);

                    SI_GetProductString(i, productDescription, (int)eProductReturnString.SerialNumber);
                    SI_GetProductString(i, productPid, (int)eProductReturnString.PID);

                    // int.Parse throws FormatException on text that is not hex, such as an empty
                    // string from a failed read, and that ends the whole method.
                    if (int.Parse(productPid.ToString(), System.Globalization.NumberStyles.HexNumber) == 0x8102)
                    {
                        // StartsWith ignores case, so a prefix written in lower case still counts
                        // as already programmed.
                        if (productDescription.ToString().StartsWith(SNPREFIX, StringComparison.OrdinalIgnoreCase))
                        {
                            existing.Add(productDescription.ToString());
                        }
                    }
                }

                int numCp210x = 0;

                // Unlike the first pass, a failing count here throws.
                ParseSIManufacturingReturnCode(CP210x_GetNumDevices(ref numCp210x));

                // The skip test compares serial text rather than indexes, so the SI_ and
                // manufacturing libraries do not need to number devices in the same order.
                for (int i = numCp210x - 1; i >= 0; i--)
                {
                    var productDescription = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);

                    CP210x_GetProductString(i, productDescription, (int)eProductReturnString.SerialNumber);

                    // Devices found in the first pass are left untouched, so running the method
                    // again does not reprogram them.
                    if (existing.Contains(productDescription.ToString()))
                        continue;

                    IntPtr handle = IntPtr.Zero;

                    try
                    {
                        // Inside the try, so the catch can close the handle if a later step fails.
                        handle = Open(i);

                        PartNumber part = PartNumber.Unknown;

                        // Read through the manufacturing library on the open handle, which is why
                        // PartNumber must match that library's codes as well.
                        ParseSIManufacturingReturnCode(CP210x_GetPartNumber(handle, ref part));
                        
                        if (IsCP2102N(part))
                        {
                            // The full configuration block is read and edited in place, so
                            // settings not changed below keep their current values when it is
                            // written back.
                            CP2102NConfig config = ReadCP2102NConfig(handle);

                            string description = usb.GetDescription();
                            string serial = BuildSerialNumber(usb);

                            config.ProductDescription = description;
                            config.Serial = serial;
                            config.UseInternalSerial = false;

                            // The mode and latch groups are read into locals, changed and assigned
                            // back, so the edits reach config even when a property returns a copy.
                            var resetModes = config.ResetModes;
                            var resetLatches = config.ResetLatches;

                            var suspendModes = config.SuspendModes;
                            var suspendLatches = config.SuspendLatches;
                            
                            // In both reset and suspend states GPIO2, GPIO3, RTS and RI become
                            // open-drain, and the latches of GPIO2, GPIO3 and RTS are set high;
                            // RI's latch is left unchanged.
                            resetModes.GPIO2 = resetModes.GPIO3 = resetModes.RTS = resetModes.RI = PinMode.OpenDrain;
                            suspendModes.GPIO2 = suspendModes.GPIO3 = suspendModes.RTS = suspendModes.RI = PinMode.OpenDrain;

                            resetLatches.GPIO2 = resetLatches.GPIO3 = resetLatches.RTS = Logic.High;
                            suspendLatches.GPIO2 = suspendLatches.GPIO3 = suspendLatches.RTS = Logic.High;

                            config.ResetModes = resetModes;
                            config.ResetLatches = resetLatches;

                            config.SuspendModes = suspendModes;
                            config.SuspendLatches = suspendLatches;

                            var attributes = config.Attributes;
                            // Marks the device as bus-powered; MaxPower is set as a raw 128 in the
                            // block below.
                            attributes.IsSelfPowered = false;
                            config.Attributes = attributes;

                            CP2102NGpioControl gpioControl = config.GpioControl;
                            gpioControl.GPIO2_RS485 = false;
                            gpioControl.EnableWeakPullupsDuringSuspend = false;
                            gpioControl.EnableWeakPullupsOnReset = false;
                            config.GpioControl = gpioControl;

                            // The raw value goes straight into the configuration block, whereas
                            // SetMaxPower on the CP2104 path halves its argument first.
                            config.MaxPower = 128;

                            // VID 0x10C4 with PID 0x8102 is the pair that the first pass and
                            // GetGenericInterfaceDevices treat as already programmed.
                            config.Vid = 0x10C4;
                            config.Pid = 0x8102;

                            // WriteCP2102NConfig computes the checksum itself, so no checksum is
                            // set here.
                            WriteCP2102NConfig(handle, config);

                            programmed.Add(serial);
                        }
                        else if (part == PartNumber.CP2104)
                        {
                            // The current port configuration is read first so that bits not set
                            // below keep their device values.
                            PortConfig config = new PortConfig();
                            // After this read, the named pin bits are overwritten; DSR_PushPull is
                            // assigned twice and ends false.
                            ParseSIManufacturingReturnCode(CP210x_GetPortConfig(handle, ref config));

                            config.WeakPullup1 = false;
                            config.GPIO2_RS485 = false;
                            config.GPIO2_PushPull = false;
                            config.GPIO2_RstLatch = config.GPIO2_SusLatch = Logic.High;
                            config.RTS_PushPull = false;
                            config.RTS_RstLatch = config.RTS_SusLatch = Logic.High;
                            config.GPIO3_PushPull = true;
                            config.DSR_PushPull = true;
                            config.DSR_PushPull = false;
                            config.RI_PushPull = false;
                            // The pin configuration is written before the identity strings and
                            // power settings that follow.
                            ParseSIManufacturingReturnCode(CP210x_SetPortConfig(handle, ref config));

                            // Each setter throws on failure, leaving the device partly programmed;
                            // the catch then closes the handle and rethrows.
                            SetVID(handle, 0x10C4);
                            SetPID(handle, 0x8102);
                            SetProductString(handle, usb.GetDescription());
                            // The serial is built just before it is written, so its timestamp
                            // reflects the time of this write.
                            string serialNumber = BuildSerialNumber(usb);
                            SetSerialNumber(handle, serialNumber);
                            SetSelfPower(handle, false);
                            SetMaxPower(handle, 128);

                            programmed.Add(serialNumber);
                        }

                        // Every opened device, programmed or not, is reset and closed here.
                        Reset(handle);
                        Close(handle);
                        // One-second pause after each device before the next index is opened.
                        Thread.Sleep(1000);
                    }
                    catch (Exception e)
                    {
                        // The message is printed and the handle closed if one was obtained, then
                        // the exception is rethrown. This aborts the remaining devices, and the
                        // serials already programmed are lost to the caller.
                        Console.WriteLine(e.Message);
                        if (handle != IntPtr.Zero)
                            Close(handle);
                        throw;
                    }

                }

                // Serials appear in the order written, from the highest index to the lowest.
                return programmed;
            }

            /// <summary>
            /// Returns manufacturing-library indexes of devices reporting VID 0x10C4 and PID
            /// 0xEA60. Devices that fail to open are skipped, and an InterfaceException on one
            /// device skips only that device.
            /// </summary>
            private static int[] GetGenericInterfaceDevicesAsDeviceNumber()
            {
                int iNumDevs = 0;

                List<int> devices = new List<int>();

                try
                {
                    // A non-zero status from counting returns an empty array instead of throwing.
                    if (CP210x_GetNumDevices(ref iNumDevs) != 0)
                    {
                        return new int[0]; //index - num elem
                    }

                    IntPtr handle;

                    for (int i = 0; i < iNumDevs; i++)
                    {
                        try
                        {
                            handle = IntPtr.Zero;

                            // TryOpen reports failure as false rather than throwing, so busy or
                            // unreachable devices are skipped without entering the catch.
                            if (!TryOpen(i, ref handle))
                                continue;

                            // The handle is closed as soon as VID and PID are known; callers
                            // reopen the device by index later.
                            uint vid = GetVID(handle);
                            uint pid = GetPID(handle);

                            Close(handle);

                            // Same test as HasDefaultVidAndPid, written inline.
                            if (vid != 0x10C4 || pid != 0xEA60)
                                continue;

                            devices.Add(i);
                        }
                        catch (InterfaceException) { }
                    }

                    return devices.ToArray();
                }
                catch (InterfaceException)
                {
                    return new int[0]; //index - num elem
                }
            }

            /// <summary>
            /// Writes VID 0x10C4, PID 0x8102, the type description and the given serial text, plus
            /// bus power and a power limit of 128. CP2102N parts receive these in one configuration
            /// block; other parts get them through separate setter calls, each of which throws on
            /// failure.
            /// </summary>
            private static void ProgramUSBDevice(IntPtr b, USBDevice device, string productString)
            {
                PartNumber part = PartNumber.Unknown;

                ParseSIManufacturingReturnCode(CP210x_GetPartNumber(b, ref part));

                // Part detection decides between the block-based CP2102N path and the per-setting
                // path.
                if (IsCP2102N(part))
                {
                    CP2102NConfig config = ReadCP2102NConfig(b);


                    // The identity fields change only in the local copy until WriteCP2102NConfig
                    // sends it, so a throw before that point leaves the device unchanged.
                    config.Vid = 0x10C4;
                    config.Pid = 0x8102;
                    config.ProductDescription = device.GetDescription();
                    config.Serial = productString;
                    config.UseInternalSerial = false;

                    // GPIO0, GPIO1, GPIO3, DCD and RI become push-pull in both reset and suspend
                    // modes; latch values and other pins keep what was read.
                    var resetModes = config.ResetModes;
                    var suspendModes = config.SuspendModes;

                    suspendModes.GPIO0 = resetModes.GPIO0 = PinMode.PushPull;
                    suspendModes.GPIO1 = resetModes.GPIO1 = PinMode.PushPull;
                    suspendModes.GPIO3 = resetModes.GPIO3 = PinMode.PushPull;
                    suspendModes.DCD = resetModes.DCD = PinMode.PushPull;
                    suspendModes.RI = resetModes.RI = PinMode.PushPull;

                    // Assigned back because the edits were made on local copies.
                    config.ResetModes = resetModes;
                    config.SuspendModes = suspendModes;

                    CP2102NGpioControl gpioControl = config.GpioControl;
                    gpioControl.GPIO2_RS485 = false;
                    gpioControl.EnableWeakPullupsDuringSuspend = false;
                    gpioControl.EnableWeakPullupsOnReset = false;
                    config.GpioControl = gpioControl;

                    CP2102NAttributes attributes = config.Attributes;
                    attributes.IsSelfPowered = false;
                    config.Attributes = attributes;

                    config.MaxPower = 128;

                    // Sends the edited block together with a freshly computed checksum.
                    WriteCP2102NConfig(b, config);
                }
                else
                {
                    // On this path each setting is a separate native call, and a failure part way
                    // leaves the earlier settings written.
                    SetVID(b, 0x10C4);
                    SetPID(b, 0x8102);
                    SetProductString(b, device.GetDescription());
                    SetSerialNumber(b, productString);

                    SetSelfPower(b, false);
                    SetMaxPower(b, 128);
                }
            }

            /// <summary>
            /// Reads the device's configuration block into a new struct, giving Marshal.SizeOf of
            /// the struct as the buffer size; any failure throws.
            /// </summary>
            private static CP2102NConfig ReadCP2102NConfig(IntPtr b)
            {
                CP2102NConfig config = new CP2102NConfig();
                // The managed layout of CP2102NConfig must have the same size as the device block,
                // because this length is what the native call fills.
                int len = Marshal.SizeOf(config);
                ParseSIManufacturingReturnCode(CP210x_GetConfig(b, ref config, len));
                return config;
            }

            /// <summary>
            /// Serialises the struct to bytes, computes a Fletcher-style checksum over all but the
            /// final two bytes, stores it in Checksum and writes the block. For bytes 1 then 2,
            /// sum1 goes 1 then 3 and sum2 goes 1 then 4, so Checksum[1] is 3 and Checksum[0] is 4.
            /// </summary>
            private static void WriteCP2102NConfig(IntPtr b, CP2102NConfig config)
            {
                int len = Marshal.SizeOf(config);
                byte[] byteArr = new byte[len];
                // The struct is copied through unmanaged memory to get its marshalled byte image,
                // which is what the device receives, and the memory is freed once copied.
                IntPtr ptr = Marshal.AllocHGlobal(byteArr.Length);
                Marshal.StructureToPtr(config, ptr, true);
                Marshal.Copy(ptr, byteArr, 0, byteArr.Length);
                Marshal.FreeHGlobal(ptr);
                ushort sum1 = 0;
                ushort sum2 = 0;
                // The final two bytes are left out of the sums, so whatever checksum the block
                // already holds does not affect the new one.
                for (int i = 0; i < byteArr.Length - 2; i++)
                {
                    // Both sums stay below 255 after every step because of the modulo, so they fit
                    // in a byte when stored.
                    sum1 = (ushort)((sum1 + byteArr[i]) % 255);
                    sum2 = (ushort)((sum2 + sum1) % 255);
                }

                // The running byte sum goes to index 1 and the sum of sums to index 0.
                config.Checksum[1] = (byte)sum1;
                config.Checksum[0] = (byte)sum2;

                // config is a copy, so the checksum set above only reaches the device through this
                // call.
                ParseSIManufacturingReturnCode(CP210x_SetConfig(b, ref config, len));

            }

            /// <summary>
            /// Reads the PID of an open handle; any failure throws.
            /// </summary>
            private static uint GetPID(IntPtr b)
            {
                uint retVal = 0;
                ParseSIManufacturingReturnCode(CP210x_GetDevicePid(b, ref retVal));
                return retVal;
            }

            private static void SetPID(IntPtr b, uint value)
            { ParseSIManufacturingReturnCode(CP210x_SetPid(b, value)); }

            private static uint GetVID(IntPtr b)
            {
                uint retVal = 0;
                ParseSIManufacturingReturnCode(CP210x_GetDeviceVid(b, ref retVal));
                return retVal;
            }

            private static void SetVID(IntPtr b, uint value)
            { ParseSIManufacturingReturnCode(CP210x_SetVid(b, value)); }

            /// <summary>
            /// Opens by manufacturing-library index and throws on failure; unlike the outer Open,
            /// the handle is not added to _OpenHandles.
            /// </summary>
            private static IntPtr Open(int i)
            {
                IntPtr retVal = IntPtr.Zero;
                ParseSIManufacturingReturnCode(CP210x_Open(i, ref retVal));

                return retVal;
            }

            /// <summary>
            /// Finds the index with the outer DeviceNumberFromSN, which enumerates through the SI_
            /// library, then opens that index with the manufacturing library.
            /// </summary>
            private static IntPtr Open(string serialNumber)
            {
                IntPtr retVal = IntPtr.Zero;
                ParseSIManufacturingReturnCode(CP210x_Open(DeviceNumberFromSN(serialNumber), ref retVal));

                return retVal;
            }


            /// <summary>
            /// Returns false on any non-success status instead of throwing. ret is passed by ref,
            /// so whatever the native call wrote stays in it even when false is returned.
            /// </summary>
            private static bool TryOpen(int i, ref IntPtr ret)
            {
                if (CP210x_Open(i, ref ret) != SIManuReturnCode.CP210x_SUCCESS)
                    return false;

                return true;
            }

            /// <summary>
            /// Closes a manufacturing-library handle and throws on failure.
            /// </summary>
            private static void Close(IntPtr b)
            { ParseSIManufacturingReturnCode(CP210x_Close(b)); }

            private static void SetProductString(IntPtr b, string s)
            {
                // The length is cast to byte, so strings longer than 255 characters wrap; a
                // 300-character string would pass 44.
                ParseSIManufacturingReturnCode(CP210x_SetProductString(b, new StringBuilder(s), (byte)s.Length, (int)eProductReturnString.Description));
            }

            /// <summary>
            /// Same byte-length cast as SetProductString, with 1 as the final argument.
            /// </summary>
            private static void SetSerialNumber(IntPtr b, string s)
            {
                ParseSIManufacturingReturnCode(CP210x_SetSerialNumber(b, new StringBuilder(s), (byte)s.Length, 1));
            }

            /// <summary>
            /// Sends 1 for self-powered and 0 for bus-powered.
            /// </summary>
            private static void SetSelfPower(IntPtr b, bool blnSelfPower)
            {
                ParseSIManufacturingReturnCode(CP210x_SetSelfPower(b, (uint)(blnSelfPower ? 1 : 0)));
            }

            /// <summary>
            /// Accepts values from 0 to 500 and sends half of the value, so 128 becomes 64 and 500
            /// becomes 250; 501 and above throw ArgumentOutOfRangeException before any native call.
            /// Odd values round down, so 129 also sends 64.
            /// </summary>
            private static void SetMaxPower(IntPtr b, uint power)
            {
                if (power > 500)
                    throw new ArgumentOutOfRangeException(@"power", ExceptionsRes.USBPowerCannotBeAbove500);

                ParseSIManufacturingReturnCode(CP210x_SetMaxPower(b, (byte)(power / 2)));
            }

            private static void Reset(IntPtr b)
            {
                SIManuReturnCode srReset;

                // The status is stored but never passed to ParseSIManufacturingReturnCode, so a
                // failing reset raises no exception.
                srReset = CP210x_Reset(b);
            }

            /// <summary>
            /// The serial is the type prefix, a 12-digit timestamp from yyMMddHHmmss, the letter
            /// "S", and the hex hash code of the timestamp joined to the machine name. The prefix
            /// is 26 characters and the hash gives 1 to 8 hex digits, so serials run from 40 to 47
            /// characters.
            /// </summary>
            private static string BuildSerialNumber(USBDevice device)
            {
                string timeStamp = string.Empty;
                timeStamp = DateTime.Now.ToString(@"yyMMddHHmmss");
                // The hash is formatted with "X", so a negative hash prints as eight hex digits,
                // which is two's complement form.
                return BuildSerialPrefix(device) + timeStamp + @"S" + (timeStamp + Environment.MachineName).GetHashCode().ToString(@"X");
            }

            /// <summary>
            /// True only for VID 0x10C4 together with PID 0xEA60.
            /// </summary>
            private static bool HasDefaultVidAndPid(uint vid, uint pid)
            {
                return vid == 0x10C4 && pid == 0xEA60;
            }
            #endregion

            /// <summary>
            /// Passed by ref to CP210x_GetPortConfig and CP210x_SetPortConfig, so the declared
            /// field order and widths form the native layout: three 16-bit words followed by one
            /// byte. The properties read or set single bits of these fields.
            /// </summary>
            public struct PortConfig
            {
                /// <summary>
                /// Bits 0 to 11 and 14 to 15 of each 16-bit word map to a pin; bits 12 and 13 have
                /// no property.
                /// </summary>
                public ushort _mode;
                public ushort _reset_latch;
                public ushort _suspend_latch;
                /// <summary>
                /// Bits 0 to 4, 6 and 7 have properties; bit 5 does not.
                /// </summary>
                public byte _enhancedFxn;

                /// <summary>
                /// Each setter stores the result of BitSet back into the field, since the byte is a
                /// value and changing a copy would have no effect.
                /// </summary>
                public bool GPIO0_TXLED { get { return _enhancedFxn.BitTest(0); } set { _enhancedFxn = _enhancedFxn.BitSet(0, value); } }

                public bool GPIO1_RXLED { get { return _enhancedFxn.BitTest(1); } set { _enhancedFxn = _enhancedFxn.BitSet(1, value); } }

                public bool GPIO2_RS485 { get { return _enhancedFxn.BitTest(2); } set { _enhancedFxn = _enhancedFxn.BitSet(2, value); } }

                public bool GPIO3_LOGIC { get { return _enhancedFxn.BitTest(3); } set { _enhancedFxn = _enhancedFxn.BitSet(3, value); } }

                public bool WeakPullup1 { get { return _enhancedFxn.BitTest(4); } set { _enhancedFxn = _enhancedFxn.BitSet(4, value); } }

                public bool SerialDynamicSuspend { get { return _enhancedFxn.BitTest(6); } set { _enhancedFxn = _enhancedFxn.BitSet(6, value); } }

                public bool GPIODynamicSuspend { get { return _enhancedFxn.BitTest(7); } set { _enhancedFxn = _enhancedFxn.BitSet(7, value); } }


                #region Mode
                /// <summary>
                /// True means push-pull for the pin; ProgramMuxDevices sets false to get the other
                /// drive mode.
                /// </summary>
                public bool RI_PushPull { get { return _mode.BitTest(0); } set { _mode = _mode.BitSet(0, value); } }

                public bool DCD_PushPull { get { return _mode.BitTest(1); } set { _mode = _mode.BitSet(1, value); } }

                public bool DTR_PushPull { get { return _mode.BitTest(2); } set { _mode = _mode.BitSet(2, value); } }

                public bool DSR_PushPull { get { return _mode.BitTest(3); } set { _mode = _mode.BitSet(3, value); } }

                public bool TXD_PushPull { get { return _mode.BitTest(4); } set { _mode = _mode.BitSet(4, value); } }

                public bool RXD_PushPull { get { return _mode.BitTest(5); } set { _mode = _mode.BitSet(5, value); } }

                public bool RTS_PushPull { get { return _mode.BitTest(6); } set { _mode = _mode.BitSet(6, value); } }

                public bool CTS_PushPull { get { return _mode.BitTest(7); } set { _mode = _mode.BitSet(7, value); } }

                public bool GPIO0_PushPull { get { return _mode.BitTest(8); } set { _mode = _mode.BitSet(8, value); } }

                public bool GPIO1_PushPull { get { return _mode.BitTest(9); } set { _mode = _mode.BitSet(9, value); } }

                public bool GPIO2_PushPull { get { return _mode.BitTest(10); } set { _mode = _mode.BitSet(10, value); } }

                public bool GPIO3_PushPull { get { return _mode.BitTest(11); } set { _mode = _mode.BitSet(11, value); } }

                /// <summary>
                /// Bit 14 of each word belongs to SUSPEND and bit 15 to SUSPEND_BAR.
                /// </summary>
                public bool SUSPEND_PushPull { get { return _mode.BitTest(14); } set { _mode = _mode.BitSet(14, value); } }

                public bool SUSPEND_BAR_PushPull { get { return _mode.BitTest(15); } set { _mode = _mode.BitSet(15, value); } }
                #endregion

                #region ResetLatch
                /// <summary>
                /// Latch properties convert between Logic and the bit: High sets the bit, any other
                /// value clears it, and reading returns High only for a set bit.
                /// </summary>
                public Logic RI_RstLatch { get { return B2L(_reset_latch.BitTest(0)); } set { _reset_latch = _reset_latch.BitSet(0, value == Logic.High); } }

                public Logic DCD_RstLatch { get { return B2L(_reset_latch.BitTest(1)); } set { _reset_latch = _reset_latch.BitSet(1, value == Logic.High); } }

                public Logic DTR_RstLatch { get { return B2L(_reset_latch.BitTest(2)); } set { _reset_latch = _reset_latch.BitSet(2, value == Logic.High); } }

                public Logic DSR_RstLatch { get { return B2L(_reset_latch.BitTest(3)); } set { _reset_latch = _reset_latch.BitSet(3, value == Logic.High); } }

                public Logic TXD_RstLatch { get { return B2L(_reset_latch.BitTest(4)); } set { _reset_latch = _reset_latch.BitSet(4, value == Logic.High); } }

                public Logic RXD_RstLatch { get { return B2L(_reset_latch.BitTest(5)); } set { _reset_latch = _reset_latch.BitSet(5, value == Logic.High); } }

                public Logic RTS_RstLatch { get { return B2L(_reset_latch.BitTest(6)); } set { _reset_latch = _reset_latch.BitSet(6, value == Logic.High); } }

                public Logic CTS_RstLatch { get { return B2L(_reset_latch.BitTest(7)); } set { _reset_latch = _reset_latch.BitSet(7, value == Logic.High); } }

                public Logic GPIO0_RstLatch { get { return B2L(_reset_latch.BitTest(8)); } set { _reset_latch = _reset_latch.BitSet(8, value == Logic.High); } }

                public Logic GPIO1_RstLatch { get { return B2L(_reset_latch.BitTest(9)); } set { _reset_latch = _reset_latch.BitSet(9, value == Logic.High); } }

                public Logic GPIO2_RstLatch { get { return B2L(_reset_latch.BitTest(10)); } set { _reset_latch = _reset_latch.BitSet(10, value == Logic.High); } }

                public Logic GPIO3_RstLatch { get { return B2L(_reset_latch.BitTest(11)); } set { _reset_latch = _reset_latch.BitSet(11, value == Logic.High); } }

                public Logic SUSPEND_RstLatch { get { return B2L(_reset_latch.BitTest(14)); } set { _reset_latch = _reset_latch.BitSet(14, value == Logic.High); } }

                public Logic SUSPEND_BAR_RstLatch { get { return B2L(_reset_latch.BitTest(15)); } set { _reset_latch = _reset_latch.BitSet(15, value == Logic.High); } }
                #endregion

                #region SuspendLatch
                /// <summary>
                /// Same bit layout as the reset latches, applied to the suspend-state word.
                /// </summary>
                public Logic RI_SusLatch { get { return B2L(_suspend_latch.BitTest(0)); } set { _suspend_latch = _suspend_latch.BitSet(0, value == Logic.High); } }

                public Logic DCD_SusLatch { get { return B2L(_suspend_latch.BitTest(1)); } set { _suspend_latch = _suspend_latch.BitSet(1, value == Logic.High); } }

                public Logic DTR_SusLatch { get { return B2L(_suspend_latch.BitTest(2)); } set { _suspend_latch = _suspend_latch.BitSet(2, value == Logic.High); } }

                public Logic DSR_SusLatch { get { return B2L(_suspend_latch.BitTest(3)); } set { _suspend_latch = _suspend_latch.BitSet(3, value == Logic.High); } }

                public Logic TXD_SusLatch { get { return B2L(_suspend_latch.BitTest(4)); } set { _suspend_latch = _suspend_latch.BitSet(4, value == Logic.High); } }

                public Logic RXD_SusLatch { get { return B2L(_suspend_latch.BitTest(5)); } set { _suspend_latch = _suspend_latch.BitSet(5, value == Logic.High); } }

                public Logic RTS_SusLatch { get { return B2L(_suspend_latch.BitTest(6)); } set { _suspend_latch = _suspend_latch.BitSet(6, value == Logic.High); } }

                public Logic CTS_SusLatch { get { return B2L(_suspend_latch.BitTest(7)); } set { _suspend_latch = _suspend_latch.BitSet(7, value == Logic.High); } }

                public Logic GPIO0_SusLatch { get { return B2L(_suspend_latch.BitTest(8)); } set { _suspend_latch = _suspend_latch.BitSet(8, value == Logic.High); } }

                public Logic GPIO1_SusLatch { get { return B2L(_suspend_latch.BitTest(9)); } set { _suspend_latch = _suspend_latch.BitSet(9, value == Logic.High); } }

                public Logic GPIO2_SusLatch { get { return B2L(_suspend_latch.BitTest(10)); } set { _suspend_latch = _suspend_latch.BitSet(10, value == Logic.High); } }

                public Logic GPIO3_SusLatch { get { return B2L(_suspend_latch.BitTest(11)); } set { _suspend_latch = _suspend_latch.BitSet(11, value == Logic.High); } }

                public Logic SUSPEND_SusLatch { get { return B2L(_suspend_latch.BitTest(14)); } set { _suspend_latch = _suspend_latch.BitSet(14, value == Logic.High); } }

                public Logic SUSPEND_BAR_SusLatch { get { return B2L(_suspend_latch.BitTest(15)); } set { _suspend_latch = _suspend_latch.BitSet(15, value == Logic.High); } }

                /// <summary>
                /// Turns a tested bit into Logic, with true giving High.
                /// </summary>
                private Logic B2L(bool b)
                {
                    if (b) return Logic.High;
                    return Logic.Low;
                }
                #endregion
            }

            /// <summary>
            /// Matches the bit values the latch properties use, Low for 0 and High for 1.
            /// </summary>
            public enum Logic : int
            {
                Low = 0,
                High = 1,
            }


            /// <summary>
            /// Manufacturing-library entry points, also bound by name. Their status codes belong to
            /// SIManuReturnCode and go through ParseSIManufacturingReturnCode.
            /// </summary>
            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetNumDevices(ref int p0);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetProductString(int p0, StringBuilder p1, int p2);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_Open(int p0, ref IntPtr p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_Close(IntPtr p0);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetVid(IntPtr p0, uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetPid(IntPtr p0, uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_Read(IntPtr p0, ref byte p1, int p2, ref int p3, int p4);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_Write(IntPtr p0, ref byte p1, int p2, ref int p3, int p4);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetTimeouts(int p0, int p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetTimeouts(ref int p0, ref int p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_CheckRXQueue(IntPtr p0, ref uint p1, ref uint p2);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetPartNumber(IntPtr p0, ref PartNumber p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDLLVersion(ref uint p0, ref uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDriverVersion(ref uint p0, ref uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetBaudRate(IntPtr p0, int p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetBaudDivisor(IntPtr p0, short p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_FlushBuffers(IntPtr p0, byte p1, byte p2);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetProductString(IntPtr p0, StringBuilder p1, byte p2, int p3);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetSerialNumber(IntPtr p0, StringBuilder p1, byte p2, int p3);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetSelfPower(IntPtr p0, uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetMaxPower(IntPtr p0, byte p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDeviceProductString(IntPtr p0, StringBuilder p1, ref byte p2, int p3);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDeviceSerialNumber(IntPtr p0, StringBuilder p1, ref byte p2, int p3);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDeviceVid(IntPtr p0, ref uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDevicePid(IntPtr p0, ref uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetSelfPower(IntPtr p0, ref uint p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetMaxPower(IntPtr p0, ref byte p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetDeviceVersion(IntPtr p0, ref short p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_Reset(IntPtr p0);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetPortConfig(IntPtr p0, ref PortConfig p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetPortConfig(IntPtr p0, ref PortConfig p1);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_SetConfig(IntPtr p0, ref CP2102NConfig p1, int p2);

            [DllImport("CP210xManufacturing.dll", SetLastError = true)]
            private static extern SIManuReturnCode CP210x_GetConfig(IntPtr p0, ref CP2102NConfig p1, int p2);

            /// <summary>
            /// Mirrors ParseSIReturnCode for the manufacturing library: success and unlisted codes
            /// return normally, and each listed failure throws USBInterfaceException. Three cases
            /// use fixed English text instead of resource strings.
            /// </summary>
            private static void ParseSIManufacturingReturnCode(SIManuReturnCode SIStatus)
            {
                // Built on every call from the last Win32 error; only the device-IO case appends
                // it to the message.
                string winError = string.Format("({0})", new Win32Exception().Message);

                switch (SIStatus)
                {
                    case SIManuReturnCode.CP210x_SUCCESS:
                        break;

                    case SIManuReturnCode.CP210x_INVALID_HANDLE:
                        throw new USBInterfaceException(ExceptionsRes.InvalidHandle);

                    case SIManuReturnCode.CP210x_INVALID_PARAMETER:
                        throw new USBInterfaceException(ExceptionsRes.InvalidParameter);

                    case SIManuReturnCode.CP210x_DEVICE_IO_FAILED:
                        throw new USBInterfaceException(ExceptionsRes.DeviceIOFailed + winError);

                    case SIManuReturnCode.CP210x_FUNCTION_NOT_SUPPORTED:
                        throw new USBInterfaceException(ExceptionsRes.FunctionNotSupported);

                    case SIManuReturnCode.CP210x_GLOBAL_DATA_ERROR:
                        throw new USBInterfaceException(ExceptionsRes.GlobalDataError);

                    case SIManuReturnCode.CP210x_FILE_ERROR:
                        throw new USBInterfaceException(@"A file input/output error has occurred.");

                    case SIManuReturnCode.CP210x_COMMAND_FAILED:
                        throw new USBInterfaceException(@"A generic command has failed.");

                    case SIManuReturnCode.CP210x_INVALID_ACCESS_TYPE:
                        throw new USBInterfaceException(@"The device access type is not valid.");

                    case SIManuReturnCode.CP210x_DEVICE_NOT_FOUND:
                        throw new USBInterfaceException(ExceptionsRes.DeviceNotFound);

                    // Unknown codes, such as 0x07, which has no member, return as success.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Immutable snapshot of one modem-status byte with each line decoded to a bool; only the
        /// constructor can set the fields.
        /// </summary>
        internal struct sModemStatus
        {
            /// <summary>
            /// Chaining to this() zero-initialises every field, which a struct constructor needs
            /// before calling the setter methods.
            /// </summary>
            internal sModemStatus(byte dataByte)
                : this()
            {
                // Bits 0, 1, 4, 5, 6 and 7 map to DTR, RTS, CTS, DSR, RI and DCD. A byte of 0x41
                // gives DTR and RI true, with the rest false.
                SetDTR(dataByte.BitTest(0));
                SetRTS(dataByte.BitTest(1));
                SetCTS(dataByte.BitTest(4));
                SetDSR(dataByte.BitTest(5));
                SetRI(dataByte.BitTest(6));
                SetDCD(dataByte.BitTest(7));
                // The raw byte is kept as well, so bits 2 and 3, which have no property, can still
                // be read through Data.
                SetData(dataByte);
            }

            private bool dtr;

            internal bool DTR
            {
                get { return dtr; }
            }

            private void SetDTR(bool tempDTR)
            {
                dtr = tempDTR;
            }

            private bool rts;

            internal bool RTS
            {
                get { return rts; }
            }

            private void SetRTS(bool tempRTS)
            {
                rts = tempRTS;
            }

            private bool cts;

            internal bool CTS
            {
                get { return cts; }
            }

            private void SetCTS(bool tempCTS)
            {
                cts = tempCTS;
            }

            private bool dsr;

            internal bool DSR
            {
                get { return dsr; }
            }

            private void SetDSR(bool tempDSR)
            {
                dsr = tempDSR;
            }

            private bool ri;

            internal bool RI
            {
                get { return ri; }
            }

            private void SetRI(bool tempRI)
            {
                ri = tempRI;
            }

            private bool dcd;

            internal bool DCD
            {
                get { return dcd; }
            }

            private void SetDCD(bool tempDCD)
            {
                dcd = tempDCD;
            }

            /// <summary>
            /// Raw status byte exactly as the native call returned it.
            /// </summary>
            private byte data;

            internal byte Data
            {
                get { return data; }
            }

            private void SetData(byte bData)
            {
                data = bData;
            }
        }
    }
}
