/*
 * Defines a math channel that reports the standard deviation of several channel values. The title
 * and description come from resources.
 */
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathStandardDeviation : DSViewStateMultiMathChannel
    {
        public DSViewStateMathStandardDeviation()
        {
            Title = MathChannelRes.StandardDeviationChannelName;
        }

        public override string Description
        {
            get { return MathChannelRes.StandardDeviationChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // The calculation is delegated entirely to the StandardDeviation extension method
            // imported from MTCommon.Extensions, so its formula and empty-list behaviour are
            // decided there.
            return values.StandardDeviation();
        }
    }
}
