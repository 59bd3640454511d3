/*
 * Drives the two status LEDs of a CP2102-based USB stream by holding two flow-control output lines
 * active or inactive, and exposes a pushbutton event. The primary and secondary LED properties
 * store the wanted state and send both states to the device through SetOutputs unless the override
 * is on. The override forces primary on and secondary off until it is cleared. Blink calls switch
 * an LED on and arm a one-shot 20 ms timer whose callback turns both LEDs off. Setting the busy
 * flag lights or darkens both LEDs together.
 */
using System;
using System.Threading;

using VelleNix.Communications;

namespace VelleNix.Communications
{
    internal abstract class AdvUSBStream : USBStreamBase, IHaveFancyLEDs
    {
        /// <summary>
        /// Created without a due time, so it fires only after a blink call arms it.
        /// </summary>
        private Timer LEDTimer;
        private bool PriLEDBlinking;

        private bool _primaryLEDState;
        private bool _secondaryLEDState;
        /// <summary>
        /// Backing delegate for PushbuttonPressed, changed only through compare-and-swap in the
        /// accessors.
        /// </summary>
        private PushbuttonEvent _pushButtonPressed;
        private bool _busy;
        private bool _overrideLEDs;

        internal AdvUSBStream(string name, string desc, params eBaudRates[] baudRates)
            : base(name, desc, baudRates)
        {
            LEDTimer = new Timer(LEDBlinkTimerCallback);
        }

        internal event PushbuttonEvent PushbuttonPressed
        {
            add
            {
                PushbuttonEvent before;
                PushbuttonEvent after;
                // If another thread replaced the delegate between the read and the exchange,
                // CompareExchange returns a different value and the combine is retried against the
                // fresh delegate.
                do
                {
                    before = _pushButtonPressed;
                    after = (PushbuttonEvent)Delegate.Combine(before, value);
                } while (Interlocked.CompareExchange(ref _pushButtonPressed, after, before) != before);
            }
            remove
            {
                PushbuttonEvent before;
                PushbuttonEvent after;
                // Same retry loop as add, using Delegate.Remove.
                do
                {
                    before = _pushButtonPressed;
                    after = (PushbuttonEvent)Delegate.Remove(before, value);
                } while (Interlocked.CompareExchange(ref _pushButtonPressed, after, before) != before);
            }
        }

        #region Properties

        public bool PrimaryLEDEnable
        {
            get { return _primaryLEDState; }
            set
            {
                // Writing the same value again skips the USB call.
                if (_primaryLEDState != value)
                {
                    _primaryLEDState = value;
                    // While the override is on, the new state is only stored, and it is applied
                    // when the override is cleared.
                    if (!LEDOverride)
                    {
                        SetOutputs(_primaryLEDState, _secondaryLEDState);
                    }
                }
            }
        }

        public bool SecondaryLEDEnable
        {
            get { return _secondaryLEDState; }
            set
            {
                if (_secondaryLEDState != value)
                {
                    _secondaryLEDState = value;
                    if (!LEDOverride)
                    {
                        SetOutputs(_primaryLEDState, _secondaryLEDState);
                    }
                }
            }
        }

        public bool LEDOverride
        {
            get { return _overrideLEDs; }
            set
            {
                if (value == _overrideLEDs)
                    return;
                _overrideLEDs = value;
                // Enabling forces primary on and secondary off; disabling sends the stored states,
                // so a stored (false, true) is sent as is.
                if (_overrideLEDs)
                    SetOutputs(true, false);
                else
                    SetOutputs(_primaryLEDState, _secondaryLEDState);
            }
        }

        #endregion Properties

        internal override bool IsBusy
        {
            get { return _busy; }
            set
            {
                if (value == _busy)
                    return;
                _busy = value;
                try
                {
                    // Both states follow the busy flag and are written straight to the device
                    // without consulting the override; an InterfaceException from an overriding
                    // SetOutputs is swallowed so the busy change itself still takes effect.
                    _primaryLEDState = _secondaryLEDState = value;
                    SetOutputs(_primaryLEDState, _secondaryLEDState);
                }
                catch (InterfaceException)
                {
                }
            }
        }

        #region Methods

        public void PrimaryRepeatBlink(int pRepeatBlink)
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread and turns both LEDs off through the properties, so the
        /// override check still applies.
        /// </summary>
        protected void LEDBlinkTimerCallback(Object state)
        {
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;
        }

        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;
            // While PriLEDBlinking is false, each blink rearms the timer to fire once after 20 ms,
            // so both LEDs go dark 20 ms after the latest blink.
            if (!PriLEDBlinking)
                LEDTimer.Change(20, Timeout.Infinite);
        }

        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!PriLEDBlinking)
                LEDTimer.Change(20, Timeout.Infinite);
        }

        protected override void SetBaudRate()
        {
            CP2102_USB.SetBaudRate(USBHandle, BaudRate);
        }

        public override void Dispose()
        {
            // Closes the stream before the base disposal runs.
            base.Close();
            base.Dispose();
        }

        protected virtual void SetOutputs(bool primary, bool secondary)
        {
            // Each bool maps to holding one output line active or inactive.
            CP2102_USB.OutputStatusFlags setPrimary = primary ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;
            CP2102_USB.OutputStatusFlags setSecondary = secondary ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;

            try
            {
                // Opens the stream first so the handle is usable; the flow-control call then sets
                // both output lines in one request and passes None for every input flag.
                Open();
                CP2102_USB.SetFlowControl(USBHandle, CP2102_USB.InputStatusFlags.None, setPrimary, setSecondary, CP2102_USB.InputStatusFlags.None, CP2102_USB.InputStatusFlags.None);
            }
            catch (InterfaceException e)
            {
                // Interface errors are logged and not rethrown, so a failed LED update does not
                // reach callers.
                DebugOut.WriteLine("WARNING", "caught exception trying to set Ultra (" + Name + ") LEDs: " + e.GetBaseException().Message);
            }
        }

        #endregion Methods
    }
}
