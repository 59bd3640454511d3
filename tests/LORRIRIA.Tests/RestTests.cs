using System;
using System.Linq;
using System.Xml.Linq;
using LORRIRIA.ErrorReporting;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Wizards;
using MTCommon.Extensions;
using VelleNix.Units;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The error report's record of an exception (ExceptionXElement) and the calibration wizard's
    /// gain and offset (CalibrationSetting), through the program's own classes, and the converters
    /// the screens' date, duration, step and calibration-due columns rest on, built from their own
    /// source. (The private label and the directory tree hold or derive from WPF types, which Mono
    /// can't load; the tree's search and recycle bin go through DatabaseManager, whose EF4 contexts
    /// and Preferences can't start there.)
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

        [Fact]
        public void DateConvertersBlankOrNameUnsetDatesAndFormatTheRest()
        {
            var time = new DateTime(2021, 3, 4, 5, 6, 7);
            Assert.Equal(time.ToString(Helpers.GetDateTimeFormat()), DateTimeToStringConverter.Instance.Convert(time, null, null, null));
            Assert.Equal("", DateTimeToStringConverter.Instance.Convert(DateTime.MaxValue, null, null, null));
            Assert.Equal("", DateTimeToStringConverter.Instance.Convert("x", null, null, null));
            Assert.Equal("", DateToStringConverter.Instance.Convert(DateTime.MinValue, null, null, null));

            // a stored UTC binary: 1 January 2000 marks a date never set, whatever the time zone
            var unset = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            Assert.Equal(Properties.Resources.Never, ShortDateConverter.Instance.Convert(unset.ToUTCBinary(), null, null, null));
            var set = new DateTime(2021, 6, 15, 12, 0, 0, DateTimeKind.Utc);
            Assert.Equal(set.ToLocalTime().ToString(Helpers.GetShortDateFormat()), ShortDateConverter.Instance.Convert(set.ToUTCBinary(), null, null, null));
        }

        [Fact]
        public void ADurationNamesEachNonZeroPartInTheSingularOrPlural()
        {
            var start = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            Func<TimeSpan, object> duration = span => TimesToDurationStringConverter.Instance.Convert(new object[] { start, start + span }, typeof(string), null, null);

            Assert.Equal("1 " + Properties.Resources.DayLowercase + " 2 " + Properties.Resources.HoursLowercase + " 1 " + Properties.Resources.SecondLowercase + " 5 " + Properties.Resources.MillisecondsLowercase,
                duration(new TimeSpan(1, 2, 0, 1, 5)));
            Assert.Equal("0 " + Properties.Resources.SecondsLowercase, duration(TimeSpan.Zero));
            Assert.Equal("", TimesToDurationStringConverter.Instance.Convert(new object[] { start, null }, typeof(string), null, null));
        }

        [Fact]
        public void AGridValueSnapsToItsResolutionStep()
        {
            Assert.Equal(7.5, RoundToStepConverter.Instance.Convert(7.3, null, 0.5, null));
            // a value or step that isn't a number leaves the value as it is
            Assert.Equal("n/a", RoundToStepConverter.Instance.Convert("n/a", null, 0.5, null));
            Assert.Equal(7.3, RoundToStepConverter.Instance.Convert(7.3, null, null, null));
        }

        [Fact]
        public void CalibrationFallsDueOneIntervalAfterTheCalibrationDate()
        {
            var calibrated = new DateTime(2020, 2, 29);
            Assert.Equal(new DateTime(2021, 2, 28), CalibrationDueDateConverter.Instance.Convert(calibrated, null, null, null));

            // due from the day the interval ends
            Assert.Equal(true, Converters.CalibrationDueConverter2.Instance.Convert(DateTime.Today.AddYears(-1), null, null, null));
            Assert.Equal(false, Converters.CalibrationDueConverter2.Instance.Convert(DateTime.Today.AddYears(-1).AddDays(1), null, null, null));
        }
    }
}
