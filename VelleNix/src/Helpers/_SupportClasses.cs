/*
 * Defines the event-argument types raised when an asynchronous download finishes and when
 * real-time readings arrive, with MiWi subclasses that also carry raw bytes. The download results
 * follow the AsyncCompletedEventArgs pattern: each getter calls RaiseExceptionIfNecessary first.
 * That call throws InvalidOperationException if the operation was cancelled, or
 * TargetInvocationException wrapping Error if it failed, so a result is only readable after a
 * successful completion. Readings are exposed read-only, and ReadingIgnored is the only member
 * that can change after construction.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace VelleNix.Helpers
{
    /// <summary>
    /// Provides a standard event class for .NET asynchronous operation completion.
    /// </summary>
    public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private Dataset result;

        /// <summary>
        /// The user state passed to the base class is always null.
        /// </summary>
        public DownloadCompletedEventArgs(Exception error, Boolean cancelled, Dataset result)
            : base(error, cancelled, null)
        {
            this.result = result;
        }
                
        /// <summary>
        /// Retrieves an object that represents the result(s) of the asynchronously invoked operation.
        /// </summary>
        public Dataset Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return this.result;
            }
        }
    }

    internal class DownloadMiWiCompletedEventArgs : DownloadCompletedEventArgs
    {
        private byte[] data_bytes;
        private byte[] config_bytes;
        internal DownloadMiWiCompletedEventArgs(Exception error, Boolean cancelled, Dataset result, byte[] dataBytes, byte[] configurationBytes)
            : base(error, cancelled, result)
        {
            this.data_bytes = dataBytes;
            this.config_bytes = configurationBytes;
        }
        internal byte[] ConfigurationBytes
        {
            get
            {
                RaiseExceptionIfNecessary();
                return this.config_bytes;
            }
        }
        internal byte[] DataBytes
        {
            get
            {
                RaiseExceptionIfNecessary();
                return this.data_bytes;
            }
        }
    }

    public class RealTimeReadingsRetrievedEventArgs : EventArgs
    {
        private ReadOnlyCollection<Device.ReadingValue> readings;

        public RealTimeReadingsRetrievedEventArgs(Device.ReadingValue reading)
        {
            // A single reading is wrapped in a one-element collection, so handlers always get
            // Readings in the same form.
            SetReadings(new ReadOnlyCollection<Device.ReadingValue>(new Device.ReadingValue[] { reading }));
        }

        public RealTimeReadingsRetrievedEventArgs(IList<Device.ReadingValue> readings)
        {
            // ReadOnlyCollection wraps the given list without copying it, so later changes to that
            // list show through Readings.
            SetReadings(new ReadOnlyCollection<Device.ReadingValue>(readings));
        }

        public ReadOnlyCollection<Device.ReadingValue> Readings { get { return this.readings; } }

        private void SetReadings(ReadOnlyCollection<Device.ReadingValue> readings)
        {
            this.readings = readings;
        }
    }

    internal class MiWiRealTimeReadingsRetrievedEventArgs : RealTimeReadingsRetrievedEventArgs
    {
        /// <summary>
        /// Starts false; it is the only settable member of these argument types.
        /// </summary>
        private Boolean readingIgnored = false;
        private byte[] legacyData;

        internal MiWiRealTimeReadingsRetrievedEventArgs(IList<Device.ReadingValue> readings, byte[] legacyData)
            : base(readings)
        {
            this.SetLegacyData(legacyData);
        }

        private void SetLegacyData(byte[] legacyData)
        {
            this.legacyData = legacyData;
        }

        internal Boolean ReadingIgnored { get { return this.readingIgnored; } set { this.readingIgnored = value; } }

        internal byte[] LegacyData { get { return this.legacyData; } }
    }
}
