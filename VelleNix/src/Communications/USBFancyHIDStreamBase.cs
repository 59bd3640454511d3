using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// The subset of USB connected data loggers that support the status LEDs
    /// </summary>
    internal class USBFancyHIDStreamBase : USBHIDStreamBase, IHaveFancyLEDs
    {
        #region Fields

        #region Members

        Timer LEDTimer;

        bool searching;

        int LEDBlinkCount;

        bool primaryLEDEnable;

        bool secondaryLEDEnable;

        bool LEDOverrideField;

        #endregion Members

        #endregion Fields

        #region Constructor(s)

        /// <summary>
        /// Configures our LEDTimer
        /// </summary>
        internal USBFancyHIDStreamBase(string hidDevicePath, string libraryInstance, params eBaudRates[] supportedRates)
            : base(hidDevicePath, libraryInstance, supportedRates)
        {
            // No due time is set; only the blink methods arm it.
            LEDTimer = new Timer(LEDBlinkTimerCallback);
        }

        #endregion Constructor(s)

        #region Properties

        bool Searching
        {
            get => searching;
            set => searching = value;
        }

        internal override bool IsBusy 
        { 
            get => base.IsBusy; 
            set
            {
                //enable the primary LED only when the data logger is being 
                //talked to.  This indicates to the user that the data logger is doing something.
                base.IsBusy = value;
                // An LED failure must not undo the busy flag already set above.
                try
                {
                    SecondaryLEDEnable = value;
                    PrimaryLEDEnable = value;
                }
                catch (InterfaceException)
                {
                    //ignored, best effort.
                }
            }
        }

        #endregion Properties

        #region Overrides

        public override void Dispose()
        {
            base.Dispose();
            if (LEDTimer != null)
            {
                //turn off LED blinking if it's enabled.
                LEDBlinkCount = 0;
                // The count is zeroed first, so a callback already running decrements it below 1
                // and does not start another blink.
                LEDTimer.Change(Timeout.Infinite, Timeout.Infinite);
                LEDTimer.Dispose();
                LEDTimer = null;
            }
        }

        #endregion Overrides

        #region Methods

        #region Protected

        protected void LEDBlinkTimerCallback(object _)
        {
            try
            {
            //turn off the LEDs
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;
            //timer may have been cancelled in between getting in this callback
            //and turning off the LEDs.  Check it out, and then cancel.
            int count;
            // Example: PrimaryRepeatBlink(3) gives three flashes, each 125 ms on and 125 ms off;
            // the count goes 2, 1, 0. A count of 0 or 1 gives one flash. Both LEDs are switched
            // off on every tick.
            if ((count = --LEDBlinkCount) > 0)
            {
                //delay for a bit, then turn the lights back on.
                Thread.Sleep(125);
                PrimaryLEDBlink();
            }
            }
            catch (InterfaceException)
            {
                //ignored, best effort.
            }
        }

        #endregion Protected

        #region Public

        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;
            // While Searching is true, the LED is left lit and no timer is armed to turn it off.
            if (!Searching)
            {
                //This is okay, we set this to null in Dispose() when this is gone forever.
                LEDTimer?.Change(125, Timeout.Infinite);
            }
        }

        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!Searching)
            {
                //This is okay, we set this to null in Dispose() when this is gone forever.
                LEDTimer?.Change(125, Timeout.Infinite);
            }
        }

        public void PrimaryRepeatBlink(int count)
        {
            LEDBlinkCount = count;
            PrimaryLEDBlink();
        }
        #endregion Public

        #endregion Methods

        #region FancyLED.cs

        #region Properties

        /// <summary>
        /// Control the green LED on the USB connected data logger
        /// </summary>
        public bool PrimaryLEDEnable
        {
            get => primaryLEDEnable;
            set
            {
                // The stored state changes even under override, so clearing the override restores
                // the latest value; hardware is written only on a change.
                if (primaryLEDEnable != value)
                {
                    primaryLEDEnable = value;
                    if (!LEDOverride)
                    {
                        CP2110.SetGreenLED(USBHandle, value);
                        CP2110.SetGreenLED(USBHandle, value);
                    }
                }
            }
        }

        /// <summary>
        /// Control the red LED on the USB connected data logger
        /// </summary>
        public bool SecondaryLEDEnable
        {
            get => secondaryLEDEnable;
            set
            {
                if (secondaryLEDEnable != value)
                {
                    secondaryLEDEnable = value;
                    if (!LEDOverride)
                    {
                        Open();
                        CP2110.SetRedLED(USBHandle, value);
                    }
                }
            }
        }

        /// <summary>
        /// The device overrides the LEDs on the hid controller.
        /// While LEDOverride is enabled the green LED is on and the red LED is off;
        /// the stored LED states are restored when it is disabled.
        /// </summary>
        public bool LEDOverride
        {
            get => LEDOverrideField;
            set
            {
                // Nothing is sent to the controller when the value is unchanged.
                if (value == LEDOverrideField)
                    return;
                LEDOverrideField = value;

                if (LEDOverrideField)
                {
                    CP2110.SetGreenLED(USBHandle, true);
                    CP2110.SetRedLED(USBHandle, false);
                }
                else
                {
                    // Restores the states the setters kept recording while the override was on.
                    CP2110.SetGreenLED(USBHandle, primaryLEDEnable);
                    CP2110.SetRedLED(USBHandle, secondaryLEDEnable);
                }
            }
        }

        #endregion Properties

        #endregion FancyLED.cs
    }
}
