/*
 * Ribbon command handlers that let the user create, lay out, sign, lock and configure graph,
 * data-table and statistics reports in the main window. Each CanExecute handler checks the current
 * report's type, its lock and read-only state, trial expiry and, for signing and locking, security
 * permissions and whether any of its datasets is still recording in realtime; the matching
 * Executed handler then acts on CurrentReport. New reports go through GenerateReportWindow, either
 * built empty or derived from CurrentReport by GenerateReportFromCurrent, which also updates usage
 * counters and the audit trail. The window is then created and may be moved into a new vertical
 * split. Lock, unlock, sign and cooling-flag edits write audit entries only after the action has
 * been confirmed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Printing;
using System.Windows.Xps;
using ActiproSoftware.Windows;
using VelleNix.Communications;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using ObdaLio;
using VelleNix;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Xps.Packaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using LORRIRIA.Reports.Statistics;
using ActiproSoftware;
using System.Security.Cryptography;
using LORRIRIA.Reports.Graph;
using System.Windows.Markup;
using ActiproSoftware.Windows.Controls;
using System.Net.Mail;
using Microsoft.Exchange.WebServices.Data;
using MailMessage = Microsoft.Exchange.WebServices.Data.EmailMessage;
using ExchangeCredentials = Microsoft.Exchange.WebServices.Data.ExchangeCredentials;
using Newtonsoft.Json;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Media;
using VelleNix.Units;
using LORRIRIA.Properties;
using LORRIRIA.UsageStatistics;


namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Menu Commands
        /// <summary>
        /// Toggle state for the vertical-lock button. If the parameter is not checkable the method
        /// returns early, so CanExecute keeps its default of false.
        /// </summary>
        private void LockVertical_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ICheckableCommandParameter commPram = e.Parameter as ICheckableCommandParameter; //Get current status.
            if (commPram == null)
                return;
            commPram.Handled = true;
            // The short-circuit order matters: CurrentReport's flags are read only after
            // IsCurrentReportOfType has passed.
            if (IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired)
            {
                e.CanExecute = true;
                // The check mark mirrors the graph's own flag. In the else branch it is cleared,
                // so a disabled button never shows a stale checked state.
                commPram.IsChecked = (CurrentReport as LORRIRIA.Reports.Graph.MTGraph).IsVerticalLocked;
            }
            else
                commPram.IsChecked = false;
        }

        /// <summary>
        /// Flips the lock each time the command runs. It does nothing when the current report is
        /// not an MTGraph, and it relies on CanExecute to have excluded locked, read-only and
        /// trial-expired reports.
        /// </summary>
        private void LockVertical_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LORRIRIA.Reports.Graph.MTGraph graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            if (graph.IsVerticalLocked)
                graph.UnlockVerticalAxis();
            else
                graph.LockVerticalAxis();
        }

        /// <summary>
        /// Toggle state for horizontal autoscroll. Besides the usual graph and lock checks, it
        /// needs at least one provider showing a dataset that is currently recording in realtime.
        /// </summary>
        private void HorizontalAutoscroll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ICheckableCommandParameter commPram = e.Parameter as ICheckableCommandParameter;
            if (commPram == null)
                return;
            commPram.Handled = true;
            bool graphValid = false;
            if (IsCurrentReportOfType(ReportType.Graph))
            {
                if (!CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired)
                {
                    List<DataGraphProvider> graphProviders = (CurrentReport as LORRIRIA.Reports.Graph.MTGraph).Providers.ToList();
                    List<RealtimeDataset> realTimeDatasets = RealtimeAlarming.RealtimeDatasets.ToList();
                    // Autoscroll is offered only when some provider shows a dataset channel whose
                    // dataset is currently being recorded in realtime. Both collections are copied
                    // to lists first.
                    graphValid = (graphProviders.Any(gp => gp.View is DatasetViewState dsView && realTimeDatasets.Any(r => r.Dataset == dsView.Dataset)));
                }
            }
            // For example, a graph whose only providers show datasets that are not recording
            // leaves graphValid false, so the button is disabled and unchecked.
            if (graphValid)
            {
                e.CanExecute = true;
                commPram.IsChecked = (CurrentReport as LORRIRIA.Reports.Graph.MTGraph).IsHorizontalAutoscrolling;
            }
            else
                commPram.IsChecked = false;
        }

        /// <summary>
        /// Flips autoscrolling on the current graph. It does nothing when the current report is not
        /// an MTGraph.
        /// </summary>
        private void HorizontalAutoscroll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LORRIRIA.Reports.Graph.MTGraph graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            if (graph.IsHorizontalAutoscrolling)
                graph.DisableHorizontalAutoscrolling();
            else
                graph.EnableHorizontalAutoscrolling();
        }

        private void ManageAxes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Also needs at least one child, so the axis dialog always opens on a graph that has
            // something to switch.
            e.CanExecute = (IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && CurrentReport.Children.Count > 0 && !Secure.IsTrialExpired);
        }

        private void ManageAxes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LORRIRIA.Reports.Graph.MTGraph graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            // The dialog is modal and owned by the main window. It works directly on the graph
            // instance.
            AxisSwitchDialog dialog = new AxisSwitchDialog(graph)
            {
                Owner = this
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Creates an empty graph, counts it as a new graph rather than a linked one, and writes
        /// the audit entry after the window has been created.
        /// </summary>
        private void NewGraphCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LORRIRIA.Reports.Graph.MTGraph graph = new LORRIRIA.Reports.Graph.MTGraph();
            StatisticsManager.UsageStats.NewGraphsCreated++;
            GenerateReportWindow(graph);
            Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewGraph);
            e.Handled = true;
        }

        private void NewGridCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MTGrid grid = new MTGrid();
            StatisticsManager.UsageStats.NewDataTablesCreated++;
            GenerateReportWindow(grid);
            Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewDataTable);
            e.Handled = true;
        }

        private void NewStatisticsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MTStatisticsView statisticsView = new MTStatisticsView();
            StatisticsManager.UsageStats.NewStatisticsCreated++;
            GenerateReportWindow(statisticsView);
            Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewStatisticsView);
            e.Handled = true;
        }

        /// <summary>
        /// Unlike NewGraphCommand, this derives the graph from CurrentReport, so counting and
        /// auditing happen in GenerateReportFromCurrent.
        /// </summary>
        private void GenerateGraphCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GenerateReportWindow(ReportType.Graph);
            e.Handled = true;
        }

        private void GenerateGridCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GenerateReportWindow(ReportType.Grid);
            e.Handled = true;
        }

        private void GenerateStatisticsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GenerateReportWindow(ReportType.Statistics);
            e.Handled = true;
        }

        /// <summary>
        /// Builds the report first, then hands it to the window-creating overload, so both entry
        /// paths share one layout routine.
        /// </summary>
        private void GenerateReportWindow(ReportType type)
        {
            MTReport report = GenerateReportFromCurrent(type);
            GenerateReportWindow(report);
        }

        /// <summary>
        /// Creates and focuses a window for an already built report. It first focuses an existing
        /// tab container, then creates the window, optionally moves it into a new split, and
        /// finally focuses it.
        /// </summary>
        private void GenerateReportWindow(MTReport report)
        {
            ReportWindow window = null;

            //this row code is needed in case that a report is opened after another report has been closed, so that the close report isn't maximized.
            TabbedMdiHost host = dockSite.PrimaryDockHost.MdiHost as TabbedMdiHost;
            if (host != null)
            {
                SplitContainer container = host.Child as SplitContainer;
                if (container != null)
                {
                    // Picks the first tab container that already holds a ReportWindow, so the new
                    // window opens there.
                    TabbedMdiContainer tab = container.Children.OfType<TabbedMdiContainer>().FirstOrDefault(a => a.Windows.OfType<ReportWindow>().Count() > 0);
                    if (tab != null)
                        tab.Focus();
                }
            }
            // A loading screen is shown only when a report is already open. With no current
            // report, the window is created directly.
            if (CurrentReport != null)
                Helpers.DisplayLoadingScreen(() =>
                {
                    window = CreateWindow(report);
                });
            else
                window = CreateWindow(report);

            // When the SplitNewReportTab setting is on, the new window moves to its own vertical
            // container once creation has finished.
            if (window != null && Properties.Settings.Default.SplitNewReportTab)
            {
                MoveWindowToNewVerticalContainer(window); //putting this outside of displayloadingscreen so that when the row splits into columns the view changes to a differnet view on a different vm.
            }

            window.Focus();
        }

        /// <summary>
        /// Each case passes CurrentReport, possibly null, to the new report's constructor. A
        /// non-null source counts as a linked report and its title goes into the audit entry; a
        /// null source counts as new. For example, Grid with a current report titled "Run A" raises
        /// LinkedDataTablesCreated by one and audits "Run A". A type outside the three cases
        /// returns null.
        /// </summary>
        private MTReport GenerateReportFromCurrent(ReportType type)
        {
            MTReport report = null;
            switch (type)
            {
                case ReportType.Graph:
                    report = new LORRIRIA.Reports.Graph.MTGraph(CurrentReport);
                    if (CurrentReport != null)
                    {
                        StatisticsManager.UsageStats.LinkedGraphsCreated++;
                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewGraphFromReportFormat, CurrentReport.Title));
                    }
                    else
                    {
                        StatisticsManager.UsageStats.NewGraphsCreated++;
                        Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewGraph);
                    }
                    break;
                case ReportType.Grid:
                    report = new MTGrid(CurrentReport);
                    if (CurrentReport != null)
                    {
                        StatisticsManager.UsageStats.LinkedDataTablesCreated++;
                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewDataTableFromReportFormat, CurrentReport.Title));
                    }
                    else
                    {
                        StatisticsManager.UsageStats.NewDataTablesCreated++;
                        Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewDataTable);
                    }
                    break;
                case ReportType.Statistics:
                    report = new MTStatisticsView(CurrentReport);
                    if (CurrentReport != null)
                    {
                        StatisticsManager.UsageStats.LinkedStatisticsCreated++;
                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewStatisticsViewFromReportFormat, CurrentReport.Title));
                    }
                    else
                    {
                        StatisticsManager.UsageStats.NewStatisticsCreated++;
                        Secure.WriteToAuditTrail(AuditTrailRes.GeneratedNewStatisticsView);
                    }
                    break;
            }
            return report;
        }

        // Move the newly created ReportWindow to a new vertical container with two MdiContainers
        // This will push any report to the third horizontal row of a report division.
        private void MoveWindowToNewVerticalContainer(ReportWindow window)
        {

            // Assumes the MDI host is a TabbedMdiHost. The later null check covers only the case
            // where its child is not a SplitContainer.
            SplitContainer container = (dockSite.PrimaryDockHost.MdiHost as TabbedMdiHost).Child as SplitContainer;

            // Caps the layout: when four or more tab containers already hold report windows, the
            // window stays where it is. With 4 it returns; with 3 the window moves into a fifth.
            if (container != null && container.Children.OfType<TabbedMdiContainer>().Count(a => a.Windows.OfType<ReportWindow>().Count() > 0) >= 4)
                return;

            // Moves the window first, so the descendant search below finds the SplitContainers
            // that now exist.
            window.MoveToNewVerticalContainer();

            Workspace workspace = dockSite.PrimaryDockHost.Workspace;
            if (workspace != null)
            {
                // After the move, ResizeSlots is called on every SplitContainer found under the
                // workspace.
                IList<DependencyObject> descendants = VisualTreeHelperExtended.GetAllDescendants(workspace, typeof(SplitContainer));
                if (descendants != null)
                {
                    foreach (SplitContainer item in descendants)
                    {
                        item.ResizeSlots();
                    }
                }
            }
        }

        private void ManageStatisticsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Managing statistics is allowed only on an unlocked, writable statistics view while
            // the trial is active.
            e.CanExecute = (IsCurrentReportOfType(ReportType.Statistics) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired);
        }

        private void ManageStatisticsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Repeats the type check, so the cast below gets a statistics view whenever the
            // handler runs without CanExecute.
            if (!IsCurrentReportOfType(ReportType.Statistics))
                return;

            // A general item-management dialog whose content comes entirely from the
            // StatisticsManagementVM wrapped around the current statistics view.
            Window dialog = new ItemManagementDialog();
            dialog.DataContext = new StatisticsManagementVM(CurrentReport as MTStatisticsView);
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        private void SignCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Signing needs security enabled, an unsigned, unlocked, writable report, the
            // SignReports permission, an active trial, and no child dataset still recording in
            // realtime. Each dataset is compared against every realtime dataset.
            e.CanExecute = (Secure.IsEnabled && CurrentReport != null && !CurrentReport.IsSigned && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && Secure.CurrentUserHasPermission(UserPermissions.SignReports) && !Secure.IsTrialExpired
                && !CurrentReport.Children.Datasets.Any(ds => RealtimeAlarming.RealtimeDatasets.Any(rds => rds.Dataset == ds)));
        }

        private void SignCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The audit entry is written only when UIResign reports success. A cancelled or failed
            // signing leaves no trace.
            if (UIResign(CurrentReport))
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.SignedReportFormat, CurrentReport.Title));
        }

        private void LockCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Locking needs a report that is already signed and not locked. Unlike signing, the
            // read-only flag is not checked here.
            e.CanExecute = (Secure.IsEnabled && CurrentReport != null && CurrentReport.IsSigned && !CurrentReport.IsLocked && Secure.CurrentUserHasPermission(UserPermissions.LockUnlockReports) && !Secure.IsTrialExpired
                && !CurrentReport.Children.Datasets.Any(ds => RealtimeAlarming.RealtimeDatasets.Any(rds => rds.Dataset == ds)));
        }

        private void LockCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Prompts for the new report password. The lock is attempted only when the dialog
            // returns true; cancelling does nothing.
            SimplePasswordDialog dialog = new SimplePasswordDialog(false, Properties.Resources.SetReportPassword);
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // If Lock throws InvalidOperationException, no audit entry is written and the
                    // reason is shown to the user. A failed save leaves the report unlocked: no entry.
                    CurrentReport.Lock(dialog.Input);
                    // IsLocked is checked again after Lock, so the audit entry reflects the actual
                    // state rather than the attempt.
                    if (CurrentReport.IsLocked)
                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.LockedReportFormat, CurrentReport.Title));
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show(string.Format(Properties.Resources.UnableToLockReportFormat, ex.Message), Properties.Resources.UnableToLockReportTitle);
                }
            }
        }

        private void UnlockCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlocking needs a locked, writable report, security enabled, the LockUnlockReports
            // permission and an active trial.
            e.CanExecute = (Secure.IsEnabled && CurrentReport != null && CurrentReport.IsLocked && !CurrentReport.IsReadOnly && Secure.CurrentUserHasPermission(UserPermissions.LockUnlockReports) && !Secure.IsTrialExpired);
        }

        private void UnlockCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SimplePasswordDialog dlg = new SimplePasswordDialog(true, Properties.Resources.PasswordRequiredToUnlock);
            bool validPass = false;
            // The password is checked inside Closing so that a wrong entry sets Cancel and keeps
            // the dialog open for another try. A correct one unlocks and audits while the dialog
            // closes. Cancelling the dialog skips the check entirely.
            dlg.Closing += (o, args) =>
            {
                if (dlg.DialogResult == true)
                {
                    if (!CurrentReport.VerifyPassword(dlg.Input))
                    {
                        args.Cancel = true;
                        MessageBox.Show(Properties.Resources.IncorrectPasswordText, Properties.Resources.IncorrectPasswordTitle);
                    }
                    else
                    {
                        validPass = true;
                        CurrentReport.Unlock(dlg.Input);
                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.UnlockedReportFormat, CurrentReport.Title));
                    }
                }
            };
            dlg.ShowDialog();
        }

        private void SetCoolingFlags_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cooling flags need a graph with datasets and at least one child whose unit is a
            // temperature unit other than an EngineeringUnit.
            e.CanExecute = (IsCurrentReportOfType(ReportType.Graph) && !Secure.IsTrialExpired && !CurrentReport.IsLocked && CurrentReport.Children.Count > 0 && !CurrentReport.IsReadOnly
                && CurrentReport.Children.Datasets.Count() > 0 && CurrentReport.Children.Any(a => a.Unit.Type == UnitType.Temperature && !(a.Unit is EngineeringUnit)));
        }

        private void SetCoolingFlags_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CoolingFlagCollection flags;
            // Without existing flags, a new collection is built from the last qualifying child's
            // unit. Otherwise a deep copy is edited, so cancelling the dialog leaves the report's
            // flags untouched.
            if (CurrentReport.CoolingFlags == null)
                flags = new CoolingFlagCollection(CurrentReport.Children.Last(a => a.Unit.Type == UnitType.Temperature && !(a.Unit is EngineeringUnit)).Unit as Temperature);
            else
                flags = CurrentReport.CoolingFlags.DeepCopy();

            // An empty collection gets one default flag, so the dialog never opens with no
            // entries.
            if (flags.Flags.Count == 0)
                flags.Flags.Add(new CoolingFlag(CoolingFlagsRes.Flag + 1, 50));

            CoolingFlagsDialog dlg = new CoolingFlagsDialog(flags)
            {
                Owner = this,
                EditingDefault = false
            };
            // Nothing is written or recalculated unless the dialog returns true.
            if (dlg.ShowDialog() == true)
            {
                // The edit is always audited. A separate enabled or disabled entry is written only
                // when flags already existed and DisplayFlags changed, so creating flags for the
                // first time writes only the edit entry.
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.EditedCoolingFlagsForReportFormat, CurrentReport.Title));
                if (CurrentReport.CoolingFlags != null && CurrentReport.CoolingFlags.DisplayFlags != flags.DisplayFlags)
                    Secure.WriteToAuditTrail(string.Format(flags.DisplayFlags ? AuditTrailRes.EnabledCoolingFlagsForReportFormat : AuditTrailRes.DisabledCoolingFlagsForReportFormat, CurrentReport.Title));
                // The edited copy replaces the report's flags before recalculation, so
                // RecalculateCoolingFlags works on the new values.
                CurrentReport.CoolingFlags = flags;
                CurrentReport.RecalculateCoolingFlags(true);
            }
        }

        /// <summary>
        /// This returns the shared device collection from DeviceManager rather than a window-owned
        /// one.
        /// </summary>
        public ObservableCollection<VelleNix.Device> Devices
        {
            get { return DeviceManager.Devices; }
        }
        #endregion
    }
}
