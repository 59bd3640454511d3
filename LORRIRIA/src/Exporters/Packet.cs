namespace LORRIRIA.Exporters
{
    /// <summary>
    /// One data packet of a PocketPCXML file: the data stream bytes written as decimal text with
    /// a trailing comma each, and the low byte of their sum.
    /// </summary>
    public class Packet
    {
        public int PackNumber;
        public string PackData = string.Empty;
        public int PackDataCheck;
    }
}
