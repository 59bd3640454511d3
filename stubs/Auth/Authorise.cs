// Stand-in for the maker's licence component (Auth.Authorise), which can't be had here.
// It always refuses: it holds no key, CreateKeys makes none, and no setting or date passes it.
namespace Auth
{
    public static class Authorise
    {
        /// <summary>No licence key exists, so authorisation is always refused.</summary>
        public static bool CheckAuthorisation(string vid, string pid, string authId)
        {
            return false;
        }

        /// <summary>No running trial exists, so there is no trial that has not expired.</summary>
        public static bool TrialExpired(string vid, string pid)
        {
            return true;
        }

        /// <summary>Makes no key and changes nothing.</summary>
        public static void CreateKeys(string vid, string pid)
        {
        }

        public static bool IsTrial(string vid, string pid)
        {
            return false;
        }

        public static int GetDaysRemaining(string vid, string pid)
        {
            return 0;
        }

        /// <summary>No key, so no registered user.</summary>
        public static string GetRegisteredUser(string vid, string pid)
        {
            return string.Empty;
        }
    }
}
