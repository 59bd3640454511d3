using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows;
using LORRIRIA.Workflows.VMs;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTriggers;
using MTCommon.Extensions;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Failure e-mail as the workflow settings screen sets it, the create-report action's file
    /// name, and Secure's refusals: a temporary password that can't be mailed, a locked account.
    /// </summary>
    public class WorkflowSecurityTests
    {
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Its Execute always throws, so the workflow run fails.
        /// </summary>
        class FailingAction : WorkFlowAction
        {
            public override string Name => "Failing";
            public override void Execute(WorkFlowExecutionResult result) { throw new InvalidOperationException("device busy"); }
            public override WorkFlowAction Clone() => new FailingAction();
        }

        // A workflow whose only action fails, run with the settings the settings screen's view model saves.
        static void RunFailing(bool failureEmail, string recipient)
        {
            // Settings go through the screen's view model and ToSettings, so that mapping is
            // covered too.
            var screen = new WorkflowSettingsVM(null, new WorkflowSettings { IsFailureEmailEnabled = failureEmail, EmailRecipients = new[] { new Contact { Email = recipient } } }, null);
            var workflow = new WorkFlow { Name = "Nightly", Settings = screen.ToSettings() };
            workflow.Actions.Add(new FailingAction());
            workflow.Enabled = true;
            try
            {
                // ExecuteActions is non-public and is called by reflection with no trigger
                // results.
                typeof(WorkFlow).GetMethod("ExecuteActions", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(workflow, new object[] { new List<TriggerExecutionResult>() });
            }
            finally
            {
                // Disabled again even when the run throws.
                workflow.Enabled = false;
            }
        }

        [Fact]
        public void AFailedWorkflowMailsItsRecipientsOnlyWhenFailureEmailIsEnabled()
        {
            var queue = (List<EmailMessage2>)typeof(EmailHelper).GetField("_toSend", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            FieldInfo sending = typeof(EmailHelper).GetField("_SendThreadActive", BindingFlags.Static | BindingFlags.NonPublic);
            // Marked as sending, EmailHelper queues the failure mail and starts no sender.
            sending.SetValue(null, true);
            try
            {
                RunFailing(false, "off@example.com");
                RunFailing(true, "on@example.com");

                // Waits up to ten seconds for the first mail to be queued.
                Assert.True(SpinWait.SpinUntil(() => { lock (queue) return queue.Count > 0; }, 10000));
                // Leaves time for a mail from the disabled run to show up too, so the check below
                // can't pass just by being early.
                Thread.Sleep(300);
                lock (queue) Assert.Equal(new[] { "on@example.com" }, queue.SelectMany(m => m.Recipients));
            }
            finally
            {
                // The queue is emptied and the flag reset, so later tests start with nothing
                // queued and sending allowed.
                lock (queue) queue.Clear();
                sending.SetValue(null, false);
            }
        }

        [Fact]
        public void ACreateReportFileNameHoldsTheDownloadTimeWithoutSlashesOrColons()
        {
            // FileNameFormat is a constant, so its raw value is read from the field.
            string format = (string)typeof(CreateReportWorkFlowAction).GetField("FileNameFormat", BindingFlags.Static | BindingFlags.NonPublic).GetRawConstantValue();

            // Worked example: 2035-01-07 09:30:45 with "Daily" gives "2035-01-07 09-30-45-Daily".
            Assert.Equal("2035-01-07 09-30-45-Daily", string.Format(format, new DateTime(2035, 1, 7, 9, 30, 45), "Daily"));
        }

        // Under Mono the program's mail settings can't load, so the send fails as an unreachable
        // server would.
        [Fact]
        public void ATemporaryPasswordThatCantBeMailedIsRefusedAsTheCallersCatch()
        {
            var user = User.CreateUser(0, 1, "jane", string.Empty, string.Empty, "Jane", "Doe", "jane@example.com", 0, 0, true, 0);
            MethodInfo send = typeof(Secure).GetMethod("SendPassword", BindingFlags.Static | BindingFlags.NonPublic);

            var refused = Assert.Throws<ArgumentException>(() =>
            {
                // The reflection wrapper is removed, so Assert.Throws sees the method's own
                // exception.
                try { send.Invoke(null, new object[] { user, "Temp#1234" }); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            });
            // The message is the resource format filled with the user's address.
            Assert.Equal(string.Format(Resources.UnableToSendEmailFormat, "jane@example.com"), refused.Message);
        }

        [Fact]
        public void ALockedAccountWithItsPasswordIsNotLoggedInUntilTheLockoutEnds()
        {
            Secure.Settings.LockoutTime = TimeSpan.FromMinutes(30);
            var user = User.CreateUser(0, 1, "jane", string.Empty, string.Empty, "Jane", "Doe", "jane@example.com", 0, 0, true, 0);
            Secure.SetPassword(user, "Secret#1", Now);
            // The lockout starts at Now and lasts 30 minutes.
            user.LastLockoutDate = Now.ToUTCBinary();

            // Ten minutes in, the password still checks as valid, but no user is logged in.
            Assert.Equal(LoginValidationResult.Valid, Secure.LogInUser(user, "Secret#1", Now.AddMinutes(10)));
            Assert.False(Secure.HasUser);
            try
            {
                // Exactly at the end of the lockout the login goes through.
                Secure.LogInUser(user, "Secret#1", Now.AddMinutes(30));
                Assert.Same(user, Secure.CurrentUser);
            }
            finally
            {
                // The static current user is cleared so it doesn't carry into other tests.
                Secure.LogoutCurrentUser();
            }
        }
    }
}
