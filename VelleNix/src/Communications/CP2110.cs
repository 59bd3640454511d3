using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using VelleNix.Properties;

namespace VelleNix.Communications
{
    /// <summary>
    /// Calls of the Silicon Labs HID-to-UART library (SLABHIDtoUART.dll) that drives the CP2110
    /// USB HID bridges.
    /// </summary>
    internal static class CP2110_DLL
    {
        private const string DllName = "SLABHIDtoUART.dll";

        internal const int HID_UART_SUCCESS = 0x00;

        /// <summary>
        /// HidUart_Read got fewer bytes than asked for before its timeout; the bytes read are good.
        /// </summary>
        internal const int HID_UART_READ_TIMED_OUT = 0x12;

        /// <summary>
        /// Options of HidUart_GetString.
        /// </summary>
        internal const byte HID_UART_GET_SERIAL_STR = 0x04;

        internal const int HID_UART_DEVICE_STRLEN = 260;

        internal const byte HID_UART_EIGHT_DATA_BITS = 0x03;
        internal const byte HID_UART_NO_PARITY = 0x00;
        internal const byte HID_UART_SHORT_STOP_BIT = 0x00;
        internal const byte HID_UART_NO_FLOW_CONTROL = 0x00;

        /// <summary>
        /// Latch bits of the CP2110 GPIO pins.
        /// </summary>
        [Flags]
        internal enum PinBitmask : ushort
        {
            GPIO0 = 0x0001,
            GPIO1 = 0x0002,
            GPIO2 = 0x0004,
            GPIO3 = 0x0008,
            GPIO4 = 0x0010,
            GPIO5_RxToggle = 0x0020,
            GPIO6 = 0x0040,
            GPIO7 = 0x0080,
            GPIO8 = 0x0100,
            GPIO9 = 0x0200,
        }

        [DllImport(DllName)]
        internal static extern int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid);

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        internal static extern int HidUart_GetString(uint deviceNum, ushort vid, ushort pid, StringBuilder deviceString, byte options);

