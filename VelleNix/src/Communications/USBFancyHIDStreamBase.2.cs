/*
 * Adds green and red LED control to a USB HID stream through CP2110 calls, plus timed blinking.
 * Each enable property caches its state and writes to the hardware only on a change and only while
 * override is off. Override forces green on and red off, and clearing it restores the cached
 * states. A blink turns an LED on and arms a 125 ms one-shot timer whose callback turns both LEDs
 * off and, while repeats remain, blinks the primary LED again.
 */
using System.Security.Cryptography;
using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// Creates a basic USB HID stream.
    /// </summary>
    internal class USBFancyHIDStreamBase : USBHIDStreamBase, IHaveFancyLEDs
    {
        private Timer m_LEDBlinkTimer;
        volatile private bool m_LEDBlinkTimerRunning = false;
        /// <summary>
        /// Blinks still to run; PrimaryRepeatBlink sets it and each timer callback decrements it.
        /// </summary>
        volatile private int m_BlinkCount = 0;
        volatile private bool _primaryLEDEnable = false;
        volatile private bool _secondaryLEDEnable = false;
        volatile private bool _LEDOverride = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="USBFancyHIDStreamBase"/> class.
        /// </summary>
        internal USBFancyHIDStreamBase(string recvName, string sendName, params eBaudRates[] suppBaudRates)
            : base(recvName, sendName, suppBaudRates)
        {
            // Created without a due time, so it fires only after a blink call arms it.
            m_LEDBlinkTimer = new Timer(LEDBlinkTimerCallback);
        }

        internal override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                bool temp = value;
                base.IsBusy = value;

                // Sets both LEDs to the busy state; interface failures while writing them are
                // ignored so the busy flag still changes.
                try { PrimaryLEDEnable = temp; SecondaryLEDEnable = value; } catch (InterfaceException) { }
            }
        }

        #region IDispose

        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Zeroing the count stops the callback from re-blinking, and nulling the timer makes
            // later blink calls skip arming it.
            if (m_LEDBlinkTimer != null)
            {
                m_BlinkCount = 0;
                m_LEDBlinkTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_LEDBlinkTimer.Dispose();
                m_LEDBlinkTimer = null;
            }
        }

        #endregion

        protected void LEDBlinkTimerCallback(object state)
        {
            try
            {
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;

            // Example: PrimaryRepeatBlink(3) lights the LED; callbacks count down 2 and 1,
            // re-blinking after a 125 ms pause, and at 0 the LED stays off, giving three flashes.
            if (--m_BlinkCount > 0)
            {
                System.Threading.Thread.Sleep(125);
                PrimaryLEDBlink();
            }
            }
            catch (InterfaceException) { }
        }

        #region IVelleNixBlinkLeds Members

        /// <summary>
        /// blinkS the LED.
        /// </summary>
        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;
            if (!m_LEDBlinkTimerRunning)
            {
                if (m_LEDBlinkTimer != null)
                    m_LEDBlinkTimer.Change(125, Timeout.Infinite);
            }
        }


        /// <summary>
        /// Shares the primary's timer, so its callback turns both LEDs off and any re-blink is on
        /// the primary only.
        /// </summary>
        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!m_LEDBlinkTimerRunning)
            {
                if (m_LEDBlinkTimer != null)
                    m_LEDBlinkTimer.Change(125, Timeout.Infinite);
            }
        }

        #endregion


        #region IHavePrimaryLED Members

        /// <summary>
        /// Blinks the LED.
        /// </summary>
        /// <param name="count"></param>
        public void PrimaryRepeatBlink(int count)
        {
            m_BlinkCount = count;
            PrimaryLEDBlink();
        }

        public bool PrimaryLEDEnable
        {
            get { return _primaryLEDEnable; }
            set
            {
                // Repeated assignments of the same value cause no hardware writes.
                if (_primaryLEDEnable != value)
                {
                    _primaryLEDEnable = value;
                    if (!LEDOverride)
                    {
                        CP2110.SetGreenLED(USBHandle, value);
                        CP2110.SetGreenLED(USBHandle, value);
                    }
                }
            }
        }
        public bool SecondaryLEDEnable
        {
            get { return _secondaryLEDEnable; }
            set
            {
                if (_secondaryLEDEnable != value)
                {
                    _secondaryLEDEnable = value;
                    if (!LEDOverride)
                    {
                        Open();
                        CP2110.SetRedLED(USBHandle, value);
                    }
                }
            }
        }

        public bool LEDOverride
        {
            get
            {
                return _LEDOverride;
            }
            set
            {
                // In override, the cached states keep updating while hardware writes are skipped,
                // so clearing it shows the latest requested states.
                if (value == _LEDOverride)
                    return;

                _LEDOverride = value;
                
                if (_LEDOverride)
                {
                    CP2110.SetGreenLED(USBHandle, true);
                    CP2110.SetRedLED(USBHandle, false);
                }
                else
                {
                    CP2110.SetGreenLED(USBHandle, _primaryLEDEnable);
                    CP2110.SetRedLED(USBHandle, _secondaryLEDEnable);
                }
            }
        }

        #endregion
    }
}
