namespace PRIRONOR.Cloud.Common.DB
{
    public class Audit
    {
        /// <summary>
        /// Where an audited change came from (DbAuth.Clients.ToAuditSource).
        /// </summary>
        public enum Sources
        {
            Unknown,
            Browser,
            BasicApp,
            FacilitiesUI,
            FacilitiesApp,
            MT4,
            PiRelay,
        }
    }
}
