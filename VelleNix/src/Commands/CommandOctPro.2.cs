using System;

namespace VelleNix.Commands
{
    internal class CommandOctPro : Command
    {
        /// <summary>
        /// Shared across instances so separate commands do not start from the same seed.
        /// </summary>
        private static Random rand = new Random();

        /// <summary>
        /// Creates a command to that reads a certain number of bytes from the machine's 
        /// flash.
        /// </summary>
        /// <param name="configLength">The number of bytes the machine will send to the PC.</param>
        internal CommandOctPro(int configLength)
        {
            // These commands skip validation and send slowly, with 200 per byte and a 2000 receive
            // timeout, retried up to 3 times.
            RequiresValidation = false;
            ByteSendPauseDuration = 200;
            ByteReceiveTimeout = 2000;
            DefaultRetries = 3;
            ConfigurationLength = configLength;
        }
    }
}
