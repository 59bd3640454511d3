using System;
using System.Windows.Forms;

namespace ObdaLio
{
    /// <summary>
    /// Lets the user pick a folder; FileName holds the chosen folder.
    /// </summary>
    public class FolderSelectDialog
    {
        public string Title { get; set; }

        /// <summary> Kept for callers; a folder dialog picks one folder. </summary>
        public bool Multiselect { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Shows the dialog owned by the given window handle; true when a folder was chosen.
        /// </summary>
        public bool ShowDialog(IntPtr owner)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Title;
                dialog.ShowNewFolderButton = true;
                if (!string.IsNullOrEmpty(FileName))
                    dialog.SelectedPath = FileName;
                if (dialog.ShowDialog(new OwnerWindow(owner)) != DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }

        private sealed class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
