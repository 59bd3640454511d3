/*
 * Math channel whose result is the smallest of its input values, with its title and description
 * read from resources; the serialization constructor hands over to the base.
 */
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
            Title = Properties.MathChannelRes.MinChannelName;
        }

        protected DSViewStateMinChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return Properties.MathChannelRes.MinChannelDesc; }
        }

        protected override double DoCalculation(IList<double> values)
        {
            // Enumerable.Min throws InvalidOperationException on an empty list.
            return values.Min();
        }

    }
}
