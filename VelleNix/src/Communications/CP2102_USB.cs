/*
 * Wraps two native CP210x USB-to-UART libraries. The nested manufacturing class drives
 * CP210xManufacturing.dll to rewrite VID, PID, product string, serial number, power and pin
 * settings. The outer class drives SiUSBXp.dll to count, open, read, write and control devices at
 * run time. Most native calls hand their status to ParseSIReturnCode or
 * ParseSIManufacturingReturnCode, which turn failure codes into USBInterfaceException. The outer
 * static constructor loads the DLL and records the DLL and driver versions, setting DLLPresent and
 * DriverPresent; DriverReady needs both before enumeration runs. Handles from Open(string,
 * eBaudRates) are tracked in _OpenHandles under Padlock until Close, and serials built during
 * programming carry a four-digit device type that enumeration later parses to filter devices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Communications
{
	internal static class CP2102_USB
	{
		/// <summary>
		/// Every call here goes through CP210xManufacturing.dll, and handles from this class's Open
		/// go only to CP210x_ functions. Its own Open, Close and DLLPresent hide the outer members
		/// of the same names inside this class, so unqualified calls here never reach the SiUSBXp
		/// versions.
		/// </summary>
		internal static class CP2102Manufacturing
		{
			/// <summary>
			/// These declarations return SIManuReturnCode, whose numbers differ from SIReturnCode.
			/// SetLastError lets ParseSIManufacturingReturnCode read the Win32 error right after
			/// each call.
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

			/// <summary>
			/// The CP2102N configuration moves as one struct by reference, together with its
			/// marshaled size, which ReadCP2102NConfig and WriteCP2102NConfig compute with
			/// Marshal.SizeOf.
			/// </summary>
			[DllImport("CP210xManufacturing.dll", SetLastError = true)]
			private static extern SIManuReturnCode CP210x_SetConfig(IntPtr p0, ref VelleNix.Communications.CP2102N.CP2102NConfig p1, int p2);

			[DllImport("CP210xManufacturing.dll", SetLastError = true)]
			private static extern SIManuReturnCode CP210x_GetConfig(IntPtr p0, ref VelleNix.Communications.CP2102N.CP2102NConfig p1, int p2);

			static CP2102Manufacturing()
			{
				// This only checks that the file exists at a relative path, which File.Exists
				// resolves against the current working directory; nothing is loaded here. It is
				// separate from the outer DLLPresent, which LoadVersions sets.
				var filePath = "CP210xManufacturing.dll";

				if (!System.IO.File.Exists(filePath))
				{
					DLLPresent = false;
				}
				else
				{
					DLLPresent = true;
				}

			}

			internal static bool DLLPresent { get; }

			/// <summary>
			/// Lists the serials of SiUSBXp devices whose PID string differs from the 0x8002 that
			/// the programming methods write. It is gated on this class's file check, but the
			/// enumeration itself uses the outer SI_ functions.
			/// </summary>
			internal static string[] GetGenericInterfaceDevices()
			{
				string[] arrDeviceLists;
				var Device_Lists = new List<string>();
				var iDeviceCount = 0;

				if (!DLLPresent) { return new string[0]; }

				try
				{
					ParseSIReturnCode(SI_GetNumDevices(ref iDeviceCount));

					for (var iCnt = 0; iCnt < iDeviceCount; iCnt++)
					{
						// 33026u.ToString("X") yields "8002". The string comparison is ordinal and
						// case-sensitive, so a PID string in lowercase or with extra leading zeros
						// counts as different.
						if(GetProductString(iCnt, eProductReturnString.PID) != 33026u.ToString("X"))
						{
							Device_Lists.Add(GetProductString(iCnt, eProductReturnString.SerialNumber));
						}
					}

					arrDeviceLists = Device_Lists.ToArray();
				}
				catch (InterfaceException e)
				{
					// An InterfaceException while counting or reading any device empties the whole
					// list, rather than dropping only that device.
					arrDeviceLists = new string[0];
				}

				return arrDeviceLists;
			}

			/// <returns>Returns a string list of serial numbers of the devices programed.</returns>
			internal static string[] ProgramUSBDevices(USBDevice type)
			{
				// The six IFC406 types all go to ProgramMuxDevices, which takes no type and picks
				// its own devices. Every other type programs each device that still reports the
				// default VID/PID pair, and each serial is returned in device order.
				var serialNumberList = new List<string>();

				if(type == USBDevice.IFC406_0 || type == USBDevice.IFC406_1 || type == USBDevice.IFC406_2 || type == USBDevice.IFC406_3 || type == USBDevice.IFC406_4 || type == USBDevice.IFC406_5)
				{
					serialNumberList.AddRange(ProgramMuxDevices());
				}
				else
				{
					var deviceNumbers = GetGenericInterfaceDevicesAsDeviceNumber();

					foreach (var deviceNumber in deviceNumbers)
					{
						DebugOut.WriteLine("Opening device.");
						// This handle comes from the manufacturing library and is never added to
						// _OpenHandles, so it is closed in this loop.
						var handle = Open(deviceNumber);

						// The serial is built once and used twice, written to the device and
						// returned to the caller, so the two always agree.
						string serialNumber = BuildSerialNumber(type);
						ProgramUSBDevice(handle, type, serialNumber);

						serialNumberList.Add(serialNumber);

						// Reset is sent while the handle is still open. Its status is discarded,
						// so in this pair only Close can throw.
						Reset(handle);
						Close(handle);

						DebugOut.WriteLine("Device programmed.");
					}
				}

				return serialNumberList.ToArray();
			}

			/// <summary>
			/// Programs CP2102N and CP2104 parts with IFC406_0's description and serial prefix, and
			/// returns the serials it wrote. A first pass through SiUSBXp finds devices whose
			/// serial already starts with SNPREFIX and whose PID is 0x8002, and the manufacturing
			/// pass skips those. Both passes walk device indices from the highest down.
			/// </summary>
			internal static IList<string> ProgramMuxDevices()
			{
				IntPtr handle = IntPtr.Zero;
				int numDevices = 0;
				var serialNumberList = new List<string>();
				USBDevice type = USBDevice.IFC406_0;
			

				// These SI_ results are not passed to ParseSIReturnCode. If a PID string is not
				// valid hex, int.Parse throws FormatException before any device is opened.
				int array = 0;
				List<string> list = new List<string>();
				SI_GetNumDevices(ref array);
				for (int i = array - 1; i >= 0; i--)
				{
					// Both buffers are fixed at 256 characters so the native call has room. Flag 0
					// reads the serial and flag 4 the PID, matching eProductReturnString.
					StringBuilder sb = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);
					StringBuilder sb1 = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);
					SI_GetProductString(i, sb, 0);
					SI_GetProductString(i, sb1, 4);
					// The PID text is parsed as hex, so "8002" equals 0x8002.
					if (int.Parse(sb1.ToString(), System.Globalization.NumberStyles.HexNumber) == 0x8002)
					{
						// This is a case-insensitive test for the same prefix that
						// BuildSerialPrefix puts at the start of every serial it builds.
						if (sb.ToString().StartsWith(SNPREFIX, StringComparison.OrdinalIgnoreCase))
						{
							list.Add(sb.ToString());
						}
					}
				}

				// get the product string which for mux devices will be the serial number
				// USB programming sets VelleNix devices product string to the serial
				ParseSIManufacturingReturnCode(CP210x_GetNumDevices(ref numDevices));
				// The manufacturing pass reads each device's string with flag 0 and skips any that
				// equals a serial gathered above.
				for (var i = numDevices - 1; i >= 0; i--)
				{
					StringBuilder programmed_serial = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);
					// List.Contains uses ordinal, case-sensitive string equality, so only an exact
					// match with a first-pass serial is skipped.
					CP210x_GetProductString(i, programmed_serial, 0);

					// if a vellenix device, we have already programmed it above
					if (!list.Contains(programmed_serial.ToString()))
					{
						handle = IntPtr.Zero;
						try
						{
							// If Open throws, handle stays IntPtr.Zero, so the catch below does
							// not try to close anything.
							handle = Open(i);

							var partNum = PartNumber.Unknown;
							ParseSIManufacturingReturnCode(CP210x_GetPartNumber(handle, ref partNum));

							if (IsCP2102N(partNum)) // partNumber is 32,33,34 for CP2102N
							{
								// The chip's current configuration is read and only selected
								// fields are changed, so every other setting is written back as it
								// was.
								CP2102N.CP2102NConfig config = ReadCP2102NConfig(handle);

								// type is fixed to IFC406_0, so every device here gets that
								// description and that type field in its serial.
								string description = type.GetDescription();
								var serial = BuildSerialNumber(type);

								config.ProductDescription = description;
								config.Serial = serial;
								config.UseInternalSerial = false;

								var resetModes = config.ResetModes;
								var suspendModes = config.SuspendModes;
								// Each chained assignment sets the reset and suspend mode to the
								// same value: GPIO2, GPIO3, RTS and RI become push-pull.
								resetModes.GPIO2 = suspendModes.GPIO2 = CP2102N.PinMode.PushPull;
								resetModes.GPIO3 = suspendModes.GPIO3 = CP2102N.PinMode.PushPull;
								resetModes.RTS = suspendModes.RTS = CP2102N.PinMode.PushPull;
								resetModes.RI = suspendModes.RI = CP2102N.PinMode.PushPull;
								// Each group is copied into a local, changed, and assigned back to
								// config, so the change is present when the whole struct is
								// serialized.
								config.ResetModes = resetModes;
								config.SuspendModes = suspendModes;

								var resetLatches = config.ResetLatches;
								var suspendLatches = config.SuspendLatches;
								// GPIO2, GPIO3 and RTS latch high in both the reset and suspend
								// states; RI's latch keeps the value read from the chip.
								resetLatches.GPIO2 = suspendLatches.GPIO2 = Logic.High;
								resetLatches.GPIO3 = suspendLatches.GPIO3 = Logic.High;
								resetLatches.RTS = suspendLatches.RTS = Logic.High;
								config.ResetLatches = resetLatches;
								config.SuspendLatches = suspendLatches;

								var attributes = config.Attributes;
								attributes.IsSelfPowered = false;
								config.Attributes = attributes;

								var gpioControl = config.GpioControl;
								gpioControl.GPIO2_RS485 = false;
								gpioControl.EnableWeakPullupsDuringSuspend = false;
								gpioControl.EnableWeakPullupsOnReset = false;
								config.GpioControl = gpioControl;

								config.MaxPower = 128;

								// The VID/PID pair written here is 0x8002, the same PID that the
								// first pass looks for.
								config.Vid = 0x10C4; // 4292
								config.Pid = 0x8002; // 33026

								// WriteCP2102NConfig computes the checksum over the struct as it
								// stands, so every field edit must come before this call.
								WriteCP2102NConfig(handle, config);

								serialNumberList.Add(serial);
							}
							else if (partNum == PartNumber.CP2104)
							{
								// CP2104 parts take a read-modify-write of the port configuration,
								// followed by separate setter calls for identity and power.
								var config = new PortConfig();
								ParseSIManufacturingReturnCode(CP210x_GetPortConfig(handle, ref config));

								config.WeakPullup1 = false;
								config.GPIO2_RS485 = false;
								config.GPIO2_PushPull = false;
								config.GPIO2_RstLatch = Logic.High;
								config.GPIO2_SusLatch = Logic.High;
								config.RTS_PushPull = false;
								config.RTS_RstLatch = Logic.High;
								config.RTS_SusLatch = Logic.High;
								config.GPIO3_PushPull = true;
								config.DSR_PushPull = true; //DSR is GPIO1
								config.DSR_PushPull = false;//RI is GPIO0
								config.RI_PushPull = false;

								// The port configuration is written before VID, PID and strings.
								// Each later setter also throws on failure, which leaves the
								// device partly programmed and goes to the catch.
								ParseSIManufacturingReturnCode(CP210x_SetPortConfig(handle, ref config));

								SetVID(handle, 0x10C4); // 4292
								SetPID(handle, 0x8002); // 33026
								SetProductString(handle, type.GetDescription());
								var serial = BuildSerialNumber(type);
								SetSerialNumber(handle, serial);
								SetSelfPower(handle, false);
								SetMaxPower(handle, 128);
								serialNumberList.Add(serial);
							}

							// Every device that was not skipped reaches this point. That includes
							// part numbers with no branch above, which are reset and closed
							// unchanged.
							Reset(handle);
							Close(handle);

							// Waits one second after each device before the next index is opened.
							Thread.Sleep(1000);
						}
						catch (Exception ex)
						{
							// The message goes to the console, the handle is closed if it was
							// opened, and the exception is rethrown. Devices already programmed
							// keep their new settings, but their serials are not returned.
							Console.WriteLine(ex.Message);

							if (handle != IntPtr.Zero)
							{
								Close(handle);
							}
							throw;
						}
					}
				}

				return serialNumberList;
			}

			/// <summary>
			/// Returns the manufacturing-library indices of devices that report VID 0x10C4 with PID
			/// 60000, the devices ProgramUSBDevices will program. A failed count returns an empty
			/// array. A device that will not open is skipped, and so is one that throws
			/// InterfaceException while its IDs are read; the scan goes on.
			/// </summary>
			private static int[] GetGenericInterfaceDevicesAsDeviceNumber()
			{
				int[] arrDeviceLists;
				var numDevices = 0;

				var Device_Lists = new List<int>();

				try
				{
					if (CP210x_GetNumDevices(ref numDevices) != SIManuReturnCode.CP210x_SUCCESS)
					{
						return new int[0];
					}

					for (var i = 0; i < numDevices; i++)
					{
						try
						{
							IntPtr b = IntPtr.Zero;
							if (!TryOpen(i, ref b)) { continue; }

							uint vid = GetVID(b);
							uint pid = GetPID(b);

							// The device is closed before the ID check, so it is released whether
							// or not it is kept.
							Close(b);

							if (!HasDefaultVidAndPid(vid, pid)) { continue; }
							
							Device_Lists.Add(i);
						}
						catch (InterfaceException ie)
						{

						}
					}

					arrDeviceLists = Device_Lists.ToArray();
				}
				catch (InterfaceException e)
				{
					arrDeviceLists = new int[0];
				}

				return arrDeviceLists;
			}

			/// <summary>
			/// Writes identity and power settings to one open device. CP2102N parts get their whole
			/// configuration rewritten with a checksum; other parts get individual setter calls.
			/// </summary>
			private static void ProgramUSBDevice(IntPtr handle, USBDevice usbDevice, string serialNumber)
			{
				PartNumber partNum = PartNumber.Unknown;
				ParseSIManufacturingReturnCode(CP210x_GetPartNumber(handle, ref partNum));

				if (IsCP2102N(partNum))
				{
					CP2102N.CP2102NConfig config = ReadCP2102NConfig(handle);

					config.Vid = 0x10C4; // 4292
					config.Pid = 0x8002; // 33026

					config.ProductDescription = usbDevice.GetDescription();
					config.Serial = serialNumber;
					config.UseInternalSerial = false;

					var resetModes = config.ResetModes;
					var suspendModes = config.SuspendModes;
					// GPIO0, GPIO1, GPIO3, DCD and RI become open-drain in both the reset and
					// suspend states. Unlike the mux path, no latch values change here.
					resetModes.GPIO0 = suspendModes.GPIO0 = CP2102N.PinMode.OpenDrain;
					resetModes.GPIO1 = suspendModes.GPIO1 = CP2102N.PinMode.OpenDrain;
					resetModes.GPIO3 = suspendModes.GPIO3 = CP2102N.PinMode.OpenDrain;
					resetModes.DCD = suspendModes.DCD = CP2102N.PinMode.OpenDrain;
					resetModes.RI = suspendModes.RI = CP2102N.PinMode.OpenDrain;
					config.ResetModes = resetModes;
					config.SuspendModes = suspendModes;

					CP2102N.CP2102NGpioControl gpioControl = config.GpioControl;
					gpioControl.GPIO2_RS485 = false;
					gpioControl.EnableWeakPullupsDuringSuspend = false;
					gpioControl.EnableWeakPullupsOnReset = false;
					config.GpioControl = gpioControl;

					CP2102N.CP2102NAttributes attributes = config.Attributes;
					attributes.IsSelfPowered = false;
					config.Attributes = attributes;

					config.MaxPower = 128;

					WriteCP2102NConfig(handle, config);
				}
				else //is a CP2102, CP2103, or CP2104
				{
					// Any part number that is not one of the three CP2102N values comes here,
					// including Unknown.
					SetVID(handle, 0x10C4); // 4292
					SetPID(handle, 0x8002); // 33026

					SetProductString(handle, usbDevice.GetDescription());
					SetSerialNumber(handle, serialNumber);
					SetSelfPower(handle, false);
					SetMaxPower(handle, 128);
				}
			}

			/// <summary>
			/// Starting from a default struct lets Marshal.SizeOf report the marshaled size that is
			/// passed with the reference GetConfig fills.
			/// </summary>
			private static CP2102N.CP2102NConfig ReadCP2102NConfig(IntPtr handle)
			{
				var config = new VelleNix.Communications.CP2102N.CP2102NConfig();
				var configSize = Marshal.SizeOf(config);

				ParseSIManufacturingReturnCode(CP210x_GetConfig(handle, ref config, configSize));

				return config;
			}

			/// <summary>
			/// Marshals the struct to bytes only to compute the checksum, then sends the struct
			/// itself through CP210x_SetConfig.
			/// </summary>
			private static void WriteCP2102NConfig(IntPtr handle, CP2102N.CP2102NConfig config)
			{
				var configSize = Marshal.SizeOf(config);

				//calculate checksum before writing config
				var byteArr = new byte[configSize];
				// The checksum covers the marshaled byte image, not the managed fields, so the
				// struct is copied to unmanaged memory and back into byteArr. The unmanaged block
				// is freed as soon as the copy is done.
				var intptr = Marshal.AllocHGlobal(byteArr.Length);
				Marshal.StructureToPtr(config, intptr, true);
				Marshal.Copy(intptr, byteArr, 0, byteArr.Length);
				Marshal.FreeHGlobal(intptr);

				// This is a Fletcher-16 sum over every byte except the last two. For the bytes 1
				// and 2, sumA goes 1 then 3 and sumB goes 1 then 4, giving Checksum {4, 3}.
				UInt16 sumA = 0, sumB = 0;
				for (var i = 0; i < byteArr.Length - 2; i++)
				{
					sumA = (UInt16)((sumA + byteArr[i]) % 255);
					sumB = (UInt16)((sumB + sumA) % 255);
				}

				// sumB goes in byte 0 and sumA in byte 1. Only config's Checksum is updated;
				// byteArr is not used again.
				config.Checksum[0] = (byte)sumB;
				config.Checksum[1] = (byte)sumA;

				ParseSIManufacturingReturnCode(CP210x_SetConfig(handle, ref config, configSize));
			}

			private static uint GetPID(IntPtr b)
			{
				uint pid = 0;
				ParseSIManufacturingReturnCode(CP210x_GetDevicePid(b, ref pid));

				return pid;
			}

			private static void SetPID(IntPtr b, uint pid)
			{
				ParseSIManufacturingReturnCode(CP210x_SetPid(b, pid));
			}

			private static uint GetVID(IntPtr b)
			{
				uint vid = 0;
				// get the parameters of the given device
				ParseSIManufacturingReturnCode(CP210x_GetDeviceVid(b, ref vid));

				return vid;
			}

			private static void SetVID(IntPtr b, uint vid)
			{
				ParseSIManufacturingReturnCode(CP210x_SetVid(b, vid));
			}

			/// <summary>
			/// Opens by manufacturing-library index and throws on any failure status.
			/// </summary>
			private static IntPtr Open(int b)
			{
				var c = IntPtr.Zero;
				ParseSIManufacturingReturnCode(CP210x_Open(b, ref c));

				return c;
			}

			private static IntPtr Open(string b)
			{
				var c = IntPtr.Zero;
				// Maps the serial to an index with the SiUSBXp enumeration and passes that number
				// straight to CP210x_Open.
				ParseSIManufacturingReturnCode(CP210x_Open(DeviceNumberFromSN(b), ref c));

				return c;
			}

			/// <summary>
			/// Unlike Open, this returns false on any failure status instead of throwing, which
			/// lets the scan skip a device and carry on.
			/// </summary>
			private static bool TryOpen(int b, ref IntPtr c)
			{
				var rCode = CP210x_Open(b, ref c);

				if (rCode != SIManuReturnCode.CP210x_SUCCESS)
				{
					return false;
				}

				return true;
			}

			private static void Close(IntPtr b)
			{
				ParseSIManufacturingReturnCode(CP210x_Close(b));
			}

			/// <summary>
			/// The length is cast to byte, so a string of more than 255 characters passes its
			/// length modulo 256.
			/// </summary>
			private static void SetProductString(IntPtr b, string c)
			{
				var d = new StringBuilder(c);
				ParseSIManufacturingReturnCode(CP210x_SetProductString(b, d, (byte)c.Length, (int)eSetEnable.Set));
			}

			private static void SetSerialNumber(IntPtr b, string c)
			{
				var d = new StringBuilder(c);
				ParseSIManufacturingReturnCode(CP210x_SetSerialNumber(b, d, (byte)c.Length, (int)eSetEnable.Set));
			}

			/// <summary>
			/// Convert.ToUInt32 sends 1 for true and 0 for false.
			/// </summary>
			private static void SetSelfPower(IntPtr b, bool c)
			{
				ParseSIManufacturingReturnCode(CP210x_SetSelfPower(b, Convert.ToUInt32(c)));
			}

			/// <summary>
			/// Takes milliamps and writes half of the value: 128 mA becomes 64 and 500 becomes 250.
			/// Anything over 500 throws ArgumentOutOfRangeException before the native call.
			/// </summary>
			private static void SetMaxPower(IntPtr b, uint c)
			{
				if (c > 500) //USB Specifications
				{
					throw new ArgumentOutOfRangeException("milliamps", ExceptionsRes.USBPowerCannotBeAbove500);
				}

				ParseSIManufacturingReturnCode(CP210x_SetMaxPower(b, (byte)(c / 2)));
			}

			/// <summary>
			/// The status from CP210x_Reset is discarded, so a failed reset never throws.
			/// </summary>
			private static void Reset(IntPtr b)
			{
				// reset the device
				var siResult = CP210x_Reset(b);
			}

			/// <summary>
			/// Builds the prefix with the type, a twelve-digit local timestamp, "I", and the hex
			/// hash of the timestamp joined with the machine name. The hash is a signed int
			/// formatted with "X", so a negative hash prints as eight two's-complement hex digits.
			/// </summary>
			private static string BuildSerialNumber(USBDevice device)
			{
				string sDateTime = string.Empty;
				sDateTime = DateTime.Now.ToString("yyMMddHHmmss");
				return BuildSerialPrefix(device) + sDateTime + "I" + (sDateTime + Environment.MachineName).GetHashCode().ToString("X");
			}

			/// <summary>
			/// Only this exact pair counts as default; any other pair is rejected, including one
			/// already rewritten to 0x10C4/0x8002.
			/// </summary>
			private static bool HasDefaultVidAndPid(uint vid, uint pid)
			{
				if (vid == 0x10C4 && pid == 60000) //PID is 0xEA60 for any manufacturing prog CP2102 built device.
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// The Win32 message is built before the switch, because a parameterless Win32Exception
			/// reads the last error, and that must still be the one left by the call being checked.
			/// Codes the enum does not list, such as 0x07, reach default and do not throw.
			/// </summary>
			private static void ParseSIManufacturingReturnCode(SIManuReturnCode SIStatus)
			{
				var sWin32Message = string.Format("{0}", new Win32Exception().Message);

				switch ((int)SIStatus)
				{
					case (int)SIManuReturnCode.CP210x_SUCCESS:
						break;
					case (int)SIManuReturnCode.CP210x_INVALID_HANDLE:
						throw new USBInterfaceException(ExceptionsRes.InvalidHandle);
					case (int)SIManuReturnCode.CP210x_INVALID_PARAMETER:
						throw new USBInterfaceException(ExceptionsRes.InvalidParameter);
					case (int)SIManuReturnCode.CP210x_DEVICE_IO_FAILED:
						throw new USBInterfaceException(ExceptionsRes.DeviceIOFailed + sWin32Message);
					case (int)SIManuReturnCode.CP210x_FUNCTION_NOT_SUPPORTED:
						throw new USBInterfaceException(ExceptionsRes.FunctionNotSupported);
					case (int)SIManuReturnCode.CP210x_GLOBAL_DATA_ERROR:
						throw new USBInterfaceException(ExceptionsRes.GlobalDataError);
					case (int)SIManuReturnCode.CP210x_FILE_ERROR:
						throw new USBInterfaceException("Unable to open file.");
					case (int)SIManuReturnCode.CP210x_COMMAND_FAILED:
						throw new USBInterfaceException("Programming failed.");
					case (int)SIManuReturnCode.CP210x_INVALID_ACCESS_TYPE:
						throw new USBInterfaceException("Invalid access type.");
					case (int)SIManuReturnCode.CP210x_DEVICE_NOT_FOUND:
						throw new USBInterfaceException(ExceptionsRes.DeviceNotFound);
					default:
						break;
				}
			}

			/// <summary>
			/// Low is 0 and High is 1. The PortConfig setters store a 1 bit only for High.
			/// </summary>
			public enum Logic
			{
				Low, High
			}

			/// <summary>
			/// The field order is the marshaled layout passed by reference to
			/// CP210x_Get/SetPortConfig: three 16-bit words, then one byte. Reordering the fields
			/// changes which bytes each one maps to. Each property reads or writes a single bit,
			/// and BitSet's result is stored back into the field.
			/// </summary>
			public struct PortConfig
			{
				public ushort _mode;
				public ushort _reset_latch;
				public ushort _suspend_latch;
				public byte _enhancedFxn;

				/// <summary>
				/// The enhanced-function byte has properties for bits 0 to 4, 6 and 7. Bit 5 keeps
				/// whatever the device reported.
				/// </summary>
				public bool GPIO0_TXLED
				{
					get { return _enhancedFxn.BitTest(0); }
					set { _enhancedFxn = _enhancedFxn.BitSet(0, value); }
				}
				public bool GPIO1_RXLED
				{
					get { return _enhancedFxn.BitTest(1); }
					set { _enhancedFxn = _enhancedFxn.BitSet(1, value); }
				}
				public bool GPIO2_RS485
				{
					get { return _enhancedFxn.BitTest(2); }
					set { _enhancedFxn = _enhancedFxn.BitSet(2, value); }
				}
				public bool GPIO3_LOGIC
				{
					get { return _enhancedFxn.BitTest(3); }
					set { _enhancedFxn = _enhancedFxn.BitSet(3, value); }
				}
				public bool WeakPullup1
				{
					get { return _enhancedFxn.BitTest(4); }
					set { _enhancedFxn = _enhancedFxn.BitSet(4, value); }
				}
				public bool SerialDynamicSuspend
				{
					get { return _enhancedFxn.BitTest(6); }
					set { _enhancedFxn = _enhancedFxn.BitSet(6, value); }
				}
				public bool GPIODynamicSuspend
				{
					get { return _enhancedFxn.BitTest(7); }
					set { _enhancedFxn = _enhancedFxn.BitSet(7, value); }
				}

				#region Config Mode

				/// <summary>
				/// Mode bits 0 to 11 cover RI through GPIO3, and bits 14 and 15 cover the two
				/// suspend pins. Bits 12 and 13 have no property and go back to the device
				/// unchanged.
				/// </summary>
				public bool RI_PushPull
				{
					get { return _mode.BitTest(0); }
					set { _mode = _mode.BitSet(0, value); }
				}
				public bool DCD_PushPull
				{
					get { return _mode.BitTest(1); }
					set { _mode = _mode.BitSet(1, value); }
				}
				public bool DTR_PushPull
				{
					get { return _mode.BitTest(2); }
					set { _mode = _mode.BitSet(2, value); }
				}
				public bool DSR_PushPull
				{
					get { return _mode.BitTest(3); }
					set { _mode = _mode.BitSet(3, value); }
				}
				public bool TXD_PushPull
				{
					get { return _mode.BitTest(4); }
					set { _mode = _mode.BitSet(4, value); }
				}
				public bool RXD_PushPull
				{
					get { return _mode.BitTest(5); }
					set { _mode = _mode.BitSet(5, value); }
				}
				public bool RTS_PushPull
				{
					get { return _mode.BitTest(6); }
					set { _mode = _mode.BitSet(6, value); }
				}
				public bool CTS_PushPull
				{
					get { return _mode.BitTest(7); }
					set { _mode = _mode.BitSet(7, value); }
				}
				public bool GPIO0_PushPull
				{
					get { return _mode.BitTest(8); }
					set { _mode = _mode.BitSet(8, value); }
				}
				public bool GPIO1_PushPull
				{
					get { return _mode.BitTest(9); }
					set { _mode = _mode.BitSet(9, value); }
				}
				public bool GPIO2_PushPull
				{
					get { return _mode.BitTest(10); }
					set { _mode = _mode.BitSet(10, value); }
				}
				public bool GPIO3_PushPull
				{
					get { return _mode.BitTest(11); }
					set { _mode = _mode.BitSet(11, value); }
				}
				public bool SUSPEND_PushPull
				{
					get { return _mode.BitTest(14); }
					set { _mode = _mode.BitSet(14, value); }
				}
				public bool SUSPEND_BAR_PushPull
				{
					get { return _mode.BitTest(15); }
					set { _mode = _mode.BitSet(15, value); }
				}
				#endregion
				#region Reset Latch
				/// <summary>
				/// The reset-latch and suspend-latch words use the same bit positions as the mode
				/// word; RTS, for example, is bit 6 in all three.
				/// </summary>
				public Logic RI_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(0)); }
					set { _reset_latch = _reset_latch.BitSet(0, value == Logic.High); }
				}
				public Logic DCD_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(1)); }
					set { _reset_latch = _reset_latch.BitSet(1, value == Logic.High); }
				}
				public Logic DTR_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(2)); }
					set { _reset_latch = _reset_latch.BitSet(2, value == Logic.High); }
				}
				public Logic DSR_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(3)); }
					set { _reset_latch = _reset_latch.BitSet(3, value == Logic.High); }
				}
				public Logic TXD_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(4)); }
					set { _reset_latch = _reset_latch.BitSet(4, value == Logic.High); }
				}
				public Logic RXD_RstLatch { get { return B2L(_reset_latch.BitTest(5)); }
					set { _reset_latch = _reset_latch.BitSet(5, value == Logic.High); }
				}
				public Logic RTS_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(6)); }
					set { _reset_latch = _reset_latch.BitSet(6, value == Logic.High); }
				}
				public Logic CTS_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(7)); }
					set { _reset_latch = _reset_latch.BitSet(7, value == Logic.High); }
				}
				public Logic GPIO0_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(8)); }
					set { _reset_latch = _reset_latch.BitSet(8, value == Logic.High); }
				}
				public Logic GPIO1_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(9)); }
					set { _reset_latch = _reset_latch.BitSet(9, value == Logic.High); }
				}
				public Logic GPIO2_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(10)); }
					set { _reset_latch = _reset_latch.BitSet(10, value == Logic.High); }
				}
				public Logic GPIO3_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(11)); }
					set { _reset_latch = _reset_latch.BitSet(11, value == Logic.High); }
				}
				public Logic SUSPEND_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(14)); }
					set { _reset_latch = _reset_latch.BitSet(14, value == Logic.High); }
				}

				public Logic SUSPEND_BAR_RstLatch
				{
					get { return B2L(_reset_latch.BitTest(15)); }
					set { _reset_latch = _reset_latch.BitSet(15, value == Logic.High); }
				}
				#endregion
				#region Suspend Latch
				public Logic RI_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(0)); }
					set { _suspend_latch = _suspend_latch.BitSet(0, value == Logic.High); }
				}
				public Logic DCD_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(1)); }
					set { _suspend_latch = _suspend_latch.BitSet(1, value == Logic.High); }
				}
				public Logic DTR_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(2)); }
					set { _suspend_latch = _suspend_latch.BitSet(2, value == Logic.High); }
				}
				public Logic DSR_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(3)); }
					set { _suspend_latch = _suspend_latch.BitSet(3, value == Logic.High); }
				}
				public Logic TXD_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(4)); }
					set { _suspend_latch = _suspend_latch.BitSet(4, value == Logic.High); }
				}
				public Logic RXD_SusLatch { get { return B2L(_suspend_latch.BitTest(5)); }
					set { _suspend_latch = _suspend_latch.BitSet(5, value == Logic.High); }
				}
				public Logic RTS_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(6)); }
					set { _suspend_latch = _suspend_latch.BitSet(6, value == Logic.High); }
				}
				public Logic CTS_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(7)); }
					set { _suspend_latch = _suspend_latch.BitSet(7, value == Logic.High); }
				}
				public Logic GPIO0_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(8)); }
					set { _suspend_latch = _suspend_latch.BitSet(8, value == Logic.High); }
				}
				public Logic GPIO1_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(9)); }
					set { _suspend_latch = _suspend_latch.BitSet(9, value == Logic.High); }
				}
				public Logic GPIO2_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(10)); }
					set { _suspend_latch = _suspend_latch.BitSet(10, value == Logic.High); }
				}
				public Logic GPIO3_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(11)); }
					set { _suspend_latch = _suspend_latch.BitSet(11, value == Logic.High); }
				}
				public Logic SUSPEND_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(14)); }
					set { _suspend_latch = _suspend_latch.BitSet(14, value == Logic.High); }
				}

				public Logic SUSPEND_BAR_SusLatch
				{
					get { return B2L(_suspend_latch.BitTest(15)); }
					set { _suspend_latch = _suspend_latch.BitSet(15, value == Logic.High); }
				}
				#endregion
				private Logic B2L(bool b)
				{
					if (b) return Logic.High;
					return Logic.Low;
				}
			}
		}

		/// <summary>
		/// Packed as the high 32 bits shifted left by 32, ORed with the low 32 bits, by
		/// LoadVersions. Each stays 0 until its query succeeds.
		/// </summary>
		private static ulong _DLLVersion;
		private static ulong _DriverVersion;

		/// <summary>
		/// This prefix is shared by BuildSerialPrefix and the first-pass filter in
		/// ProgramMuxDevices. Changing it changes which devices that method treats as already
		/// programmed.
		/// </summary>
		private const string SNPREFIX = "LORRIRIA_00000000000I";

		/// <summary>
		/// Holds only handles from Open(string, eBaudRates). Padlock guards it and Dispose drains
		/// it; manufacturing-library handles never enter it.
		/// </summary>
		private static readonly List<IntPtr> _OpenHandles = new List<IntPtr>();

		/// <summary>
		/// Always contains the string representation (x.y.z.0) of the "Update CP2010/2011 Driver (14)" KB Driver released for Windows 7 and 8.1
		/// </summary>
		internal const string LatestLegacyDriverVersion = "3.5.0.0";

		#region SI_STATUS_CODES

		/// <summary>
		/// These are SiUSBXp.dll codes. The same names carry different numbers in SIManuReturnCode
		/// (INVALID_PARAMETER is 0x06 here and 0x02 there), so each library's results must go to
		/// its own parser.
		/// </summary>
		internal enum SIReturnCode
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
			SI_IO_PENDING = 0x0F
		}

		internal enum SIManuReturnCode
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
			CP210x_INVALID_ACCESS_TYPE = 0x09
		}

		#endregion SI_STATUS_CODES

		/// <summary>
		/// Both GetPartNumber imports fill this enum. The three CP2102N values, 0x20 to 0x22, are
		/// the ones IsCP2102N accepts.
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
			CP2102N_20 = 0x22
		}

		/// <summary>
		/// Passed as the flags argument of SI_GetProductString to choose which string comes back;
		/// ProgramMuxDevices uses the raw values 0 and 4.
		/// </summary>
		internal enum eProductReturnString
		{
			SerialNumber = 0x00,
			Description = 0x01,
			LinkName = 0x02,
			VID = 0x03,
			PID = 0x04
		}

		/// <summary>
		/// Decodes the modem-status byte as bit 0 DTR, 1 RTS, 4 CTS, 5 DSR, 6 RI and 7 DCD; bits 2
		/// and 3 survive only in Data. For 0x41, DTR and RI are true and the other lines false.
		/// </summary>
		internal struct sModemStatus
		{
			private bool _DTR;
			private bool _RTS;
			private bool _CTS;
			private bool _DSR;
			private bool _RI;
			private bool _DCD;
			private byte _Data;

			/// <summary>
			/// Every field is assigned first, because a struct constructor must assign all fields
			/// before it can call instance methods such as _setDTR.
			/// </summary>
			internal sModemStatus(byte iStatus)
			{
				_DTR = false;
				_RTS = false;
				_CTS = false;
				_DSR = false;
				_RI = false;
				_DCD = false;
				_Data = 0x00;

				_setDTR(iStatus.BitTest(0));
				_setRTS(iStatus.BitTest(1));
				_setCTS(iStatus.BitTest(4));
				_setDSR(iStatus.BitTest(5));
				_setRI(iStatus.BitTest(6));
				_setDCD(iStatus.BitTest(7));
				_setData(iStatus);
			}

			internal bool DTR
			{
				get { return _DTR; }
			}

			private void _setDTR(bool iVal)
			{
				_DTR = iVal;
			}

			internal bool RTS
			{
				get { return _RTS; }
			}

			private void _setRTS(bool iVal)
			{
				_RTS = iVal;
			}

			internal bool CTS
			{
				get { return _CTS; }
			}

			private void _setCTS(bool iVal)
			{
				_CTS = iVal;
			}

			internal bool DSR
			{
				get { return _DSR; }
			}

			private void _setDSR(bool iVal)
			{
				_DSR = iVal;
			}

			internal bool RI
			{
				get { return _RI; }
			}

			private void _setRI(bool iVal)
			{
				_RI = iVal;
			}

			internal bool DCD
			{
				get { return _DCD; }
			}

			private void _setDCD(bool iVal)
			{
				_DCD = iVal;
			}

			internal byte Data
			{
				get { return _Data; }
			}

			private void _setData(byte iVal)
			{
				_Data = iVal;
			}
		}

		/// <summary>
		/// Flags combine. Any sets every bit up to 0x4000, so it passes every flag test.
		/// IsVelleNixDevice has no list for MultiChannel, so MultiChannel on its own matches no
		/// device.
		/// </summary>
		[FlagsAttribute]
		internal enum eDeviceType
		{
			None = 0x0,
			SingleChannel = 0x1,
			MultiChannel = 0x2,
			RFC1000 = 0x4,
			Any = 0x7FFF
		}

		internal enum SPECIAL_CHARS : byte
		{
			NULL = 0x00,
			EOT = 0x04,
			FF = 0x0C,
			LF = 0x0A,
			CR = 0x0D,
			XON = 0x11,
			XOFF = 0x13
		}

		internal enum InputStatusFlags : byte
		{
			SI_STATUS_INPUT = 0x00,
			SI_HANDSHAKE_LINE = 0x01
		}

		internal enum OutputStatusFlags : byte
		{
			SI_HELD_INACTIVE = 0x00,
			SI_HELD_ACTIVE = 0x01
		}

		private const int SI_RX_NO_OVERRUN = 0x00;
		private const int SI_RX_EMPTY = 0x00;
        private const int SI_RX_OVERRUN = 0x01;
		private const int SI_RX_READY = 0x02;

		/// <summary>
		/// Used as both the capacity and the maximum capacity of each StringBuilder given to a
		/// product-string call.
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
		
		// GPIO 
		private const int SI_GPIO_0 = 0x01;
		private const int SI_GPIO_1 = 0x02;
		private const int SI_GPIO_2 = 0x04;
		private const int SI_GPIO_3 = 0x08;

		// PartNumber Definition
		private const int SI_CP2101_VERSION = 0x01;
		private const int SI_CP2102_VERSION = 0x02;

		private const int SI_CP2103_VERSION = 0x03;

		/// <summary>
		/// A bare file name. LoadVersions calls NativeMethods.LoadDll with a directory before it
		/// uses any SI_ function.
		/// </summary>
		private const string DllName = "SiUSBXp.dll";

		#region SiUSBXp.dll library
		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetNumDevices(ref int lpdwNumDevices);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetProductString(int dwDeviceNum, StringBuilder lpvDeviceString, int dwFlags);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_Open(int dwDevice, ref IntPtr cyHandle);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_Close(IntPtr cyHandle);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_Read(IntPtr cyHandle, ref byte lpBuffer, int dwBytesToRead, ref int lpdwBytesReturned, IntPtr lpOverlapped);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_Write(IntPtr cyHandle, ref byte lpBuffer, int dwBytesToWrite, ref int lpdwBytesWritten, IntPtr lpOverlapped);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_SetTimeouts(int dwReadTimeout, int dwWriteTimeout);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetTimeouts(ref int dwReadTimeout, ref int dwWriteTimeout);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_CheckRXQueue(IntPtr cyHandle, ref UInt32 lpdwNumBytesInQueue, ref UInt32 lpdwQueueStatus);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetPartNumber(IntPtr cyHandle, ref PartNumber lpbPartNum);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetDLLVersion(ref UInt32 HighVersion, ref UInt32 LowVersion);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetDriverVersion(ref UInt32 HighVersion, ref UInt32 LowVersion);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_SetBaudRate(IntPtr cyHandle, UInt32 dwBaudRate);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetBaudRate(IntPtr cyHandle, ref UInt32 dwBaudRate);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_SetBaudDivisor(IntPtr cyHandle, UInt16 wBaudDivisor);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_FlushBuffers(IntPtr cyHandle, byte FlushTransmit, byte FlushReceive);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_SetLineControl(IntPtr cyHandle, UInt32 LineControl);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_SetFlowControl(IntPtr cyHandle, byte CTS, byte RTS, byte DTR, byte DSR, byte DCD, byte FlowXOnXOff);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_GetModemStatus(IntPtr cyHandle, ref byte CTS);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_ReadLatch(IntPtr cyHandle, ref byte latch);

		[DllImport(DllName, SetLastError = true)]
		private static extern SIReturnCode SI_WriteLatch(IntPtr cyHandle, byte mask, byte latch);

		/// <summary>
		/// Unlike the other imports, this one returns a plain int and is public.
		/// </summary>
		[DllImport(DllName, SetLastError = true)]
		public static extern int SI_GetDeviceProductString(IntPtr cyHandle, byte[] lpProduct, ref byte lpbLength, bool bConvertToASCII);
		#endregion

		/// <summary>
		/// Locks only the _OpenHandles list; the native calls themselves are not serialized by it.
		/// </summary>
		private static object Padlock = new object();

		/// <summary>
		/// DLLPresent starts true, and LoadVersions clears it if the DLL version query fails. This
		/// runs before the first use of any member of the outer class.
		/// </summary>
		static CP2102_USB()
		{
			DLLPresent = true;

			LoadVersions();
		}

		internal static bool DLLPresent { get; private set; }

		internal static bool DriverPresent { get; private set; }

		/// <summary>
		/// GetInterfaceDevices enumerates only when both the DLL and the driver version queries
		/// have succeeded.
		/// </summary>
		internal static bool DriverReady
		{
			get { return DLLPresent && DriverPresent; }
		}

		/// <summary>
		/// Iterates a snapshot, because Close removes each handle from _OpenHandles and changing
		/// the live list during foreach would throw.
		/// </summary>
		private static void Dispose()
		{
			foreach (var handle in _OpenHandles.ToArray())
			{
				Close(handle);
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
				var vByteArray = BitConverter.GetBytes(_DLLVersion);
				return string.Format("{0}.{1}.{2}.{3}", BitConverter.ToInt16(vByteArray, 6), BitConverter.ToInt16(vByteArray, 4), BitConverter.ToInt16(vByteArray, 2), BitConverter.ToInt16(vByteArray, 0));
			}
		}

		internal static string DriverVersionString
		{
			get
			{
				var vByteArray = BitConverter.GetBytes(_DriverVersion);
				return string.Format("{0}.{1}.{2}.{3}", BitConverter.ToInt16(vByteArray, 6), BitConverter.ToInt16(vByteArray, 4), BitConverter.ToInt16(vByteArray, 2), BitConverter.ToInt16(vByteArray, 0));
			}
		}

		/// <summary>
		/// Handles SI return codes, raising exceptions when non-success codes are returned.
		/// </summary>
		/// <param name="SIStatus">The Si return code as an instance of SIReturnCode.</param>
		private static void ParseSIReturnCode(SIReturnCode SIStatus)
		{
			// The message is taken before the switch, while the last Win32 error still belongs to
			// the native call being checked.
			var sWin32Message = string.Format("{0}", new Win32Exception().Message);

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
					throw new USBInterfaceException(ExceptionsRes.DeviceIOFailed + sWin32Message);
				case SIReturnCode.SI_INVALID_BAUDRATE:
					throw new USBInterfaceException(ExceptionsRes.InvalidBaudrate);
				case SIReturnCode.SI_FUNCTION_NOT_SUPPORTED:
					throw new USBInterfaceException(ExceptionsRes.FunctionNotSupported);
				case SIReturnCode.SI_GLOBAL_DATA_ERROR:
					throw new USBInterfaceException(ExceptionsRes.GlobalDataError);
				case SIReturnCode.SI_SYSTEM_ERROR_CODE:
					// System errors also carry the status in Data, keyed by its enum type, so
					// callers can detect this case without parsing the message.
					throw new USBInterfaceException(ExceptionsRes.SystemErrorCodeIsPortOpen + sWin32Message)
					{
						Data = { { SIStatus.GetType(), SIStatus } }
					};
				case SIReturnCode.SI_READ_TIMED_OUT:
					throw new USBInterfaceException(ExceptionsRes.ReadTimeout);
				case SIReturnCode.SI_WRITE_TIMED_OUT:
					throw new USBInterfaceException(ExceptionsRes.WriteTimedOut);
				case SIReturnCode.SI_IO_PENDING:
					throw new USBInterfaceException(ExceptionsRes.IOPending);
				case SIReturnCode.SI_DEVICE_NOT_FOUND:
					throw new USBInterfaceException(ExceptionsRes.DeviceNotFound);
				// Codes the enum does not define pass silently.
				default:
					break;
			}
		}

		private static void RemoveUSBHandle(IntPtr cyHandle)
		{
			// Removing a handle that is not tracked does nothing, and AddUSBHandle ignores
			// duplicates, so the list holds each handle at most once.
			lock (Padlock)
			{
				if (_OpenHandles.Contains(cyHandle))
				{
					_OpenHandles.Remove(cyHandle);
				}
			}
		}

		private static void AddUSBHandle(IntPtr cyHandle)
		{
			lock (Padlock)
			{
				if (!_OpenHandles.Contains(cyHandle))
				{
					_OpenHandles.Add(cyHandle);
				}
			}
		}

		private static string BuildSerialPrefix(USBDevice type)
		{
			var iPID = 0x0000;
			var sSN = SNPREFIX;

			// The enum's integer value becomes the four-digit type field of the serial.
			iPID = (int)type;

			// Type 12 gives "LORRIRIA_00000000000I0012I". A value above 9999 prints five digits and
			// shifts the later fields right, but GetDeviceTypeFromSerial still reads only four.
			sSN = sSN + iPID.ToString("D4") + "I";

			return sSN;
		}

		/// <summary>
		/// Loads SiUSBXp.dll and records the DLL and driver versions, which set DLLPresent and
		/// DriverPresent.
		/// </summary>
		private static void LoadVersions()
		{
			UInt32 vDLLHighVersion = 0;
			UInt32 vDLLLowVersion = 0;

			var filePath = "SiUSBXp_x{0}.dll";

			// Uses Path.Combine("CPxxxx", "x86") when SiUSBXp_x86.dll or SiUSBXp_x64.dll exists in
			// the working directory, otherwise "x86"; either way the choice is made before the
			// first SI_ call.
			string actualDir = (File.Exists(string.Format(filePath, "86")) || File.Exists(string.Format(filePath, "64"))) ? Path.Combine("CPxxxx", "x86") : "x86";
			
			NativeMethods.LoadDll(actualDir);

			try
			{
				ParseSIReturnCode(SI_GetDLLVersion(ref vDLLHighVersion, ref vDLLLowVersion));
				_DLLVersion = ((ulong)vDLLHighVersion << 0x20) | vDLLLowVersion;
				DLLPresent = true;
			}
			catch (Exception e)
			{
				// Exceptions that Utils.IsCriticalException flags are rethrown. Any other failure
				// marks the DLL absent and leaves _DLLVersion at 0.
				if (Utils.IsCriticalException(e))
				{
					throw;
				}

				DLLPresent = false;
			}

			// The outputs are zeroed again so the driver query does not start from the DLL version
			// just read.
			vDLLHighVersion = 0;
			vDLLLowVersion = 0;
			try
			{
				var siStatus = SI_GetDriverVersion(ref vDLLHighVersion, ref vDLLLowVersion);

				// A FUNCTION_NOT_SUPPORTED status is accepted only when the DLL is present and its
				// version is above 3.3.2.0. DriverPresent then becomes true with whatever the call
				// left in the zeroed outputs. Any other status is parsed, and a failure clears
				// DriverPresent.
				if (siStatus != SIReturnCode.SI_FUNCTION_NOT_SUPPORTED || !DLLPresent || Version.Parse(DLLVersionString) <= new Version("3.3.2.0"))
				{
					ParseSIReturnCode(siStatus);
				}
				
				_DriverVersion = ((ulong)vDLLHighVersion << 0x20) | vDLLLowVersion;
				DriverPresent = true;
			}
			catch (Exception e)
			{
				if (Utils.IsCriticalException(e))
				{
					throw;
				}

				DriverPresent = false;
			}
		}

		/// <summary>
		/// Returns the specified device's attributes, depending upon what is returned by the device for that attribute.
		/// </summary>
		/// <param name="iDeviceNum">The device to get attributes for.</param>
		/// <param name="ePRS">The attribute to retrieve.</param>
		/// <returns>A string contining the specified attribute</returns>
		private static string GetProductString(int iDeviceNum, eProductReturnString ePRS)
		{
			var sb = new StringBuilder(SI_MAX_DEVICE_STRLEN, SI_MAX_DEVICE_STRLEN);

			// A failure status throws instead of returning an empty string, which callers such as
			// IsVelleNixDevice let propagate.
			ParseSIReturnCode(SI_GetProductString(iDeviceNum, sb, (int)ePRS));

			return sb.ToString();
		}

		/// <summary>
		/// Returns a collection of serial numbers from USB devices of the specified type
		/// </summary>
		/// <param name="edtDevice">Type of device to search for</param>
		/// <returns>A string collection of the serial numbers of all devices detected</returns>
		internal static string[] GetInterfaceDevices(eDeviceType edtDevice)
		{
			string[] arrDeviceLists;
			var Device_Lists = new List<string>();
			var iDeviceCount = 0;

			// Returns empty without calling the DLL when the DLL or the driver is missing.
			if (!DriverReady) { return new string[0]; }
			
			try
			{
				if (SI_GetNumDevices(ref iDeviceCount) != SIReturnCode.SI_SUCCESS)
				{
					return new string[0];
				}

				for (int iCnt = 0; iCnt < iDeviceCount; iCnt++)
				{
					if (IsVelleNixDevice(iCnt, edtDevice))
					{
						Device_Lists.Add(GetProductString(iCnt, eProductReturnString.SerialNumber));
					}
				}

				arrDeviceLists = Device_Lists.ToArray();
			}
			catch (USBInterfaceException e)
			{
				// A USBInterfaceException from any device, such as a failed serial read inside
				// IsVelleNixDevice, empties the whole result rather than skipping that device.
				arrDeviceLists = new string[0];
			}

			return arrDeviceLists;
		}

		/// <summary>
		/// Builds the accepted types from the flag bits, then parses the device's serial into a
		/// type; MultiChannel adds nothing. A serial that does not parse returns false, but a
		/// failed serial read throws to the caller because it sits outside the try.
		/// </summary>
		private static bool IsVelleNixDevice(int iDevice, eDeviceType edtDevice)
		{
			var mgtDevice = new USBDevice();
			var expectedDeviceTypes = new List<USBDevice>();

			if ((edtDevice & eDeviceType.SingleChannel) == eDeviceType.SingleChannel)
			{
				expectedDeviceTypes.Add(USBDevice.IFC200);
				expectedDeviceTypes.Add(USBDevice.IFC200A);
				expectedDeviceTypes.Add(USBDevice.IFC300);
				expectedDeviceTypes.Add(USBDevice.IFC400);
				expectedDeviceTypes.Add(USBDevice.IFC400_CalEdition);
				expectedDeviceTypes.Add(USBDevice.IFC406_0);
				expectedDeviceTypes.Add(USBDevice.IFC406_1);
				expectedDeviceTypes.Add(USBDevice.IFC406_2);
				expectedDeviceTypes.Add(USBDevice.IFC406_3);
				expectedDeviceTypes.Add(USBDevice.IFC406_4);
				expectedDeviceTypes.Add(USBDevice.IFC406_5);
				expectedDeviceTypes.Add(USBDevice.IUSB);
			}

			if ((edtDevice & eDeviceType.RFC1000) == eDeviceType.RFC1000)
			{
				expectedDeviceTypes.Add(USBDevice.RFC1000);
			}

			var Serial = GetProductString(iDevice, eProductReturnString.SerialNumber);

			try
			{
				mgtDevice = GetDeviceTypeFromSerial(Serial);

				return expectedDeviceTypes.Contains(mgtDevice);
			}
			catch (ArgumentException e)
			{
				return false;
			}
		}

		/// <summary>
		/// Serials shorter than 20 characters throw. Otherwise characters 16 to 19 are parsed as a
		/// decimal int and cast to USBDevice with no range check, so "0012" there gives type 12.
		/// The default TryParse style also allows a leading sign or whitespace in those four
		/// characters.
		/// </summary>
		internal static USBDevice GetDeviceTypeFromSerial(string Serial)
		{
			if (Serial.Length < 20)
			{
				throw new ArgumentException(ExceptionsRes.UnrecognizedDeviceType, "Serial");
			}

			int iPID;
			if (int.TryParse(Serial.Substring(16, 4), out iPID))
			{
				return (USBDevice)iPID;
			}

			throw new ArgumentException(ExceptionsRes.UnrecognizedDeviceType, "Serial");
		}

		/// <summary>
		/// Gets the driver specific device number for a particular device by searching through them all until the correct serial number is found
		/// </summary>
		/// <param name="strSerialNumber">String serial number used for the search of the specified device</param>
		/// <returns>Numerical value of the device in the USB driver's unspecified internal order NOT THE COMPORTNUMBER</returns>
		private static int DeviceNumberFromSN(string strSerialNumber)
		{
			var iDeviceCount = 0;

			ParseSIReturnCode(SI_GetNumDevices(ref iDeviceCount));

			// The match is case-insensitive because both sides are upper-cased. If two devices
			// share a serial, the lower index wins.
			strSerialNumber = strSerialNumber.ToUpper();

			for (int iCnt = 0; iCnt < iDeviceCount; iCnt++)
			{
				if (GetProductString(iCnt, eProductReturnString.SerialNumber).ToUpper() == strSerialNumber)
				{
					return iCnt;
				}
			}

			// Reached only when no device's serial matches, including when no devices are present
			// at all.
			throw new USBInterfaceException(ExceptionsRes.SerialNumberNotFound);
		}

		/// <summary>
		/// Opens a device and sets the specified baud rate
		/// </summary>
		/// <param name="strSerialNumber">Serial number of device to open</param>
		/// <param name="ebrBaudRate">Baud rate to set the device to</param>
		internal static IntPtr Open(string strSerialNumber, eBaudRates ebrBaudRate)
		{
			// Opens the device, sets the baud rate, then registers the handle so Dispose can close
			// it. A failure in either native call throws from ParseSIReturnCode.
			IntPtr cyHandle = IntPtr.Zero;

			ParseSIReturnCode(SI_Open(DeviceNumberFromSN(strSerialNumber), ref cyHandle));
			ParseSIReturnCode(SI_SetBaudRate(cyHandle, (uint)ebrBaudRate));

			AddUSBHandle(cyHandle);

			return cyHandle;
		}

		internal static void SetBaudRate(IntPtr handle, eBaudRates ebrBaudRate)
		{
			ParseSIReturnCode(SI_SetBaudRate(handle, (uint)ebrBaudRate));
		}

		/// <summary>
		/// Closes a specified device
		/// </summary>
		/// <param name="cyHandle">The handle of the device to close.</param>
		internal static void Close(IntPtr cyHandle)
		{
			// The handle is untracked first, so it leaves _OpenHandles even if SI_Close then
			// reports an error and throws.
			RemoveUSBHandle(cyHandle);

			ParseSIReturnCode(SI_Close(cyHandle));
		}

		/// <summary>
		/// Checks the receive queue of the device
		/// </summary>
		/// <param name="cyHandle">The handle of the device to check.</param>
		/// <returns>The number of bytes in the queue</returns>
		internal static UInt32 CheckRXQueue(IntPtr cyHandle)
		{
			UInt32 vNumBytesInQueue = 0;
			UInt32 vQueueStatus = 0;

			// The queue status output is discarded; only the byte count is returned.
			ParseSIReturnCode(SI_CheckRXQueue(cyHandle, ref vNumBytesInQueue, ref vQueueStatus));

			return vNumBytesInQueue;
		}

		/// <summary>
		/// Reads data from a device
		/// </summary>
		/// <param name="cyHandle">Handle to the device to read from.</param>
		/// <param name="abytInBuffer">Buffer to fill with the data read.</param>
		/// <param name="iOffset">Index where to begin filling the buffer</param>
		/// <param name="i32BytesToRead">Amount to read from the device.</param>
		/// <returns>The amount of bytes actually written to the buffer</returns>
		internal static Int32 Read(IntPtr cyHandle, ref byte[] abytInBuffer, Int32 iOffset, Int32 i32BytesToRead)
		{
			Int32 i32BytesReturned = 0;

			// Passing abytInBuffer[iOffset] by ref gives the native call a pointer into the array
			// at iOffset, so i32BytesToRead must fit between there and the end. An iOffset outside
			// the array throws IndexOutOfRangeException before the call.
			ParseSIReturnCode(SI_Read(cyHandle, ref abytInBuffer[iOffset], i32BytesToRead, ref i32BytesReturned, IntPtr.Zero));

			return i32BytesReturned;
		}

		/// <summary>
		/// Writes data to a specified device
		/// </summary>
		/// <param name="cyHandle">Handle to the device to write to.</param>
		/// <param name="abytOutBuffer">Buffer containing the data to write to the device.</param>
		/// <returns>The number of bytes actually written to the device</returns>
		internal static Int32 Write(IntPtr cyHandle, byte[] abytOutBuffer)
		{
			// An empty array throws IndexOutOfRangeException at abytOutBuffer[0] before the native
			// call.
			int iBytesToWrite = abytOutBuffer.Length;
			Int32 i32BytesWritten = 0;

			ParseSIReturnCode(SI_Write(cyHandle, ref abytOutBuffer[0], iBytesToWrite, ref i32BytesWritten, IntPtr.Zero));

			return i32BytesWritten;
		}

		/// <summary>
		/// Writes data to a specified device
		/// </summary>
		/// <param name="cyHandle">Handle to the device to write to.</param>
		/// <param name="abytOutBuffer">Buffer containing the data to write to the device.</param>
		/// <param name="iOffset">The index in the buffer where to start writing</param>
		/// <param name="iBytesToWrite">The amount to write to the device starting from iOffset in the buffer</param>
		/// <returns>The number of bytes actually written to the device</returns>
		internal static Int32 Write(IntPtr cyHandle, byte[] abytOutBuffer, Int32 iOffset, Int32 iBytesToWrite)
		{
			Int32 i32BytesWritten = 0;

			// Clamps the count to what remains after iOffset: with a 10-byte buffer, offset 4 and
			// count 8, six bytes are written.
			if (iBytesToWrite > abytOutBuffer.Length - iOffset)
			{
				iBytesToWrite = abytOutBuffer.Length - iOffset;
			}

			ParseSIReturnCode(SI_Write(cyHandle, ref abytOutBuffer[iOffset], iBytesToWrite, ref i32BytesWritten, IntPtr.Zero));

			return i32BytesWritten;
		}

		/// <summary>
		/// Flushes the buffer of a specified device
		/// </summary>
		/// <param name="cyHandle">Handle to the device to flush.</param>
		/// <param name="blnFlushInput">true to flush the input buffer, false to not.</param>
		/// <param name="blnFlushOutput">true to flush the output bufffer, false to not.</param>
		internal static void FlushBuffers(IntPtr cyHandle, bool blnFlushInput, bool blnFlushOutput)
		{
			// true maps to 1 and false to 0. The native call takes transmit then receive, so the
			// output flag is passed first.
			byte vRXInputBuffer = Convert.ToByte(blnFlushInput);
			byte vRXOutputBuffer = Convert.ToByte(blnFlushOutput);

			ParseSIReturnCode(SI_FlushBuffers(cyHandle, vRXOutputBuffer, vRXInputBuffer));
		}

		internal static void SetFlowControl(IntPtr cyHandle, InputStatusFlags CTS, OutputStatusFlags RTS, OutputStatusFlags DTR, InputStatusFlags DSR, InputStatusFlags DCD)
		{
			// XON/XOFF flow control is always passed as 0. A failure is only logged, so callers
			// are not told about it.
			var stat = SI_SetFlowControl(cyHandle, (byte)CTS, (byte)RTS, (byte)DTR, (byte)DSR, (byte)DCD, 0);

			if (stat != SIReturnCode.SI_SUCCESS)
			{
				DebugOut.WriteLine("SetInterfaceFlowControl", $"Result: {stat}");
			}
		}

		internal static void SetLatch(IntPtr handle, int latchNumber, bool set)
		{
			// The mask holds only the target bit and the latch is all ones or all zeros, so only
			// that pin changes. latchNumber 2 with set true gives mask 0x04 and latch 0xFF.
			var mask = ((byte)0x00).BitSet(latchNumber); //set the latch we want to write to
			var latch = set ? 0xFF : 0x00; //set desired latch to match mask

			var stat = SI_WriteLatch(handle, (byte)mask, (byte)latch);

			if (stat != SIReturnCode.SI_SUCCESS)
			{
				DebugOut.WriteLine("SetInterfaceFlowControl", $"Latch: {latchNumber} Result: {stat}");
			}
		}

		/// <summary>
		/// Reads back the status of the CP2102 modem lines.
		/// </summary>
		/// <param name="cyHandle">Handle to device whos modem lines to read.</param>
		/// <returns>The modem line status of the device</returns>
		internal static sModemStatus GetModemStatus(IntPtr cyHandle)
		{
			byte iStatus = 0x00;

			ParseSIReturnCode(SI_GetModemStatus(cyHandle, ref iStatus));

			return new sModemStatus(iStatus);
		}

		/// <summary>
		/// Builds a channel number from 0 to 7: RI adds 1 when it reads false, latch bit 0 adds 2
		/// and latch bit 1 adds 4. With RI false and latch 0x02 the result is 1 + 0 + 4 = 5. The
		/// handle must come from the outer Open, since both calls are SI_ functions.
		/// </summary>
		internal static int MuxReadChannel(IntPtr handle)
		{
			byte latch = 0x00;
			ParseSIReturnCode(SI_ReadLatch(handle, ref latch));

			return ((CP2102_USB.GetModemStatus(handle).RI ? 0 : 0x01) + (latch.BitTest(0) ? 0x02 : 0) + (latch.BitTest(1) ? 0x04 : 0));
		}

		/// <summary>
		/// Determines whether the target handle is a CP2102N
		/// </summary>
		internal static bool IsCP2102N(IntPtr handle)
		{
			// Uses SI_GetPartNumber, so the handle must come from the outer Open and not from the
			// manufacturing Open.
			PartNumber partNum = PartNumber.Unknown;
			ParseSIReturnCode(SI_GetPartNumber(handle, ref partNum));

			return IsCP2102N(partNum);
		}


		/// <summary>
		/// This overload takes a part number already read, so both libraries' callers share the
		/// same test.
		/// </summary>
		private static bool IsCP2102N(PartNumber partNumber)
		{
			if (partNumber == PartNumber.CP2102N_20 || partNumber == PartNumber.CP2102N_24 || partNumber == PartNumber.CP2102N_28)
			{
				return true;
			}

			return false;
		}
	}
}
