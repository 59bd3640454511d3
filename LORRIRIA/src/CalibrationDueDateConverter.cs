/// <summary>
/// WPF one-way binding converter, shared through Instance, that casts the bound value to DateTime
/// and returns ExtensionMethods.GetCalibrationDueDate for it; a null or non-DateTime value throws
/// on the cast, and ConvertBack throws NotSupportedException.
/// </summary>
internal sealed class CalibrationDueDateConverter : System.Windows.Data.IValueConverter
{
    #region Singleton

    private static readonly CalibrationDueDateConverter _instance = new CalibrationDueDateConverter();

    /// <summary>
    /// Class Instance
    /// </summary>
    public static CalibrationDueDateConverter Instance
    {
        get { return _instance; }
    }

    #endregion

    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return ExtensionMethods.GetCalibrationDueDate((System.DateTime)value);
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new System.NotSupportedException();
    }
}
