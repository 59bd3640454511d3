/*
 * Small helpers for building query strings and reading the caller's IP address from an ASP.NET
 * request.
 */
using System;
using System.Web;

namespace PRIRONOR.Cloud.Common
{
    public class HttpHelpers
    {
        /// <summary>
        /// The value is escaped and the key is not; a null val throws.
        /// </summary>
        public static string MakeParam(string key, string val)
        {
            return "&" + key + "=" + Uri.EscapeDataString(val);
        }

        // http://stackoverflow.com/questions/735350/how-to-get-a-users-client-ip-address-in-asp-net
        public static string GetUserIP(HttpRequest rq)
        {
            // The first X-Forwarded-For entry is returned untrimmed; with no such header,
            // REMOTE_ADDR is used.
            string ipList = rq.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipList))
            {
                return ipList.Split(',')[0];
            }

            return rq.ServerVariables["REMOTE_ADDR"];
        }
    }
}
