using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LoggerDevice;
using LORRIRIA.Cloud;
using LORRIRIA.CloudTools;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.DB.API;
using VelleNix;
using VelleNix.Configuration;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The program's cloud code (CloudManager's client, CloudFunctions and the download dialog's view
    /// model, built here from their source) against the in-process cloud stand-in.
    /// </summary>
    public class CloudTests
    {
        // Signs in with a key as the start does (MainWindow.ReconnectToCloud).
        static void SignIn(string key)
        {
            CloudManager.UpdateServerConfig();
            Assert.Equal(CloudResult.Success, CloudManager.Manager.Login(key, null));
        }

        // The download dialog's view model, once its summary load has finished.
        static CloudDownloadVM LoadDownloadDialog()
        {
            // A plain SynchronizationContext runs posted work on the thread pool, so anything the
            // view model posts to the current context completes without a WPF dispatcher.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var vm = new CloudDownloadVM(null);
            // Polls at most 100 times at 100 ms, about 10 s, and returns either way; callers
            // assert which state was reached.
            for (int i = 0; i < 100 && !vm.IsDataLoaded && !vm.IsRetryVisible; i++)
                Thread.Sleep(100);
            return vm;
        }

        [Fact]
        public void ALoggerIsClaimedAndReleased()
        {
            SignIn("claims@example.com");
            var lists = new List<string[]>();
            // Records every new claimed list the manager announces, in order.
            EventHandler<MT4Api.ApiPropertyChangedEventArgs> changed = (s, e) => lists.Add((string[])e.NewValue);
            CloudManager.Manager.ApiPropertyChanged += changed;
            try
            {
                var claim = CloudFunctions.ClaimLoggers(new[] { "123456789" });
                Assert.True(claim.Success);
                Assert.Equal("CLAIMED", claim.Response.ClaimedLoggers.Single(l => l.SerialNumber == "123456789").State);
                Assert.Equal(new[] { "123456789" }, CloudManager.Manager.LoggersClaimedByMyAccount);

                var release = CloudFunctions.UnclaimLoggers(new[] { "123456789" });
                Assert.True(release.Success);
                Assert.Equal("UNCLAIMED", release.Response.UnclaimedLoggers.Single(l => l.SerialNumber == "123456789").State);
                Assert.Empty(CloudManager.Manager.LoggersClaimedByMyAccount);
            }
            finally
            {
                CloudManager.Manager.ApiPropertyChanged -= changed;
            }
            // Exactly two changes: the claimed serial, then an empty list once released.
            Assert.Equal(new[] { new[] { "123456789" }, new string[0] }, lists);
        }

        [Fact]
        public void RealTimeValuesUploadedComeBackInTheSummaryAndTheDownload()
        {
            SignIn("readings@example.com");
            Device logger = Device.CreateVirtualDevice(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes, new byte[64]);
            logger.SerialNumber = "1234567";
            // A second device made from the first one's model bytes and configuration, which reads
            // through a LoggerStream over the first.
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = new LoggerStream(logger) { Present = new byte[] { 0x19, 0x00 } } };
            Assert.True(CloudFunctions.ClaimLoggers(new[] { device.SerialNumber }).Success);

            // The real-time timer uploads each second; a reading already uploaded is not kept twice.
            using (var read = new AutoResetEvent(false))
            {
                device.RealTimeReadingCompleted += (s, e) => read.Set();
                device.StartRealtime(1);
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(read.WaitOne(5000));
                    Assert.Equal(CloudResult.Success, CloudManager.Manager.StartUpload(device, device.GetStreamMetaData()));
                    // The same reading uploaded again must succeed yet add nothing, which is why 2
                    // readings come back below and not 4.
                    Assert.Equal(CloudResult.Success, CloudManager.Manager.StartUpload(device, device.GetStreamMetaData()));
                }
                device.StopRealtime();
            }

            CloudDownloadVM dialog = LoadDownloadDialog();
            Assert.True(dialog.IsDataLoaded);
            // An empty Status marks a load that finished without error.
            Assert.Equal(string.Empty, dialog.Status);
            CloudDeviceVM listed = Assert.Single(dialog.CloudDevices);
            Assert.Equal("1234567", listed.SerialNumber);
            Assert.Equal(2, listed.Readings);

            // The download asks for the dialog's range in UTC, as MainWindow's download does.
            IEnumerable<PRIRONOR.Cloud.Common.DB.ServerResultData.DataDownloadSeries> series;
            Assert.Equal(CloudResult.Success, CloudManager.Manager.GetDataDownload(listed.SerialNumber, dialog.StartTime.ToUniversalTime(), dialog.EndTime.ToUniversalTime(), out series));
            var readings = Assert.Single(series).Readings;
            Assert.Equal(2, readings.Count);
            // The download returns readings oldest first.
            Assert.True(readings[0].TimestampTicks < readings[1].TimestampTicks);
            Assert.All(readings, r => Assert.Equal(25.0, device.TranslateRealTimeReading(r.Data).ChannelValues[0].Value));
        }

        [Fact]
        public void ACallWhileSignedOutIsRefused()
        {
            // The server is configured but Login is never called, so the calls below run signed
            // out.
            CloudManager.UpdateServerConfig();

            var claim = CloudFunctions.ClaimLoggers(new[] { "123456789" });
            Assert.Equal(CloudResult.AuthenticationFailed, claim.Code);
            // A refused call carries no response and leaves the claimed list untouched.
            Assert.Null(claim.Response);
            Assert.Empty(CloudManager.Manager.LoggersClaimedByMyAccount);

            // The download dialog says so and offers to retry.
            CloudDownloadVM dialog = LoadDownloadDialog();
            Assert.True(dialog.IsRetryVisible);
            Assert.False(dialog.IsDataLoaded);
            Assert.Empty(dialog.CloudDevices);
        }
    }
}
