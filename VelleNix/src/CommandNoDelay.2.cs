/*
 * Defines an automatic 2000-series command that sets the byte-send pause to zero after base
 * construction.
 */
namespace VelleNix
{
    internal class CommandNoDelay : Command2000Series
    {
        #region Constructors

        /// <summary>
        /// Automatic command.
        /// </summary>
        internal CommandNoDelay()
            : base(true)
        {
            ByteSendPauseDuration = 0;
        }

        #endregion Constructors
    }
}
