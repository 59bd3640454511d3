/*
 * Defines a math channel that reports the spread between the largest and smallest of several
 * channel values.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathDelta : DSViewStateMultiMathChannel
    {
        public DSViewStateMathDelta()
        {
            Title = MathChannelRes.DeltaChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.DeltaChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Values 2, 7 and 4 give 7 − 2 = 5, and a single value gives 0. Max and Min throw
            // InvalidOperationException on an empty list.
            return values.Max() - values.Min();
        }
    }
}
