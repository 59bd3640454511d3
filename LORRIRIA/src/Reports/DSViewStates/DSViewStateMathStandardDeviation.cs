/*
 * Combines several channel values into one by taking their standard deviation, using the
 * StandardDeviation extension from MTCommon.Extensions. The title and description come from
 * resources.
 */
using System;
using System.Collections.Generic;
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathStandardDeviation : DSViewStateMultiMathChannel
    {
        public DSViewStateMathStandardDeviation()
        {
            Title = MathChannelRes.StandardDeviationChannelName;
        }

        protected DSViewStateMathStandardDeviation(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return MathChannelRes.StandardDeviationChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // The extension's own handling sets the result for empty or single-value input.
            return values.StandardDeviation();
        }
    }
}
