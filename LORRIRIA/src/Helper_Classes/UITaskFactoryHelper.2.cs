/*
 * Captures the calling thread's synchronization context in a shared TaskFactory, so Initialize
 * must run on that thread before UIFactory, null until then, is used.
 */
using System.Threading.Tasks;
using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    public static class UITaskFactoryHelper
    {
        public static TaskFactory UIFactory { get; private set; }

        public static void Initialize()
        {
            UIFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
