// Stand-in for Actipro Wizard (ActiproSoftware.Windows.Controls.Wizard: Wizard, AeroWizard, WizardPage),
// which no registry here serves. A Wizard is a Selector of WizardPage items showing the selected page;
// Back/Next/Finish/Cancel move through the pages, raising the selection events the pages handle; Cancel also
// closes the window holding the wizard.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/wizard", "ActiproSoftware.Windows.Controls.Wizard")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/wizard", "wizard")]

namespace ActiproSoftware.Windows.Controls.Wizard
{
    [Flags]
    public enum WizardSelectionFlags
    {
        None = 0,
        Next = 1,
        Back = 2,
        GoToNext = 4,
        GoToPrevious = 8,
        Finish = 16,
        Cancel = 32,
        MovingNext = Next | GoToNext,
        MovingBack = Back | GoToPrevious,
    }

    public delegate void WizardSelectedPageChangeEventHandler(object sender, WizardSelectedPageChangeEventArgs e);

    public class WizardSelectedPageChangeEventArgs : RoutedEventArgs
    {
        public WizardSelectedPageChangeEventArgs(RoutedEvent routedEvent, object source, WizardPage oldSelectedPage, WizardPage newSelectedPage, WizardSelectionFlags selectionFlags)
            : base(routedEvent, source)
        {
            OldSelectedPage = oldSelectedPage;
            NewSelectedPage = newSelectedPage;
            SelectionFlags = selectionFlags;
        }

        public WizardPage OldSelectedPage { get; }

        public WizardPage NewSelectedPage { get; set; }

        public WizardSelectionFlags SelectionFlags { get; }

        public bool Cancel { get; set; }
    }

    public class WizardPage : ContentControl
    {
        public static readonly RoutedEvent SelectingEvent = EventManager.RegisterRoutedEvent(
            nameof(Selecting), RoutingStrategy.Bubble, typeof(WizardSelectedPageChangeEventHandler), typeof(WizardPage));

        public static readonly RoutedEvent UnselectingEvent = EventManager.RegisterRoutedEvent(
            nameof(Unselecting), RoutingStrategy.Bubble, typeof(WizardSelectedPageChangeEventHandler), typeof(WizardPage));

