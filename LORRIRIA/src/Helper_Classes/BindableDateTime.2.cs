/*
 * Gives bindings a shared clock. The single instance raises a change notification for Now every
 * second from a timer, so bound views re-read DateTime.Now.
 */
using MTCommon;
using System;
using System.Timers;

namespace LORRIRIA.Helper_Classes
{
    public sealed class BindableDateTime : NotifyPropertyChangedBase
    {
        private BindableDateTime()
        {
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        private static readonly BindableDateTime _instance;
        static BindableDateTime()
        {
            _instance = new BindableDateTime();
        }

        public static BindableDateTime Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the timer already exists when the
        /// constructor subscribes and starts it. Elapsed is raised on a thread-pool thread.
        /// </summary>
        private Timer _timer = new Timer(1000);

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnPropertyChanged("Now");
        }
    }
}
