/*
 * Defines an automatic 2000-series command that fixes the byte-send pause at 1, both on itself and
 * on every packet struct it reads.
 */
namespace VelleNix
{
    internal class CommandUltrashock : Command2000Series
    {
        #region Constructors

        /// <summary>
        /// Automatic command.
        /// </summary>
        internal CommandUltrashock()
            : base(true)
        {
            ByteSendPauseDuration = 1;
        }

        #endregion Constructors

        #region Methods

        internal override CommandStruct ReadPacket(int offset, int count)
        {
            CommandStruct s = base.ReadPacket(offset, count);
            // Replaces whatever pause the base read put into the struct.
            s.ByteSendPauseDuration = 1;
            return s;
        }

        #endregion Methods
    }
}
