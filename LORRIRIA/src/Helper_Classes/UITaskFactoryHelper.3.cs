/*
 * Initialize must run on the thread whose synchronization context the tasks should use; until
 * then, UIFactory is null.
 */
using System.Threading.Tasks;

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
