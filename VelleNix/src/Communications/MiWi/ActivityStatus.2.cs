/*
 * Lists network activity states with explicit values that are not consecutive.
 */
namespace VelleNix.Communications.MiWi
{
    internal enum ActivityStatus
    {
        MemberOfNetwork = 4,
        SearchingForNetwork = 1,
        ConnectingToNetwork = 2
    }
}
