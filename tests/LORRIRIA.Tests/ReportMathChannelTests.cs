using System;
using LORRIRIA.Reports.DSViewStates;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The rule each multi-channel math channel applies to its inputs' values at one instant.
    /// </summary>
    public class ReportMathChannelTests
    {
        private sealed class Abs : DSViewStateMathAbs { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Average : DSViewStateMathAverage { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Delta : DSViewStateMathDelta { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class StdDev : DSViewStateMathStandardDeviation { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Max : DSViewStateMaxChannel { public double Of(params double[] v) => DoCalculation(v); }
        private sealed class Min : DSViewStateMinChannel { public double Of(params double[] v) => DoCalculation(v); }

        [Fact]
        public void EachMathChannelCombinesItsInputs()
        {
            // the magnitude of 3 and -4, whatever their signs
            Assert.Equal(5, new Abs().Of(3, -4));
            Assert.Equal(2, new Average().Of(1, 2, 3));
            Assert.Equal(7, new Delta().Of(-2, 5, 1));
            // population standard deviation: 2, 4, 4, 4, 5, 5, 7, 9 gives 2
            Assert.Equal(2, new StdDev().Of(2, 4, 4, 4, 5, 5, 7, 9), 10);
            Assert.Equal(5, new Max().Of(-2, 5, 1));
            Assert.Equal(-2, new Min().Of(-2, 5, 1));
        }

        [Fact]
        public void AnInputWithoutAReadingMakesTheResultUnknown()
        {
            // an input whose dataset is missing enters as NaN
            Assert.True(double.IsNaN(new Average().Of(1, double.NaN)));
            Assert.True(double.IsNaN(new Abs().Of(3, double.NaN)));
        }
    }
}
