// Stand-in for Actipro Docking (ActiproSoftware.Windows.Controls.Docking: DockSite, DockingWindow,
// DocumentWindow, TabbedMdiHost, Workspace, SplitContainer, Switcher, DockSiteLayoutSerializer), which
// no registry here serves. The dock site holds its document windows in a tab control; opening, activating
// and closing a window raise the dock site's events; a window's tab menu (Close, Close All But This, Close All
// Documents) raises MenuOpening; the primary document is the document last activated; the layout serializer
// saves the list of open windows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/docking", "docking")]

namespace ActiproSoftware.Windows.Controls.Docking
{
    public enum DockingMenuKind
    {
        OptionsMenu,
        TabContextMenu,
        TitleBarContextMenu,
    }

    public class DockingWindowEventArgs : RoutedEventArgs
    {
        public DockingWindowEventArgs(RoutedEvent routedEvent, DockingWindow window) : base(routedEvent, window)
        {
            Window = window;
        }

        public DockingWindow Window { get; }
    }

    public class DockingWindowsEventArgs : RoutedEventArgs
    {
        public DockingWindowsEventArgs(RoutedEvent routedEvent, IEnumerable<DockingWindow> windows) : base(routedEvent)
        {
            Windows = new ReadOnlyCollection<DockingWindow>(windows.ToList());
        }

        public ReadOnlyCollection<DockingWindow> Windows { get; }

        public bool Cancel { get; set; }
    }

    public class DockingMenuEventArgs : RoutedEventArgs
    {
        public DockingMenuEventArgs(RoutedEvent routedEvent, DockingWindow window, DockingMenuKind kind, ContextMenu menu) : base(routedEvent, window)
        {
            Window = window;
            Kind = kind;
            Menu = menu;
        }

        public DockingWindow Window { get; }

        public DockingMenuKind Kind { get; }

        public ContextMenu Menu { get; }
    }

    public delegate void DockingWindowEventHandler(object sender, DockingWindowEventArgs e);

    public delegate void DockingWindowsEventHandler(object sender, DockingWindowsEventArgs e);

    public delegate void DockingMenuEventHandler(object sender, DockingMenuEventArgs e);

    /// <summary>A window docked in a dock site; shown as a tab of the site's MDI host.</summary>
    public abstract class DockingWindow : TabItem
    {
        protected DockingWindow()
        {
            ContextMenu = new ContextMenu();
        }

        protected DockingWindow(DockSite dockSite) : this()
        {
            DockSite = dockSite;
        }

        public DockSite DockSite { get; internal set; }

        public string Title
        {
            get => Header as string;
            set => Header = value;
        }

        /// <summary>
        /// In this stub the image is stored only and never drawn, unlike Actipro, which shows it on
        /// the window's tab.
        /// </summary>
        public ImageSource ImageSource { get; set; }

        /// <summary>The tooltip of the window's tab; the tab here is the window itself.</summary>
        public object TabToolTip
        {
            get => ToolTip;
            set => ToolTip = value;
        }

        /// <summary>Whether the window may be docked with others once floating; null leaves it to the dock site.</summary>
        public bool? CanAttach { get; set; }

        public bool IsOpen => DockSite != null && DockSite.IsOpen(this);

        public bool IsActive => DockSite?.ActiveWindow == this;

        public void Open()
        {
            DockSite?.OpenWindow(this);
        }

        /// <summary>Opens the window if need be and makes it the active one.</summary>
        public void Activate()
        {
            Open();
            DockSite?.ActivateWindow(this);
        }

        public void Close()
        {
            DockSite?.CloseWindows(new[] { this });
        }

        public void MoveToNewVerticalContainer()
        {
            DockSite?.MoveToNewContainer(this);
        }

        /// <summary>The tab's menu: Close, Close All But This, Close All Documents; the dock site's MenuOpening may add to it.</summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            ContextMenu.Items.Clear();
            AddMenuItem("Close", () => Close());
            AddMenuItem("Close All But This", () => DockSite?.CloseWindows(DockSite.Documents.Where(w => w != this)));
            AddMenuItem("Close All Documents", () => DockSite?.CloseWindows(DockSite.Documents));
            DockSite?.RaiseEvent(new DockingMenuEventArgs(DockSite.MenuOpeningEvent, this, DockingMenuKind.TabContextMenu, ContextMenu));
            base.OnContextMenuOpening(e);
        }

