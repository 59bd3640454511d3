// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialog (Windows API Code Pack), which no registry
// here serves. Shown as a plain WPF dialog: the caption as title, an icon, the text, and a button for each
// command link; a link's Click handler closes the dialog with a result, closing it otherwise gives Cancel.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
        CustomButtonClicked = 256,
    }

    public enum TaskDialogStandardIcon
    {
        None = 0,
        Warning = 65535,
        Error = 65534,
        Information = 65533,
        Shield = 65532,
    }

    public abstract class TaskDialogControl
    {
        protected TaskDialogControl(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object HostingDialog { get; internal set; }
    }

    public class TaskDialogButtonBase : TaskDialogControl
    {
        protected TaskDialogButtonBase(string name, string text) : base(name)
        {
            Text = text;
        }

        public string Text { get; set; }

        public bool Default { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TaskDialogCommandLink : TaskDialogButtonBase
    {
        public TaskDialogCommandLink(string name, string text, string instruction) : base(name, text)
        {
            Instruction = instruction;
        }

        public string Instruction { get; set; }
    }

    public sealed class TaskDialogControlCollection : Collection<TaskDialogControl>
    {
        private readonly TaskDialog owner;

        internal TaskDialogControlCollection(TaskDialog owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TaskDialogControl item)
        {
            item.HostingDialog = owner;
            base.InsertItem(index, item);
        }
    }

    public class TaskDialog : IDisposable
    {
        private Window window;
        private TaskDialogResult result;

        public TaskDialog()
        {
            Controls = new TaskDialogControlCollection(this);
        }

        public string Caption { get; set; }

        public string Text { get; set; }

        public TaskDialogStandardIcon Icon { get; set; }

        public IntPtr OwnerWindowHandle { get; set; }

        public TaskDialogControlCollection Controls { get; }

        public TaskDialogResult Show()
        {
            result = TaskDialogResult.Cancel;
            var panel = new StackPanel { Margin = new Thickness(12) };
            var header = new DockPanel { Margin = new Thickness(0, 0, 0, 12) };
            Icon systemIcon = StandardIcon(Icon);
            if (systemIcon != null)
            {
                var image = new System.Windows.Controls.Image
                {
                    Width = 32,
                    Height = 32,
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Source = Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                };
                DockPanel.SetDock(image, Dock.Left);
                header.Children.Add(image);
            }
            header.Children.Add(new TextBlock { Text = Text, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(header);

            foreach (TaskDialogControl control in Controls)
            {
                if (control is TaskDialogButtonBase link)
                {
                    var content = new StackPanel();
                    content.Children.Add(new TextBlock { Text = link.Text, FontWeight = FontWeights.SemiBold });
                    if (link is TaskDialogCommandLink commandLink && !string.IsNullOrEmpty(commandLink.Instruction))
                    {
                        content.Children.Add(new TextBlock { Text = commandLink.Instruction, TextWrapping = TextWrapping.Wrap });
                    }
                    var button = new Button
                    {
                        Content = content,
                        IsDefault = link.Default,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                        Padding = new Thickness(8, 4, 8, 4),
                        Margin = new Thickness(0, 4, 0, 0),
                    };
                    button.Click += (s, e) => link.RaiseClick();
                    panel.Children.Add(button);
                }
            }

            window = new Window
            {
                Title = Caption,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 520,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = OwnerWindowHandle != IntPtr.Zero ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
            };
            if (OwnerWindowHandle != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = OwnerWindowHandle;
            }
            window.ShowDialog();
            window = null;
            return result;
        }

        public void Close(TaskDialogResult closingResult)
        {
            if (window == null)
            {
                throw new InvalidOperationException("The dialog is not showing.");
            }
            result = closingResult;
            window.Close();
        }

        public void Dispose()
        {
            window?.Close();
        }

        private static Icon StandardIcon(TaskDialogStandardIcon icon)
        {
            switch (icon)
            {
                case TaskDialogStandardIcon.Warning:
                    return SystemIcons.Warning;
                case TaskDialogStandardIcon.Error:
                    return SystemIcons.Error;
                case TaskDialogStandardIcon.Information:
                    return SystemIcons.Information;
                case TaskDialogStandardIcon.Shield:
                    return SystemIcons.Shield;
                default:
                    return null;
            }
        }
    }
}
