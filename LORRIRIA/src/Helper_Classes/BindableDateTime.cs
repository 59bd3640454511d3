/*
 * A single shared object exposes the current local time through Now. A repeating one-second timer
 * raises PropertyChanged for Now, so bindings to Instance.Now re-read the clock about once a
 * second.
 */
using MTCommon;
using System.Timers;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    public sealed class BindableDateTime : NotifyPropertyChangedBase
    {


        private static readonly BindableDateTime _instance;
        static BindableDateTime()
        {
            _instance = new BindableDateTime();
        }
        /// <summary>
        /// Its interval is 1000 ms. It is started in the private constructor and never stopped.
        /// </summary>
        private Timer _timer = new Timer(1000);
        private BindableDateTime()
        {
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }



        public System.DateTime Now
        {
            get
            {
                // Nothing is cached; each read returns the clock's value at that moment.
                return System.DateTime.Now;
            }
        }

        public static BindableDateTime Instance
        {
            get
            {
                return _instance;
            }
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnPropertyChanged("Now");
        }
    }
}
