/*
 * Adds to the graph report a check of whether a data provider's view is among the items selected
 * in the report's children.
 */
using VelleNix;
using VelleNix.Units;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        /// <summary>
        /// A provider counts as selected only when its View object is found in
        /// Children.SelectedItems; the provider object itself is never looked up there.
        /// </summary>
        private bool IsProviderSelected(DataGraphProvider p) => Children.SelectedItems.Contains(p.View);
    }
}
