using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LORRIRIA.Cloud;
using PRIRONOR.Cloud.Common;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Faults found following the start, security, library and cloud jobs from the main window.
    /// </summary>
    public class MainWindowJobTests
    {
        [Fact]
        public void TheAuditEntryForALineColourNamesTheChannelAndTheGraph()
        {
            // As MainWindow's line colour command writes it: the channel's title, then the graph's.
            string entry = string.Format(LORRIRIA.Properties.AuditTrailRes.ChangedLineColorOfGraphChannelFormat, "Probe 1", "Cold room");

            Assert.Contains("Probe 1", entry);
            Assert.Contains("Cold room", entry);
        }

        [Fact]
        public void TheAccountSetupTakesAPlainEmailAddressAndRefusesAMalformedOne()
        {
            Assert.True("jane@example.com".IsValidEmail());
            Assert.False("jane@doe@example.com".IsValidEmail());
            Assert.False("jane doe@example.com".IsValidEmail());
        }

        [Fact]
        public void ADictionarySavedByAnotherVersionBindsToTheDictionaryOfTheTypesLoadedNow()
        {
            // As the binary formatter names it: each type argument with its assembly in full.
            string saved = "System.Collections.Generic.Dictionary`2[" +
                "[LORRIRIA.UsageStatistics.ChannelInfoUsageStatistic, LORRIRIA, Version=0.9.0.0, Culture=neutral, PublicKeyToken=null]," +
                "[VelleNix.Device, VelleNix, Version=0.9.0.0, Culture=neutral, PublicKeyToken=null]]";

            Assert.Equal(typeof(Dictionary<UsageStatistics.ChannelInfoUsageStatistic, VelleNix.Device>),
                new VersionTolerantBinder().BindToType(typeof(Dictionary<,>).Assembly.FullName, saved));
        }

        [Fact]
        public void ARefusedCloudCallIsShownWithItsResultCode()
        {
            // Signed out, the download dialog's summary is refused (AuthenticationFailed, 10).
            CloudManager.UpdateServerConfig();
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var dialog = new CloudDownloadVM(null);
            for (int i = 0; i < 100 && !dialog.IsRetryVisible; i++)
                Thread.Sleep(100);

            Assert.True(dialog.IsRetryVisible);
            Assert.Contains(((int)CloudResult.AuthenticationFailed).ToString(CultureInfo.InvariantCulture), dialog.Status);
        }
    }
}
