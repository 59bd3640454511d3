/*
 * Combines several channel values into one by taking their arithmetic mean. The title and
 * description come from resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMathAverage : DSViewStateMultiMathChannel
    {
        public DSViewStateMathAverage()
        {
            Title = MathChannelRes.AverageChannelName;
        }

        protected DSViewStateMathAverage(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return MathChannelRes.AverageChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Enumerable.Average throws InvalidOperationException on an empty list. For example,
            // 2, 4 and 9 give 5.
            return values.Average();
        }
    }
}
