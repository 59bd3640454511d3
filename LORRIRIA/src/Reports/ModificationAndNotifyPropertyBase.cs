/*
 * Base for report objects that track a Modified flag: only derived classes can set it, and a
 * property change is raised only when the value actually changes.
 */
using VelleNix.Helpers;
using MTCommon;

namespace LORRIRIA.Reports
{
    public abstract class ModificationAndNotifyPropertyBase : NotifyPropertyChangedBase, IReportModifications
    {
        private bool _modified = false;
        public bool Modified 
        {
            get { return _modified; }
            protected set 
            {
                if (_modified != value)
                {
                    _modified = value;
                    this.OnPropertyChanged("Modified");
                }
            }
        }
    }
}
