/*
 * Sets up a sterilization math channel with fixed constants: Tmin 100, Tref 250, Z 46.4 and
 * trefSeconds 60. Its title comes from the string resolver.
 */
using System;
using System.Text;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class FdSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public FdSterilizationSingleMathChannel() { }
        /// <summary>
        /// Deserialization constructor that hands the stored info to the base class constructor.
        /// </summary>
        protected FdSterilizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        protected override void SetTitle()
        {
            this.Title = StringResolver.GetString(1311423568);
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 250;
            this.Z = 46.4;

            this.trefSeconds = 60;  // by definition
        }
    }
}
