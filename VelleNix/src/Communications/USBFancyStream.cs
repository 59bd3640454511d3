using System.IO.Ports;
using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// LEDs are driven through latches with inverted logic: pin 4 is the primary LED, pin 2 the
    /// secondary, and writing false lights them.
    /// </summary>
    internal class USBFancyStream : USBStreamBase, IHaveFancyLEDs
    {
        private System.Threading.Timer LEDTimer;    // The timer is used in case multiple LED blinks are 'queued', as we can't use a Thread.Sleep() in the blink functions.

        /// <summary>
        /// Used to determine if there is a background process that uses the LEDs so we don't mess it up with manual control
        /// </summary>
        private bool IsAsyncTask;
        private int LEDTimes;   // number of times for the LED to blink
        private bool PLEDEnable;
        private bool SLEDEnable;
        private bool OurLED;

        internal override bool IsBusy
        {
            get { return base.IsBusy; }
            set
            {
                // This is captured before base.IsBusy changes. Setting busy lights both LEDs only
                // if the primary was already on, and clearing busy turns both off.
                bool val = value && PrimaryLEDEnable; // don't overwrite them if they're both off in the intermediary time
                base.IsBusy = value;
                try
                {
                    PrimaryLEDEnable = SecondaryLEDEnable = value && val;
                }
                catch (InterfaceException) { } // this stream can be disposed while the device is still connected. If we attempt to change the state after it's been disposed, it just fails silently
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (LEDTimer != null)
            {
                // LEDTimes is zeroed before the timer stops, so a callback already running does
                // not queue another blink.
                LEDTimes = 0; // don't keep blinking after we close the stream
                LEDTimer.Change(Timeout.Infinite, Timeout.Infinite);
                LEDTimer.Dispose();
                LEDTimer = null;
            }
        }

        /// <summary>
        /// Each pass turns both LEDs off and re-arms through PrimaryLEDBlink while LEDTimes stays
        /// positive. PrimaryRepeatBlink(3) gives three 125 ms on phases separated by 125 ms off,
        /// and a count of 0 or 1 gives a single blink.
        /// </summary>
        protected void LEDBlinkTimerCallback(object temp)   // Act as a blinking LED in the background (as blocking calls don't work in this case) and queue the others behind it
        {
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;
            if ((--LEDTimes) > 0) // check to see if any others are queue
            {
                Thread.Sleep(125); // wait 125ms then turn it back on
                PrimaryLEDBlink();
            }
        }

        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;
            // While IsAsyncTask is set, or with no timer, nothing here schedules the off phase, so
            // the LED stays on.
            if (!IsAsyncTask) // check if something else is using the LEDs in the background
            {
                if (LEDTimer != null) // check to see if the timer is active
                    LEDTimer.Change(125, Timeout.Infinite);
            }
        }

        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!IsAsyncTask) // check if something else is using the LEDs in the background
            {
                if (LEDTimer != null) // check to see if the timer is active
                    LEDTimer.Change(125, Timeout.Infinite);
            }
        }

        public void PrimaryRepeatBlink(int num)
        {
            LEDTimes = num;
            PrimaryLEDBlink();
        }

        public bool PrimaryLEDEnable
        {
            get { return PLEDEnable; }
            set
            {
                // The cached value updates even under LEDOverride, so releasing the override
                // restores it. Hardware is written only when the value changes.
                if (PLEDEnable != value)
                {
                    PLEDEnable = value;
                    if (!OurLED) // check if something else is changing the values
                    {
                        Open();
                        CP2102_USB.SetLatch(USBHandle, (byte)4, !value);
                    }
                }
            }
        }

        public bool SecondaryLEDEnable
        {
            get { return SLEDEnable; }
            set
            {
                if (SLEDEnable != value)
                {
                    SLEDEnable = value;
                    if (!OurLED) // check if something else is changing the values
                    {
                        Open();
                        CP2102_USB.SetLatch(USBHandle, (byte)2, !value);
                    }
                }
            }
        }

        /// <summary>
        /// Use to enable FancyDevice to take over overwrite changes to LEDs.
        /// </summary>
        public bool LEDOverride
        {
            get { return OurLED; }
            set
            {
                if (value == OurLED)
                {
                    return;
                }
                OurLED = value;
                // The override forces pin 4 false and pin 2 true, whatever the cached states are.
                if (OurLED) // this will overwrite whatever they currently are
                {
                    CP2102_USB.SetLatch(USBHandle, (byte)4, false);
                    CP2102_USB.SetLatch(USBHandle, (byte)2, true);
                }
                else // if we're taking them back over, reset to the 'cached' values
                {
                    CP2102_USB.SetLatch(USBHandle, (byte)4, !PLEDEnable);
                    CP2102_USB.SetLatch(USBHandle, (byte)2, !SLEDEnable);
                }
            }
        }
    }
}