        private void AddMenuItem(string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            ContextMenu.Items.Add(item);
        }
    }

    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow()
        {
        }

        public DocumentWindow(DockSite dockSite) : base(dockSite)
        {
        }

        public DocumentWindow(DockSite dockSite, string name, string title, ImageSource imageSource, object content) : base(dockSite)
        {
            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }
            Title = title;
            ImageSource = imageSource;
            Content = content;
        }

        public string FileName { get; set; }
    }

    /// <summary>The document windows of a dock site; CollectionChanged tells when one is registered or closed.</summary>
    public class DocumentWindowCollection : ReadOnlyObservableCollection<DocumentWindow>
    {
        internal DocumentWindowCollection(ObservableCollection<DocumentWindow> list) : base(list)
        {
        }

        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => base.CollectionChanged += value;
            remove => base.CollectionChanged -= value;
        }
    }

    /// <summary>The MDI area: a split container of tabbed containers.</summary>
    public class TabbedMdiHost : Decorator
    {
        public TabbedMdiHost()
        {
            var container = new SplitContainer();
            container.Children.Add(new TabbedMdiContainer());
            container.ResizeSlots();
            Child = container;
        }

        public new SplitContainer Child
        {
            get => (SplitContainer)base.Child;
            private set => base.Child = value;
        }

        internal IEnumerable<TabbedMdiContainer> Containers => Child.Children.OfType<TabbedMdiContainer>();
    }

    /// <summary>One tab group of document windows.</summary>
    public class TabbedMdiContainer : TabControl
    {
        public IEnumerable<DockingWindow> Windows => Items.OfType<DockingWindow>().ToList();
    }

    /// <summary>Lays its children out side by side in equal slots.</summary>
    public class SplitContainer : Grid
    {
        /// <summary>Gives every child an equal share of the width again.</summary>
        public void ResizeSlots()
        {
            ColumnDefinitions.Clear();
            for (int i = 0; i < Children.Count; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                SetColumn(Children[i], i);
            }
        }
    }

    public class Workspace : ContentControl
    {
    }

    /// <summary>The dock site's host: a workspace holding the MDI host.</summary>
    public class DockHost : Decorator
    {
        internal DockHost()
        {
            MdiHost = new TabbedMdiHost();
            Workspace = new Workspace { Content = MdiHost };
            Child = Workspace;
        }

        public Workspace Workspace { get; }

        public TabbedMdiHost MdiHost { get; }
    }

    /// <summary>The window switcher (Ctrl+Tab): its template's PART_TabPanel holds the tool window and document headers.</summary>
    public class Switcher : Control
    {
        /// <summary>
        /// This stub's switcher shows only the two headers and lists no windows, unlike Actipro's,
        /// which lists the site's tool windows and documents.
        /// </summary>
        public Switcher()
        {
            var panel = new FrameworkElementFactory(typeof(Grid), "PART_TabPanel");
            AddHeader(panel, "Tool Windows", HorizontalAlignment.Left);
            AddHeader(panel, "Documents", HorizontalAlignment.Right);
            Template = new ControlTemplate(typeof(Switcher)) { VisualTree = panel };
            ApplyTemplate();
        }

        private static void AddHeader(FrameworkElementFactory panel, string text, HorizontalAlignment alignment)
        {
            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetValue(TextBlock.TextProperty, text);
            header.SetValue(HorizontalAlignmentProperty, alignment);
            panel.AppendChild(header);
        }
    }

    public class DockSite : Decorator
    {
        public static readonly RoutedEvent WindowActivatedEvent = EventManager.RegisterRoutedEvent(
            nameof(WindowActivated), RoutingStrategy.Bubble, typeof(DockingWindowEventHandler), typeof(DockSite));

        public static readonly RoutedEvent WindowOpenedEvent = EventManager.RegisterRoutedEvent(
            nameof(WindowOpened), RoutingStrategy.Bubble, typeof(DockingWindowEventHandler), typeof(DockSite));

        public static readonly RoutedEvent WindowClosedEvent = EventManager.RegisterRoutedEvent(
            nameof(WindowClosed), RoutingStrategy.Bubble, typeof(DockingWindowEventHandler), typeof(DockSite));

        public static readonly RoutedEvent WindowsClosingEvent = EventManager.RegisterRoutedEvent(
            nameof(WindowsClosing), RoutingStrategy.Bubble, typeof(DockingWindowsEventHandler), typeof(DockSite));

        public static readonly RoutedEvent WindowsClosedEvent = EventManager.RegisterRoutedEvent(
            nameof(WindowsClosed), RoutingStrategy.Bubble, typeof(DockingWindowsEventHandler), typeof(DockSite));

        public static readonly RoutedEvent PrimaryDocumentChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(PrimaryDocumentChanged), RoutingStrategy.Bubble, typeof(DockingWindowEventHandler), typeof(DockSite));

        public static readonly RoutedEvent MenuOpeningEvent = EventManager.RegisterRoutedEvent(
            nameof(MenuOpening), RoutingStrategy.Bubble, typeof(DockingMenuEventHandler), typeof(DockSite));

        private readonly ObservableCollection<DocumentWindow> documentWindows = new ObservableCollection<DocumentWindow>();
        private DockingWindow activeWindow;
        private DockingWindow primaryDocument;

        public DockSite()
        {
            PrimaryDockHost = new DockHost();
            Child = PrimaryDockHost;
            DocumentWindows = new DocumentWindowCollection(documentWindows);
            AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Container_SelectionChanged));
        }

        public event DockingWindowEventHandler WindowActivated
        {
            add => AddHandler(WindowActivatedEvent, value);
            remove => RemoveHandler(WindowActivatedEvent, value);
        }

        public event DockingWindowEventHandler WindowOpened
        {
            add => AddHandler(WindowOpenedEvent, value);
            remove => RemoveHandler(WindowOpenedEvent, value);
        }

        public event DockingWindowEventHandler WindowClosed
        {
            add => AddHandler(WindowClosedEvent, value);
            remove => RemoveHandler(WindowClosedEvent, value);
        }

        public event DockingWindowsEventHandler WindowsClosing
        {
            add => AddHandler(WindowsClosingEvent, value);
            remove => RemoveHandler(WindowsClosingEvent, value);
        }

        public event DockingWindowsEventHandler WindowsClosed
        {
            add => AddHandler(WindowsClosedEvent, value);
            remove => RemoveHandler(WindowsClosedEvent, value);
        }

        public event DockingWindowEventHandler PrimaryDocumentChanged
        {
            add => AddHandler(PrimaryDocumentChangedEvent, value);
            remove => RemoveHandler(PrimaryDocumentChangedEvent, value);
        }

        public event DockingWindowsEventHandler WindowClosing
        {
            add => AddHandler(WindowsClosingEvent, value);
            remove => RemoveHandler(WindowsClosingEvent, value);
        }

        public event DockingMenuEventHandler MenuOpening
        {
            add => AddHandler(MenuOpeningEvent, value);
            remove => RemoveHandler(MenuOpeningEvent, value);
        }

        public DockHost PrimaryDockHost { get; }

        public Switcher Switcher { get; } = new Switcher();

        /// <summary>The document last activated; another open one when it closes; null when none is open.</summary>
        public DockingWindow PrimaryDocument => primaryDocument;

        private TabbedMdiHost Host => PrimaryDockHost.MdiHost;

        public DockingWindow ActiveWindow
        {
            get => activeWindow;
            set => value?.Activate();
        }

        /// <summary>The document windows registered with this site, open or not.</summary>
        public DocumentWindowCollection DocumentWindows { get; }

        /// <summary>The open document windows.</summary>
        public IEnumerable<DocumentWindow> Documents => Host.Containers.SelectMany(c => c.Windows).OfType<DocumentWindow>().ToList();

        internal bool IsOpen(DockingWindow window) => ContainerOf(window) != null;

        private TabbedMdiContainer ContainerOf(DockingWindow window) => Host.Containers.FirstOrDefault(c => c.Items.Contains(window));

        internal void OpenWindow(DockingWindow window)
        {
            window.DockSite = this;
            if (window is DocumentWindow document && !documentWindows.Contains(document))
            {
                documentWindows.Add(document);
            }
            if (!IsOpen(window))
            {
                TabbedMdiContainer target = (activeWindow != null ? ContainerOf(activeWindow) : null) ?? Host.Containers.First();
                target.Items.Add(window);
                RaiseEvent(new DockingWindowEventArgs(WindowOpenedEvent, window));
            }
        }

        internal void ActivateWindow(DockingWindow window)
        {
            TabbedMdiContainer container = ContainerOf(window);
            if (container == null)
            {
                return;
            }
            container.SelectedItem = window;
            if (activeWindow != window)
            {
                activeWindow = window;
                RaiseEvent(new DockingWindowEventArgs(WindowActivatedEvent, window));
            }
            SetPrimaryDocument(window);
        }

        private void SetPrimaryDocument(DockingWindow window)
        {
            if (window is DocumentWindow && primaryDocument != window)
            {
                primaryDocument = window;
                RaiseEvent(new DockingWindowEventArgs(PrimaryDocumentChangedEvent, window));
            }
        }

        /// <summary>Puts window in a new tab group beside the others.</summary>
        internal void MoveToNewContainer(DockingWindow window)
        {
            TabbedMdiContainer old = ContainerOf(window);
            if (old == null)
            {
                return;
            }
            old.Items.Remove(window);
            var container = new TabbedMdiContainer();
            container.Items.Add(window);
            SplitContainer split = Host.Child;
            split.Children.Add(container);
            if (old.Items.Count == 0 && split.Children.Count > 1)
            {
                split.Children.Remove(old);
            }
            split.ResizeSlots();
            ActivateWindow(window);
        }

        internal void CloseWindows(IEnumerable<DockingWindow> windows)
        {
            var open = windows.Where(IsOpen).ToList();
            if (open.Count == 0)
            {
                return;
            }
            var closing = new DockingWindowsEventArgs(WindowsClosingEvent, open);
            RaiseEvent(closing);
            if (closing.Cancel)
            {
                return;
            }
            foreach (DockingWindow window in open)
            {
                TabbedMdiContainer container = ContainerOf(window);
                container.Items.Remove(window);
                if (container.Items.Count == 0 && Host.Child.Children.Count > 1)
                {
                    Host.Child.Children.Remove(container);
                    Host.Child.ResizeSlots();
                }
                if (window is DocumentWindow document)
                {
                    documentWindows.Remove(document);
                }
                if (activeWindow == window)
                {
                    activeWindow = null;
                }
                RaiseEvent(new DockingWindowEventArgs(WindowClosedEvent, window));
            }
            if (open.Contains(primaryDocument))
            {
                primaryDocument = Host.Containers.Select(c => c.SelectedItem).OfType<DocumentWindow>().FirstOrDefault();
                RaiseEvent(new DockingWindowEventArgs(PrimaryDocumentChangedEvent, primaryDocument) { Source = this });
            }
            RaiseEvent(new DockingWindowsEventArgs(WindowsClosedEvent, open));
        }

        private void Container_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is TabbedMdiContainer container && container.SelectedItem is DockingWindow window && activeWindow != window)
            {
                activeWindow = window;
                RaiseEvent(new DockingWindowEventArgs(WindowActivatedEvent, window));
                SetPrimaryDocument(window);
            }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>Saves the titles and names of the site's open windows as XML, and reads such a file back.</summary>
    public class DockSiteLayoutSerializer
    {
        public void SaveToFile(string path, DockSite dockSite)
        {
            // Only the open documents' names and titles are written, unlike Actipro's serializer,
            // which also records tool windows and where each window is docked.
            var layout = new XElement("DockSiteLayout",
                dockSite.Documents.Select(w => new XElement("DocumentWindow", new XAttribute("Name", w.Name ?? string.Empty), new XAttribute("Title", w.Title ?? string.Empty))));
            layout.Save(path);
        }

        /// <summary>Reads the layout; windows named in it that the site holds are opened again in that order.</summary>
        public void LoadFromFile(string path, DockSite dockSite)
        {
            XElement layout = XElement.Load(path);
            foreach (XElement saved in layout.Elements("DocumentWindow"))
            {
                string name = (string)saved.Attribute("Name");
                // Windows are matched by Name and simply reopened in the current tab group, unlike
                // Actipro, which restores each window to its saved place.
                DocumentWindow window = dockSite.DocumentWindows.FirstOrDefault(w => !string.IsNullOrEmpty(name) && w.Name == name);
                window?.Open();
            }
        }
    }
}
