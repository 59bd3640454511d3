/*
 * Drives a CP2102-based IFC200A stream with two LEDs. The primary LED is on latch 4 and the
 * secondary on latch 2. Both are active low, so enabling writes false. The enable properties cache
 * state and touch hardware only on a change while override is off. Blink calls re-arm
 * m_ledBlinker, when it is set, as a one-shot 125 ms timer whose callback switches the LEDs off.
 */
using System.Threading;
namespace VelleNix.Communications
{
    /// <summary>
    /// Represents a Vellenix USB device stream
    /// </summary>
    internal class USBFancyStream : USBStreamBase, IHaveFancyLEDs
    {
        /// <summary>
        /// Passes an empty baud-rate list, so the base class gets no rates from this constructor.
        /// </summary>
        internal USBFancyStream(string serial)
            : base(serial, USBDevice.IFC200A.ToString(), new eBaudRates[0])
        {
        }

        /// <summary>
        /// Puts the rate a search tries on the open port, as the docking stations do.
        /// </summary>
        protected override void SetBaudRate()
        {
            CP2102_USB.SetBaudRate(USBHandle, BaudRate);
        }

        #region Private Fields
        
        /// <summary>
        /// One-shot use: Change(125, Infinite) fires the callback a single time per arming.
        /// </summary>
        private System.Threading.Timer            m_ledBlinker = null;

        private bool                              _LEDBlinking                          = false;
        private int                               _LEDRepeatCount                       = 0;

        private bool                              _PrimaryLEDEnabled                    = false;
        private bool                              _SecondaryLEDEnabled                  = false;
        
        private bool                              _LEDOverride                          = false;
        #endregion

        #region Protected Properties

        /// <summary>
        /// The base value is set first and the LEDs mirror it. InterfaceException is swallowed, so
        /// the busy flag still changes when the device cannot be reached.
        /// </summary>
        internal override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                base.IsBusy = value;
                try
                {
                    PrimaryLEDEnable = SecondaryLEDEnable = value;
                }
                catch (InterfaceException) { }
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Zeroing the repeat count first means a callback already running decrements to -1 and
        /// does not re-arm the timer.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_ledBlinker != null)
            {
                _LEDRepeatCount = 0;
                m_ledBlinker.Change(Timeout.Infinite, Timeout.Infinite);
                m_ledBlinker.Dispose();
                m_ledBlinker = null;
            }
        }

        #endregion
        
        #region Protected

        /// <summary>
        /// Trace for PrimaryRepeatBlink(3): count 3, LED on. Each callback switches off,
        /// decrements, and if still positive sleeps 125 ms and blinks again. Counts go 2, 1, 0,
        /// giving three blinks. The sleep blocks the timer thread to supply the off time.
        /// </summary>
        protected void LEDBlinkTimerCallback(object state)
        {
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;
            _LEDRepeatCount--;

            if (_LEDRepeatCount > 0)
            {
                System.Threading.Thread.Sleep(125);
                PrimaryLEDBlink();
            }
        }

        #endregion
        
        #region IHaveFancyLEDs

        /// <summary>
        /// Blinks the primary LED.
        /// </summary>
        public void PrimaryLEDBlink()
        {
            // Only switches the LED on; the timer callback is what switches it off.
            PrimaryLEDEnable = true;
            if (!_LEDBlinking)
            {
                if (m_ledBlinker != null)
                {
                    m_ledBlinker.Change(125, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Blinks the secondary LED.
        /// </summary>
        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!_LEDBlinking)
            {
                if (m_ledBlinker != null)
                {
                    m_ledBlinker.Change(125, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Repeats blinking of the primary LED
        /// </summary>
        /// <param name="timesToBlink">The number of times the primary LED will blink</param>
        public void PrimaryRepeatBlink(int timesToBlink)
        {
            // A count of 1, 0 or negative still gives one blink, because PrimaryLEDBlink runs
            // unconditionally and the callback stops once the count drops to zero or below.
            _LEDRepeatCount = timesToBlink;
            PrimaryLEDBlink();
        }

        /// <summary>
        /// Controls the primary LED.
        /// </summary>
        public bool PrimaryLEDEnable
        {
            get
            {
                return _PrimaryLEDEnabled;
            }
            set
            {
                // Writing the same value does nothing, so no Open() or latch write happens.
                if (_PrimaryLEDEnabled != value)
                {
                    _PrimaryLEDEnabled = value;
                    // Under override the new state is only recorded; clearing the override writes
                    // it to the latch.
                    if (!LEDOverride)
                    {
                        Open();
                        CP2102_USB.SetLatch(USBHandle, 4, !value); 
                    }
                }
            }
        }


        /// <summary>
        /// Controls the secondary LED.
        /// </summary>
        public bool SecondaryLEDEnable
        {
            get
            {
                return _SecondaryLEDEnabled;
            }
            set
            {
                if (_SecondaryLEDEnabled != value)
                {
                    _SecondaryLEDEnabled = value;
                    if (!LEDOverride)
                    {
                        Open();
                        CP2102_USB.SetLatch(USBHandle, 2, !value); 
                    }
                }
            }
        }

        /// <summary>
        /// Controls whether or not the LED work or not.
        /// </summary>
        public bool LEDOverride
        {
            get
            {
                return _LEDOverride;
            }
            set
            {
                if (value != _LEDOverride)
                {
                    _LEDOverride = value;

                    // Override forces primary on and secondary off regardless of the cached
                    // states.
                    if (_LEDOverride)
                    {
                        CP2102_USB.SetLatch(USBHandle, 4, false); //(On)
                        CP2102_USB.SetLatch(USBHandle, 2, true);  //(Off)
                    }
                    else
                    {
                        // Leaving override restores whatever states were recorded while it was
                        // active.
                        CP2102_USB.SetLatch(USBHandle, 4, !_PrimaryLEDEnabled); 
                        CP2102_USB.SetLatch(USBHandle, 2, !_SecondaryLEDEnabled); 
                    }  
                }
            }
        }
        #endregion
    }
}
