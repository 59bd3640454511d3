/*
 * View model for a dialog that lists cloud devices with downloadable readings, lets the user pick
 * devices and a time range, and closes with true only when a selected device has readings.
 * Construction starts GetSummaries, which calls the cloud on a background task, builds one
 * CloudDeviceVM per serial number, and then, on the synchronization context current at the call,
 * fills CloudDevices and sets the range to the span of the data. UpdateReadingCounts queries
 * counts again for each listed device in the chosen range. Both methods record themselves in
 * _lastAction so RetryCommand can rerun them, and TaskSuccess turns task faults and cloud result
 * codes into Status text and retry visibility. A property observer on each row keeps the tri-state
 * AllSelected in step with the rows' IsSelected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VelleNix;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.DB.API.ApiData;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.Cloud
{
    public class CloudDownloadVM : ViewModelViewServiceBase
    {
        /// <summary>
        /// Rows shown by the view; GetSummaries clears and refills it, and the rows are created on
        /// the background task but added on the UI context.
        /// </summary>
        private readonly ObservableCollection<CloudDeviceVM> _cloudDevices;
        private readonly RelayCommand _okCommand;
        /// <summary>
        /// Maps each row to the observer created in CreateVM, so DisposeVM can unregister the
        /// IsSelected handler of rows being discarded.
        /// </summary>
        private readonly Dictionary<CloudDeviceVM, PropertyObserver<CloudDeviceVM>> _vmObservers;
        private readonly RelayCommand _selectAllCommand;
        private readonly RelayCommand _updateCommand;
        private readonly RelayCommand _toggleSelectAllCommand;
        private readonly RelayCommand _retryCommand;

        private DateTime _startTime;
        private DateTime _endTime;
        private string _status;
        private bool _isDataLoaded;
        private bool _isRetryVisible;
        private string _dateTimeFormat;
        /// <summary>
        /// True when every row is selected, false when none is, null when mixed.
        /// </summary>
        private bool? _allSelected;
        /// <summary>
        /// Holds whichever of GetSummaries or UpdateReadingCounts ran last, for RetryLastAction.
        /// </summary>
        private Action _lastAction;

        public CloudDownloadVM(ViewService service)
            : base(service)
        {
            _vmObservers = new Dictionary<CloudDeviceVM, PropertyObserver<CloudDeviceVM>>();

            _cloudDevices = new ObservableCollection<CloudDeviceVM>();

            _dateTimeFormat = Helpers.GetDateTimeFormat();

            // Initially set the end date to now
            _endTime = DateTime.Now;
            // Set the initial start date to 7 days before the originally initialized end date
            _startTime = _endTime.AddDays(-7);
            
            // OK, Update and SelectAll can execute only while IsDataLoaded is true, so they are
            // disabled during a load.
            _okCommand = new RelayCommand(_ => Close(), _ => IsDataLoaded);
            _updateCommand = new RelayCommand(_ => UpdateReadingCounts(), _ => IsDataLoaded);
            // SelectAll reloads the summaries, which resets the range to the data span and sets
            // AllSelected to true.
            _selectAllCommand = new RelayCommand(_ => GetSummaries(), _ => IsDataLoaded);
            _toggleSelectAllCommand = new RelayCommand(_ => ToggleSelectAll());
            _retryCommand = new RelayCommand(_ => RetryLastAction());

            // Continuations use TaskScheduler.FromCurrentSynchronizationContext, which throws when
            // no synchronization context is current, so the object must be built on the UI thread.
            GetSummaries();
        }

        public ObservableCollection<CloudDeviceVM> CloudDevices { get { return _cloudDevices; } }
        public string DateTimeFormat { get { return _dateTimeFormat; } }
        public RelayCommand OkCommand { get { return _okCommand; } }
        public RelayCommand SelectAllCommand { get { return _selectAllCommand; } }
        public RelayCommand UpdateCommand { get { return _updateCommand; } }
        public RelayCommand ToggleSelectAllCommand { get { return _toggleSelectAllCommand; } }
        public RelayCommand RetryCommand { get { return _retryCommand; } }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (object.Equals(_status, value)) { return; }
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }
            set
            {
                if (object.Equals(_isDataLoaded, value)) { return; }
                _isDataLoaded = value;
                OnPropertyChanged("IsDataLoaded");
            }
        }
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                if (object.Equals(_startTime, value)) { return; }
                _startTime = value;
                OnPropertyChanged("StartTime");
            }
        }
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                if (object.Equals(_endTime, value)) { return; }
                _endTime = value;
                OnPropertyChanged("EndTime");
            }
        }
        public bool IsRetryVisible
        {
            get
            {
                return _isRetryVisible;
            }
            set
            {
                if (object.Equals(_isRetryVisible, value)) { return; }
                _isRetryVisible = value;
                OnPropertyChanged("IsRetryVisible");
            }
        }
        public bool? AllSelected
        {
            get
            {
                return _allSelected;
            }
            set
            {
                if (object.Equals(_allSelected, value)) { return; }
                _allSelected = value;
                OnPropertyChanged("AllSelected");
            }
        }

        private void Close()
        {
            // At least one selected row must have readings: two selected rows with 0 readings each
            // show the message and leave the dialog open.
            if (!CloudDevices.Any(vm => vm.IsSelected && vm.Readings > 0))
            {
                ViewService.ShowMessage(Resources.NoDataSelectedMessage, Resources.NoDataSelectedTitle);
                return;
            }
            ViewService.Close(true);
        }

        private void GetSummaries()
        {
            _lastAction = GetSummaries;

            // UTC, matching the ToLocalTime conversion applied once the load finishes; replaced by
            // the span of the summaries when data arrives.
            DateTime latestTime = DateTime.UtcNow;
            DateTime earliestTime = latestTime.AddDays(-7); //earliest + 7 days = latest

            List<CloudDeviceVM> deviceVMs = new List<CloudDeviceVM>();
            IEnumerable<DownloadableDataSeries> summaries = null;

            // Written on the background task and read in the continuation, which runs only after
            // that task has finished.
            CloudResult result = default(CloudResult);

            Status = Resources.LoadingEllipsis;

            IsDataLoaded = false;

            // Unhook the old rows' observers before they are dropped from the collection.
            foreach (CloudDeviceVM vm in CloudDevices)
            {
                DisposeVM(vm);
            }
            CloudDevices.Clear();

            Task.Factory.StartNew(() =>
            {
                result = CloudManager.Manager.GetDataDownloadSummary(out summaries);
                if (result.IsSuccess())
                {
                    if (summaries != null && summaries.Any())
                    {
                        // The range covers every series: series spanning day 1 to 5 and day 3 to
                        // 10 give day 1 to 10.
                        earliestTime = summaries.Min(a => a.OldestTimestamp);
                        latestTime = summaries.Max(a => a.NewestTimestamp);

                        // One row per serial number; readings are summed over all series of that
                        // serial, so series of 100 and 50 readings give 150.
                        foreach (var group in summaries.GroupBy(a => a.SerialNum))
                        {
                            // Picks the series with the newest NewestTimestamp to supply the model
                            // and config bytes; on a tie the later series wins because the
                            // comparison is strict.
                            DownloadableDataSeries downloadableData = group.Aggregate((a, b) => a.NewestTimestamp > b.NewestTimestamp ? a : b);
                            Device device = Device.CreateVirtualDevice(downloadableData.ModelBytes, downloadableData.ConfigBytes);

                            int readings = group.Sum(a => a.NumReadings);

                            CloudDeviceVM vm = CreateVM(device, readings);
                            deviceVMs.Add(vm);
                        }
                    }
                }
            }).ContinueWith(a =>
            {
                // On a fault or failed result TaskSuccess has already set Status and shown Retry,
                // and IsDataLoaded stays false.
                if (!TaskSuccess(a, result))
                {
                    return;
                }

                // A successful call with no series shows the no-data text and leaves IsDataLoaded
                // false, keeping OK, Update and SelectAll disabled.
                if (summaries == null || !summaries.Any())
                {
                    Status = Resources.NoDataToDownload;
                    return;
                }

                foreach (CloudDeviceVM vm in deviceVMs)
                {
                    CloudDevices.Add(vm);
                }

                StartTime = earliestTime.ToLocalTime();
                EndTime = latestTime.ToLocalTime();

                // Only the header state is set here; the rows' IsSelected values are not changed.
                AllSelected = true;

                IsDataLoaded = true;

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        private void UpdateReadingCounts()
        {
            _lastAction = UpdateReadingCounts;

            // Same collection instance, not a copy; the background loop enumerates it directly.
            ObservableCollection<CloudDeviceVM> vmCopies = CloudDevices;

            CloudResult result = default(CloudResult);

            // The pickers hold local time; it is converted to UTC before the background queries.
            DateTime startTime = StartTime.ToUniversalTime();
            DateTime endTime = EndTime.ToUniversalTime();

            Status = Resources.LoadingEllipsis;

            IsDataLoaded = false;

            Task.Factory.StartNew(() =>
            {
                foreach (var vm in vmCopies)
                {
                    int readingsCount;
                    result = CloudManager.Manager.GetDataDownloadCount(vm.SerialNumber, startTime, endTime, out readingsCount);
                    // Stops at the first failing device, leaving later rows with their earlier
                    // counts; result keeps the failure for the continuation.
                    if (!result.IsSuccess())
                        return;

                    // Row updates are sent synchronously to the parent window's dispatcher, so
                    // they happen on the UI thread while the loop waits.
                    ViewService.Parent.Dispatcher.Invoke(() =>
                    {
                        vm.UpdateReadings(readingsCount);
                    });
                }
            }).ContinueWith(a =>
            {
                // True only when the task did not fault and every count query succeeded.
                IsDataLoaded = TaskSuccess(a, result);
                // Makes WPF query CanExecute again, so the commands pick up the new IsDataLoaded
                // value.
                CommandManager.InvalidateRequerySuggested();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// A task fault is checked first, because result may still hold its default when the task
        /// threw; otherwise the cloud result code decides, and success clears Status and hides
        /// Retry.
        /// </summary>
        private bool TaskSuccess(Task t, CloudResult result)
        {
            if (t.IsFaulted)
            {
                Status = t.Exception.GetInnerMessage(); 
                IsRetryVisible = true;
                return false;
            }
            else if (!result.IsSuccess())
            {
                Status = CloudRes.CannotConnect.AddCloudResultCode(result);
                IsRetryVisible = true;
                return false;
            }
            else
            {
                Status = string.Empty;
                IsRetryVisible = false;
                return true;
            }
        }

        private CloudDeviceVM CreateVM(Device device, int readings)
        {
            CloudDeviceVM vm = new CloudDeviceVM(device, readings);
            // Every change to the row's IsSelected recomputes AllSelected.
            PropertyObserver<CloudDeviceVM> observer = new PropertyObserver<CloudDeviceVM>(vm)
                .RegisterHandler(a => a.IsSelected, _ => UpdateAllSelected());
            _vmObservers.Add(vm, observer);
            return vm;
        }

        private void DisposeVM(CloudDeviceVM vm)
        {
            PropertyObserver<CloudDeviceVM> observer;
            if (_vmObservers.TryGetValue(vm, out observer))
                observer.UnregisterHandler(a => a.IsSelected);
        }

        /// <summary>
        /// With no rows, the first All check succeeds and AllSelected becomes true.
        /// </summary>
        private void UpdateAllSelected()
        {
            //if all are selected, the value is true
            if (CloudDevices.All(a => a.IsSelected))
            {
                AllSelected = true;
                return;
            }

            //if none are selected, the value is false
            if (CloudDevices.All(a => !a.IsSelected))
            {
                AllSelected = false;
                return;
            }

            //if some are selected and some are unselected then the value is null
            AllSelected = null;
        }
        private void ToggleSelectAll()
        {
            // Copies AllSelected as it stands when the command runs to every row; null counts as
            // false, so a mixed state deselects all.
            bool isSelected = AllSelected ?? false;
            foreach(var vm in CloudDevices)
            {
                vm.IsSelected = isSelected;
            }
        }

        /// <summary>
        /// Hides Retry, then reruns the last load if one was recorded; a repeated failure shows it
        /// again through TaskSuccess.
        /// </summary>
        private void RetryLastAction()
        {
            IsRetryVisible = false;
            if (_lastAction != null)
                _lastAction();
        }
    }
}
