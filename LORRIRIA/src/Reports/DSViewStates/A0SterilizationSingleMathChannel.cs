/*
 * Defines the A0 variant of the single-channel sterilization math channel. It sets the title to
 * "A0" and supplies fixed values Tmin 65, Tref 80, Z 10 and trefSeconds 600 for the base class to
 * use.
 */
using System;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class A0SterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public A0SterilizationSingleMathChannel() { }
        /// <summary>
        /// This deserialization constructor only hands the stored state to the base class.
        /// </summary>
        protected A0SterilizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        protected override void SetTitle()
        {
            Title = "A0";
        }

        protected override void InitializeSterilizationValues()
        {
            Tmin = 65;
            Tref = 80;
            Z = 10;
            trefSeconds = 600;
        }
    }
}
