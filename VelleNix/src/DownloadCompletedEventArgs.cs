using System;
using System.ComponentModel;

namespace VelleNix
{
    /// <summary>
    /// Class to hold event arguments pertaining to a <see cref="Dataset"/> download.
    /// </summary>
    public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        // Private variables
        private Dataset _result;

        /// <summary>
        /// The <see cref="Dataset"/> from which <see cref="Reading"/>s are stored.
        /// </summary>
        public Dataset Result
        {
            get
            {
                // Throws the stored error, or the cancellation, before returning the result, so a
                // failed or cancelled download never gives back a partial Dataset.
                RaiseExceptionIfNecessary();
                return _result;
            }
        }

        /// <summary>
        /// Parameterized constructor for <see cref="DownloadCompletedEventArgs"/>.
        /// </summary>
        /// <param name="error"><see cref="Exception"/> received during the download.</param>
        /// <param name="cancelled">Was the download cancelled?</param>
        /// <param name="result">The <see cref="Dataset"/> that was downloaded.</param>
        public DownloadCompletedEventArgs(Exception error, bool cancelled, Dataset result)
            : base(error, cancelled, null)
        {
            _result = result;
        }
    }

    class DownloadMiWiCompletedEventArgs : DownloadCompletedEventArgs
    {
        // Private
        private byte[] _databytes;
        private byte[] _configBytes;

        internal byte[] ConfigurationBytes
        {
            get
            {
                // Follows the same rule as Result: it throws on error or cancellation instead of
                // returning the bytes.
                RaiseExceptionIfNecessary();
                return _configBytes;
            }
        }

        internal byte[] DataBytes
        {
            get
            {
                RaiseExceptionIfNecessary();
                return _databytes;
            }
        }

        /// <summary>
        /// The byte arrays are kept by reference and are not copied.
        /// </summary>
        internal DownloadMiWiCompletedEventArgs(Exception error, bool cancelled, Dataset result, byte[] dataBytes, byte[] configBytes)
            : base(error, cancelled, result)
        {
            _databytes = dataBytes;
            _configBytes = configBytes;
        }
    }
}