        public static readonly DependencyProperty BackButtonEnabledProperty = DependencyProperty.Register(
            nameof(BackButtonEnabled), typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public static readonly DependencyProperty NextButtonEnabledProperty = DependencyProperty.Register(
            nameof(NextButtonEnabled), typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public static readonly DependencyProperty FinishButtonEnabledProperty = DependencyProperty.Register(
            nameof(FinishButtonEnabled), typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public static readonly DependencyProperty CancelButtonEnabledProperty = DependencyProperty.Register(
            nameof(CancelButtonEnabled), typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public event WizardSelectedPageChangeEventHandler Selecting
        {
            add => AddHandler(SelectingEvent, value);
            remove => RemoveHandler(SelectingEvent, value);
        }

        public event WizardSelectedPageChangeEventHandler Unselecting
        {
            add => AddHandler(UnselectingEvent, value);
            remove => RemoveHandler(UnselectingEvent, value);
        }

        /// <summary>Raises Selecting; a page overriding it adds its own work.</summary>
        protected internal virtual void OnSelecting(WizardSelectedPageChangeEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>Raises Unselecting; a page overriding it adds its own work.</summary>
        protected internal virtual void OnUnselecting(WizardSelectedPageChangeEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// In this stub this is a plain property, so a binding cannot target it. In Actipro it is a
        /// dependency property.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// A plain property in this stub, so a binding cannot target it, unlike Actipro's
        /// dependency property.
        /// </summary>
        public string Description { get; set; }

        public bool BackButtonEnabled
        {
            get => (bool)GetValue(BackButtonEnabledProperty);
            set => SetValue(BackButtonEnabledProperty, value);
        }

        public bool NextButtonEnabled
        {
            get => (bool)GetValue(NextButtonEnabledProperty);
            set => SetValue(NextButtonEnabledProperty, value);
        }

        public bool FinishButtonEnabled
        {
            get => (bool)GetValue(FinishButtonEnabledProperty);
            set => SetValue(FinishButtonEnabledProperty, value);
        }

        public bool CancelButtonEnabled
        {
            get => (bool)GetValue(CancelButtonEnabledProperty);
            set => SetValue(CancelButtonEnabledProperty, value);
        }


        /// <summary>The page Back goes to (a WizardPage); the one before in the wizard when not set.</summary>
        public object PreviousPage { get; set; }

        /// <summary>The page Next goes to (a WizardPage); the one after in the wizard when not set.</summary>
        public object NextPage { get; set; }

        public Wizard Wizard => ItemsControl.ItemsControlFromItemContainer(this) as Wizard ?? FindWizard();

        public bool IsSelected => Wizard?.SelectedPage == this;

        private Wizard FindWizard()
        {
            DependencyObject node = this;
            while (node != null && !(node is Wizard))
            {
                node = LogicalTreeHelper.GetParent(node);
            }
            return node as Wizard;
        }
    }

    public class Wizard : Selector
    {
        public static readonly RoutedEvent SelectedPageChangingEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedPageChanging), RoutingStrategy.Bubble, typeof(WizardSelectedPageChangeEventHandler), typeof(Wizard));

        public static readonly RoutedEvent FinishEvent = EventManager.RegisterRoutedEvent(
            nameof(Finish), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(
            nameof(Cancel), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        public static readonly DependencyProperty NextButtonTextProperty = DependencyProperty.Register(
            nameof(NextButtonText), typeof(string), typeof(Wizard), new PropertyMetadata("Next >"));

        public Wizard()
        {
            // The selected page above a row of Back, Next, Finish and Cancel buttons.
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            AddButton(buttons, "< Back", w => w.GoToPreviousPage(), nameof(WizardPage.BackButtonEnabled));
            AddButton(buttons, null, w => w.GoToNextPage(), nameof(WizardPage.NextButtonEnabled), nameof(NextButtonText));
            AddButton(buttons, "Finish", w => w.FinishWizard(), nameof(WizardPage.FinishButtonEnabled));
            AddButton(buttons, "Cancel", w => w.CancelWizard(), nameof(WizardPage.CancelButtonEnabled));
            root.AppendChild(buttons);
            var page = new FrameworkElementFactory(typeof(ContentPresenter));
            page.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(SelectedItem)) { RelativeSource = RelativeSource.TemplatedParent });
            root.AppendChild(page);
            Template = new ControlTemplate(typeof(Wizard)) { VisualTree = root };
        }

        /// <summary>A button showing text, or the wizard's textProperty when text is null.</summary>
        private static void AddButton(FrameworkElementFactory panel, string text, Action<Wizard> action, string enabledProperty, string textProperty = null)
        {
            var button = new FrameworkElementFactory(typeof(Button));
            if (text == null)
            {
                button.SetBinding(ContentControl.ContentProperty, new Binding(textProperty) { RelativeSource = RelativeSource.TemplatedParent });
            }
            else
            {
                button.SetValue(ContentControl.ContentProperty, text);
            }
            button.SetValue(MinWidthProperty, 75.0);
            button.SetValue(MarginProperty, new Thickness(4));
            button.SetBinding(IsEnabledProperty, new Binding(nameof(SelectedItem) + "." + enabledProperty) { RelativeSource = RelativeSource.TemplatedParent, FallbackValue = false });
            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if (((FrameworkElement)s).TemplatedParent is Wizard wizard)
                {
                    action(wizard);
                }
            }));
            panel.AppendChild(button);
        }

        public event WizardSelectedPageChangeEventHandler SelectedPageChanging
        {
            add => AddHandler(SelectedPageChangingEvent, value);
            remove => RemoveHandler(SelectedPageChangingEvent, value);
        }

        public event RoutedEventHandler Finish
        {
            add => AddHandler(FinishEvent, value);
            remove => RemoveHandler(FinishEvent, value);
        }

        public event RoutedEventHandler Cancel
        {
            add => AddHandler(CancelEvent, value);
            remove => RemoveHandler(CancelEvent, value);
        }

        /// <summary>The text of the Next button.</summary>
        public string NextButtonText
        {
            get => (string)GetValue(NextButtonTextProperty);
            set => SetValue(NextButtonTextProperty, value);
        }

        public WizardPage SelectedPage
        {
            get => SelectedItem as WizardPage;
            set => GoToPage(value, WizardSelectionFlags.None);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is WizardPage;

        protected override DependencyObject GetContainerForItemOverride() => new WizardPage();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        public void GoToNextPage()
        {
            WizardPage current = SelectedPage;
            WizardPage next = current?.NextPage as WizardPage ?? PageAt(SelectedIndex + 1);
            if (next != null)
            {
                GoToPage(next, WizardSelectionFlags.Next | WizardSelectionFlags.GoToNext);
            }
        }

        public void GoToPreviousPage()
        {
            WizardPage current = SelectedPage;
            WizardPage previous = current?.PreviousPage as WizardPage ?? PageAt(SelectedIndex - 1);
            if (previous != null)
            {
                GoToPage(previous, WizardSelectionFlags.Back | WizardSelectionFlags.GoToPrevious);
            }
        }

        public void FinishWizard()
        {
            WizardPage current = SelectedPage;
            var args = new WizardSelectedPageChangeEventArgs(SelectedPageChangingEvent, this, current, null, WizardSelectionFlags.Finish);
            RaiseEvent(args);
            if (args.Cancel)
            {
                return;
            }
            if (current != null)
            {
                var unselecting = new WizardSelectedPageChangeEventArgs(WizardPage.UnselectingEvent, current, current, null, WizardSelectionFlags.Finish);
                current.OnUnselecting(unselecting);
                if (unselecting.Cancel)
                {
                    return;
                }
            }
            RaiseEvent(new RoutedEventArgs(FinishEvent, this));
        }

        /// <summary>Raises Cancel and closes the window holding the wizard.</summary>
        public void CancelWizard()
        {
            RaiseEvent(new RoutedEventArgs(CancelEvent, this));
            Window.GetWindow(this)?.Close();
        }

        private WizardPage PageAt(int index)
        {
            return index >= 0 && index < Items.Count ? ItemContainerGenerator.ContainerFromIndex(index) as WizardPage ?? Items[index] as WizardPage : null;
        }

        /// <summary>Raises the changing events (which may cancel or redirect) and selects the page.</summary>
        public bool GoToPage(WizardPage page, WizardSelectionFlags flags)
        {
            WizardPage old = SelectedPage;
            var args = new WizardSelectedPageChangeEventArgs(SelectedPageChangingEvent, this, old, page, flags);
            RaiseEvent(args);
            if (args.Cancel)
            {
                return false;
            }
            if (old != null)
            {
                var unselecting = new WizardSelectedPageChangeEventArgs(WizardPage.UnselectingEvent, old, old, args.NewSelectedPage, flags);
                old.OnUnselecting(unselecting);
                if (unselecting.Cancel)
                {
                    return false;
                }
                args.NewSelectedPage = unselecting.NewSelectedPage;
            }
            WizardPage target = args.NewSelectedPage;
            if (target != null)
            {
                var selecting = new WizardSelectedPageChangeEventArgs(WizardPage.SelectingEvent, target, old, target, flags);
                target.OnSelecting(selecting);
                if (selecting.Cancel)
                {
                    return false;
                }
            }
            SelectedItem = target;
            return true;
        }
    }

    /// <summary>A command-link style button placed on a wizard page.</summary>
    public class CommandButton : Button
    {
    }

    /// <summary>The Aero-style wizard window content: the same page flow.</summary>
    public class AeroWizard : Wizard
    {
    }
}
