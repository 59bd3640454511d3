/*
 * Command handlers for a graph report that switch value lines and time marker collections on or
 * off and open their management dialogs. Each toggle takes the clicked item as the command sender.
 * Add and manage commands go through one shared helper that opens a non-modal dialog over the main
 * window. A nested style selector picks a menu item style from each command's parameter type.
 */
using VelleNix.Units;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using Microsoft.Research.DynamicDataDisplay;
using PRIRONOR;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Reports.DSViewStates;
using System;
using VelleNix;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Line Options
        private bool CanAccessLineOptions(object sender)
        {
            // Line options are available only when the graph has at least one child, is neither
            // locked nor read-only, and the trial has not expired; the sender is not consulted.
            return (Children != null && Children.Count > 0 && !IsLocked && !IsReadOnly && LORRIRIA.Security.Secure.IsTrialExpired == false);
        }

        private void ToggleLineCommand_Executed(object sender)
        {
            // A sender that is not a ValueLine, including null, is ignored with no error.
            var valueLine = sender as ValueLine;

            if (valueLine != null)
            {
                valueLine.IsUserVisible = !valueLine.IsUserVisible;
            }
        }

        private void AddValueLineCommand_Executed(object sender)
        {
            DisplayLineDialog(true);
        }

        private void ManageLinesCommand_Executed(object sender)
        {
            DisplayLineDialog();
        }

        void DisplayLineDialog(bool autoAdd = false)
        {
            ValueLinePropertiesVM context = new ValueLinePropertiesVM(this);
            // Set to true by the add command so the dialog adds a new line as it loads; the manage
            // command leaves it false.
            context.AddOnLoad = autoAdd;

            DisplayManagementDialog(context);
        }

        void DisplayManagementDialog(object context)
        {
            var dlg = new ItemManagementDialog() { DataContext = context };

            // Owning the dialog by the main window keeps it above that window, and Show returns at
            // once because the dialog is non-modal.
            dlg.Owner = Application.Current.MainWindow;
            dlg.Closed += (a,b) =>
            {
                dlg = null;
                // Gives focus back to the main window once the dialog has closed.
                Application.Current.MainWindow.Activate();

            };

            dlg.Show();

        }
        #endregion

        #region TimeMarkers
        private void ToggleTimeMarkerCollectionCommand_Executed(object sender)
        {
            var markers = sender as TimeMarkerCollection;

            if (markers != null)
            {
                markers.IsVisible = !markers.IsVisible;
            }
        }

        private void AddTimeMarkerCollectionCommand_Executed(object sender)
        {
            DisplayMarkerDialog(true);
        }

        private void ManageTimeMarkerCollectionsCommand_Executed(object sender)
        {
            DisplayMarkerDialog();
        }

        void DisplayMarkerDialog(bool autoAdd = false)
        {
            TimeMarkerCollectionManagementVM context = new TimeMarkerCollectionManagementVM(this);
            context.AddOnLoad = autoAdd;

            DisplayManagementDialog(context);
        }
        #endregion

        #region Unit Event Handlers
        bool UnitValid(DataGraphProvider p)
        {
            // A provider counts as valid only while its view is among the selected children.
            return Children.SelectedItems.Contains(p.View);
        }
        #endregion

        private sealed class CommandStyleSelector : StyleSelector
        {
            public override Style SelectStyle(object item, DependencyObject container)
            {
                var command = item as CommandViewModel;

                if (command != null)
                {
                    // Value lines are checked before time marker collections, and any other item,
                    // including null, falls through to the host style.
                    if (command.Parameter is ValueLine)
                    {
                        return (Style)Application.Current.Resources["ValueLineMenuItemStyle"];
                    }

                    if (command.Parameter is TimeMarkerCollection)
                    {
                        return (Style)Application.Current.Resources["TimeMarkerMenuItemStyle"];
                    }
                }

                return (Style)Application.Current.Resources["MenuITemHostStyle"];
            }
        }
    }
}
