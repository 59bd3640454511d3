using System;
using System.Linq;
using System.Xml.Linq;
using LORRIRIA.ErrorReporting;
using LORRIRIA.Wizards;
using VelleNix.Units;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The error report's record of an exception (ExceptionXElement) and the calibration wizard's
    /// gain and offset (CalibrationSetting), through the program's own classes. (The private label,
    /// directory tree, converters and validation rules hold or derive from WPF types, which Mono
    /// can't load.)
    /// </summary>
    public class RestTests
    {
        [Fact]
        public void AnErrorReportRecordsTheExceptionChain()
        {
            var inner = new InvalidOperationException("inner <fault>");
            var outer = new ApplicationException("bad\u0001 value", inner);
            outer.Data["device.serial"] = "S123";
            outer.Data["empty"] = null;

            XElement xml = new ExceptionXElement(outer, true);

            Assert.Equal("System-ApplicationException", xml.Name.LocalName);
            // a control character can't stand in XML: it is dropped; markup is escaped
            Assert.Equal("bad value", xml.Element("message").Value);
            Assert.Null(xml.Element("stackTrace"));
            Assert.Equal("S123", xml.Element("data").Element("device-serial").Value);
            Assert.Equal("null", xml.Element("data").Element("empty").Value);
            XElement nested = xml.Element("System-InvalidOperationException");
            Assert.Equal("inner &lt;fault&gt;", nested.Element("message").Value);
        }

        [Fact]
        public void AnErrorReportKeepsEachStackFrame()
        {
            Exception thrown;
            try { throw new FormatException("x"); }
            catch (FormatException e) { thrown = e; }

            XElement xml = new ExceptionXElement(thrown);

            var frames = xml.Element("stackTrace").Elements("frame").Select(f => f.Value).ToList();
            Assert.Equal(thrown.StackTrace.Split('\n').Length, frames.Count);
            Assert.Contains("RestTests.AnErrorReportKeepsEachStackFrame", frames[0]);
            Assert.Throws<ArgumentNullException>(() => new ExceptionXElement(null));
        }

        [Fact]
        public void TheCalibrationWizardWorksOutGainAndOffset()
        {
            var setting = new CalibrationSetting { Unit = TemperatureC.Instance };
            setting.ExpectedScale.Low = 0;
            setting.ExpectedScale.High = 100;
            setting.ActualScale.Low = 1;
            setting.ActualScale.High = 201;

            // actual = 2 * expected + 1
            Assert.Equal(2, setting.Gain);
            Assert.Equal(1, setting.Offset);

            // in another unit the scales are converted and the pair worked out again
            setting.ConvertScaleUnit(TemperatureF.Instance);

            Assert.Same(TemperatureF.Instance, setting.Unit);
            Assert.Equal(212, setting.ExpectedScale.High, 6);
            Assert.Equal(2, setting.Gain, 9);
            Assert.Equal(33.8 - 2 * 32, setting.Offset, 9);
        }
    }
}
