/*
 * Defines a math channel that subtracts its second input from its first at each aligned timestamp,
 * while the base class aligns the readings by interpolation or by holding the last value and drops
 * NaN results.
 */
using System;
using System.Collections.Generic;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateSubChannel
        : DSViewStateMultiMathChannel
    {
        public DSViewStateSubChannel()
        {
            this.Title = MathChannelRes.SubtractionChannelName;
        }

        protected DSViewStateSubChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get
            {
                return MathChannelRes.SubtractionChannelDesc;
            }
        }

        /// <summary>
        /// Subtraction takes exactly two inputs.
        /// </summary>
        public override int MaxAllowedChannels
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// A NaN from a null input carries through the subtraction, so the base class adds no point
        /// there. For example, 7.5 and 2.0 give 5.5.
        /// </summary>
        protected override double DoCalculation(IList<double> values)
        {
            // A single input passes through unchanged; otherwise the second is subtracted from the
            // first.
            if (values.Count == 1)
                return values[0];

            return values[0] - values[1];
        }
    }
}
