// Stand-in for PRIRONOR.Cloud.DB.API.MT4Api, the client of the maker's cloud server (the library and
// the server can't be had here): a plain cloud kept in this process, in memory, so the program's own
// cloud code runs. It opens no connection, so no address the program names is ever called; the server
// and its sign-in are not rebuilt. It keeps, per account (the key signed in with): the loggers claimed,
// and per logger its state and its series (model and configuration bytes, the real-time readings
// uploaded, by UTC time). Any non-empty key signs in (the password is not checked: there are no user
// accounts here); every other call is refused while signed out. Only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// One series of a logger: the model and configuration it ran with and its readings (raw
        /// bytes by UTC ticks).
        /// </summary>
        private sealed class Series
        {
            public byte[] ModelBytes;
            public byte[] ConfigBytes;
            public readonly SortedDictionary<long, byte[]> Readings = new SortedDictionary<long, byte[]>();
        }

        private sealed class Logger
        {
            public bool IsClaimed;
            public LoggerStates State;
            public Series Open;
            public readonly List<Series> Series = new List<Series>();
        }

        private readonly object _sync = new object();
        private readonly Dictionary<string, Dictionary<string, Logger>> _accounts = new Dictionary<string, Dictionary<string, Logger>>();
        private readonly Version _clientVersion;
        private readonly string _companyCode;
        private readonly bool _secureEnabled;
        private Environment _server;
        private string _customServer;
        private Dictionary<string, Logger> _account;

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
            get { lock (_sync) return _account != null; }
        }

        /// <summary>
        /// Serial numbers of the loggers the account holds (a copy; none while signed out).
        /// </summary>
        public string[] LoggersClaimedByMyAccount
        {
            get { lock (_sync) return _account == null ? new string[0] : _account.Where(a => a.Value.IsClaimed).Select(a => a.Key).ToArray(); }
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

        /// <summary>
        /// Signs in to the account of the key (made on its first sign-in); an empty key is refused.
        /// </summary>
        public CloudResult Login(string key, string password)
        {
            lock (_sync)
            {
                if (string.IsNullOrEmpty(key))
                    return CloudResult.AuthenticationFailed;
                if (!_accounts.TryGetValue(key, out _account))
                    _accounts.Add(key, _account = new Dictionary<string, Logger>());
            }
            ApiPropertyChanged?.Invoke(this, new ApiPropertyChangedEventArgs("LoggersClaimedByMyAccount", LoggersClaimedByMyAccount));
            QueryLoggerStates?.Invoke(this, EventArgs.Empty);
            return CloudResult.Success;
        }

        public void Logout()
        {
            lock (_sync)
            {
                if (_account == null)
                    return;
                _account = null;
            }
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
            ClaimLoggersResponse response;
            return ClaimLoggers(new[] { device.SerialNumber }, out response);
        }

        public CloudResult RemoveLoggerFromMyAccount(Device device)
        {
            UnclaimLoggersResponse response;
            return UnclaimLoggers(new[] { device.SerialNumber }, out response);
        }

        public CloudResult ClaimLoggers(string[] serialNumbers, out ClaimLoggersResponse response)
        {
            List<LoggerClaimState> states;
            var result = SetClaims(serialNumbers, true, out states);
            response = result.IsSuccess() ? new ClaimLoggersResponse { ClaimedLoggers = states } : null;
            return result;
        }

        public CloudResult UnclaimLoggers(string[] serialNumbers, out UnclaimLoggersResponse response)
        {
            List<LoggerClaimState> states;
            var result = SetClaims(serialNumbers, false, out states);
            response = result.IsSuccess() ? new UnclaimLoggersResponse { UnclaimedLoggers = states } : null;
            return result;
        }

        /// <summary>
        /// Keeps the open series' model and configuration; an ended series is closed; the state
        /// follows the device when asked.
        /// </summary>
        public CloudResult UpdateLoggerInfo(Device device, bool seriesEnded, bool updateState)
        {
            return Change(device, logger =>
            {
                if (logger.Open != null)
                {
                    logger.Open.ModelBytes = (byte[])device.ModelInfo.Clone();
                    logger.Open.ConfigBytes = (byte[])device.Configuration.Clone();
                }
                if (seriesEnded)
                    logger.Open = null;
                if (updateState)
                    logger.State = device.IsRealtimeReading ? LoggerStates.RealTime : device.IsRunning ? LoggerStates.Running : LoggerStates.Stopped;
            });
        }

        public CloudResult StartLoggerSeries(Device device)
        {
            return Change(device, logger => Open(logger, device));
        }

        public CloudResult EndLoggerSeries(Device device)
        {
            return Change(device, logger => logger.Open = null);
        }

        public CloudResult SetLoggerState(Device device, LoggerStates state)
        {
            return Change(device, logger => logger.State = state);
        }

        /// <summary>
        /// Keeps the device's last real-time reading in its open series (opening one if none is);
        /// a reading already kept, or none read yet, is skipped.
        /// </summary>
        public CloudResult StartUpload(Device device, ArrayList streams)
        {
            var value = device.LastRealTimeValue;
            return Change(device, logger =>
            {
                if (value == null)
                    return;
                long ticks = value.TimeStamp.ToUniversalTime().Ticks;
                if (logger.Series.Any(s => s.Readings.ContainsKey(ticks)))
                    return;
                (logger.Open ?? Open(logger, device)).Readings.Add(ticks, (byte[])value.Data.Clone());
            });
        }

        public CloudResult GetDataDownloadSummary(out IEnumerable<DownloadableDataSeries> summaries)
        {
            lock (_sync)
            {
                summaries = _account == null ? null : _account
                    .SelectMany(a => a.Value.Series.Where(s => s.Readings.Count > 0).Select(s => new DownloadableDataSeries
                    {
                        SerialNum = a.Key,
                        NumReadings = s.Readings.Count,
                        OldestTimestamp = new DateTime(s.Readings.Keys.First(), DateTimeKind.Utc),
                        NewestTimestamp = new DateTime(s.Readings.Keys.Last(), DateTimeKind.Utc),
                        ModelBytes = s.ModelBytes,
                        ConfigBytes = s.ConfigBytes
                    })).ToList();
                return _account == null ? CloudResult.AuthenticationFailed : CloudResult.Success;
            }
        }

        public CloudResult GetDataDownloadCount(string serialNumber, DateTime startTime, DateTime endTime, out int readingsCount)
        {
            IEnumerable<ServerResultData.DataDownloadSeries> series;
            var result = GetDataDownload(serialNumber, startTime, endTime, out series);
            readingsCount = result.IsSuccess() ? series.Sum(s => s.Readings.Count) : 0;
            return result;
        }

        /// <summary>
        /// The logger's series with their readings from start to end (UTC, both included).
        /// </summary>
        public CloudResult GetDataDownload(string serialNumber, DateTime startTimeUtc, DateTime endTimeUtc, out IEnumerable<ServerResultData.DataDownloadSeries> series)
        {
            series = null;
            lock (_sync)
            {
                Logger logger;
                if (_account == null)
                    return CloudResult.AuthenticationFailed;
                if (!_account.TryGetValue(serialNumber, out logger))
                    return CloudResult.EntityNotFound;
                series = logger.Series.Select(s => new ServerResultData.DataDownloadSeries
                {
                    SerialNum = serialNumber,
                    ModelBytes = s.ModelBytes,
                    ConfigBytes = s.ConfigBytes,
                    Readings = s.Readings.Where(r => r.Key >= startTimeUtc.Ticks && r.Key <= endTimeUtc.Ticks)
                        .Select(r => new ServerResultData.DataDownloadSeriesReading { TimestampTicks = r.Key, Data = r.Value }).ToList()
                }).Where(s => s.Readings.Count > 0).ToList();
                return CloudResult.Success;
            }
        }

        private CloudResult SetClaims(string[] serialNumbers, bool claim, out List<LoggerClaimState> states)
        {
            states = null;
            string[] claimed;
            lock (_sync)
            {
                if (_account == null)
                    return CloudResult.AuthenticationFailed;
                foreach (var serialNumber in serialNumbers)
                {
                    Logger logger;
                    if (!_account.TryGetValue(serialNumber, out logger))
                        _account.Add(serialNumber, logger = new Logger());
                    logger.IsClaimed = claim;
                }
                claimed = _account.Where(a => a.Value.IsClaimed).Select(a => a.Key).ToArray();
            }
            states = serialNumbers.Select(s => new LoggerClaimState { SerialNumber = s, State = claim ? "CLAIMED" : "UNCLAIMED" }).ToList();
            ApiPropertyChanged?.Invoke(this, new ApiPropertyChangedEventArgs("LoggersClaimedByMyAccount", claimed));
            return CloudResult.Success;
        }

        /// <summary>
        /// Changes the account's claimed logger of the device's serial number.
        /// </summary>
        private CloudResult Change(Device device, Action<Logger> change)
        {
            lock (_sync)
            {
                Logger logger;
                if (_account == null)
                    return CloudResult.AuthenticationFailed;
                if (!_account.TryGetValue(device.SerialNumber, out logger) || !logger.IsClaimed)
                    return CloudResult.EntityNotFound;
                change(logger);
                return CloudResult.Success;
            }
        }

        private static Series Open(Logger logger, Device device)
        {
            logger.Open = new Series { ModelBytes = (byte[])device.ModelInfo.Clone(), ConfigBytes = (byte[])device.Configuration.Clone() };
            logger.Series.Add(logger.Open);
            return logger.Open;
        }
    }
}
