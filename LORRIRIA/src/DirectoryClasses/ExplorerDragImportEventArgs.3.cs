/*
 * Carries a routed event's data for an import dragged in from the file explorer: the dropped file
 * paths, the folder paths and the destination folder ID, all set once by the constructor.
 */
using System.Collections.Generic;
using System.Windows;

namespace LORRIRIA.DirectoryClasses
{
	public class ExplorerDragImportEventArgs : RoutedEventArgs
	{
		public ExplorerDragImportEventArgs(RoutedEvent routedEvent, IEnumerable<string> files, IEnumerable<string> folders, long destinationDirID)
			:base(routedEvent)
		{
			this.Files = files;
			this.Folders = folders;
			this.DestinationFolderID = destinationDirID;
		}

		public IEnumerable<string> Files { get; private set; }
		public IEnumerable<string> Folders { get; private set; }
		public long DestinationFolderID { get; private set; }
	}
}
