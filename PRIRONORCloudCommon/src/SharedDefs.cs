/*
 * Shared definitions: the demo account's sign-in values and a serializable exception summary.
 */
using PRIRONOR.Cloud.Common.DB;
using System;


namespace PRIRONOR.Cloud.Common
{
    public static class DemoAcctDefs
    {
        public static string email = "demo@company.example";
        public static string pwd = "<demo-password>";
    }

    /// <summary>
    /// Only Location and Trace are serialized; Ex stays in memory.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ExceptionInfo
    { // matched in c#
        [System.Runtime.Serialization.DataMember]
        public string Location { get; private set; }
        [System.Runtime.Serialization.DataMember]
        public string Trace { get; private set; }
        public Exception Ex { get; private set; }

        public ExceptionInfo(Exception ex, string loc)
        {
            Ex = ex;
            Location = loc;
            if (ex != null)
            {
                // Each \r and \n becomes '|', so a "\r\n" pair becomes "||" and the trace fits on
                // one line.
                Trace = ex.ToString().Replace('\r', '|').Replace('\n', '|');
            }
            else
            {
                Trace = "ex is null for some reason";
            }
        }
    }
}
