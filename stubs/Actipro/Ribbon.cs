// Stand-in for Actipro Ribbon (ActiproSoftware.Windows.Controls.Ribbon: RibbonWindow, Ribbon, RibbonCommand,
// RibbonCommandUIProvider/Manager, ribbon Button, ExecuteRoutedEventArgs, ScreenTipService), which no
// registry here serves. A RibbonWindow is a WPF Window; a RibbonCommand is a RoutedUICommand with its label
// and images; the UI manager keeps the label and images given for each command.
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Input")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ribbon")]

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    public class RibbonWindow : Window
    {
    }

    public class Ribbon : ContentControl
    {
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

    public class RibbonCommandUIProvider
    {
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

    /// <summary>A ribbon button; it can be checked like a toggle button.</summary>
    public class Button : ToggleButton
    {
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
