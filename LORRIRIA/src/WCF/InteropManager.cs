/*
 * Hosts the MT4RealTimeNotifierService over WCF on a local named pipe and, if the settings allow,
 * on an HTTP or HTTPS endpoint. The constructor stores the device-list delegates and copies them
 * into static properties on the service type, which is how service instances created by
 * ServiceHost reach them. UpdateServices rebuilds both hosts from the current settings: any
 * running host is closed first, and failures that are not critical are logged to the error view
 * model. Dispose aborts whatever hosts are still held.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.WCF
{
    public class InteropManager : IDisposable
    {
        /// <summary>
        /// Static, so each new InteropManager replaces the delegates set by an earlier one.
        /// </summary>
        public static Func<IList<Device>> GetOnlineDevices { get; set; }

        public static Func<IList<Device>> GetOfflineWirelessDevices { get; set; }

        #region Dependencies
        MTErrorsVM ErrorVM;
        #endregion

        private ServiceHost httpHost;
        private ServiceHost namedPipeHost;

        public InteropManager(MTErrorsVM errorVM,
            Func<IList<Device>> getOnlineDevices,
            Func<IList<Device>> getOfflineWirelessDevices)
        {
            ErrorVM = errorVM;
            GetOnlineDevices = getOnlineDevices;
            GetOfflineWirelessDevices = getOfflineWirelessDevices;
            // ServiceHost is built from the service type, not an instance, so the delegates are
            // handed over through the service's static properties.
            MT4RealTimeNotifierService.GetOfflineWirelessDevices = GetOfflineWirelessDevices;
            MT4RealTimeNotifierService.GetOnlineDevices = GetOnlineDevices;
        }

        #region IDisposable Implementation

        /// <summary>
        /// Abort drops the hosts at once instead of waiting for open calls to finish; the named
        /// pipe host is handled before the HTTP host.
        /// </summary>
        public void Dispose()
        {
            var pipeHost = namedPipeHost;
            if (pipeHost != null)
            {
                pipeHost.Abort();
                ((IDisposable)pipeHost).Dispose();
            }

            var webHost = httpHost;
            if (webHost != null)
            {
                webHost.Abort();
                ((IDisposable)webHost).Dispose();
            }
        }

        #endregion

        #region Updating HTTP Service

        /// <summary>
        /// Each service is updated in its own try block, so a named pipe failure does not stop the
        /// HTTP service from being updated.
        /// </summary>
        public void UpdateServices()
        {
            //update named pipe
            try
            {
                UpdateNamedPipeService();
            }
            catch (Exception ex)
            {
                // Critical exceptions are rethrown; all other errors are recorded and the method
                // continues.
                if (Utils.IsCriticalException(ex))
                {
                    throw;
                }

                ErrorVM.AddError(new MTError(WCFRes.ProblemStarting, ex, string.Empty, WCFRes.SettingsInvalid));
            }

            try
            {
                UpdateHTTPService();
            }
            catch (Exception ex)
            {
                if (Utils.IsCriticalException(ex))
                {
                    throw;
                }

                ErrorVM.AddError(new MTError(WCFRes.ProblemStarting, ex, string.Empty, WCFRes.SettingsInvalid));
            }
        }

        /// <summary>
        /// The old host is closed and cleared before the settings are read, so turning a setting
        /// off leaves the service stopped.
        /// </summary>
        public void UpdateHTTPService()
        {
            if (httpHost != null)
            {
                DebugOut.WriteLine("Interop", "Closing HTTP Service");
                CloseService(httpHost);
                httpHost = null;
            }

            if (Properties.Settings.Default.InteropEnableMaster &&
                Properties.Settings.Default.InteropEnableHTTP)
            {
                var settings = Properties.Settings.Default;
                //create the URI for the HTTP Endpoint
                var httpAddress = new Uri(string.Format("http{0}://localhost:{1}/{2}", settings.InteropUseHTTPS ? "s" : string.Empty, settings.InteropHTTPPort, settings.InteropServiceName));

                //create the service host initializing it with the service type and the base address	 
                httpHost = new ServiceHost(typeof(MT4RealTimeNotifierService), httpAddress);

                // HTTPS uses transport security with message credentials, and plain HTTP uses
                // message-level security.
                var basicHttpBinding = new WSHttpBinding(settings.InteropUseHTTPS ? SecurityMode.TransportWithMessageCredential : SecurityMode.Message);

                // Metadata is published over GET only on the scheme in use, and only when the host
                // does not already have a metadata behavior.
                var smb = httpHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
                if (smb == null)
                {
                    smb = new ServiceMetadataBehavior();
                    smb.HttpGetEnabled = !settings.InteropUseHTTPS;
                    smb.HttpsGetEnabled = settings.InteropUseHTTPS;
                    smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;
                    httpHost.Description.Behaviors.Add(smb);
                }

                // The endpoint sits at the base address itself, not at a relative path.
                httpHost.AddServiceEndpoint(typeof(WCFInterop.IMT4RealTimeNotifierService), basicHttpBinding, httpAddress);

                DebugOut.WriteLine("Interop", "Opening HTTP Service: " + httpAddress?.ToString());
                httpHost.Open();
            }
        }

        /// <summary>
        /// Uses the same close-then-reopen pattern as the HTTP service; the pipe address has only
        /// the service name, with no port.
        /// </summary>
        public void UpdateNamedPipeService()
        {
            if (namedPipeHost != null)
            {
                DebugOut.WriteLine("Interop", "Closing Named Pipe Service");
                CloseService(namedPipeHost);
                namedPipeHost = null;
            }

            if (Properties.Settings.Default.InteropEnableMaster &&
                Properties.Settings.Default.InteropEnableNamedPipes)
            {
                var settings = Properties.Settings.Default;

                //create the URI for the Named Pipe Endpoint
                var httpAddress = new Uri(string.Format("net.pipe://localhost/{0}", settings.InteropServiceName));

                //create the service host initializing it with the service type and the base address	 
                namedPipeHost = new ServiceHost(typeof(MT4RealTimeNotifierService), httpAddress);
                var netNamedPipeBinding = new NetNamedPipeBinding();
                namedPipeHost.AddServiceEndpoint(typeof(WCFInterop.IMT4RealTimeNotifierService), netNamedPipeBinding, httpAddress);

                DebugOut.WriteLine("Interop", "Opening Named Pipe Service: " + httpAddress?.ToString());
                namedPipeHost.Open();
            }
        }
        #endregion

        #region Closing Services

        /// <summary>
        /// Calling Close on a faulted host throws, so a faulted host is aborted instead; in both
        /// cases the host is then disposed.
        /// </summary>
        private void CloseService(ServiceHost host)
        {
            if (host.State == CommunicationState.Faulted)
            {
                host.Abort();
            }
            else
            {
                host.Close();
            }

            ((IDisposable)host).Dispose();
        }

        #endregion
    }
}
