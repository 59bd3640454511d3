// Stand-in for Actipro Ribbon (ActiproSoftware.Windows.Controls.Ribbon: RibbonWindow, Ribbon, Tab, Group,
// RibbonCommand, RibbonCommandUIProvider/Manager, ribbon Button, ExecuteRoutedEventArgs, ICheckableCommandParameter,
// RecentDocumentManager, ScreenTipService), which no registry here serves. A RibbonWindow is a WPF Window naming its document; the
// Ribbon is a tab control of Tabs holding Groups of Buttons; a RibbonCommand is a RoutedUICommand with its label
// and images; the UI manager keeps the label and images given for each command; the recent document manager
// keeps the list of recent files and writes it to and reads it from XML text.
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Input")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ribbon")]

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    public class RibbonWindow : Window
    {
        public static readonly DependencyProperty DocumentNameProperty = DependencyProperty.Register(
            nameof(DocumentName), typeof(string), typeof(RibbonWindow), new PropertyMetadata(string.Empty));

        /// <summary>The name of the document the window shows.</summary>
        public string DocumentName
        {
            get => (string)GetValue(DocumentNameProperty);
            set => SetValue(DocumentNameProperty, value);
        }
    }

    /// <summary>The ribbon: a tab control of Tabs; minimized, it shows only the tab headers.</summary>
    public class Ribbon : TabControl
    {
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register(
            nameof(IsMinimized), typeof(bool), typeof(Ribbon), new PropertyMetadata(false, (d, e) => ((Ribbon)d).ShowContent()));

        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public Tab SelectedTab
        {
            get => SelectedItem as Tab;
            set => SelectedItem = value;
        }

        public object SelectedTabItem
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ShowContent();
        }

        private void ShowContent()
        {
            foreach (Tab tab in Items.OfType<Tab>())
            {
                if (tab.Content is UIElement content)
                {
                    content.Visibility = IsMinimized ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>A ribbon tab; its Label is the header when no Header is given.</summary>
    public class Tab : TabItem
    {
        public string Label
        {
            get => Header as string;
            set => Header = value;
        }
    }

    /// <summary>A group of ribbon controls under a Label.</summary>
    public class Group : HeaderedItemsControl
    {
        public string Label
        {
            get => Header as string;
            set => Header = value;
        }
    }

    /// <summary>The recent files, newest first, kept as XML text between runs.</summary>
    public class RecentDocumentManager
    {
        public ObservableCollection<RecentDocumentData> RecentDocuments { get; } = new ObservableCollection<RecentDocumentData>();

        public string Serialize()
        {
            var documents = new XElement("RecentDocuments",
                RecentDocuments.Select(d => new XElement("Document",
                    new XAttribute("Location", d.Location?.OriginalString ?? string.Empty),
                    new XAttribute("Name", d.Name ?? string.Empty),
                    new XAttribute("LastOpened", d.LastOpenedDateTime),
                    new XAttribute("IsPinned", d.IsPinned))));
            return documents.ToString();
        }

        /// <summary>Replaces the list with the one in text (as Serialize writes it).</summary>
        public void Deserialize(string text)
        {
            XElement documents = XElement.Parse(text);
            RecentDocuments.Clear();
            foreach (XElement document in documents.Elements("Document"))
            {
                RecentDocuments.Add(new RecentDocumentData
                {
                    Location = new Uri((string)document.Attribute("Location"), UriKind.RelativeOrAbsolute),
                    Name = (string)document.Attribute("Name"),
                    LastOpenedDateTime = (DateTime?)document.Attribute("LastOpened") ?? DateTime.MinValue,
                    IsPinned = (bool?)document.Attribute("IsPinned") ?? false,
                });
            }
        }
    }

    public class RecentDocumentData
    {
        public Uri Location { get; set; }

        public string Name { get; set; }

        public DateTime LastOpenedDateTime { get; set; }

        public bool IsPinned { get; set; }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Input
{
    public class RibbonCommand : RoutedUICommand
    {
        public RibbonCommand(string name, Type ownerType, string label, string imageSourceSmallPath, string imageSourceLargePath, string keyTipAccessText)
            : base(label, name, ownerType)
        {
            Label = label;
            ImageSourceSmallPath = imageSourceSmallPath;
            ImageSourceLargePath = imageSourceLargePath;
            KeyTipAccessText = keyTipAccessText;
        }

        public string Label { get; set; }

        public string ImageSourceSmallPath { get; set; }

        public string ImageSourceLargePath { get; set; }

        public string KeyTipAccessText { get; set; }

        /// <summary>The footer text of the command's screen tip; none when null.</summary>
        public string ScreenTipFooter { get; set; }
    }

    /// <summary>
    /// The parameter a ribbon button passes when it asks a command whether it can run: the handler sets
    /// IsChecked and Handled, and the button shows the checked state.
    /// </summary>
    public interface ICheckableCommandParameter
    {
        bool IsChecked { get; set; }

        bool Handled { get; set; }
    }

    public class RibbonCommandUIProvider
    {
        public RibbonCommandUIProvider()
        {
        }

        public RibbonCommandUIProvider(string label, string imageSourceSmallPath, string imageSourceLargePath)
        {
            Label = label;
            ImageSourceSmallPath = imageSourceSmallPath;
            ImageSourceLargePath = imageSourceLargePath;
        }

        public string Label { get; set; }

        public string ImageSourceSmallPath { get; set; }

        public string ImageSourceLargePath { get; set; }
    }

    public static class RibbonCommandUIManager
    {
        private static readonly ConcurrentDictionary<ICommand, RibbonCommandUIProvider> providers = new ConcurrentDictionary<ICommand, RibbonCommandUIProvider>();

        public static void Register(ICommand command, RibbonCommandUIProvider provider)
        {
            providers[command ?? throw new ArgumentNullException(nameof(command))] = provider;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs()
        {
        }

        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source, object parameter) : base(routedEvent, source)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    public delegate void ExecuteRoutedEventHandler(object sender, ExecuteRoutedEventArgs e);

    /// <summary>
    /// A ribbon button; it can be checked like a toggle button (one bound to a command only through the command
    /// parameter). It shows its Label when it has no Content and its screen tip texts as its tool tip; Click passes
    /// the command parameter.
    /// </summary>
    public class Button : ToggleButton
    {
        private string screenTipHeader;
        private string screenTipDescription;

        public Button()
        {
            // A command asked whether it can run may set the checked state through this parameter.
            CommandParameter = new CheckableCommandParameter(this);
        }

        public new event ExecuteRoutedEventHandler Click;

        public string Label { get; set; }

        public string ScreenTipHeader
        {
            get => screenTipHeader;
            set
            {
                screenTipHeader = value;
                ShowScreenTip();
            }
        }

        public string ScreenTipDescription
        {
            get => screenTipDescription;
            set
            {
                screenTipDescription = value;
                ShowScreenTip();
            }
        }

        private void ShowScreenTip()
        {
            ToolTip = string.IsNullOrEmpty(screenTipDescription) ? screenTipHeader : screenTipHeader + Environment.NewLine + screenTipDescription;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (Label != null && DependencyPropertyHelper.GetValueSource(this, ContentProperty).BaseValueSource == BaseValueSource.Default)
            {
                Content = Label;
            }
        }

        /// <summary>A button bound to a command shows the checked state the command sets, not one of its own.</summary>
        protected override void OnToggle()
        {
            if (Command == null)
            {
                base.OnToggle();
            }
        }

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new ExecuteRoutedEventArgs(ClickEvent, this, CommandParameter));
        }

        private sealed class CheckableCommandParameter : Input.ICheckableCommandParameter
        {
            private readonly Button button;

            internal CheckableCommandParameter(Button button)
            {
                this.button = button;
            }

            public bool IsChecked
            {
                get => button.IsChecked == true;
                set
                {
                    if (Handled)
                    {
                        button.IsChecked = value;
                    }
                }
            }

            public bool Handled { get; set; }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.UI
{
    public class ScreenTip : ToolTip
    {
        public Uri HelpUri { get; set; }
    }

    public static class ScreenTipService
    {
        /// <summary>The screen tip showing now; null when none is.</summary>
        public static ScreenTip CurrentScreenTip { get; internal set; }
    }
}
