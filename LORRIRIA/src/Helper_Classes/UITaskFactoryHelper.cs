/*
 * Holds a TaskFactory whose tasks run on the synchronization context that is current when
 * Initialize is called, so Initialize should run first on the UI thread; until then UIFactory is
 * null.
 */
using System.Threading.Tasks;

namespace LORRIRIA.Helper_Classes
{
    public static class UITaskFactoryHelper
    {
        #region Properties

        public static TaskFactory UIFactory { get; private set; }

        #endregion //Properties

        #region Methods

        public static void Initialize()
        {
            UIFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        }

        #endregion //Methods
    }
}
