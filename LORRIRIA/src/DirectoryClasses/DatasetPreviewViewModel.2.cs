/*
 * Wraps a database dataset record for a preview list and turns its stored fields into
 * display-ready values. These include dates converted from UTC binary, a relative-date bucket and
 * a reading-rate object. Change notices raised by the dataset are passed on under the same
 * property name. The commands view model given at construction is exposed for the item's bindings,
 * and the class also supplies the image and name used when the item is dragged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;
using MTCommon;
using MTCommon.Extensions;
using VelleNix;
using System.Windows.Media;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Helper_Classes;
using System.Drawing.Drawing2D;
using System.Windows.Media.Effects;
using LORRIRIA.Database;
using VelleNix.Helpers;
using Dataset = LORRIRIA.Database.Dataset;

namespace LORRIRIA.DirectoryClasses
{
    public class DatasetPreviewViewModel : NotifyPropertyChangedBase, IDragPreviewImage
    {
        private Dataset _dataset;
        /// <summary>
        /// Static, so one preview bitmap is loaded on first use and shared by every instance.
        /// </summary>
        private static ImageSource _previewImage;

        public DatasetPreviewViewModel(Dataset dataset, CommandsViewModel ChildCommands)
        {
            _dataset = dataset;
            // The subscription stays in place for the dataset's lifetime, so the dataset keeps a
            // reference to this view model.
            _dataset.PropertyChanged += new PropertyChangedEventHandler(_dataset_PropertyChanged);
            CommandsVM = ChildCommands;
        }

        void _dataset_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the dataset's property name unchanged, so only view-model properties with
            // exactly that name refresh; a binding to Device_Serial needs a notice named
            // Device_Serial.
            OnPropertyChanged(e.PropertyName);
        }

        public CommandsViewModel CommandsVM
        {
            get;
            private set;
        }

        #region DATASET PROPERTIES
        internal Dataset Dataset
        {
            get { return _dataset; }
        }

        public string Model
        {
            get { return _dataset.DeviceType; }
        }

        public string Device_Name
        {
            get { return _dataset.User_DeviceID; }
        }

        public string Last_Calibrated
        {
            get
            {
                DateTime calDate = _dataset.Last_Cal.FromUTCBinary();

                // in .NET 4.5, any date created with a DateTimeKind of UNSPECIFIED from a UTC binary will incorrectly
                // calculate local times via ToLocalTime() because it assumes the date is LOCAL
                // in addition, FromUTCBinary now will return a date wity kind UTC.
                // we're keeping SpecifyKind here because we need to account for situations where this property is set by other means, such as reports.
                if (calDate.Kind == DateTimeKind.Unspecified)
                    calDate = DateTime.SpecifyKind(calDate, DateTimeKind.Utc);

                // A date at or before the epoch sentinel means the device was never calibrated.
                if (calDate.ToUniversalTime() <= VelleNix.Extensions.MTEPOCH)
                    return Properties.Resources.Never;

                return calDate.ToLocalTime().ToString(Helpers.GetShortDateFormat());
            }
        }

        public Device.ReadingRateInfo ReadingRate
        {
            get { return (new Device.ReadingRateInfo(_dataset.ReadingRate)); }
        }

        public long Readings
        {
            get { return _dataset.Readings; }
        }

        public string Device_Serial
        {
            get { return _dataset.Serial; }
        }

        public DateTime Start_Time
        {
            get { return _dataset.StartTime.FromUTCBinary(); }
        }

        public DateTime DownloadTime
        {
            get
            {
                // Without a download time, the UTC minimum value is returned as a sentinel rather
                // than a local time.
                if (_dataset.DownloadTime.HasValue)
                    return DateTime.FromBinary(_dataset.DownloadTime.Value).ToLocalTime();
                else
                    return DateTimeExtensions.MinValueUTC;
            }
        }

        public long Triggers
        {
            get { return _dataset.Triggers; }
        }

        public DatasetRelativeDate RelativeDate
        {
            get
            {
                // Now is read once so every check compares against the same moment, and the checks
                // run from narrowest to widest, so today and yesterday win over the weekday
                // bucket.
                DateTime now = DateTime.Now;

                if (now.Year == Start_Time.Year && now.DayOfYear == Start_Time.DayOfYear)
                    return DatasetRelativeDate.Today;

                if (Start_Time.Date == now.Date.AddDays(-1))
                    return DatasetRelativeDate.Yesterday;

                // Within this week, the DayOfWeek number (Sunday 0 to Saturday 6) is cast straight
                // to DatasetRelativeDate, so the enum's members at those values stand for
                // weekdays.
                if (Start_Time.IsDuringThisWeek())
                    return (DatasetRelativeDate)Start_Time.DayOfWeek;

                if (Start_Time.IsDuringLastWeek())
                    return DatasetRelativeDate.LastWeek;

                return DatasetRelativeDate.Older;
            }
        }

        public bool IsRealTime
        {
            get { return _dataset.IsRealtime; }
        }
        #endregion DATASET PROPERTIES

        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                {
                    _previewImage = new BitmapImage(new Uri("pack://application:,,,/LORRIRIA;component/Assets/RibbonControls/Dataset.png"));
                }
                return (_previewImage);
            }
        }

        public string PreviewName
        {
            get { return (Device_Name); }
        }
    }
}
