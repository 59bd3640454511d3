/*
 * Combines several channel values into one by taking the square root of the sum of their squares,
 * which is the magnitude of the values treated as a vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathAbs : DSViewStateMultiMathChannel
    {
        public DSViewStateMathAbs()
        {
            Title = MathChannelRes.AbsoluteValueChannelName;
        }

        protected DSViewStateMathAbs(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return MathChannelRes.AbsoluteValueChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // For example, 3 and -4 give sqrt(9+16) = 5. An empty list gives 0.
            return Math.Sqrt(values.Sum(val => Math.Pow(val, 2)));
        }
    }
}
