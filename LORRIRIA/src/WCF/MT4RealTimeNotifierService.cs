/*
 * Exposes a WCF session service through which a remote client, once authenticated, reads the
 * newest real-time values of a connected instrument or lists connected serial numbers. Each
 * session gets its own instance, so the flag and user name that Authenticate sets are held per
 * session, and every other call checks them first. Device lists come from the static delegates,
 * which the host must assign before any request arrives. Failures reach the client as typed
 * faults: unauthorized, no real-time data, offline, communication lost or not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VelleNix;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using WCFInterop;

namespace LORRIRIA.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    public class MT4RealTimeNotifierService : IMT4RealTimeNotifierService
    {
        /// <summary>
        /// Shared by all sessions and invoked on every request, so each call sees the list as it is
        /// at that moment rather than as it was when the session started.
        /// </summary>
        public static Func<IList<Device>> GetOnlineDevices { get; set; }
        public static Func<IList<Device>> GetOfflineWirelessDevices { get; set; }
        private bool _isAuthenticated = false;
        private string _username;

        public void Authenticate(string username, string password)
        {
            try
            {
                new DistributorValidator().Validate(username, password);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Wraps the validator's exception as a typed fault so the client receives it as a
                // declared fault; on failure the session stays unauthenticated.
                throw new FaultException<UnauthorizedAccessException>(ex, ex.Message);
            }
            DebugOut.WriteLine(LORRIRIA.Cloud.Debugging.ModuleNames.Cloud_Info, string.Format("The User '{0}' has authenticated with the service.", username));
            _isAuthenticated = true;
            _username = username;
        }

        public RealTimeData RequestLatestReading(string serial)
        {
            if (!_isAuthenticated)
            {
                throw new FaultException<UnauthorizedAccessException>(new UnauthorizedAccessException(), WCFRes.NotAuthenticated);
            }

            DebugOut.WriteLine(LORRIRIA.Cloud.Debugging.ModuleNames.Cloud_Info, string.Format("The User '{0}' has requested data for the instrument '{1}'.", _username, serial));

            var device = GetOnlineDevices().FirstOrDefault(c => c.SerialNumber == serial);

            if (device != null)
            {
                var latestReading = device.LastRealTimeValue;
                if (latestReading != null)
                {
                    var realtimechannelData = new List<RealTimeChannelData>();
                    // Builds one channel entry per value in the reading, taking the display unit
                    // from the channel at the same index, so device.Channels must have at least as
                    // many entries. A reading with three values yields three entries in that
                    // order.
                    for (int i = 0; i < latestReading.ChannelValues.Count; i++)
                    {                      
                        var tempReading = DatasetConversionHelper.ConvertSingleReading(latestReading, device, i, device.Channels[i].DisplayUnit);
                        realtimechannelData.Add(new RealTimeChannelData(tempReading, latestReading.ChannelValues[i].Status, device.Channels[i].DisplayUnit));
                    }
                    return new RealTimeData(latestReading.TimeStamp, device.SerialNumber, realtimechannelData);
                }
                // Reached when the device is online but has no reading yet.
                throw new FaultException<RealTimeNotAvailableException>(new RealTimeNotAvailableException(), string.Format(WCFRes.NoRealTimeDataFormat, serial));
            }
            else
            {
                device = GetOfflineWirelessDevices().FirstOrDefault(c => c.SerialNumber == serial);
                if (device != null)
                {
                    // Every entry in the offline wireless list is expected to be a MiWiDevice, and
                    // any other type makes this cast throw InvalidCastException.
                    var onlineStatus = ((MiWiDevice)device).OnlineStatus;
                    switch (onlineStatus)
                    {
                        case enumDeviceOnlineStatus.InRange:
                            {
                                throw new FaultException<DeviceOfflineException>(new DeviceOfflineException(), string.Format(WCFRes.OfflineFormat, serial));
                            }
                        case enumDeviceOnlineStatus.Unreachable:
                            {
                                throw new FaultException<CommunicationLostException>(new CommunicationLostException(), string.Format(WCFRes.CommunicationLostFormat, serial));
                            }
                        // Any other status leaves the switch and falls through to the not-found
                        // fault below.
                        default:
                            {
                                break;
                            }
                    }
                }
                throw new FaultException<DeviceNotFoundException>(new DeviceNotFoundException(string.Format(WCFRes.NotConnectedFormat, serial)));
            }
        }

        public IList<string> GetConnectedSerialNumbers()
        {
            if (!_isAuthenticated)
            {
                throw new FaultException<UnauthorizedAccessException>(new UnauthorizedAccessException(), WCFRes.NotAuthenticated);
            }

            DebugOut.WriteLine(LORRIRIA.Cloud.Debugging.ModuleNames.Cloud_Info, string.Format(WCFRes.UserRequestFormat, _username));
            IList<Device> devices = GetOnlineDevices();

            // Copies the serial numbers into an array, so the result does not change if the device
            // list changes later.
            return devices.Select(d => d.SerialNumber).ToArray();
        }
    }
}
