/*
 * Wraps one Dataset for display in a folder's dataset list and for drag previews. Each property
 * change on the dataset is re-raised under the same name, so bindings to matching view model
 * properties refresh. Raw fields are turned into display forms: local date strings, reading rate
 * info and a relative-date group used for sorting or grouping. One preview image is shared by all
 * instances.
 */
using System;
using VelleNix;
using VelleNix.Device;
using VelleNix.Extensions;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelleNix.Common;
using ObdaLio.Helpers;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{    
    public class DatasetPreviewViewModel : NotifyPropertyChangedBase, IDragPreviewImage
    {
        private Dataset _dataset;
        public DatasetPreviewViewModel(Dataset dataset, CommandsViewModel ChildCommands)
        {
            _dataset = dataset;
            // Every change on the dataset is forwarded with its original property name.
            _dataset.PropertyChanged += _dataset_PropertyChanged;
            CommandsVM = ChildCommands;
        }

        private void _dataset_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        public CommandsViewModel CommandsVM { get; private set; }
        internal Dataset Dataset => _dataset;
        public string Model => _dataset.DeviceType;
        public string Device_Name => _dataset.User_DeviceID;

        public string Last_Calibrated
        {
            get
            {
                // A value with an unspecified Kind is treated as UTC. It is then compared in UTC
                // against MTEPOCH, and anything at or before it shows as Never. Other values are
                // shown as local time in the short date format.
                DateTime temp = _dataset.Last_Cal.FromUTCBinary();
                if (temp.Kind == DateTimeKind.Unspecified)
                    temp = DateTime.SpecifyKind(temp, DateTimeKind.Utc);
                if (temp.ToUniversalTime() <= VelleNix.Extensions.MTEPOCH)
                    return Properties.Resources.Never;
                return temp.ToLocalTime().ToString(Helpers.GetShortDateFormat());
            }
        }

        public ReadingRateInfo ReadingRate => new ReadingRateInfo(_dataset.ReadingRate);
        public long Readings => _dataset.Readings;
        public string Device_Serial => _dataset.Serial;

        /// <summary>
        /// Returns a <see cref="DateTime"/> object of the Dataset Start Time.
        /// <para>Returns <see cref="DateTime.MinValue"/> if <see cref="Dataset.StartTime"/> is null.</para>
        /// </summary>
        public DateTime Start_Time => _dataset.StartTime.FromUTCBinary();

        /// <summary>
        /// Returns a <see cref="DateTime"/> object of the Dataset Download Time.
        /// <para>Returns <see cref="DateTime.MinValue"/> if <see cref="Dataset.DownloadTime"/> is null.</para>
        /// </summary>
        public DateTime DownloadTime => _dataset.DownloadTime == null ? DateTimeExtensions.MinValueUTC : DateTime.FromBinary((long)_dataset.DownloadTime).ToLocalTime();
        public long Triggers => _dataset.Triggers;
        /// <summary>
        /// The checks run in order. The same calendar day gives Today, and the following day number
        /// in the same year gives Yesterday. Otherwise a start in this week is returned as its
        /// DayOfWeek value, numbered Sunday 0 through Saturday 6, then LastWeek, then Older. For
        /// example, a start on day 100 read on day 101 of the same year gives Yesterday.
        /// </summary>
        public DatasetRelativeDate RelativeDate
        {
            get
            {
                DateTime now = DateTime.Now;

                if (now.Year == Start_Time.Year &&
                    now.DayOfYear == Start_Time.DayOfYear)
                {
                    return DatasetRelativeDate.Today;
                }
                else if (now.Year == Start_Time.Year &&
                         now.DayOfYear == Start_Time.DayOfYear + 1)
                {
                    return DatasetRelativeDate.Yesterday;
                }

                if (Start_Time.IsDuringThisWeek())
                    return ((DatasetRelativeDate)Start_Time.DayOfWeek);

                if (Start_Time.IsDuringLastWeek())
                    return DatasetRelativeDate.LastWeek;

                return DatasetRelativeDate.Older;
            }
        }

        public bool IsRealTime => _dataset.IsRealtime;

        /// <summary>
        /// The field is static, so the bitmap is created once on first use and shared by every
        /// instance.
        /// </summary>
        private static ImageSource _previewImage;
        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                    _previewImage = new BitmapImage(new Uri("pack://application:,,,/VelleNix;component/DRIcons/DIRIcon3.0.png"));
                return _previewImage;
            }
        }
        public string PreviewName => Device_Name;
    }
}
