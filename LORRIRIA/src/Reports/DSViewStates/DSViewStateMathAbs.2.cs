/*
 * Defines a math channel that combines several channel values into their Euclidean magnitude. The
 * title and description come from resources.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathAbs : DSViewStateMultiMathChannel
    {
        public DSViewStateMathAbs()
        {
            Title = MathChannelRes.AbsoluteValueChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.AbsoluteValueChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // This squares each value, sums the squares and takes the root. For example, 3 and 4
            // give √25 = 5, and an empty list gives 0.
            return Math.Sqrt(values.Sum(a => Math.Pow(a, 2)));
        }
    }
}
