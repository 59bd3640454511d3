/*
 * Attached ICommand properties that run a command when a ListBox or DataGrid is double-clicked
 * with the left mouse button. The property-change callbacks subscribe or unsubscribe the
 * double-click handler, and the handler reads the current command at click time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Helper_Classes
{
    public static partial class CommandHelpers
    {
        public static readonly DependencyProperty ListDoubleClickProperty = DependencyProperty.RegisterAttached(
            "ListDoubleClick", typeof(ICommand), typeof(CommandHelpers), new PropertyMetadata(AttachOrRemoveListDoubleClickEvent));

        public static readonly DependencyProperty DataGridDoubleClickProperty = DependencyProperty.RegisterAttached(
            "DataGridDoubleClick", typeof(ICommand), typeof(CommandHelpers), new PropertyMetadata(AttachOrRemoveDataGridDoubleClickEvent));

        public static ICommand GetListDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ListDoubleClickProperty);
        }

        public static void SetListDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ListDoubleClickProperty, value);
        }

        /// <summary>
        /// Elements other than a ListBox are ignored. The handler is added only when the value goes
        /// from null to non-null and removed only on the reverse. Swapping one command for another
        /// keeps the single subscription, and the new command is picked up at the next click.
        /// </summary>
        public static void AttachOrRemoveListDoubleClickEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var uiElement = obj as ListBox;

            if (uiElement == null)
                return;

            var command = (ICommand)args.NewValue;

            if ((args.OldValue == null) && (args.NewValue != null))
                uiElement.MouseDoubleClick += ExecuteListDoubleClick;
            else if ((args.OldValue != null) && (args.NewValue == null))
                uiElement.MouseDoubleClick -= ExecuteListDoubleClick;
        }

        /// <summary>
        /// Only a left-button double-click counts. The command is read from the sender when the
        /// click happens, and it receives the element itself as its parameter after CanExecute
        /// allows it.
        /// </summary>
        private static void ExecuteListDoubleClick(object sender, MouseButtonEventArgs args)
        {
            if (args.ChangedButton != MouseButton.Left)
                return;

            var uiElement = sender as DependencyObject;
            var command = (ICommand)uiElement.GetValue(ListDoubleClickProperty);

            if ((command != null) && (command.CanExecute(uiElement)))
                command.Execute(uiElement);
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
        /// Follows the same subscription rules as the list version, but only for a DataGrid. Other
        /// element types are ignored.
        /// </summary>
        public static void AttachOrRemoveDataGridDoubleClickEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var uiElement = obj as DataGrid;

            if (uiElement == null)
                return;

            var command = (ICommand)args.NewValue;

            if ((args.OldValue == null) && (args.NewValue != null))
                uiElement.MouseDoubleClick += ExecuteDataGridDoubleClick;
            else if ((args.OldValue != null) && (args.NewValue == null))
                uiElement.MouseDoubleClick -= ExecuteDataGridDoubleClick;
        }
    }
}
