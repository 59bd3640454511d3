/*
 * Sends email either at once on the caller's thread or through a background queue, building each
 * message and picking an Exchange or SMTP sender from the application settings. The synchronous
 * Send overloads all end in a private Send that creates a new sender for each message under
 * _syncObj. SendAsync adds to _toSend and starts a thread-pool worker when _SendThreadActive is
 * false. The worker reuses one sender, drains the queue front to back and reports failures to the
 * main window's log through the WPF dispatcher. ValidateEmailSettings checks only the settings
 * that each configuration type needs.
 */
using Microsoft.Exchange.WebServices.Data;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Helper_Classes
{
    public static class EmailHelper
    {
        #region Fields

        /// <summary>
        /// True from the time SendAsync starts a worker until that worker finds the queue empty or
        /// fails; SendAsync reads it to decide whether to start another worker.
        /// </summary>
        private static bool _SendThreadActive;
        /// <summary>
        /// Held by the private Send, so synchronous sends from different threads run one at a time.
        /// </summary>
        private static readonly object _syncObj = new object();

        /// <summary>
        /// Messages waiting for the worker, oldest first; the list itself is the lock object for
        /// adding and removing.
        /// </summary>
        private static List<EmailMessage2> _toSend = new List<EmailMessage2>();

        #endregion Fields

        #region Methods

        #region Public

        /// <summary>
        /// Builds one message addressed to every entry in emails and sends it synchronously, so an
        /// exception from creating the sender or from sending reaches the caller, unlike SendAsync.
        /// </summary>
        public static void Send(IEnumerable<string> emails, string subject, string body, bool isHtml = false)
        {
            var message = new EmailMessage2();
            foreach (var email in emails)
            {
                message.Recipients.Add(email);
            }

            message.Subject = subject;
            message.Body = body;
            message.IsHtml = isHtml;
            Send(message);
        }

        /// <summary>
        /// Wraps the single address in a one-element array and goes through the multi-recipient
        /// overload.
        /// </summary>
        public static void Send(string emailAddress, string subject, string body, bool isHtml = false)
        {
            Send(new[] { emailAddress }, subject, body, isHtml);
        }

        #endregion

        #region Private

        /// <summary>
        /// A new sender is created and disposed for each call, so a settings change takes effect on
        /// the next message.
        /// </summary>
        private static void Send(EmailMessage2 message)
        {
            lock (_syncObj)
            {
                using (IMessageSender sender = CreateMailSender())
                {
                    sender.Send(message);
                }
            }
        }

        /// <summary>
        /// Worker started by SendAsync; the argument is ignored. One sender serves the whole drain,
        /// so Exchange autodiscover runs once per batch, not once per message.
        /// </summary>
        private static void SendThread(object nullObj)
        {
            try
            {
                using (IMessageSender sender = CreateMailSender())
                {
                    while (true)
                    {
                        EmailMessage2 message = null;

                        lock (_toSend)
                        {
                            // Cleared under the lock: a message queued after this starts a new worker.
                            if (_toSend.Count == 0) { _SendThreadActive = false; break; }
                            // Taking the head and removing it under the same lock keeps the queue
                            // order while SendAsync adds messages at the same time.
                            message = _toSend[0];
                            _toSend.RemoveAt(0);
                        }

                        // A failure on one message is logged with its recipients and the loop goes
                        // on to the next message; only exceptions that IsCriticalException flags
                        // are rethrown, reaching the outer catch.
                        try
                        {
                            sender.Send(message);
                        }
                        catch (Exception ex)
                        {
                            if (VelleNix.Utils.IsCriticalException(ex)) { throw; }

                            // Joins the recipients with the current culture's list separator plus
                            // a space, e.g. "a@x, b@y" when the separator is a comma.
                            string recipientString = string.Join(string.Format("{0} ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator),
                                message.Recipients);

                            LogException(new MTError(string.Format(Resources.UnableToSendEmailFormat, recipientString),
                                ex, string.Empty,
                                ex.GetInnerMessage()));
                        }

                        // Waits 100 ms between messages.
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when creating the sender fails or a critical exception is rethrown,
                // which ends the worker. Messages still queued stay in _toSend, and clearing the
                // flag lets the next SendAsync call start a new worker.
                _SendThreadActive = false;
                LogException(new MTError(Resources.ErrorSendingEmail,
                    e, string.Empty,
                    e.GetInnerMessage()));
            }
        }

        private static void LogException(MTError error)
        {
            // The worker runs on a pool thread, so the error is marshalled to the UI thread, and
            // Invoke blocks until it has been appended. The error is dropped if the main window is
            // not a MainWindow.
            Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.AppendLogError(error);
                }
            }));
        }

        #endregion

        #region Send Async

        /// <summary>
        /// For Exchange, autodiscover resolves the service URL from MailFrom and writes it back
        /// into the in-memory settings. Without autodiscover, the stored ExchangeURL must be a
        /// well-formed absolute URI or a FormatException is thrown. Any other config type gets an
        /// SMTP sender built from host, port, security mode and credentials.
        /// </summary>
        private static IMessageSender CreateMailSender()
        {
            var settings = Properties.Settings.Default;

            string password = GetPassword();

            switch ((EmailConfigType)Properties.Settings.Default.EmailConfigType)
            {
                case EmailConfigType.Exchange:
                    var sender = new ExchangeMailer(settings.SMTPUsername, password);
                    if (settings.IsExchangeAutodiscoverEnabled)
                    {
                        sender.AutodiscoverUrl(settings.MailFrom);
                        settings.ExchangeURL = sender.Url.ToString();
                    }
                    else
                    {
                        if (!Uri.IsWellFormedUriString(Properties.Settings.Default.ExchangeURL, UriKind.Absolute))
                        {
                            throw new FormatException(Resources.InvalidExchangeURL);
                        }

                        sender.Url = new Uri(settings.ExchangeURL);
                    }
                    return sender;
                default:
                    return new EmailSender(settings.SMTPName, settings.SMTPPort, settings.SMTPSecurity,
                    settings.SMTPUsername, password);
            }
        }

        /// <summary>
        /// Queues a message for one address and returns at once; errors from it appear only in the
        /// main window log and never reach the caller. IsHtml is not set here.
        /// </summary>
        public static void SendAsync(string emailAddress, string subject, string body)
        {
            var message = new EmailMessage2();
            message.Recipients.Add(emailAddress);
            message.Subject = subject;
            message.Body = body;
            lock (_toSend)
            {
                _toSend.Add(message);
            }

            if (!_SendThreadActive)
            {
                _SendThreadActive = true;
                ThreadPool.QueueUserWorkItem(SendThread);
            }
        }

        #endregion

        /// <summary>
        /// Returns the stored password, passed through Decrypt when PassE is true; both the
        /// Exchange and the SMTP senders use it.
        /// </summary>
        private static string GetPassword()
        {
            string password = Properties.Settings.Default.SMTPPassword;
            if (Properties.Settings.Default.PassE)
            {
                password = password.Decrypt();
            }

            return password;
        }

        /// <summary>
        /// Exchange needs MailFrom plus either autodiscover or a well-formed absolute ExchangeURL;
        /// SMTP needs SMTPName and MailFrom. Port, username and password are not checked.
        /// </summary>
        public static bool ValidateEmailSettings()
        {
            switch ((EmailConfigType)Properties.Settings.Default.EmailConfigType)
            {
                case EmailConfigType.Exchange:
                    return !string.IsNullOrWhiteSpace(Properties.Settings.Default.MailFrom) &&
                                (Properties.Settings.Default.IsExchangeAutodiscoverEnabled ||
                                 Uri.IsWellFormedUriString(Properties.Settings.Default.ExchangeURL, UriKind.Absolute));
                default:
                    return !string.IsNullOrWhiteSpace(Properties.Settings.Default.SMTPName) &&
                          !string.IsNullOrWhiteSpace(Properties.Settings.Default.MailFrom);
            }

        }

        #endregion
    }
}
