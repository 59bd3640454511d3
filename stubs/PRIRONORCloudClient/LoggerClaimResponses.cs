// Stand-in for the claim answers of the maker's cloud client library (PRIRONOR.Cloud.DB.API.ApiData,
// not available here): the loggers the server names in its answer to a claim or a release, each with
// the state the server left it in. Only the members the program reads.
using System.Collections.Generic;

namespace PRIRONOR.Cloud.DB.API.ApiData
{
    public class LoggerClaimState
    {
        public string SerialNumber { get; set; }

        /// <summary>
        /// The logger's state on the server, as text ("CLAIMED", "UNCLAIMED").
        /// </summary>
        public string State { get; set; }
    }

    public class ClaimLoggersResponse
    {
        public IEnumerable<LoggerClaimState> ClaimedLoggers { get; set; }
    }

    public class UnclaimLoggersResponse
    {
        public IEnumerable<LoggerClaimState> UnclaimedLoggers { get; set; }
    }
}
