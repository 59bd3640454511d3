/*
 * Drives two LEDs and reads a pushbutton on a CP2102 USB bridge through its modem-control pins
 * rather than the data stream. The LED properties store the wanted state and, unless the override
 * is on, push both states to the device through SetOutputs, which opens the port first. A blink
 * lights an LED and arms a one-shot 20 ms timer whose callback switches both LEDs off. DataCheck,
 * polled by the base class timer while the port is open, watches CTS and raises PushbuttonPressed
 * once per press.
 */
using System;
using System.Threading;


using MTCommon.Programme;

namespace VelleNix.Communications.USB
{
	/// <summary>
	/// Custom commands to utilize CP2102 IO pins
	/// 
	/// </summary>
	internal abstract class AdvUSBStream : USBStreamBase, IHaveFancyLEDs
	{
		#region Public Types

		bool m_brighten = false;
		bool m_primaryLEDEnable;
		bool m_secondaryLEDEnable;
		/// <summary>
		/// One-shot timer created disabled; each Change(20, Infinite) makes it fire once, 20 ms
		/// later.
		/// </summary>
		System.Threading.Timer m_brightenTimer;
		PushbuttonEvent m_pushbuttonPressed;
        bool m_busy;
        bool m_LEDOverride;

        /// <summary>
        /// While true, blinks light the LED but do not arm the off timer, so the LED stays lit.
        /// </summary>
        bool Brighten
        {
            get { return m_brighten; }
            set { m_brighten = value; }
        }

        /// <summary>
        /// Brightens the primary LED for a blink.
        /// </summary>
        public void PrimaryLEDBlink()
        {
            PrimaryLEDEnable = true;

            if (!Brighten)
            {
                // Change restarts the countdown, so a second blink within 20 ms pushes the off
                // time back; when it fires, both LEDs go off, not only this one.
                m_brightenTimer.Change(20, Timeout.Infinite);
            }
        }

        public void PrimaryRepeatBlink(int index)
        {
        }


		/// <summary>
		/// Runs on a thread-pool thread; each setter writes to the device only if its value
		/// actually changes.
		/// </summary>
		protected void LEDBlinkTimerCallback(Object threadContext)
		{
			this.PrimaryLEDEnable = false;
			this.SecondaryLEDEnable = false;
		}

        /// <summary>
        /// Brightens the secondary LED for a blink.
        /// </summary>
        public void SecondaryLEDBlink()
        {
            SecondaryLEDEnable = true;

            if (!Brighten)
            {
                m_brightenTimer.Change(20, Timeout.Infinite);
            }
        }


		internal override void Close()
		{
			// Close is ignored while either LED is lit or the override is on, so the handle stays
			// open in those cases.
			if (!this.PrimaryLEDEnable && !this.SecondaryLEDEnable)
			{
				if( LEDOverride == false)
				{
					base.Close();
				}
			}
		}



		internal override void Open()
		{
			if (!IsOpen)
			{
				base.Open();

                // A fresh handle gets the current pin states reapplied; with the override on,
                // primary is forced on and secondary off.
                if (LEDOverride == false)
                {
                    this.SetOutputs(this.PrimaryLEDEnable, this.SecondaryLEDEnable);
                }
                else
                {
                    this.SetOutputs(true, false);
                }

            }
		}

        protected override void SetBaudRate()
        {
            if (IsOpen)
            {
                // base.Close bypasses the LED check above so the port always reopens, and Open
                // then reapplies the outputs at the new BaudRate.
                base.Close();
                Open();
            }
        }

        protected override void DataCheck()
        {
            base.DataCheck();

            CP2102_USB.sModemStatus modemStatus = CP2102_USB.GetModemStatus(USBHandle);
            // Edge detection: CTS held true over three polls raises one event with button 0; CTS
            // must go false before another press is reported.
            if (modemStatus.CTS == true)
            {
                if (m_pushbuttonDown == false)
                {
                    m_pushbuttonDown = true;
                    OnPushbuttonPressed(0);
                }
            }
            else
            {
                m_pushbuttonDown = false;
            }
        }
		#endregion
		

