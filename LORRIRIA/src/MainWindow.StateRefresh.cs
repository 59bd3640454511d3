/*
 * Refreshes parts of the main window's state: the trial lock and the title suffix, the device
 * view, the interface culture and the cloud connection. RefreshLockedState sets IsLocked from the
 * trial check, asks WPF to re-query which commands are available, refreshes the window and the
 * ribbon, and then calls SetSuffix. A trial suffix is built only when security is enabled and the
 * product is a trial.
 */
using System;
using System.Threading;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon;
using Auth;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;

namespace LORRIRIA
{
    public partial class MainWindow : RibbonWindow
    {
		private void RefreshLockedState()
		{
			IsLocked = Secure.IsTrialExpired;

			// Makes commands re-evaluate CanExecute so they reflect the new IsLocked value.
			CommandManager.InvalidateRequerySuggested();
			ExtensionMethods.Refresh(this);
			ExtensionMethods.Refresh(ribbon);

			SetSuffix();
		}

        private void UpdateTitleSuffix()
        {
            string text = string.Empty;

            string vid = PrivateLabel.PrivateLabel.LabelingInformation.VID;
            string pid = PrivateLabel.PrivateLabel.LabelingInformation.PID;

            if (Secure.IsEnabled)
            {
                // Create string for the current trial length

                if (Authorise.IsTrial(vid, pid))
                {
                    int days = Authorise.GetDaysRemaining(vid, pid);
                    string suffix = string.Empty;

                    // For example, 5 days uses the plural format, 1 day uses the single-day text,
                    // and 0 or fewer days shows Expired.
                    if (days > 1)
                    {
                        suffix = string.Format(SecurityRes.TrialDaysRemainingFormat, days);
                    }
                    else if (days > 0)
                    {
                        suffix = SecurityRes.TrialOneDayRemaining;
                    }
                    else
                    {
                        suffix = Properties.Resources.Expired;
                    }

                    text += string.Format(Properties.Resources.TrialVersionTitleFormat, suffix);
                }
            }

            // Assigns only on a change, so the same text leaves TitleSuffix alone, and an empty
            // text clears an earlier suffix.
            if (!TitleSuffix.Equals(text))
            {
                TitleSuffix = text;
            }
        }

        private void RefreshDevices()
        {
            RefreshDeviceView();
        }

        private void ApplyCurrentCulture()
        {
            // The language saved by the options dialog is applied as at start.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new System.Globalization.CultureInfo(Properties.Settings.Default.Culture);
            // Number and date formatting follow Helpers.SystemCulture, while the interface text
            // follows the saved language.
            Thread.CurrentThread.CurrentCulture = Helpers.SystemCulture;

            Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture;

            interopManager.UpdateServices();
        }

        private void ReconnectToCloud()
        {
            Cloud.CloudManager.UpdateServerConfig();
            CloudResult result = Cloud.CloudManager.Manager.Login(Preferences.CloudConfiguration.Key, null);

            // When the result is not accepted, the saved configuration is cleared and the login is
            // shown. BeginInvoke queues this on the window's dispatcher.
            if (!HandleGenericCloudResult(result, true))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Cloud.CloudManager.ClearConfiguration(true);
                    DisplayCloudLogin();
                }));
            }
        }

        private bool IsCurrentReportWindow(ReportWindow val)
        {
            return val.ReportItem == CurrentReport;
        }
    }
}
