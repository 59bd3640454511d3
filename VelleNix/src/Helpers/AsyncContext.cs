using System.Globalization;
using System.Threading;

namespace VelleNix.Helpers
{
    /// <summary>
    /// State of one asynchronous device operation: the caller's UI culture, which the worker
    /// takes on, and whether the caller asked to cancel.
    /// </summary>
    public class AsyncContext
    {
        private int _cancellationPending;

        internal AsyncContext()
        {
            UICulture = Thread.CurrentThread.CurrentUICulture;
        }

        internal CultureInfo UICulture { get; private set; }

        internal bool CancellationPending => Volatile.Read(ref _cancellationPending) != 0;

        internal void Cancel()
        {
            Interlocked.Exchange(ref _cancellationPending, 1);
        }
    }
}
