/*
 * Defines a math channel that reports the largest of several channel values. The title and
 * description come from resources.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMaxChannel : DSViewStateMultiMathChannel
    {
        public DSViewStateMaxChannel()
        {
            Title = MathChannelRes.MaxChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.MaxChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Values 2, 7 and 4 give 7. Enumerable.Max throws InvalidOperationException on an
            // empty list of doubles.
            return values.Max();
        }
    }
}
