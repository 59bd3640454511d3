/*
 * Exposes a HorizontalScaleInfo to the view, passing edits of Start and End straight to that
 * object and raising a property-changed notice for each. The date format and enabled flag are
 * fixed when the instance is built.
 */
namespace LORRIRIA.Reports.Graph
{
    #region Using Directives

    using System;
    using MTCommon;
    #endregion Using Directives

    public sealed class HorizontalScaleInfoVM : NotifyPropertyChangedBase
    {
        private readonly HorizontalScaleInfo _scale;
        private readonly bool _isEnabled;
        private readonly string _dateTimeFormat;


        public HorizontalScaleInfoVM(HorizontalScaleInfo scale, bool enabled)
        {
            // The format is read once here, so this instance keeps that value for its whole life.
            this._dateTimeFormat = Helpers.GetDateTimeFormat();
            this._scale = scale;
            this._isEnabled = enabled;
        }

        public string DateTimeFormat => this._dateTimeFormat;

        public DateTime Start
        {
            get => _scale.Start;
            set
            {
                // The value lands in the shared scale object before the notice fires, so listeners
                // already read the new value.
                _scale.Start = value;
                OnPropertyChanged("Start");
            }
        }

        public DateTime End
        {
            get => _scale.End;
            set
            {
                _scale.End = value;
                OnPropertyChanged("End");
            }
        }

        public bool IsEnabled => _isEnabled;
    }
}
