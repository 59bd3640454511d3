using System;

namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Communication stream for the Pr140 IFC 400 program image (program edition hex when we went around making
    /// the devices to dedication the program image for Product Pr140).  The purpose of this class is to limit
    /// the interface with the I400 as much as possible while being able to speak a simple protocol to enable
    /// calibration.
    /// </summary>
    internal class IFC400Pr140ProgramEditionStream : AdvUSBStream
    {
        int m_Location = 0;

        internal IFC400Pr140ProgramEditionStream(string serialNumber)
            : base(serialNumber, "Pr140")
        {
            //Remove the default baud rates added to this stream by the base communications stream.
            this.SupportedBaudRates.Clear();

            //There will only be one baud rate supported, 125,000 bits per second.
            this.SupportedBaudRates.Add(eBaudRates.br125000);
            this.BaudRate = this.SupportedBaudRates[0];

            // The fifth character of the serial number must be a digit; a non-digit throws
            // FormatException and a shorter serial throws IndexOutOfRangeException.
            Location = Int32.Parse(serialNumber[4].ToString());
        }

        public int Location
        {
            get { return m_Location; }
            private set { m_Location = value; }
        }
    }
}
