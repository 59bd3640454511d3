using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Shell;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// The recently opened files: kept by recentDocManager (restored at start, written at close) and
    /// shown in the Windows jump list.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private readonly RecentDocumentManager recentDocManager = new RecentDocumentManager();

        /// <summary>
        /// Puts the file first in the recent list (once) and refreshes the jump list.
        /// </summary>
        private void SaveToMRU(string file)
        {
            var existing = recentDocManager.RecentDocuments.FirstOrDefault(d => d.Location != null && string.Equals(d.Location.OriginalString, file, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                recentDocManager.RecentDocuments.Remove(existing);

            recentDocManager.RecentDocuments.Insert(0, new RecentDocumentData
            {
                Location = new Uri(file, UriKind.RelativeOrAbsolute),
                Name = Path.GetFileName(file),
                LastOpenedDateTime = DateTime.Now
            });

            UpdateJumpList();
        }

        /// <summary>
        /// The jump list's recent items are the files of recentDocManager, most recent first.
        /// </summary>
        private void UpdateJumpList()
        {
            var jumpList = new JumpList();
            foreach (var document in recentDocManager.RecentDocuments.Where(d => d.Location != null))
                jumpList.JumpItems.Add(new JumpPath { Path = document.Location.OriginalString });

            JumpList.SetJumpList(Application.Current, jumpList);
            jumpList.Apply();
        }
    }
}
