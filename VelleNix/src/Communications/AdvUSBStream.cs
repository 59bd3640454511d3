/*
 * Drives two output lines of a USB serial bridge through the CP2102_USB helper, exposed as a
 * primary and a secondary LED. The enable properties store the wanted state and push both values
 * through SetOutputs, which opens the port and writes GPIO latches on a CP2102N or modem and line
 * control outputs on other chips. LEDOverride holds primary on and secondary off while set, IsBusy
 * forces both to its value, and a one-shot timer switches both off after a blink.
 */
using System;
using System.Threading;

namespace VelleNix.Communications
{
    internal abstract class AdvUSBStream : USBStreamBase, IHaveFancyLEDs
    {
        private bool _PrimaryLEDEnable;
        private bool _SecondaryLEDEnable;
        private Timer LEDBlinkTimer;
        private bool OutputsUpdating;

        private PushbuttonEvent _event_PushbuttonPressed;
        internal event PushbuttonEvent PushbuttonPressed
        {
            // Handlers live in one multicast delegate field that add and remove rebuild with
            // Delegate.Combine and Delegate.Remove.
            add { _event_PushbuttonPressed = (PushbuttonEvent)Delegate.Combine(_event_PushbuttonPressed, value); }
            remove { _event_PushbuttonPressed = (PushbuttonEvent)Delegate.Remove(_event_PushbuttonPressed, value); }
        }

        private bool _IsBusy;
        private bool _OverridePrimaryLED;

        internal AdvUSBStream(string portname, string loggerId, params eBaudRates[] baudRateParams) : base(portname, loggerId, baudRateParams)
        {
            // Created unarmed, since this Timer constructor uses an infinite due time and period,
            // so the callback runs only after a blink calls Change.
            LEDBlinkTimer = new Timer(LEDBlinkTimerCallback);
        }

        private bool Outputs { get => OutputsUpdating; set => OutputsUpdating = value; }

        public bool PrimaryLEDEnable
        {
            get
            {
                return _PrimaryLEDEnable;
            }
            set
            {
                if (_PrimaryLEDEnable != value)
                {
                    _PrimaryLEDEnable = value;
                    // While the override is on, the new state is only stored, and it is written
                    // out when the override is cleared.
                    if(!LEDOverride)
                        SetOutputs(_PrimaryLEDEnable, _SecondaryLEDEnable);
                }
            }
        }

        public bool SecondaryLEDEnable
        {
            get
            {
                return _SecondaryLEDEnable;
            }
            set
            {
                if (_SecondaryLEDEnable != value)
                {
                    _SecondaryLEDEnable = value;
                    if (!LEDOverride)
                        SetOutputs(_PrimaryLEDEnable, _SecondaryLEDEnable);
                }


            }
        }


        public bool LEDOverride
        {
            get => _OverridePrimaryLED;
            set
            {
                if (value == _OverridePrimaryLED) return; //No Change
                _OverridePrimaryLED = value;
                if (_OverridePrimaryLED)
                {
                    SetOutputs(true, false); //Indicates readings collected
                }
                else
                {
                    SetOutputs(PrimaryLEDEnable, SecondaryLEDEnable); //Restore State
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so both LEDs follow the busy flag even while
        /// LEDOverride is set. The stored enable states are overwritten, so clearing busy leaves
        /// both off rather than restoring what was there before.
        /// </summary>
        internal override bool IsBusy { get => _IsBusy; set { if (value == _IsBusy) return; _IsBusy = value; try { this._SecondaryLEDEnable = value; this._PrimaryLEDEnable = value; SetOutputs(_PrimaryLEDEnable, _SecondaryLEDEnable); } catch (InterfaceException) { } } }


        public void PrimaryRepeatBlink(int seconds)
        {
        }

        protected void LEDBlinkTimerCallback(object state)
        {
            // Clears both LEDs even if only one was blinked, and going through the properties
            // keeps LEDOverride respected.
            PrimaryLEDEnable = false;
            SecondaryLEDEnable = false;
        }

        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;
            if (!Outputs)
                LEDBlinkTimer.Change(20, Timeout.Infinite);
        }


        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;
            if (!Outputs)
                LEDBlinkTimer.Change(20, Timeout.Infinite);
        }




        protected override void SetBaudRate()
        {
            CP2102_USB.SetBaudRate(USBHandle, BaudRate);
        }

        public override void Dispose()
        {
            base.Close();
            base.Dispose();
        }

        protected virtual void SetOutputs(bool primaryLEDEnable, bool secondaryLEDEnable)
        {
            CP2102_USB.OutputStatusFlags mydwModemStatusMask;
            try
            {
                // Opened first because every call below uses USBHandle.
                Open();

                if (CP2102_USB.IsCP2102N(USBHandle))
                {
                    // Latch values are passed inverted, so an enabled LED writes false to latch 6
                    // (primary) or latch 5 (secondary).
                    CP2102_USB.SetLatch(USBHandle, 6, !primaryLEDEnable);
                    CP2102_USB.SetLatch(USBHandle, 5, !secondaryLEDEnable);
                }
                else
                {
                    // On other chips the two states map to the modem-status and line-control
                    // outputs, held active or inactive.
                    mydwModemStatusMask = primaryLEDEnable ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;

                    var mydwLineControlMask = (secondaryLEDEnable ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE);

                    //Note SI_STATUS_INPUT means this pin is excluded from update and therefore not actually floating.
                    CP2102_USB.SetFlowControl(USBHandle, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, mydwModemStatusMask, mydwLineControlMask, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
                }
            }
            catch (InterfaceException e)
            {
                // Failures are logged and not rethrown, so this implementation hands no
                // InterfaceException to the property setters.
                DebugOut.WriteLine(nameof(SetOutputs), $"Port {Name} failed SetOutputs() with exception {e.GetBaseException().Message}");
            }
        }
    }
}
