namespace VelleNix.Communications
{
    internal interface ICOMStreamProvider
    {
        /// <summary>
        /// Gets the Name for the COM port
        /// </summary>
        string Type { get; }
        /// <summary>
        /// Gets or Sets the CommStream Object for the COM port
        /// </summary>
        CommStream Stream { get; set; }
        void DeviceSignalExit(Device device);
    }

    internal interface IHaveFancyLEDs
    {
        void PrimaryLEDBlink();    //!< Cause the device's green LED to blink once.
        void SecondaryLEDBlink();  //!< Cause the device's red LED to blink once.

        bool PrimaryLEDEnable { get; set; }  //!< Allow the device's green LED to blink without an explicit command.
        bool SecondaryLEDEnable { get; set; }    //!< Allow the device's red LED to blink without an explicit command.

        void PrimaryRepeatBlink(int seconds);

        /// <summary>
        /// Stop the LED from automatically cycling.
        /// </summary>
        bool LEDOverride { get; set; }
    }
    /// <summary>
    /// Same shape as System.EventHandler but a distinct type, so the two are not assignable to each
    /// other.
    /// </summary>
    internal delegate void DataReceivedHandler(object sender, System.EventArgs e);
    /// <summary>
    /// Unlike the other handlers this carries no sender; the Device argument alone identifies what
    /// changed.
    /// </summary>
    internal delegate void LoggerConnectionChangedEventHandler(Device device);
}
