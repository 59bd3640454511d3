/*
 * Defines a math channel whose value at each point is the largest input channel value minus the
 * smallest, reusing the multi-channel base for everything but the per-point calculation.
 */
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
            // Only new instances get this resource title; the deserialization constructor below
            // leaves Title to the base.
            Title = Properties.MathChannelRes.DeltaChannelName;
        }

        /// <summary>
        /// Deserialization constructor that hands all restoring to the base constructor.
        /// </summary>
        protected DSViewStateMathDelta(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return Properties.MathChannelRes.DeltaChannelDesc; }
        }

        /// <summary>
        /// Spread across channels at one point, e.g. 3, 7, 5 gives 4. Throws on an empty list.
        /// </summary>
        protected override double DoCalculation(IList<double> values)
        {
            return values.Max() - values.Min();
        }

    }
}
