using System;
using System.ComponentModel;

namespace VelleNix.Helpers
{
    /// <summary>
    /// The event arguments for the <see cref="Device.DownloadCompleted"/> event
    /// </summary>
    public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private Dataset result;

        /// <summary>
        /// Constructs a new instance of the <see cref="DownloadCompletedEventArgs"/> class.
        /// </summary>
        public DownloadCompletedEventArgs(Exception error, bool cancelled, Dataset result)
            : base(error, cancelled, null)
        {
            this.result = result;
        }

        /// <summary>
        /// Gets the result of the download
        /// </summary>
        public Dataset Result
        {
            get
            {
                // Throws InvalidOperationException if the operation was cancelled, or
                // TargetInvocationException wrapping Error if it failed. Check Cancelled and Error
                // before reading Result.
                RaiseExceptionIfNecessary();
                return result;
            }
        }
    }

    /// <summary>
    /// Adds the raw download bytes. Their getters apply the same cancel and error check as Result.
    /// </summary>
    internal class DownloadMiWiCompletedEventArgs : DownloadCompletedEventArgs
    {
        private byte[] dataBytes;
        private byte[] configBytes;

        internal DownloadMiWiCompletedEventArgs(Exception error, bool cancelled, Dataset result, byte[] dataBytes, byte[] configBytes)
            : base(error, cancelled, result)
        {
            this.dataBytes = dataBytes;
            this.configBytes = configBytes;
        }

        /// <summary>
        /// Gets the <see cref="byte"/> array containing header data.
        /// </summary>
        internal byte[] ConfigurationBytes
        {
            get
            {
                RaiseExceptionIfNecessary();
                return configBytes;
            }
        }

        /// <summary>
        /// Gets the <see cref="byte"/> array containing device data.
        /// </summary>
        internal byte[] DataBytes
        {
            get
            {
                RaiseExceptionIfNecessary();
                return dataBytes;
            }
        }
    }
}
