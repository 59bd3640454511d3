namespace VelleNix.Communications
{
    /// <summary>
    /// Stream of a logger or interface on a COM port, searched at the common serial rates.
    /// </summary>
    internal class COMPortStream : SerialStream
    {
        internal COMPortStream(string portName)
            : base(portName, "COM", eBaudRates.br9600, eBaudRates.br19200, eBaudRates.br38400, eBaudRates.br57600, eBaudRates.br115200)
        {
        }
    }
}
