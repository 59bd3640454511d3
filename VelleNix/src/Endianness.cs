namespace VelleNix
{
    /// <summary>
    /// Byte order of a multi-byte value as a device stores it.
    /// </summary>
    public enum Endianness
    {
        /// <summary>
        /// Least significant byte first.
        /// </summary>
        LittleEndian,

        /// <summary>
        /// Most significant byte first.
        /// </summary>
        BigEndian
    }
}
