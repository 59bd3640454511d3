/*
 * Command set with fixed send pacing, receive timeout and three retries, plus a configuration
 * length supplied by the caller.
 */
using VelleNix.Configuration;

namespace VelleNix.Commands
{
    class CommandOctPro : Command
    {
        internal CommandOctPro(int configurationLength)
        {
            RequiresValidation = false;

            ByteSendPauseDuration = 200;    // go fast, but not too fast
            ByteReceiveTimeout = 2000;
            DefaultRetries = 3;

            // Length comes from the caller rather than a fixed default.
            ConfigurationLength = configurationLength;
        }
        
        static System.Random randomNum = new System.Random();
    }
}
