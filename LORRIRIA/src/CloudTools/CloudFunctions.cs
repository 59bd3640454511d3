using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.DB.API.ApiData;
using LORRIRIA.Cloud;

namespace LORRIRIA.CloudTools
{
    /// <summary>
    /// Claims and releases loggers for the cloud account through the client the program holds
    /// (CloudManager.Manager). Each call blocks until the server answers.
    /// </summary>
    public static class CloudFunctions
    {
        /// <summary>
        /// The server's result code, and its answer when there is one.
        /// </summary>
        public class Result<TResponse>
        {
            public Result(CloudResult code, TResponse response)
            {
                Code = code;
                Response = response;
            }

            public CloudResult Code { get; private set; }

            public TResponse Response { get; private set; }

            public bool Success
            {
                get { return Code.IsSuccess(); }
            }
        }

        public static Result<ClaimLoggersResponse> ClaimLoggers(string[] serialNumbers)
        {
            ClaimLoggersResponse response;
            var code = CloudManager.Manager.ClaimLoggers(serialNumbers, out response);
            return new Result<ClaimLoggersResponse>(code, response);
        }

        public static Result<UnclaimLoggersResponse> UnclaimLoggers(string[] serialNumbers)
        {
            UnclaimLoggersResponse response;
            var code = CloudManager.Manager.UnclaimLoggers(serialNumbers, out response);
            return new Result<UnclaimLoggersResponse>(code, response);
        }
    }
}
