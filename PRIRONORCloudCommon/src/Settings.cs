/*
 * Picks production or development configuration from one flag and supplies fixed mail values and
 * session ids. ServerSettings passes its flag to AnetSettings, which chooses the endpoint URL and
 * credentials, and to DbSettings, which chooses the MySQL server. SessionId packs a
 * Cryptor.Randstr value with an app key into one encrypted string, and GetAppkey reverses it.
 */
using PRIRONOR.Cloud.Common.DB;

namespace PRIRONOR.Cloud.Common
{
    public class ServerSettings
    {
        public bool IsProd { get; private set; }
        public AnetSettings Anet { get; private set; }
        public DbSettings Db { get; private set; }

        public ServerSettings(bool prod) 
        {
            IsProd = prod;
            Anet = new AnetSettings(prod);
            Db = new DbSettings(prod);
        }

        public class AnetSettings
        {
            public string ServerUrl { get; private set; }
            public string ApiLoginId { get; private set; }
            public string TxnKey { get; private set; }

            public AnetSettings(bool prod)
            {
                ServerUrl = prod ? "https://api.authorize.net/xml/v1/request.api" : "https://apitest.authorize.net/xml/v1/request.api";
                ApiLoginId = prod ? "<anet-api-login-id>" : "<anet-test-api-login-id>";
                TxnKey = prod ? "<anet-transaction-key>" : "<anet-test-transaction-key>";
            }
        }

        public class DbSettings
        {
            public Servers.MySql Server { get; private set; }

            public DbSettings(bool prod)
            {
                Server = prod ? Servers.MySql.Prod : Servers.MySql.Dev;
            }
        }

        public class Smtp
        {
            /// <summary>
            /// These are public static fields, not constants, so any code can reassign them at run
            /// time.
            /// </summary>
            public static string HOST = "smtp.mailhost.example";
            public static int PORT = 587;
            public static string CRED_USER = "sender@mailhost.example";
            public static string CRED_PWD = "<smtp-password>";
            public static string FROM_ADDR = "services@mailhost.example";
            public static string FROM_NAME = "Notification Service";
            public static bool USE_SSL = true;
        }

        public class Creator
        {
            public static string Signature = "<creator-signature>";
        }
    }

    public class SessionId
    {
        public static string Create(string appkey)
        {
            // The app key is always the second element, which is the position GetAppkey reads
            // back.
            var pair = new string[] { Cryptor.Randstr(), appkey };
            return Cryptor.EncryptMulti(pair);
        }

        public static string GetAppkey(string sessionid)
        {
            string appkey = "";
            var pair = Cryptor.DecryptMulti(sessionid);
            // A decrypted result without exactly two parts yields "" instead of an app key.
            if(2==pair.Length) appkey = pair[1];
            return appkey;
        }
    }
}
