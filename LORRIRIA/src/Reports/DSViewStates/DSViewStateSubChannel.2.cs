/*
 * Defines a two-input math channel that subtracts the second channel's value from the first. Its
 * title and description come from resource strings, and a lone input passes through unchanged.
 */
using System;
using LORRIRIA.Utilities;
using System.Collections.Generic;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class DSViewStateSubChannel : DSViewStateMultiMathChannel
    {
        public DSViewStateSubChannel()
        {
            this.Title = LORRIRIA.Properties.MathChannelRes.SubtractionChannelName;
        }

        public override string Description
        {
            get { return LORRIRIA.Properties.MathChannelRes.SubtractionChannelDesc; }
        }

        public override int MaxAllowedChannels
        {
            get => 2;
        }

        protected override double DoCalculation(IList<double> values)
        {
            // With one input the result is that input's value. With two inputs, for example {5.0,
            // 3.0}, the result is 5.0 - 3.0 = 2.0.
            if (values.Count == 1)
                return values[0];

            return values[0] - values[1];
        }
    }
}
