// Stand-in for WCFInterop.IMT4RealTimeNotifierService, the service contract of the maker's WCF interop
// assembly (outside code no registry serves). LORRIRIA.WCF.MT4RealTimeNotifierService implements it and
// InteropManager hosts it over HTTP and named pipes. Only the operations the service implements; each
// declares the faults the service throws from it.
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace WCFInterop
{
    [ServiceContract]
    public interface IMT4RealTimeNotifierService
    {
        /// <summary>
        /// Checks the interop user name and password; the other operations refuse a session that
        /// has not passed it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(UnauthorizedAccessException))]
        void Authenticate(string username, string password);

        /// <summary>
        /// The latest real-time reading of the device with this serial number.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(UnauthorizedAccessException))]
        [FaultContract(typeof(RealTimeNotAvailableException))]
        [FaultContract(typeof(DeviceOfflineException))]
        [FaultContract(typeof(CommunicationLostException))]
        [FaultContract(typeof(DeviceNotFoundException))]
        RealTimeData RequestLatestReading(string serial);

        /// <summary>
        /// Serial numbers of the devices connected now.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(UnauthorizedAccessException))]
        IList<string> GetConnectedSerialNumbers();
    }
}
