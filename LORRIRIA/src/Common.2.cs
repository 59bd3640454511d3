/*
 * Shared text constants for values that are not applicable or have no value.
 */
namespace LORRIRIA
{
    public static class Common
    {
        public const string NotApplicable = "N/A";
        public const string NoValue = "-";
    }
}
