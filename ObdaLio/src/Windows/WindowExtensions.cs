using System.Reflection;
using System.Windows;

namespace ObdaLio.Windows
{
    public static class WindowExtensions
    {
        private static readonly FieldInfo ShowingAsDialogField = typeof(Window).GetField("_showingAsDialog", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// True while the window is shown by ShowDialog, the only state in which DialogResult may
        /// be set.
        /// </summary>
        public static bool IsModal(this Window window)
        {
            return (bool)ShowingAsDialogField.GetValue(window);
        }
    }
}
