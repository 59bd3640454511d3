using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace LORRIRIA.CloudTools.Status
{
    /// <summary>
    /// Where a logger's claim or release on the cloud account stands.
    /// </summary>
    public enum Status
    {
        Processing,
        Success,
        TrialExpired,
        Failed
    }

    /// <summary>
    /// One logger in the view: its serial number and where its claim or release stands.
    /// </summary>
    public class LoggerUploadState
    {
        public LoggerUploadState(string serialNumber, Status state)
        {
            SerialNumber = serialNumber;
            State = state;
        }

        public string SerialNumber { get; private set; }

        public Status State { get; private set; }

        public override string ToString()
        {
            return SerialNumber + ": " + State;
        }
    }

    /// <summary>
    /// Lists the loggers sent to the cloud account, each with the state of its claim or release.
    /// The updates may come from any thread; the list changes on the view's own thread, in the
    /// order the updates came.
    /// </summary>
    public class LoggerPhaseView : ItemsControl
    {
        private readonly ObservableCollection<LoggerUploadState> _loggers = new ObservableCollection<LoggerUploadState>();

        public LoggerPhaseView()
        {
            ItemsSource = _loggers;
        }

        /// <summary>
        /// Sets the logger's state, adding the logger to the list when it is not there yet.
        /// </summary>
        public void UpdateUploadState(string serialNumber, Status state)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => UpdateUploadState(serialNumber, state)));
                return;
            }

            var entry = new LoggerUploadState(serialNumber, state);
            var existing = _loggers.FirstOrDefault(a => a.SerialNumber == serialNumber);
            if (existing == null)
                _loggers.Add(entry);
            else
                _loggers[_loggers.IndexOf(existing)] = entry;
        }

        /// <summary>
        /// Sets the state of every logger still processing; loggers already finished keep theirs.
        /// </summary>
        public void UpdateAllUploadState(Status state)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => UpdateAllUploadState(state)));
                return;
            }

            for (int i = 0; i < _loggers.Count; i++)
            {
                if (_loggers[i].State == Status.Processing)
                    _loggers[i] = new LoggerUploadState(_loggers[i].SerialNumber, state);
            }
        }
    }
}
