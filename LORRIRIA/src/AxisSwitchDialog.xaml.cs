using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using LORRIRIA.Reports.Graph;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for AxisSwitchDialog.xaml
    /// </summary>
    public partial class AxisSwitchDialog : Window
    {
        private Reports.Graph.MTGraph _graph;
        private ObservableCollection<AxisInfo> _leftAxes;

        public AxisSwitchDialog(Reports.Graph.MTGraph graph)
        {
            InitializeComponent();
            _graph = graph;
            PopulateLists();
        }

        public ObservableCollection<AxisInfo> LeftAxes
        {
            get
            {
                return _leftAxes;
            }
            private set
            {
                _leftAxes = value;
            }
        }

        private ObservableCollection<AxisInfo> _rightAxes;
        public ObservableCollection<AxisInfo> RightAxes
        {
            get
            {
                return _rightAxes;
            }
            private set
            {
                _rightAxes = value;
            }
        }

        /// <summary>
        /// Builds both lists from the chart's visible vertical axis titles. With a null graph
        /// nothing is created, so LeftAxes and RightAxes stay null and the list boxes get no
        /// source.
        /// </summary>
        private void PopulateLists()
        {
            if (_graph != null)
            {
                LeftAxes = new ObservableCollection<AxisInfo>();
                RightAxes = new ObservableCollection<AxisInfo>();

                lstLeft.ItemsSource = LeftAxes;
                lstRight.ItemsSource = RightAxes;

                IEnumerable<AxisInfo> infos = _graph.Axes;
                AxisInfo info = null;
                var title = from a in _graph.Chart.LeftPanel.Children.OfType<VerticalAxisTitle>()
                            where (a.Visibility == Visibility.Visible)
                            select a;
                // The left list follows panel order; a visible title with no matching AxisInfo is
                // skipped.
                foreach (var VATitle in title)
                {
                    info = infos.FirstOrDefault(a => a.Title == VATitle);
                    if (info != null)
                        LeftAxes.Add(info);
                }
                title = from a in _graph.Chart.RightPanel.Children.OfType<VerticalAxisTitle>()
                        where (a.Visibility == Visibility.Visible)
                        select  a;

                foreach (var VATitle in title)
                {
                    info = infos.FirstOrDefault(a => a.Title == VATitle);
                    // Inserting at the front makes the right list the reverse of panel order,
                    // which is how ReorderAxes and RepositionAxes lay out the right panel.
                    if (info != null)
                        RightAxes.Insert(0, info);
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            AxisInfo info;
            // The selection is copied first because removing items from RightAxes changes
            // SelectedItems during the loop.
            foreach (AxisInfo selectedInfo in lstRight.SelectedItems.OfType<AxisInfo>().ToArray())
            {
                info = selectedInfo;
                {
                    //Place the axis and its title on the left side.
                    var axis = info.Axis;
                    var title = info.Title;
                    // Only Placement changes here and the panel children are left alone. The
                    // providers are flagged so their series are redrawn against the moved axis.
                    axis.Placement = AxisPlacement.Left;
                    title.Placement = AxisPlacement.Left;
                    RightAxes.Remove(info);
                    LeftAxes.Insert(0, info);

                    foreach (DataGraphProvider provider in info.Providers)
                    {
                        provider.Modified = true;
                    }
                }
            }
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            AxisInfo info;
            // The selection is copied first because removing items from LeftAxes changes
            // SelectedItems during the loop.
            foreach (AxisInfo selectedInfo in lstLeft.SelectedItems.OfType<AxisInfo>().ToArray())
            {
                info = selectedInfo;
                {
                    //Place the axis and its title on the right side.
                    var axis = info.Axis;
                    var title = info.Title;
                    axis.Placement = AxisPlacement.Right;
                    title.Placement = AxisPlacement.Right;
                    LeftAxes.Remove(info);
                    RightAxes.Insert(0, info);

                    foreach (DataGraphProvider provider in info.Providers)
                    {
                        provider.Modified = true;
                    }
                }
            }
        }

        private void btnUpLeft_Click(object sender, RoutedEventArgs e)
        {
            ReorderAxes(lstLeft, LeftAxes, ExpandDirection.Left, ExpandDirection.Up);
        }

        private void btnDownLeft_Click(object sender, RoutedEventArgs e)
        {
            ReorderAxes(lstLeft, LeftAxes, ExpandDirection.Left, ExpandDirection.Down);
        }

        private void btnUpRight_Click(object sender, RoutedEventArgs e)
        {
            ReorderAxes(lstRight, RightAxes, ExpandDirection.Right, ExpandDirection.Up);
        }

        private void btnDownRight_Click(object sender, RoutedEventArgs e)
        {
            ReorderAxes(lstRight, RightAxes, ExpandDirection.Right, ExpandDirection.Down);
        }

        private void lstLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var infos = lstLeft.SelectedItems.OfType<AxisInfo>().ToArray();
            //Determine if the up or down arrows need to be enabled/disabled
            //Enable if this there is a selection and if they are not all the first item in the boxes
            int index = 0;
            // Up is enabled when at least one selected item has an unselected item directly above
            // it. A missing item gives IndexOf -1, so index -2 falls under the "< 0" test.
            // Example: items A, B, C with A and B selected. A is first and B's neighbour A is
            // selected, so Up is disabled.
            btnUpLeft.IsEnabled = lstLeft.SelectedItems.Count > 0 && !infos.All(a => (index = lstLeft.Items.IndexOf(a) - 1) < 0 || index >= lstLeft.Items.Count || infos.Contains(lstLeft.Items[index] as AxisInfo));
            // Down mirrors this. IndexOf -1 plus one is 0, hence the "== 0" test. With A and B
            // selected, B's neighbour C is unselected, so Down is enabled.
            btnDownLeft.IsEnabled = lstLeft.SelectedItems.Count > 0 && !infos.All(a => (index = lstLeft.Items.IndexOf(a) + 1) == 0 || index >= lstLeft.Items.Count || infos.Contains(lstLeft.Items[index] as AxisInfo));
        }

        private void lstRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var infos = lstRight.SelectedItems.OfType<AxisInfo>().ToArray();
            //Determine if the up or down arrows need to be enabled/disabled
            //Enable if this there is a selection and if they are not all the first item in the boxes
            int index = 0;
            btnUpRight.IsEnabled = lstRight.SelectedItems.Count > 0 && !infos.All(a => (index = lstRight.Items.IndexOf(a) - 1) < 0 || index >= lstRight.Items.Count || infos.Contains(lstRight.Items[index] as AxisInfo));
            btnDownRight.IsEnabled = lstRight.SelectedItems.Count > 0 && !infos.All(a => (index = lstRight.Items.IndexOf(a) + 1) == 0 || index >= lstRight.Items.Count || infos.Contains(lstRight.Items[index] as AxisInfo));
        }

        /// <summary>
        /// Moves each selected item one step in both the list and the plotter panel. The left panel
        /// holds Title, Axis pairs in list order. The right panel holds Axis, Title pairs in
        /// reverse list order, so Up in the list means a higher panel index there.
        /// </summary>
        private void ReorderAxes(ListBox box, System.Collections.IList list, ExpandDirection side, ExpandDirection direction)
        {
            int idx;
            Panel p;
            int newIndex;

            //Get selected items
            IEnumerable<AxisInfo> selected = box.SelectedItems.OfType<AxisInfo>().OrderBy(a => box.Items.IndexOf(a)).ToArray();

            //If direction is Down, reverse the list so that the indices 
            //from here on out are in the right order.
            if (direction == ExpandDirection.Down)
                selected = selected.Reverse();

            newIndex = 0;
            idx = 0;

            //For each item selected...
            foreach (AxisInfo info in selected)
            {
                //Get Index and move.
                newIndex = list.IndexOf(info);
                if (direction == ExpandDirection.Up)
                    newIndex--;
                else
                    newIndex++;

                //Move only if the index isn't the first or last, and isn't already selected
                if (newIndex >= 0 && newIndex <= box.Items.Count - 1 && !selected.Contains(box.Items[newIndex] as AxisInfo))
                {
                    // A move is skipped when the neighbour is also selected, which keeps a
                    // selected block together. With A and B selected and A already first, B stays
                    // where it is.
                    list.Remove(info);
                    list.Insert(newIndex, info);

                    //Move items in chart
                    DependentPlotter plotter = info.Plotter;
                    if (side == ExpandDirection.Left)
                        p = plotter.LeftPanel;
                    else
                        p = plotter.RightPanel;

                    //Find index of axis
                    if (side == ExpandDirection.Right)
                    {
                        // Right list index 0 is the last pair in the panel. Example: pairs R2, R1,
                        // R0 sit at 0-1, 2-3, 4-5. Moving R1 up gives idx 4, and after its own
                        // pair is removed, inserting at 4 places it after R0.
                        idx = p.Children.IndexOf(info.Axis);
                        if (direction == ExpandDirection.Up)
                            idx += 2;
                        else
                            idx -= 2;
                    }
                    else
                    {
                        // On the left, list and panel order agree, so Up lowers the title index by
                        // one pair of two children.
                        idx = p.Children.IndexOf(info.Title);
                        if (direction == ExpandDirection.Up)
                            idx -= 2;
                        else
                            idx += 2;
                    }

                    // The two-child offset assumes each pair is contiguous in the panel. A target
                    // outside the children leaves the panel unchanged.
                    if (idx >= 0 && idx <= p.Children.Count - 1)
                    {
                        //Remove axes
                        p.Children.Remove(info.Axis);
                        p.Children.Remove(info.Title);

                        //Add axes back into the chart in new position.
                        if (side == ExpandDirection.Left)
                        {
                            p.Children.Insert(idx, info.Title);
                            p.Children.Insert(idx + 1, info.Axis);
                        }
                        else
                        {
                            p.Children.Insert(idx, info.Axis);
                            p.Children.Insert(idx + 1, info.Title);
                        }

                        //Update all series to be redrawn in the correct order.
                        foreach (DataGraphProvider provider in info.Providers)
                        {
                            provider.Modified = true;
                        }
                    }
                }
            }

            //Readd items to selectedItems, so that they don't get deselected.
            box.SelectedItems.Clear();
            // Remove and Insert on the bound collection drop the moved items from the selection,
            // so the selection is restored from the copy.
            foreach (AxisInfo item in selected)
            {
                box.SelectedItems.Add(item);
            }
            //Refocus onto the listBox
            box.Focus();
        }

        private void lstLeft_Drop(object sender, DragEventArgs e)
        {
            // The drag data is not read; the panel is rebuilt from LeftAxes as it currently
            // stands.
            RepositionAxes(_graph.Chart.LeftPanel, LeftAxes, AxisPlacement.Left);
        }

        private void lstRight_Drop(object sender, DragEventArgs e)
        {
            RepositionAxes(_graph.Chart.RightPanel, RightAxes, AxisPlacement.Right);
        }

        /// <summary>
        /// Looks through <paramref name="axes"/> and adds/moves
        /// the axis/title from <paramref name="panel"/>
        /// at the index of the axis in <paramref name="axes"/>.
        /// 
        /// "Left" axes are placed on bottom staring at index = 0 and then moving incrementally.
        /// "Right" axes are placed on top starting at the top and then moving decrementally.
        /// This displays the axes in the way the users are accustomed to seeing, and
        /// facilitates the drag and drop behaviour.
        /// </summary>
        /// <param name="panel">The panel.</param>
        /// <param name="axes">The axes.</param>
        /// <param name="placement">The placement.</param>
        private void RepositionAxes(Panel panel, ObservableCollection<AxisInfo> axes, AxisPlacement placement)
        {
            AxisInfo axis;
            int i;
            // This is captured before any reordering. A provider is flagged whenever its axis's
            // list index differs from the axis's original place among the panel's NumericAxis
            // children.
            List<Microsoft.Research.DynamicDataDisplay.Charts.NumericAxis> childAxes = new List<Microsoft.Research.DynamicDataDisplay.Charts.NumericAxis>(panel.Children.OfType<Microsoft.Research.DynamicDataDisplay.Charts.NumericAxis>());

            for (i = 0; i < axes.Count; i++)
            {
                axis = axes[i];
                if (i != childAxes.IndexOf(axis.Axis))
                {
                    foreach (DataGraphProvider provider in axis.Providers)
                    {
                        provider.Modified = true;
                    }
                }

                //if the axis or title isn't in the panel, axis or series has been modified.
                if (panel.Children.IndexOf(axis.Axis) < 0)
                {
                    // An axis that is not yet in this panel takes the panel's placement before it
                    // is added.
                    var title = axis.Title;
                    axis.Axis.Placement = placement;
                    title.Placement = placement;
                }

                //Remove axis / title components from chart
                panel.Children.Remove(axis.Title);
                // Removing first means the Add or Insert below moves an existing pair instead of
                // adding it twice.
                panel.Children.Remove(axis.Axis);

                //Readd in correct order
                if (placement == AxisPlacement.Left)
                {
                    // Appending in list order leaves the listed pairs at the end of the panel as
                    // Title, Axis, after any other children.
                    panel.Children.Add(axis.Title);
                    panel.Children.Add(axis.Axis);
                }
                else
                {
                    // The title goes in first and then the axis in front of it, so each pair reads
                    // Axis, Title and the last list item ends up first in the panel.
                    panel.Children.Insert(0, axis.Title);
                    panel.Children.Insert(0, axis.Axis);
                }
            }
        }
    }
}
