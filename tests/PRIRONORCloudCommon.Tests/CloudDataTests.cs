using System;
using System.IO;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.AspApi;
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using Xunit;

// Mono can deadlock loading assemblies on several test threads at once: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONORCloudCommon.Tests
{
    public class CloudDataTests
    {
        [Fact]
        public void SignInTokenCarriesTheUserFields()
        {
            string token = UserAuth.Create("a@test.example", "hash", 5, 7, UserFlags.Active | UserFlags.Admin);
            UserAuth.Fields f;
            Assert.True(UserAuth.Parse(token, out f));
            Assert.Equal("a@test.example", f.Email);
            Assert.Equal(5, f.AcctId.Value);
            Assert.Equal(7, f.UserId.Value);
            Assert.Equal(UserFlags.Active | UserFlags.Admin, f.Flags);
            Assert.False(UserAuth.Parse(Cryptor.EncryptMulti("a", "b"), out f));
            Assert.Null(f);
        }

        [Fact]
        public void ValidationResultsTranslateToCloudResults()
        {
            Assert.Equal(CloudResult.AuthenticationFailed, UserAuth.ResultTranslator.Get(UserAuth.ValidationResults.BadPassword));
            Assert.Equal(CloudResult.Success, UserAuth.ResultTranslator.Get(UserAuth.ValidationResults.Valid));
            Assert.Equal(CloudResult.Unknown, UserAuth.ResultTranslator.Get((UserAuth.ValidationResults)99));
            Assert.Equal(CloudResult.Unknown, UserAuth.ResultTranslator.Get(null));
        }

        [Fact]
        public void SecurityLevelSetsTheRoleFlags()
        {
            var ui = new ServerResultData.UserInfo { SecurityLevel = "Admin" };
            Assert.Equal(UserFlags.Active | UserFlags.Admin | UserFlags.LoggerAdmin, ui.Flags);
            ui.SecurityLevel = "Inactive";
            Assert.False(ui.Flags.HasFlag(UserFlags.Active));
        }

        [Fact]
        public void AccountInfoTakesEachAccountFlag()
        {
            var full = new BasicResultData.AccountInfoFull
            {
                AcctFlags = new BasicResultData.AcctFlags { Basic = true, Demo = true },
                BillingInfo = new BasicResultData.BillingInfoFull { ContactInfo = new BasicResultData.ContactInfoFull() },
                ContactInfo = new BasicResultData.ContactInfoFull(),
            };
            Assert.Equal(AcctFlags.Basic | AcctFlags.Demo, new ServerResultData.AccountInfo(full).Flags);
        }

        [Fact]
        public void LoggerGoesDisconnectedWhenItsDataIsOld()
        {
            var li = new ServerResultData.LoggerInfo { attached = true, dsage = 10, dvcstate = LoggerStates.Running };
            Assert.True(li.connected);
            li.dsage = 300;
            Assert.False(li.connected);
            Assert.Equal(LoggerStates.Disconnected, li.dvcstate);
            Assert.StartsWith("Disconnected:", li.error);
        }

        // A running logger behind a connected relay whose readings are long overdue is reported
        // as NoReadings, not Disconnected.
        [Fact]
        public void AnOverdueLoggerBehindAConnectedRelayShowsNoReadings()
        {
            var li = new ServerResultData.LoggerInfo { rlysn = "R1", rlyname = "Relay 1", rlyconnected = true, rdgratesecs = 60, attached = true, dsage = 10, dvcstate = LoggerStates.Running };
            li.lastreadingtimestamp = new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
            li.relaylastbooted = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            Assert.Equal(LoggerStates.NoReadings, li.dvcstate);
            Assert.StartsWith("Too much time", li.error);
        }

        [Fact]
        public void NextRebootFollowsTheInterval()
        {
            var booted = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var ri = new ServerResultData.RelayInfo { LastBooted = booted, RebootInterval = RelayRebootInterval.RebootIntervals.Daily };
            Assert.Equal(booted.AddDays(1), ri.NextReboot.Value.ToUniversalTime());
            ri.RebootInterval = null;
            Assert.Null(ri.NextReboot);
        }

        [Fact]
        public void CloudAppLogWritesNumberedFilesOnlyWhenActive()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloudapplog-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var log = new PRIRONOR.Cloud.Common.Logging.CloudAppLog(dir, "app", "txt", false))
                {
                    log.WriteLine("ignored");
                    Assert.Empty(Directory.GetFiles(dir));
                    log.Active = true;
                    log.WriteLine("hello");
                    Assert.Equal(Path.Combine(dir, "app_000.txt"), log.FileName);
                    string[] info = log.LogInfo("app_000.txt");
                    Assert.EndsWith("  hello" + Environment.NewLine, info[0]);
                    Assert.Equal("1", info[1]);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A line added while the server log is switched off never reaches the log file.
        [Fact]
        public void TheServerLogWritesNothingWhileInactive()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cloudlog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Log.Folder = dir;
            string off = "off-" + Guid.NewGuid().ToString("N"), on = "on-" + Guid.NewGuid().ToString("N");
            try
            {
                Log.Active = false;
                Log.Add(off);
                Log.Active = true;
                Log.Add(on);
                string text = "";
                for (int i = 0; i < 100 && !text.Contains(on); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    text = "";
                    foreach (string file in Directory.GetFiles(Log.Folder, "*.log"))
                        using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                            text += reader.ReadToEnd();
                }
                Assert.Contains(on, text);
                Assert.DoesNotContain(off, text);
            }
            finally
            {
                Log.Active = true;
            }
        }

        // A user whose e-mail address has an accented letter gets it back from their token.
        [Fact]
        public void AnAuthTokenKeepsAnAccentedEmail()
        {
            string token = UserAuth.Create("rené@b.example", "hash", 7, 9, UserFlags.Active);

            Assert.True(UserAuth.Parse(token, out UserAuth.Fields fields));
            Assert.Equal("rené@b.example", fields.Email);
        }

        // A time from the database (kind unspecified, meaning UTC) with a fraction of a second
        // reads back as UTC, as one without a fraction does.
        [Fact]
        public void AProcessedTimeWithMillisecondsStaysUtc()
        {
            var result = new ServerResultData.RelayTestActionResultInfo { Processed = new DateTime(2024, 1, 5, 9, 30, 0, 250) };

            Assert.Equal(DateTimeKind.Utc, result.Processed.Value.Kind);
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0, 250, DateTimeKind.Utc), result.Processed.Value);
        }
    }
}
