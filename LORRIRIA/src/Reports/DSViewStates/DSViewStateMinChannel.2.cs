/*
 * Defines a math channel that reports the smallest of several channel values. The title and
 * description come from resources.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMinChannel : DSViewStateMultiMathChannel
    {
        public DSViewStateMinChannel()
        {
            Title = MathChannelRes.MinChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.MinChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Values 2, 7 and 4 give 2. Enumerable.Min throws InvalidOperationException on an
            // empty list of doubles.
            return values.Min();
        }
    }
}
