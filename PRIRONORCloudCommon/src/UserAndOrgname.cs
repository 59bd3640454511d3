/*
 * Holds User and Orgname strings, storing null arguments as "" so neither property is ever null.
 */
namespace PRIRONOR.Cloud.Common
{
    public class UserAndOrgname
    {
        public string User { get; private set; }
        public string Orgname { get; private set; }

        public UserAndOrgname(string user, string orgname)
        {
            User = user != null ? user : "";
            Orgname = orgname != null ? orgname : "";
        }
    }
}
