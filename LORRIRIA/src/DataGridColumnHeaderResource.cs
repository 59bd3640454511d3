/*
 * Declares an attached string property, HeaderResource, that can be set on any dependency object,
 * such as a grid column, through the static Get and Set pair that XAML requires.
 */
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Localizes dataGridComboBoxColumn headers.
    /// </summary>
    public static class DataGridColumnHeaderResource
    {
        /// <summary>
        /// Registered as attached with a null default, so an object that never had the property set
        /// reads back null.
        /// </summary>
        public static readonly DependencyProperty HeaderResourceProperty =
            DependencyProperty.RegisterAttached("HeaderResource", typeof(string), typeof(DataGridColumnHeaderResource),
            new FrameworkPropertyMetadata(null));

        public static string GetHeaderResource(DependencyObject obj)
        {
            return (string)obj.GetValue(HeaderResourceProperty);
        }

        public static void SetHeaderResource(DependencyObject obj, string value)
        {
            obj.SetValue(HeaderResourceProperty, value);
        }
    }
}
