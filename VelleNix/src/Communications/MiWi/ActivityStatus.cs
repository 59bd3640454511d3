/*
 * No member is 0, so default(ActivityStatus) has no name; MemberOfNetwork is 4.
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
