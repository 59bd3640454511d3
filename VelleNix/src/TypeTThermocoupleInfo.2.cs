/*
 * Gives one shared TypeTThermocoupleInfo object, created on the first read of Instance; the
 * volatile field and a null check repeated inside the syncRoot lock make concurrent first reads
 * construct it only once.
 */
namespace VelleNix
{
    internal sealed class TypeTThermocoupleInfo : ThermocoupleInfo
    {
        private static volatile TypeTThermocoupleInfo instance;
        private static object syncRoot = new object();

        internal static TypeTThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TypeTThermocoupleInfo();
                    }
                }

                return instance;
            }
        }
    }
}
