/*
 * Drives a multiplexed interface on a CP2102-family USB bridge. At construction the device is
 * opened briefly to read its mux channel, and that channel's label is added to the hardware name.
 * SetOutputs turns requested DTR/RTS states into latch pin writes. Chip variant detection waits
 * until the first SetOutputs call, and its result is cached in the two fields.
 */
using System;
using System.IO.Ports;
using System.Linq;

namespace VelleNix.Communications.USB
{
    internal class MUXIFC400Stream : AdvUSBStream
    {
        /// <summary>
        /// Cached result of the variant check; it is only meaningful once MuxAvailable is true.
        /// </summary>
        private bool IsCP2102N = false;
        /// <summary>
        /// Set once detection has run, so IsCP2102N is queried at most once per instance.
        /// </summary>
        private bool MuxAvailable = false;

        internal MUXIFC400Stream(string serial)
            : base(serial, GetBaseName(serial))
        {
        }

        internal override string CommType
        {
            get { return HardwareName; }
        }

        private static string GetBaseName(string serial)
        {
            string s = "MUXIFC400 (";
            string chn;
            // Defaults to 0, so if opening or reading the channel throws, the name falls through
            // to the "S" label rather than failing construction.
            int chnNum = 0;
            try
            {
                IntPtr dllHandle = CP2102_USB.Open(serial, eBaudRates.br125000);
                chnNum = CP2102_USB.MuxReadChannel(dllHandle);
                CP2102_USB.Close(dllHandle);
            }
            catch (Exception ex)
            {
                DebugOut.WriteLine("MUXIFC400 GetBaseName", "Failed to read channel from '" + serial + "': " + ex.GetBaseException().Message);
            }
            // Channels 2, 5 and 7, and any other value, all map to "????".
            switch (chnNum)
            {
                case 0:
                    chn = "S";
                    break;
                case 1:
                    chn = "Case Bulb";
                    break;
                case 3:
                    chn = "GP1";
                    break;
                case 4:
                    chn = "GP2";
                    break;
                case 6:
                    chn = "Comms";
                    break;
                case 7:
                default:
                    chn = "????";
                    break;
            }
            return s + chn;
        }

        protected override void SetOutputs(bool dtr, bool rts)
        {
            try
            {
                Open();
                if (!MuxAvailable)
                {
                    IsCP2102N = CP2102_USB.IsCP2102N(USBHandle);
                    MuxAvailable = true;
                }

                // On a CP2102N, requesting both lines cancels each single-line output. For
                // example, dtr=true and rts=true give RTSActive=false, DTRActive=false and
                // both=true, so only pin 3 changes. On other chips both lines become active.
                bool RTSActive = dtr && (!rts || !IsCP2102N);
                CP2102_USB.OutputStatusFlags flags = RTSActive ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;
                bool DTRActive = rts && (!dtr || !IsCP2102N);
                bool both = dtr && rts;
                // Latch values are passed inverted, and pin 2 is written for both chip variants.
                CP2102_USB.SetLatch(USBHandle, 2, !DTRActive);
                if (IsCP2102N)
                {
                    CP2102_USB.SetLatch(USBHandle, 4, !RTSActive);
                    CP2102_USB.SetLatch(USBHandle, 3, !both);
                }
                else
                {
                    // Without the extra latch pins, the RTS state is applied through the flow
                    // control output flags instead.
                    CP2102_USB.SetFlowControl(USBHandle, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, flags, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
                }
            }
            catch (InterfaceException ex)
            {
                DebugOut.WriteLine("MUXIFC400 SetOutputs", "Failed to set line state for '" + Name + "': " + ex.GetBaseException().Message);
            }
        }

        internal override void Close()
        {
            base.Close();
        }
    }
}
