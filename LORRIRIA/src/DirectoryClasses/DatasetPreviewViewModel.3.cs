/*
 * Wraps a Dataset record for display in a preview list. It exposes the record's fields as strings,
 * dates and counts, and re-raises each property change the dataset reports under the same name.
 * Stored timestamps are converted from binary form to local time here. The start time picks a
 * relative-date bucket. One preview image is shared by all instances, and the device name is also
 * used as the drag preview name.
 */
using System;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.DirectoryClasses
{
    public class DatasetPreviewViewModel : NotifyPropertyChangedBase, IDragPreviewImage
    {
        private Dataset _dataset;

        private CommandsViewModel _commandsVM;

        /// <summary>
        /// Static, so every instance shares one image, created on first read of PreviewImage.
        /// </summary>
        private static System.Windows.Media.ImageSource _previewImage;

        public DatasetPreviewViewModel(Dataset dataset, CommandsViewModel ChildCommands)
        {
            _dataset = dataset;
            // Forwarding lets bindings on this view model refresh when a dataset property with a
            // matching name changes.
            _dataset.PropertyChanged += _dataset_PropertyChanged;
            CommandsVM = ChildCommands;
        }

        private void _dataset_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
        }

        public CommandsViewModel CommandsVM
        {
            get { return _commandsVM; }
            private set { _commandsVM = value; }
        }

        internal Dataset Dataset
        {
            get { return _dataset; }
        }

        public string Model
        {
            get { return this._dataset.DeviceType; }
        }

        public string Device_Name
        {
            get { return this._dataset.User_DeviceID; }
        }

        public string Last_Calibrated
        {
            get
            {
                var lastCal = _dataset.Last_Cal.FromUTCBinary();
                // An Unspecified kind is marked as UTC, so that ToUniversalTime and ToLocalTime
                // treat the value as UTC rather than as local time.
                if (lastCal.Kind == System.DateTimeKind.Unspecified)
                    lastCal = System.DateTime.SpecifyKind(lastCal, System.DateTimeKind.Utc);

                // A timestamp at or before the epoch is shown as never calibrated rather than as a
                // date.
                if (lastCal.ToUniversalTime() <= VelleNix.Extensions.MTEPOCH)
                    return LORRIRIA.Properties.Resources.Never;

                return lastCal.ToLocalTime().ToString(Helpers.GetShortDateFormat());
            }
        }

        public VelleNix.Device.ReadingRateInfo ReadingRate
        {
            get { return new VelleNix.Device.ReadingRateInfo(this._dataset.ReadingRate); }
        }

        public long Readings
        {
            get { return this._dataset.Readings; }
        }

        public string Device_Serial
        {
            get { return this._dataset.Serial; }
        }

        public DateTime Start_Time
        {
            get { return this._dataset.StartTime.FromUTCBinary(); }
        }

        public DateTime DownloadTime
        {
            get
            {
                // A missing download time gives the UTC minimum value. Any other value is
                // converted to local time.
                return (_dataset.DownloadTime == null) ? DateTimeExtensions.MinValueUTC : DateTime.FromBinary(_dataset.DownloadTime.Value).ToLocalTime();
            }
        }

        public long Triggers
        {
            get { return this._dataset.Triggers; }
        }

        public DatasetRelativeDate RelativeDate
        {
            get
            {
                DateTime now = DateTime.Now;

                // The checks run in order, so today and yesterday take precedence over the
                // this-week and last-week buckets.
                if (now.Year == Start_Time.Year && now.DayOfYear == Start_Time.DayOfYear)
                    return DatasetRelativeDate.Today;

                if (now.Date.AddDays(-1) == Start_Time.Date)
                    return DatasetRelativeDate.Yesterday;

                if (Start_Time.IsDuringThisWeek())
                    return (DatasetRelativeDate)Start_Time.DayOfWeek;

                if (Start_Time.IsDuringLastWeek())
                    return DatasetRelativeDate.LastWeek;

                return DatasetRelativeDate.Older;
            }
        }

        public bool IsRealTime
        {
            get
            {
                return _dataset.IsRealtime;
            }
        }

        public System.Windows.Media.ImageSource PreviewImage
        {
            get { return _previewImage ?? (_previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/StatusWPF;component/Images/card.png"))); }
        }

        public string PreviewName
        {
            get { return Device_Name; }
        }
    }
}
