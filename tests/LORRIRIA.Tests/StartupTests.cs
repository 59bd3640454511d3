using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Start-up rules that need no WPF: the date and time formats Helpers gives the converters,
    /// exporters, e-mails and the graph's time axis, and the shipped defaults the settings migration
    /// keeps. (The migration itself and the database-file checks run inside App, a WPF Application,
    /// which Mono can't load; Mono's settings provider has no Upgrade from a previous version.)
    /// </summary>
    public class StartupTests
    {
        static void InCulture(string name, Action test)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try
            {
                test();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void DateTimeFormatIsTheCultureShortDateAndLongTimeAndKeepsSeconds()
        {
            InCulture("de-DE", () =>
            {
                var format = CultureInfo.CurrentCulture.DateTimeFormat;
                Assert.Equal(format.ShortDatePattern + " " + format.LongTimePattern, Helpers.GetDateTimeFormat());

                // A time written with the format reads back to the second.
                var time = new DateTime(2021, 11, 3, 14, 5, 9);
                string text = time.ToString(Helpers.GetDateTimeFormat());
                Assert.Equal(time, DateTime.ParseExact(text, Helpers.GetDateTimeFormat(), CultureInfo.CurrentCulture));
            });
        }

        [Fact]
        public void AxisTickValueIsShownAsTheTimeOfDayItsTicksHold()
        {
            InCulture("en-GB", () =>
            {
                // Half a second past, so the double's rounding of the ticks can't cross a second.
                var time = new DateTime(2020, 1, 2, 13, 45, 30, 500);
                Assert.Equal(time.ToString("T", CultureInfo.CurrentCulture), Helpers.GetTimeFormat((double)time.Ticks));
                Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, Helpers.GetShortDateFormat());
            });
        }

        [Fact]
        public void TheSettingsMigrationKeepsTheDefaultsShippedInTheProgramsOwnConfig()
        {
            string shipped = ReadDefaultsWithConfig(
                "<configuration><configSections><sectionGroup name='userSettings' type='System.Configuration.UserSettingsGroup, System'>" +
                "<section name='LORRIRIA.Properties.Settings' type='System.Configuration.ClientSettingsSection, System' />" +
                "</sectionGroup></configSections><userSettings><LORRIRIA.Properties.Settings>" +
                "<setting name='Culture' serializeAs='String'><value>1031</value></setting>" +
                "</LORRIRIA.Properties.Settings></userSettings></configuration>");

            // a setting the config doesn't ship: App keeps the current default
            Assert.Equal("Culture: True 1031; CollectUsageStatistics: False ", shipped);
            // a config that can't be read gives no defaults rather than stopping the start
            Assert.Equal("Culture: False ; CollectUsageStatistics: False ", ReadDefaultsWithConfig("<configuration><userSettings>"));
        }

        static string ReadDefaultsWithConfig(string xml)
        {
            string config = Path.Combine(Path.GetTempPath(), "lorriria-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, xml);
            AppDomain domain = AppDomain.CreateDomain("config", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                domain.DoCallBack(ReadDefaults);
                return (string)domain.GetData("defaults");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        static void ReadDefaults()
        {
            string defaults = string.Join("; ", new[] { "Culture", "CollectUsageStatistics" }.Select(name =>
                name + ": " + Helpers.TryGetDefaultConfigValue(name, out string value) + " " + value));
            AppDomain.CurrentDomain.SetData("defaults", defaults);
        }
    }
}
