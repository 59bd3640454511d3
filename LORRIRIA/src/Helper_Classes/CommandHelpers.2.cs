/*
 * Lets XAML bind a double-click on a ListBox or DataGrid to an ICommand through attached
 * properties. When a command is set where none was stored, the code hooks the control's
 * MouseDoubleClick event, and when the command is cleared it unhooks the handler. The handler
 * looks the command up again on every click, so replacing one command with another needs no
 * rehooking. A left-button double-click calls CanExecute and Execute with the control itself as
 * the parameter. The DataGrid version first hit-tests the pointer, so only clicks that resolve to
 * a row run the command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LORRIRIA.Helper_Classes
{
    public static partial class CommandHelpers
    {
        /// <summary>
        /// Attached ICommand for a ListBox; its change callback subscribes or unsubscribes the
        /// double-click handler.
        /// </summary>
        public static readonly DependencyProperty ListDoubleClickProperty = DependencyProperty.RegisterAttached("ListDoubleClickProperty",
            typeof(ICommand), typeof(CommandHelpers), new PropertyMetadata(new PropertyChangedCallback(AttachOrRemoveListDoubleClickEvent)));

        public static readonly DependencyProperty DataGridDoubleClickProperty = DependencyProperty.RegisterAttached("DataGridDoubleClickProperty",
            typeof(ICommand), typeof(CommandHelpers), new PropertyMetadata(new PropertyChangedCallback(AttachOrRemoveDataGridDoubleClickEvent)));

        public static ICommand GetListDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ListDoubleClickProperty);
        }

        public static void SetListDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ListDoubleClickProperty, value);
        }

        /// <summary>
        /// Only null-to-command and command-to-null changes touch the event, so replacing one
        /// non-null command with another keeps the single existing subscription and the handler is
        /// never added twice. Objects that are not a ListBox are ignored.
        /// </summary>
        public static void AttachOrRemoveListDoubleClickEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ListBox listBox = obj as ListBox;
            if (listBox == null)
            {
                return;
            }

            ICommand command = (ICommand)args.NewValue;

            if (args.OldValue == null && args.NewValue != null)
            {
                listBox.MouseDoubleClick += new MouseButtonEventHandler(ExecuteListDoubleClick);
            }
            else if (args.OldValue != null && args.NewValue == null)
            {
                // Removing with a fresh delegate works because two delegates to the same static
                // method compare equal.
                listBox.MouseDoubleClick -= new MouseButtonEventHandler(ExecuteListDoubleClick);
            }
        }

        private static void ExecuteListDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // Double-clicks with the right, middle or extra buttons are ignored.
            if (args.ChangedButton != MouseButton.Left)
            {
                return;
            }

            DependencyObject dependencyObject = sender as DependencyObject;
            ICommand command = (ICommand)dependencyObject.GetValue(ListDoubleClickProperty);

            if (command != null)
            {
                // The parameter passed is the ListBox, not its selected item, so the command has
                // to read the selection from the control.
                if (command.CanExecute(dependencyObject))
                {
                    command.Execute(dependencyObject);
                }
            }
        }

        public static ICommand GetDataGridDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DataGridDoubleClickProperty);
        }

        public static void SetDataGridDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DataGridDoubleClickProperty, value);
        }

        /// <summary>
        /// Same hook and unhook rules as the ListBox version, applied to a DataGrid.
        /// </summary>
        public static void AttachOrRemoveDataGridDoubleClickEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DataGrid dataGrid = obj as DataGrid;
            if (dataGrid == null)
            {
                return;
            }

            ICommand command = (ICommand)args.NewValue;

            if (args.OldValue == null && args.NewValue != null)
            {
                dataGrid.MouseDoubleClick += new MouseButtonEventHandler(ExecuteDataGridDoubleClick);
            }
            else if (args.OldValue != null && args.NewValue == null)
            {
                dataGrid.MouseDoubleClick -= new MouseButtonEventHandler(ExecuteDataGridDoubleClick);
            }
        }

        private static void ExecuteDataGridDoubleClick(object sender, MouseButtonEventArgs args)
        {
            if (args.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Hit-tests the visual tree at the pointer position relative to the grid to find the
            // element actually under the mouse.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(args.Source as DataGrid,
                args.GetPosition(args.Source as DataGrid));
            // A hit on a visual that is not a UIElement counts as no hit.
            UIElement originalSource = hitTestResult == null ? null : hitTestResult.VisualHit as UIElement;

            // Stops unless GetParent<DataGridRow> finds a row for the hit element, so
            // double-clicks that resolve to no row run nothing.
            if (originalSource == null || originalSource.GetParent<DataGridRow>() == null)
            {
                return;
            }

            DependencyObject dependencyObject = sender as DependencyObject;
            ICommand command = (ICommand)dependencyObject.GetValue(DataGridDoubleClickProperty);

            if (command != null)
            {
                if (command.CanExecute(dependencyObject))
                {
                    command.Execute(dependencyObject);
                }
            }
        }
    }
}
