// Stand-in for PRIRONOR.Cloud.DB.API.MT4Api, the client of the maker's cloud server (the library and
// the server can't be had here). It holds what the client keeps for itself (the server chosen, the
// log-in state) and answers every call that needs the server with CloudResult.ConnectionError: no
// account, no devices, no readings. It opens no connection, so no address the program names is
// ever called. Only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using PRIRONOR.Cloud.DB.API.ApiData;
using VelleNix;
using VelleNix.Units;
using Environment = PRIRONOR.Cloud.Common.Servers.Environment;

namespace PRIRONOR.Cloud.DB.API
{
    public class MT4Api
    {
        /// <summary>
        /// A property of the client changed (the program reads the new value of its logger list).
        /// </summary>
        public class ApiPropertyChangedEventArgs : EventArgs
        {
            public ApiPropertyChangedEventArgs(string propertyName, object newValue)
            {
                PropertyName = propertyName;
                NewValue = newValue;
            }

            public string PropertyName { get; private set; }

            public object NewValue { get; private set; }
        }

        public delegate void QueryLoggerStatesEventHandler(object sender, EventArgs e);

        private readonly Version _clientVersion;
        private readonly string _companyCode;
        private readonly bool _secureEnabled;
        private Environment _server;
        private string _customServer;
        private bool _isLoggedIn;

        public MT4Api(Environment server, Version clientVersion, string companyCode, bool secureEnabled)
        {
            _server = server;
            _clientVersion = clientVersion;
            _companyCode = companyCode;
            _secureEnabled = secureEnabled;
        }

        public event EventHandler<ApiPropertyChangedEventArgs> ApiPropertyChanged;

        public event QueryLoggerStatesEventHandler QueryLoggerStates;

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
        }

        /// <summary>
        /// Serial numbers of the loggers the account holds: none without the server.
        /// </summary>
        public string[] LoggersClaimedByMyAccount
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// The account's logger limit, which the server gives: none without it.
        /// </summary>
        public int MaximumAllowedLoggers
        {
            get { return 0; }
        }

        public uint MaxNumberDevices
        {
            get { return 0; }
        }

        /// <summary>
        /// The device types the server takes: none without it.
        /// </summary>
        public IList<Type> EnableCloudCompatibleDeviceTypes
        {
            get { return new Type[0]; }
        }

        public void SetServer(Environment server)
        {
            _server = server;
            _customServer = null;
        }

        public void SetServer(string customServerAndPort)
        {
            _customServer = customServerAndPort;
        }

        public CloudResult Login(string key, string password)
        {
            _isLoggedIn = false;
            return CloudResult.ConnectionError;
        }

        public void Logout()
        {
            if (!_isLoggedIn)
                return;
            _isLoggedIn = false;
            ApiPropertyChanged?.Invoke(this, new ApiPropertyChangedEventArgs("LoggersClaimedByMyAccount", LoggersClaimedByMyAccount));
        }

        /// <summary>
        /// The unit types the server takes: null (no answer) without it.
        /// </summary>
        public UnitType[] GetSupportedUnitTypes()
        {
            return null;
        }

        public CloudResult AddLoggerToMyAccount(Device device)
        {
            return CloudResult.ConnectionError;
        }

        public CloudResult RemoveLoggerFromMyAccount(Device device)
        {
            return CloudResult.ConnectionError;
        }

        /// <summary>
        /// Claims the loggers for the account: without the server none is claimed.
        /// </summary>
        public CloudResult ClaimLoggers(string[] serialNumbers, out ClaimLoggersResponse response)
        {
            response = null;
            return CloudResult.ConnectionError;
        }

        /// <summary>
        /// Releases the account's claim on the loggers: without the server none is released.
        /// </summary>
        public CloudResult UnclaimLoggers(string[] serialNumbers, out UnclaimLoggersResponse response)
        {
            response = null;
            return CloudResult.ConnectionError;
        }

        public CloudResult UpdateLoggerInfo(Device device, bool seriesEnded, bool updateState)
        {
            return CloudResult.ConnectionError;
        }

        public CloudResult StartLoggerSeries(Device device)
        {
            return CloudResult.ConnectionError;
        }

        public CloudResult EndLoggerSeries(Device device)
        {
            return CloudResult.ConnectionError;
        }

        public CloudResult SetLoggerState(Device device, LoggerStates state)
        {
            return CloudResult.ConnectionError;
        }

        /// <summary>
        /// Sends a downloaded logger's streams to the server: without it nothing is sent.
        /// </summary>
        public CloudResult StartUpload(Device device, ArrayList streams)
        {
            return CloudResult.ConnectionError;
        }

        public CloudResult GetDataDownloadSummary(out IEnumerable<DownloadableDataSeries> summaries)
        {
            summaries = null;
            return CloudResult.ConnectionError;
        }

        public CloudResult GetDataDownloadCount(string serialNumber, DateTime startTime, DateTime endTime, out int readingsCount)
        {
            readingsCount = 0;
            return CloudResult.ConnectionError;
        }

        public CloudResult GetDataDownload(string serialNumber, DateTime startTimeUtc, DateTime endTimeUtc, out IEnumerable<ServerResultData.DataDownloadSeries> series)
        {
            series = null;
            return CloudResult.ConnectionError;
        }
    }
}
