/*
 * Base for grid rows: holds the row's time and visibility with change notification, and lets
 * subclasses veto visibility by overriding CanBeVisible.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    public abstract class MTGridRow : MTCommon.NotifyPropertyChangedBase
    {
        public DateTime Time
        {
            get { return this.time; }
            protected set
            {
                if (this.time == value) return;
                this.time = value;
                this.OnPropertyChanged("Time");
            }
        }
        public virtual bool CanBeVisible { get { return true; } }
        public Visibility Visibility
        {
            get
            {
                // Visibility.Visible is the enum's default, so the row shows only when stored as
                // Visible and CanBeVisible is true; a stored Hidden or Collapsed both read back as
                // Collapsed.
                if (this.visibility == default(Visibility) && this.CanBeVisible)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
            set
            {
                if (this.visibility == value) return;
                this.visibility = value;
                this.OnPropertyChanged("Visibility");
            }
        }

        private Visibility visibility;
        private DateTime time;
    }
}