		#region Constructors
		/// <summary>
		/// Setup the initial state of the outputs
		/// </summary>
		/// <param name="serialNumber"></param>
		internal AdvUSBStream(string serialNumber, string deviceName)
			: base(serialNumber, deviceName, 
                new eBaudRates[] 
            { 
                eBaudRates.br300, eBaudRates.br600, eBaudRates.br1200, eBaudRates.br1600, eBaudRates.br2400, 
                eBaudRates.br4800, eBaudRates.br9600, eBaudRates.br19200, eBaudRates.br38400, eBaudRates.br57600, 
                eBaudRates.br115200, eBaudRates.br118745, eBaudRates.br120000, eBaudRates.br125000
            })
		{
			m_brightenTimer = new System.Threading.Timer(new System.Threading.TimerCallback(LEDBlinkTimerCallback), null, Timeout.Infinite, Timeout.Infinite);
            this.m_LEDOverride = false;

            this.m_pushbuttonDown = false;

			// SetOutputs calls Open, so the port is open once construction finishes.
			SetOutputs(false, false);
		}
        #endregion

		#region IHaveFancyLEDs Members

		public bool PrimaryLEDEnable
		{
			get { return m_primaryLEDEnable; }
			set
			{
				// Skipping unchanged values avoids redundant USB writes; with the override on,
				// only the stored state changes, and it is applied when the override is cleared.
				if (m_primaryLEDEnable != value)
				{
					m_primaryLEDEnable = value;
					if (!LEDOverride)
						SetOutputs(m_primaryLEDEnable, m_secondaryLEDEnable);
				}
			}
		}


		public bool SecondaryLEDEnable
		{
			get { return m_secondaryLEDEnable; }
			set
			{
				if (m_secondaryLEDEnable != value)
				{
					m_secondaryLEDEnable = value;
					if (!LEDOverride)
						SetOutputs(m_primaryLEDEnable, m_secondaryLEDEnable);
				}
			}
		}

        
		public bool LEDOverride
		{
            get
            {
                return m_LEDOverride;
            }
            set 
            {
                if (value != m_LEDOverride)
                {
                    m_LEDOverride = value;

                    // The override ignores the stored LED states and forces primary on, secondary
                    // off.
                    if (value == true)
                    {
                        this.SetOutputs(true, false);
                    }
                    else
                    {
                        this.SetOutputs(this.PrimaryLEDEnable, this.SecondaryLEDEnable);
                    }
                }
            }
		}

        /// <summary>
        /// Sets show busy to true and sets both leds to their on state.  Set to false to resupress this and set em back.
        /// </summary>
        internal override bool IsBusy
        {
            get
            {
                return m_busy;
            }
            set
            {
                m_busy = value;

                // call set outputs to clear and set the outputs 
                try
                {
                    // Secondary is set before primary; an InterfaceException from the device write
                    // is swallowed, so the busy flag still changes.
                    this.SecondaryLEDEnable = value;
                    this.PrimaryLEDEnable = value;
                }
                catch (InterfaceException)
                {
                }

            }
        }

        internal event PushbuttonEvent PushbuttonPressed { add { m_pushbuttonPressed += value; } remove { m_pushbuttonPressed -= value; } }
		

		#endregion


		#region Protected Members

		protected void SetOutputs( bool primaryEnable, bool secondaryEnable)
		{
			// these are not backwards.  primaryEnable == secondaryPin
			CP2102_USB.OutputStatusFlags primaryPin = secondaryEnable ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE : CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;
			CP2102_USB.OutputStatusFlags secondaryPin = primaryEnable ? CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE :  CP2102_USB.OutputStatusFlags.SI_HELD_INACTIVE;

			// Ensures a valid handle before writing the pins; if the port was closed, Open itself
			// calls SetOutputs with the stored states first.
			Open();

			CP2102_USB.SetFlowControl(
				USBHandle,
				CP2102_USB.InputStatusFlags.SI_STATUS_INPUT,
				secondaryPin,  // secondary pin has to be done first because of a problem with the driver. trys to assert RTS at the same time, and it thinks it's setting the secondary again.
				primaryPin,
				CP2102_USB.InputStatusFlags.SI_STATUS_INPUT,
				CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
		}

        protected void OnPushbuttonPressed(int buttonNumber)
        {
            // Copying to a local keeps a handler removed between the null check and the call from
            // causing a null invocation.
            PushbuttonEvent eventToHandle = m_pushbuttonPressed;
            if (eventToHandle != null)
                eventToHandle(this, new PushbuttonEventArgs(buttonNumber));
        }
		#endregion

        #region Private Members

        bool m_pushbuttonDown = false;

        #endregion

	}
}
