/*
 * Defines an attached string property named HeaderResource that can be set on any
 * DependencyObject, along with the static Get and Set accessors that XAML uses to read and write
 * it.
 */
using System.Windows;

namespace LORRIRIA
{
    public static class DataGridColumnHeaderResource
    {
        /// <summary>
        /// The default is null, and it stays null until a value is set.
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
