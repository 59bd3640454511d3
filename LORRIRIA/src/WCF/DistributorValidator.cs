/*
 * Checks a user name and password pair against the interop credentials kept in application
 * settings, decrypting the stored password before comparing. It signals any failure by throwing
 * UnauthorizedAccessException rather than by returning a result.
 */
using System.IdentityModel.Selectors;
using System;
using LORRIRIA.Properties;

namespace LORRIRIA.WCF
{
    public class DistributorValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                throw new UnauthorizedAccessException(SecurityRes.BothUsernameAndPasswordRequired);
            }

            string privatePassword = Properties.Settings.Default.InteropPassword;

            // A null or empty stored password becomes empty, and since an empty incoming password
            // was already rejected above, no login can then succeed.
            if (string.IsNullOrEmpty(privatePassword))
            {
                privatePassword = string.Empty;
            }
            else
            {
                privatePassword = privatePassword.Decrypt();
            }

            if (userName != Properties.Settings.Default.InteropUserName || password != privatePassword)
            {
                throw new UnauthorizedAccessException(String.Format(WCFRes.WrongCredentials));
            }
        }
    }
}
