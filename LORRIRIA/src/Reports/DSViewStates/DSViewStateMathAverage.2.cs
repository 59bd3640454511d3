/*
 * Defines a math channel that reports the arithmetic mean of several channel values. The title and
 * description come from resources.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathAverage : DSViewStateMultiMathChannel
    {
        public DSViewStateMathAverage()
        {
            Title = MathChannelRes.AverageChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.AverageChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Values 2, 4 and 9 give 15 / 3 = 5. Enumerable.Average throws
            // InvalidOperationException on an empty list.
            return values.Average();
        }
    }
}
