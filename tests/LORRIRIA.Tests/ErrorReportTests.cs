using System;
using LORRIRIA.ErrorReporting;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Faults found following the main window's general jobs: options, language, error reporting.
    /// </summary>
    public class ErrorReportTests
    {
        private class NestedFailure : Exception
        {
            public NestedFailure() : base("bootloader refused the firmware") { }
        }

        [Fact]
        public void AnErrorReportHoldsAnExceptionOfANestedType()
        {
            // As a nested exception such as VelleNix's BootloaderBase+BootloaderException reaches
            // the error window and the error list's Copy.
            var element = new ExceptionXElement(new InvalidOperationException("outer", new NestedFailure()));

            Assert.Contains("bootloader refused the firmware", element.ToString());
        }
    }
}
