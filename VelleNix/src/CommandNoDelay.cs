/*
 * Command2000Series variant that sends bytes with no pause between them.
 */
namespace VelleNix
{
    class CommandNoDelay : Command2000Series
    {
        internal CommandNoDelay() : base(true)
        {
            ByteSendPauseDuration = 0;  // less reliable
        }
    }
}
