/*
 * Sets up a sterilization math channel with fixed constants: Tmin 100, Tref 121.11111111111, Z 10
 * and trefSeconds 60. Its title comes from the string resolver.
 */
using System;
using System.Text;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class F0SterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public F0SterilizationSingleMathChannel() { }
        /// <summary>
        /// Deserialization constructor that hands the stored info to the base class constructor.
        /// </summary>
        protected F0SterilizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        protected override void SetTitle()
        {
            this.Title = StringResolver.GetString(1311423529);
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 121.11111111111;
            this.Z = 10;

            this.trefSeconds = 60;  // by definition
        }
    }
}
