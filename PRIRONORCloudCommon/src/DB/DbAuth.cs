namespace PRIRONOR.Cloud.Common.DB
{
    public class DbAuth
    {
        /// <summary>
        /// Kind of program making a request.
        /// </summary>
        public enum Clients
        {
            Browser,
            BasicApp,
            FacilitiesUI,
            FacilitiesApp,
            MT4,
            PiRelay,
        }
    }
}
