/*
 * Lists standard serial baud rates whose values are the rates themselves, and a flag set that
 * chooses which interface kinds to search.
 */
namespace VelleNix.Communications
{
    /// <summary>
    /// Casting a member to int gives the rate directly; for example (int)eBaudRates.br9600 is 9600.
    /// </summary>
    internal enum eBaudRates
    {
        br600 = 600,
        br1200 = 1200,
        br2400 = 2400,
        br4800 = 4800,
        br9600 = 9600,
        br19200 = 19200,
        br28800 = 28800,
        br38400 = 38400,
        br57600 = 57600,
        br115200 = 115200,
        br125000 = 125000,
        br230400 = 230400,
        br250000 = 250000,
        br460800 = 460800,
        br500000 = 500000,
        br921600 = 921600,
        br1000000 = 1000000
    }

    /// <summary>
    /// Interface Type Search By
    /// </summary>
    [System.Flags]
    public enum SearchInterfaces
    {
        None = 0,
        COM = 1,
        /// <summary>
        /// COM | USB is 3 and searches both kinds.
        /// </summary>
        USB = 2
    }
}
