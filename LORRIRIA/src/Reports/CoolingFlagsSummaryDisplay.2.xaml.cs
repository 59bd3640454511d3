/*
 * Fills a grid with one summary row per cooling-flag point of a dataset view state, labeling each
 * with the flag reached and the cooling rate since the previous point. The work runs on each data
 * context change, with flag names and thresholds taken from the report on the nearest parent items
 * control. Contexts that are not temperature view states with flag points, or that fail the device
 * check, collapse the control.
 */
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using ActiproSoftware.Products;
using ActiproSoftware.Windows.Controls.Docking;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for CoolingFlagsSummaryDisplay.xaml
    /// </summary>
    public partial class CoolingFlagsSummaryDisplay : UserControl
    {
        public CoolingFlagsSummaryDisplay()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DatasetViewState vs = this.DataContext as DatasetViewState;
            if (vs != null)
            {
                if ((vs.CoolingFlags != null && (vs.CoolingFlags.Count > 0)) &&
                    (vs.Unit.Type == VelleNix.Units.UnitType.Temperature &&
                    (!(vs.Unit is VelleNix.Units.EngineeringUnit))))
                {

                    if (vs.Dataset.Device.Features.DeviceType != VelleNix.Device.SpecialDeviceType.State || vs.ViewBaseUnit.Type == VelleNix.Units.UnitType.Stream)
                    {
                        var parent = Helpers.FindParent<ItemsControl>(this);
                        // Without a parent report the method returns without collapsing, so the
                        // control keeps its current visibility and grid content.
                        if (parent == null)
                            return;

                        var report = parent.DataContext as MTReport;
                        if (report == null)
                            return;

                        System.Collections.Generic.List<CoolingFlagSummary> flagSummaries = new System.Collections.Generic.List<CoolingFlagSummary>();
                        double lastReading = Double.MinValue;

                        int lastIndex = -1;
                        int point = -1;
                        int currentFlag = 0;
                        for (int i = 0; i < vs.CoolingFlags.Count; i++)
                        {
                            try
                            {
                                point = vs.CoolingFlags.Values.Skip(i).First().Index;
                                lastReading = vs.Values[point].Value;

                                // The label advances one flag per point while the reading stays at
                                // or below the next flag's threshold. It restarts at the first
                                // flag otherwise, or once it is past the last flag. Example with
                                // flags A, B at 60 and C at 40: readings 70, 55, 35, 50 give A, B,
                                // C, then A because C has no successor.
                                if (currentFlag + 1 >= report.CoolingFlags.Flags.Count)
                                    currentFlag = 0;
                                else
                                {
                                    // The threshold is converted from the collection's unit into
                                    // the view's unit before comparing.
                                    double flag = report.CoolingFlags.Unit.Convert(report.CoolingFlags.Flags[currentFlag + 1].Threshold, vs.Unit);
                                    if (lastReading > flag)
                                        currentFlag = 0;
                                    else
                                        currentFlag++;
                                }

                                string flagName = report.CoolingFlags.Flags[currentFlag].Name;
                                int reading = point + 1;
                                DateTime time = vs.Time[point];

                                TimeSpan elapsed;
                                double rate;

                                // Example: previous reading 70 and this one 55, thirty minutes
                                // later, give a rate of 0.5 per minute. Rows on the first flag get
                                // zero elapsed time and rate.
                                if (lastIndex > -1 && currentFlag > 0)
                                {
                                    elapsed = time.ToUniversalTime() - vs.Time[lastIndex].ToUniversalTime();
                                    rate = (vs.Values[lastIndex].Value - lastReading) / elapsed.TotalMinutes;
                                }
                                else
                                {
                                    elapsed = TimeSpan.Zero;
                                    rate = 0;
                                }

                                flagSummaries.Add(new CoolingFlagSummary(flagName, reading, time, lastReading, elapsed, rate));

                                // lastIndex moves only after a row is added; an exception anywhere
                                // above skips just that point and leaves lastIndex on the earlier
                                // one.
                                lastIndex = point;
                            }
                            catch
                            {
                            }
                        }
                        grid.ItemsSource = flagSummaries;

                        return;
                    }
                }
            }

            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
