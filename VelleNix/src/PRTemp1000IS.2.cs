/*
 * Renames the PRTemp1000 logger as PRTemp1000IS and leaves all other behaviour to the base class.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

using sint16 = System.Int16;
using uint8 = System.Byte;
using uint16 = System.UInt16;


namespace VelleNix
{
	internal class PRTemp1000IS : PRTemp1000
	{
        internal PRTemp1000IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Sets Name, Description and DefaultID itself without calling the base.
        /// </summary>
        protected override void InitializeName() { Name = "PRTemp1000IS"; Description = "Multi-Channel Pressure and Temperature"; DefaultID = "PRTEMPXXXXXXXX"; }
    }
}
