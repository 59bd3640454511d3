/*
 * Sets up a sterilization math channel with fixed constants: Tmin 100, Tref 170, Z 20 and
 * trefSeconds 60. Its title comes from the string resolver.
 */
using System;
using System.Text;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class FhSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public FhSterilizationSingleMathChannel() { }
        /// <summary>
        /// Deserialization constructor that hands the stored info to the base class constructor.
        /// </summary>
        protected FhSterilizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        protected override void SetTitle()
        {
            this.Title = StringResolver.GetString(1311434591);
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 170;
            this.Z = 20;

            this.trefSeconds = 60;  // by definition
        }
    }
}