        [DllImport(DllName)]
        internal static extern int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid);

        [DllImport(DllName)]
        internal static extern int HidUart_Close(IntPtr device);

        [DllImport(DllName)]
        internal static extern int HidUart_Read(IntPtr device, byte[] buffer, uint numBytesToRead, ref uint numBytesRead);

        [DllImport(DllName)]
        internal static extern int HidUart_Write(IntPtr device, byte[] buffer, uint numBytesToWrite, ref uint numBytesWritten);

        [DllImport(DllName)]
        internal static extern int HidUart_FlushBuffers(IntPtr device, int flushTransmit, int flushReceive);

        [DllImport(DllName)]
        internal static extern int HidUart_SetUartConfig(IntPtr device, uint baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl);

        [DllImport(DllName)]
        internal static extern int HidUart_GetLibraryVersion(ref byte major, ref byte minor, ref int release);

        [DllImport(DllName)]
        internal static extern int HidUart_GetHidLibraryVersion(ref byte major, ref byte minor, ref int release);

        [DllImport(DllName)]
        internal static extern int HidUart_WriteLatch(IntPtr device, ushort latchValue, ushort latchMask);
    }

    /// <summary>
    /// The CP2110 bridges the HID streams talk through, as CP2102_USB is for the serial bridges:
    /// found and opened by the serial number that names the interface type, 8N1 without flow control.
    /// </summary>
    internal static class CP2110
    {
        /// <summary>
        /// Vendor and product 0 list every CP2110 the library sees.
        /// </summary>
        private const ushort AnyId = 0;

        /// <summary>
        /// Version of the HID library the CP2110 (a HID class device) is driven through, "major.minor".
        /// </summary>
        internal static string DriverVersionString
        {
            get
            {
                byte major = 0, minor = 0;
                int release = 0;
                Check(CP2110_DLL.HidUart_GetHidLibraryVersion(ref major, ref minor, ref release));
                return major + "." + minor;
            }
        }

        /// <summary>
        /// Version of the HID-to-UART library (SLABHIDtoUART.dll), "major.minor".
        /// </summary>
        internal static string DLLVersionString
        {
            get
            {
                byte major = 0, minor = 0;
                int release = 0;
                Check(CP2110_DLL.HidUart_GetLibraryVersion(ref major, ref minor, ref release));
                return major + "." + minor;
            }
        }

        private static void Check(int returnCode)
        {
            if (returnCode != CP2110_DLL.HID_UART_SUCCESS)
            {
                throw new USBInterfaceException(string.Format(ExceptionsRes.CommandFailedFormat, returnCode));
            }
        }

        private static string GetSerial(uint deviceNum)
        {
            StringBuilder serial = new StringBuilder(CP2110_DLL.HID_UART_DEVICE_STRLEN);
            Check(CP2110_DLL.HidUart_GetString(deviceNum, AnyId, AnyId, serial, CP2110_DLL.HID_UART_GET_SERIAL_STR));
            return serial.ToString();
        }

        /// <summary>
        /// Serial numbers of the attached CP2110 interfaces of the given kind.
        /// </summary>
        internal static string[] GetInterfaceDevices(CP2102_USB.eDeviceType type)
        {
            List<string> serials = new List<string>();
            try
            {
                uint count = 0;
                if (CP2110_DLL.HidUart_GetNumDevices(ref count, AnyId, AnyId) != CP2110_DLL.HID_UART_SUCCESS)
                {
                    return new string[0];
                }
                for (uint i = 0; i < count; i++)
                {
                    string serial = GetSerial(i);
                    USBDevice device;
                    try
                    {
                        device = GetDeviceTypeFromSerial(serial);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    bool rfc = device == USBDevice.RFC1000;
                    if ((rfc && (type & CP2102_USB.eDeviceType.RFC1000) != 0) || (!rfc && (type & CP2102_USB.eDeviceType.SingleChannel) != 0))
                    {
                        serials.Add(serial);
                    }
                }
            }
            catch (DllNotFoundException)
            {
                return new string[0];
            }
            catch (USBInterfaceException)
            {
                return new string[0];
            }
            return serials.ToArray();
        }

        /// <summary>
        /// Interface type in the serial number, as CP2102_USB reads it for the serial bridges.
        /// </summary>
        internal static USBDevice GetDeviceTypeFromSerial(string serial)
        {
            return CP2102_USB.GetDeviceTypeFromSerial(serial);
        }

        /// <summary>
        /// Opens the CP2110 with the serial number <paramref name="serialNumber"/> at <paramref name="baudRate"/>.
        /// </summary>
        internal static IntPtr Open(string serialNumber, eBaudRates baudRate)
        {
            uint count = 0;
            Check(CP2110_DLL.HidUart_GetNumDevices(ref count, AnyId, AnyId));
            for (uint i = 0; i < count; i++)
            {
                if (string.Equals(GetSerial(i), serialNumber, StringComparison.OrdinalIgnoreCase))
                {
                    IntPtr handle = IntPtr.Zero;
                    Check(CP2110_DLL.HidUart_Open(ref handle, i, AnyId, AnyId));
                    SetBaudRate(handle, baudRate);
                    return handle;
                }
            }
            throw new USBInterfaceException(ExceptionsRes.SerialNumberNotFound);
        }

        internal static void Close(IntPtr handle)
        {
            Check(CP2110_DLL.HidUart_Close(handle));
        }

        internal static void SetBaudRate(IntPtr handle, eBaudRates baudRate)
        {
            Check(CP2110_DLL.HidUart_SetUartConfig(handle, (uint)baudRate, CP2110_DLL.HID_UART_EIGHT_DATA_BITS,
                CP2110_DLL.HID_UART_NO_PARITY, CP2110_DLL.HID_UART_SHORT_STOP_BIT, CP2110_DLL.HID_UART_NO_FLOW_CONTROL));
        }

        /// <summary>
        /// Reads up to <paramref name="count"/> bytes into <paramref name="buffer"/>; returns how many came.
        /// </summary>
        internal static uint Read(IntPtr handle, ref byte[] buffer, int count)
        {
            uint read = 0;
            int result = CP2110_DLL.HidUart_Read(handle, buffer, (uint)Math.Min(count, buffer.Length), ref read);
            if (result != CP2110_DLL.HID_UART_READ_TIMED_OUT)
            {
                Check(result);
            }
            return read;
        }

        internal static uint Write(IntPtr handle, byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            uint written = 0;
            Check(CP2110_DLL.HidUart_Write(handle, data, (uint)count, ref written));
            return written;
        }

        /// <summary>
        /// Flushes the receive (<paramref name="flushInput"/>) and transmit (<paramref name="flushOutput"/>) buffers.
        /// </summary>
        internal static void FlushBuffers(IntPtr handle, bool flushInput, bool flushOutput)
        {
            Check(CP2110_DLL.HidUart_FlushBuffers(handle, flushOutput ? 1 : 0, flushInput ? 1 : 0));
        }

        /// <summary>
        /// Sets (true) or clears one GPIO latch.
        /// </summary>
        internal static void WriteLatch(IntPtr handle, CP2110_DLL.PinBitmask pin, bool set)
        {
            Check(CP2110_DLL.HidUart_WriteLatch(handle, set ? (ushort)pin : (ushort)0, (ushort)pin));
        }

        /// <summary>
        /// Green LED of the interface, on GPIO0 (the LEDs light when their pin is driven low).
        /// </summary>
        internal static void SetGreenLED(IntPtr handle, bool on)
        {
            WriteLatch(handle, CP2110_DLL.PinBitmask.GPIO0, !on);
        }

        /// <summary>
        /// Red LED of the interface, on GPIO1 (the LEDs light when their pin is driven low).
        /// </summary>
        internal static void SetRedLED(IntPtr handle, bool on)
        {
            WriteLatch(handle, CP2110_DLL.PinBitmask.GPIO1, !on);
        }
    }
}
