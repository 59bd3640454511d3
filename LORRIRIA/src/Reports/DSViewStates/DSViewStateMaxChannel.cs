/*
 * Combines several channel values into one by keeping the largest. The title and description come
 * from resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateMaxChannel : DSViewStateMultiMathChannel
    {
        public DSViewStateMaxChannel()
        {
            Title = MathChannelRes.MaxChannelName;
        }

        protected DSViewStateMaxChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return MathChannelRes.MaxChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Enumerable.Max on doubles throws InvalidOperationException for an empty list. For
            // example, -3, 7 and 2 give 7.
            return values.Max();
        }
    }
}
