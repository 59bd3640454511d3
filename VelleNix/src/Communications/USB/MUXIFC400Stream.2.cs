/*
 * Drives a USB multiplexer interface built on a CP2102-family bridge. GetBaseName opens the device
 * by serial at 125000 baud, reads its mux channel, closes it again, and turns the channel into a
 * model label. SetOutputs maps requested RTS/DTR states onto alarm output, alarm clear and LED
 * flash signals. Which hardware path it uses depends on the chip variant, which is detected once
 * and then cached.
 */
using System;
using VelleNix.Communications.NET;

namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Class representing an MUXIFC400 USB stream.
    /// </summary>
    internal class MUXIFC400Stream : AdvUSBStream
    {
        #region Private Fields

        //True if we have already checked if this device is a cp2102n; false otherwise.
        private bool m_bCheckedDeviceType;
        /// <summary>
        /// Only meaningful once m_bCheckedDeviceType is true; SetOutputs fills both on its first
        /// call, after Open() has provided a handle.
        /// </summary>
        private bool m_bIsCP2102N;

        #endregion Private Fields

        #region Public Properties

        internal override string CommType => this.HardwareName;

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// If opening or reading throws, mux stays 0 and the label falls back to "(400)". Channel 3
        /// gives "IFC400_MUX (430)"; channels 2, 5 or any unlisted value give "(480)".
        /// </summary>
        private static string GetBaseName(string serial)
        {
            string name = "IFC400_MUX ";
            int mux = 0;

            try
            {
                IntPtr handle = CP2102_USB.Open(serial, eBaudRates.br125000);

                mux = CP2102_USB.MuxReadChannel(handle);
                CP2102_USB.Close(handle);
            }
            catch (Exception e)
            {
                DebugOut.WriteLine("MUXIFC400Stream::GetBaseName", "Unable to determine device type for serial number [" + serial + "]. Exception: " + e.GetBaseException().Message);
            }

            switch (mux)
            {
                case 0:
                    name += "(400)";
                    break;
                case 1:
                    name += "(410)";
                    break;
                case 3:
                    name += "(430)";
                    break;
                case 4:
                    name += "(440)";
                    break;
                case 6:
                    name += "(460)";
                    break;
                case 7:
                default:
                    name += "(480)";
                    break;
            }
            return name;
        }

        protected override void SetOutputs(bool RTS, bool DTR)
        {
            try
            {
                Open();
                if (!m_bCheckedDeviceType)
                {
                    m_bIsCP2102N = CP2102_USB.IsCP2102N(USBHandle);
                    m_bCheckedDeviceType = true;
                }

                // On a CP2102N, RTS and DTR both true means flash only: bAlarmOut and bAlarmClear
                // are false and bAlarmLedFlash is true. On other chips alarm out simply follows
                // RTS and alarm clear follows DTR.
                bool bAlarmOut = RTS && (!DTR || !m_bIsCP2102N);
                CP2102_USB.OutputStatusFlags status = bAlarmOut ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;
                bool bAlarmClear = DTR && (!RTS || !m_bIsCP2102N);
                bool bAlarmLedFlash = RTS && DTR;
                // Alarm LED.
                CP2102_USB.SetLatch(USBHandle, 2, !bAlarmClear);
                // A CP2102N drives the alarm through latches 4 and 3. Other chips carry it on the
                // held RTS line, which is set through flow control. `status` is used only in that
                // branch.
                if (m_bIsCP2102N)
                {
                    // Latched DTR,RTS.
                    CP2102_USB.SetLatch(USBHandle, 4, !bAlarmOut);
                    // Alarm LED Flash. Note inverted sense. 0 = on, 1 = off
                    CP2102_USB.SetLatch(USBHandle, 3, !bAlarmLedFlash);
                }
                else
                {
                    CP2102_USB.SetFlowControl(USBHandle, 
                        CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, status, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE,
                        CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
                }
            }
            catch (InterfaceException e)
            {
                // Only InterfaceException is logged here; any other exception propagates to the
                // caller.
                DebugOut.WriteLine("MUXIFC400Stream::SetOutputs", "Unable to set output flags on device [" + Name + "]. Exception: " + e.GetBaseException().Message);
            }
        }

        #endregion Private Methods

        #region Methods

        internal override void Close()
        {
            base.Close();
        }

        #endregion Methods
    }
}
