using VelleNix.Communications;
namespace VelleNix
{
    /// <summary>
    /// Bootloader for the Length256 variant of the PR1000.
    /// </summary>
    internal class Length256BootloaderPR1000 : BootloaderPR1000
    {
        internal Length256BootloaderPR1000(CommStream stream) : base(stream)
        {
        }

        /// <summary>
        /// Returns the string representation of the object
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Returned as the string form, which separates this variant from the other memory
            // lengths.
            return "Length256";
        }
    }
}
