/*
 * Backs a cloud download dialog. It fetches per-device reading summaries on a background task and
 * builds one CloudDeviceVM per serial number, so the user can choose devices and a time window
 * before closing. GetSummaries runs from the constructor and UpdateReadingCounts runs on demand.
 * Both clear IsDataLoaded, which disables the OK, update and reload commands until the
 * continuation on the UI context sets it again. Per-device observers keep the tri-state
 * AllSelected in step with individual selections, and a failure sets Status and shows Retry, which
 * reruns whichever load ran last.
 */
using VelleNix;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.DB.API.ApiData;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LORRIRIA.Cloud
{
    public class CloudDownloadVM : ViewModelViewServiceBase
    {
        /// <summary>
        /// Keyed by device VM so DisposeVM can find and detach the IsSelected handler that CreateVM
        /// attached.
        /// </summary>
        private Dictionary<CloudDeviceVM, PropertyObserver<CloudDeviceVM>> _vmObservers = new Dictionary<CloudDeviceVM, PropertyObserver<CloudDeviceVM>>();

        private DateTime _startTime;
        private DateTime _endTime;
        private string _status;
        private bool _isDataLoaded;
        private bool _isRetryVisible;
        private string _dateTimeFormat;
        /// <summary>
        /// Null means some devices are selected and some are not; see UpdateAllSelected.
        /// </summary>
        private bool? _allSelected;
        /// <summary>
        /// Each load method stores itself here before starting, so RetryLastAction repeats
        /// whichever one ran most recently.
        /// </summary>
        private Action _lastAction;

        private readonly ObservableCollection<CloudDeviceVM> _cloudDevices = new ObservableCollection<CloudDeviceVM>();
        private readonly RelayCommand _okCommand;
        private readonly RelayCommand _selectAllCommand;
        private readonly RelayCommand _updateCommand;
        private readonly RelayCommand _toggleSelectAllCommand;
        private readonly RelayCommand _retryCommand;

        public CloudDownloadVM(ViewService service)
            : base(service)
        {
            _dateTimeFormat = Helpers.GetDateTimeFormat();
            _endTime = DateTime.Now;
            // The initial window is the seven days up to now in local time; a successful
            // GetSummaries replaces it with the range of the data.
            _startTime = _endTime.AddDays(-7);
            // OK, update and reload are enabled only while IsDataLoaded is true; toggle and retry
            // have no such condition.
            _okCommand = new RelayCommand(_ => Close(), _ => IsDataLoaded);
            _updateCommand = new RelayCommand(_ => UpdateReadingCounts(), _ => IsDataLoaded);
            _selectAllCommand = new RelayCommand(_ => GetSummaries(), _ => IsDataLoaded);
            _toggleSelectAllCommand = new RelayCommand(_ => ToggleSelectAll());
            _retryCommand = new RelayCommand(_ => RetryLastAction());

            // Starts the first load at once, but results arrive asynchronously, so CloudDevices is
            // still empty when the constructor returns.
            GetSummaries();
        }

        public ObservableCollection<CloudDeviceVM> CloudDevices
        {
            get { return _cloudDevices; }
        }

        public string DateTimeFormat
        {
            get { return _dateTimeFormat; }
        }

        public RelayCommand OkCommand
        {
            get { return _okCommand; }
        }

        public RelayCommand SelectAllCommand
        {
            get { return _selectAllCommand; }
        }

        public RelayCommand UpdateCommand
        {
            get { return _updateCommand; }
        }

        public RelayCommand ToggleSelectAllCommand
        {
            get { return _toggleSelectAllCommand; }
        }

        public RelayCommand RetryCommand
        {
            get { return _retryCommand; }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                if (Equals(_status, value))
                    return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                if (Equals(_isDataLoaded, value))
                    return;
                _isDataLoaded = value;
                OnPropertyChanged("IsDataLoaded");
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (Equals(_startTime, value))
                    return;
                _startTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                if (Equals(_endTime, value))
                    return;
                _endTime = value;
                OnPropertyChanged("EndTime");
            }
        }

        public bool IsRetryVisible
        {
            get { return _isRetryVisible; }
            set
            {
                if (Equals(_isRetryVisible, value))
                    return;
                _isRetryVisible = value;
                OnPropertyChanged("IsRetryVisible");
            }
        }

        /// <summary>
        /// True when every device is selected, false when none are, null when mixed.
        /// </summary>
        public bool? AllSelected
        {
            get { return _allSelected; }
            set
            {
                if (Equals(_allSelected, value))
                    return;
                _allSelected = value;
                OnPropertyChanged("AllSelected");
            }
        }

        #region Command Logic

        private void Close()
        {
            // Closing is refused unless at least one selected device has readings, e.g. a selected
            // device whose count dropped to 0 after UpdateReadingCounts does not qualify.
            if (!CloudDevices.Any(a => a.IsSelected && a.Readings > 0))
            {
                ViewService.ShowMessage(Resources.NoDataSelectedMessage, Resources.NoDataSelectedTitle);
                return;
            }

            ViewService.Close(true);
        }

        private void GetSummaries()
        {
            // Times stay in UTC here and are converted to local time only when assigned to
            // StartTime and EndTime in the continuation.
            var latestTime = DateTime.UtcNow;
            var earliestTime = latestTime.AddDays(-7);
            var deviceVMs = new List<CloudDeviceVM>();
            IEnumerable<DownloadableDataSeries> summaries = null;
            var result = default(CloudResult);

            _lastAction = GetSummaries;
            Status = Resources.LoadingEllipsis;
            IsDataLoaded = false;

            // Detaches observers from the old VMs first, so their later IsSelected changes no
            // longer reach UpdateAllSelected.
            foreach (var vm in CloudDevices)
                DisposeVM(vm);

            CloudDevices.Clear();

            // The cloud call and VM creation run off the UI thread and collect results into
            // locals; only the continuation, scheduled on the captured synchronization context,
            // publishes them to CloudDevices.
            Task.Factory.StartNew(() =>
            {
                result = CloudManager.Manager.GetDataDownloadSummary(out summaries);

                if (result.IsSuccess())
                {
                    if (summaries != null && summaries.Any())
                    {
                        // The overall window spans the oldest to the newest timestamp across all
                        // series of all devices.
                        earliestTime = summaries.Min(a => a.OldestTimestamp);
                        latestTime = summaries.Max(a => a.NewestTimestamp);

                        // A device can appear in several series, which are merged by serial
                        // number, e.g. two series with 40 and 60 readings give one VM with 100.
                        foreach (var device in summaries.GroupBy(a => a.SerialNum))
                        {
                            // The virtual device is built from the model and config bytes of the
                            // series with the latest NewestTimestamp.
                            var newest = device.Aggregate((a, b) => (a.NewestTimestamp > b.NewestTimestamp) ? a : b);
                            var virtualDevice = Device.CreateVirtualDevice(newest.ModelBytes, newest.ConfigBytes);
                            var readingsCount = device.Sum(a => a.NumReadings);
                            var vm = CreateVM(virtualDevice, readingsCount);
                            deviceVMs.Add(vm);
                        }
                    }
                }
            }).ContinueWith(t =>
            {
                // A faulted task or failed cloud result stops here; TaskSuccess has already set
                // Status and shown Retry.
                if (!TaskSuccess(t, result))
                    return;

                // A successful call with no series is not treated as a failure: Retry stays hidden
                // and IsDataLoaded stays false.
                if (summaries == null || !summaries.Any())
                {
                    Status = Resources.NoDataToDownload;
                    return;
                }

                foreach (var vm in deviceVMs)
                    CloudDevices.Add(vm);

                StartTime = earliestTime.ToLocalTime();
                EndTime = latestTime.ToLocalTime();
                AllSelected = true;
                IsDataLoaded = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void UpdateReadingCounts()
        {
            // Refers to the same collection as CloudDevices; it is captured for the background
            // loop.
            var vmCopies = CloudDevices;
            var result = default(CloudResult);
            // The user edits the window in local time; it is converted back to UTC, the form the
            // summary timestamps were read in.
            var startTime = StartTime.ToUniversalTime();
            var endTime = EndTime.ToUniversalTime();

            _lastAction = UpdateReadingCounts;
            Status = Resources.LoadingEllipsis;
            IsDataLoaded = false;

            Task.Factory.StartNew(() =>
            {
                foreach (var vm in vmCopies)
                {
                    int readingsCount;
                    // One request per device. The first failure ends the loop, leaving later
                    // devices with their previous counts, and result keeps that failure for the
                    // continuation.
                    result = CloudManager.Manager.GetDataDownloadCount(vm.SerialNumber, startTime, endTime, out readingsCount);
                    if (!result.IsSuccess())
                        break;

                    // Invoke blocks until the UI thread has applied this count, so counts update
                    // one device at a time.
                    ViewService.Parent.Dispatcher.Invoke(() => vm.UpdateReadings(readingsCount));
                }
            }).ContinueWith(t =>
            {
                // On failure the gated commands stay disabled until a retry succeeds.
                IsDataLoaded = TaskSuccess(t, result);
                // Asks WPF to re-query CanExecute so the commands gated on IsDataLoaded refresh
                // their enabled state.
                CommandManager.InvalidateRequerySuggested();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The task fault is checked before the cloud result, because a fault can leave result at
        /// its default. Either failure sets Status, shows Retry and returns false; success only
        /// hides Retry.
        /// </summary>
        private bool TaskSuccess(Task t, CloudResult result)
        {
            if (t.IsFaulted)
            {
                Status = t.Exception.GetInnerMessage();
                IsRetryVisible = true;
                return false;
            }

            if (!result.IsSuccess())
            {
                Status = CloudRes.CannotConnect.AddCloudResultCode(result);
                IsRetryVisible = true;
                return false;
            }

            IsRetryVisible = false;
            return true;
        }

        /// <summary>
        /// Any IsSelected change on the new VM recomputes AllSelected; the observer is stored so
        /// DisposeVM can later unregister it.
        /// </summary>
        private CloudDeviceVM CreateVM(Device device, int readings)
        {
            var vm = new CloudDeviceVM(device, readings);
            var vmObserver = new PropertyObserver<CloudDeviceVM>(vm)
                .RegisterHandler(a => a.IsSelected, _ => UpdateAllSelected());
            _vmObservers.Add(vm, vmObserver);
            return vm;
        }

        /// <summary>
        /// Does nothing for a VM with no stored observer.
        /// </summary>
        private void DisposeVM(CloudDeviceVM vm)
        {
            PropertyObserver<CloudDeviceVM> vmObserver;
            if (_vmObservers.TryGetValue(vm, out vmObserver))
                vmObserver.UnregisterHandler(a => a.IsSelected);
        }

        /// <summary>
        /// All-selected is tested first, so an empty collection yields true.
        /// </summary>
        private void UpdateAllSelected()
        {
            if (CloudDevices.All(a => a.IsSelected))
                AllSelected = true;
            else if (CloudDevices.All(a => !a.IsSelected))
                AllSelected = false;
            else
                AllSelected = null;
        }

        private void ToggleSelectAll()
        {
            // A null (mixed) state counts as false and deselects every device; each setter then
            // fires its observer, which recomputes AllSelected.
            var selectAllValue = AllSelected == true;

            foreach (var device in CloudDevices)
                device.IsSelected = selectAllValue;
        }

        private void RetryLastAction()
        {
            IsRetryVisible = false;

            if (_lastAction != null)
                _lastAction();
        }

        #endregion
    }
}
