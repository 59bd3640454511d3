/*
 * Defines a three-value status enum: no data, initial, or full.
 */
namespace PRIRONOR.Cloud.Common
{
    public static class CacheDefs
    {
        public enum Status
        {
            NoData,
            Initial,
            Full
        }
    }
}
