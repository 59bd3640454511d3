using VelleNix.Communications;
namespace VelleNix
{
    /// <summary>
    /// This device has a flash memory device with 128 sectors of
    /// 64kb each for a total memory size of 8 megabytes.
    /// </summary>
    internal class Length128BootloaderPR1000 : BootloaderPR1000
    {
        internal Length128BootloaderPR1000(CommStream stream) : base(stream)
        {
        }

        /// <summary>
        /// Returns the string representation of the object
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // This text is what the object shows as its string form, and it names the
            // memory-length variant.
            return "Length128";
        }
    }
}
