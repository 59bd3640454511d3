/*
 * Base class for grid rows. It holds a time and a visibility, and raises a change notification
 * only when either stored value actually changes. The Visibility getter combines the stored value
 * with the overridable CanBeVisible, so a subclass can force its row collapsed.
 */
using VelleNix.Helpers;
using MTCommon;
using System;
using System.Windows;

namespace LORRIRIA.Reports.Grid
{
    public abstract class MTGridRow : NotifyPropertyChangedBase
    {
        private Visibility visibility;
        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            // Only subclasses can move a row's time.
            protected set
            {
                if (time == value)
                {
                    return;
                }
                time = value;
                OnPropertyChanged(gb.A(1023750875));
            }
        }

        public virtual bool CanBeVisible
        {
            get { return true; }
        }

        public Visibility Visibility
        {
            get
            {
                // Hidden is reported as Collapsed too. So stored Hidden gives Collapsed, and
                // stored Visible with CanBeVisible false also gives Collapsed.
                if (visibility != Visibility.Visible || !CanBeVisible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            set
            {
                // Compares the stored field, not the computed result. A change in CanBeVisible
                // alone raises nothing here.
                if (visibility == value)
                {
                    return;
                }
                visibility = value;
                OnPropertyChanged(gb.A(1023794273));
            }
        }
    }
}
