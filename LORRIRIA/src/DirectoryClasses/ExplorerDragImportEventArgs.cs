/*
 * Routed event data holding two string sequences and a destination folder ID, all fixed by the
 * constructor because every setter is private.
 */
using System.Collections.Generic;
using System.Windows;

namespace LORRIRIA.DirectoryClasses
{
	public class ExplorerDragImportEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Both sequences are stored by reference and not checked, so a null argument stays null
		/// and later changes to a passed list show through Files and Folders.
		/// </summary>
		public ExplorerDragImportEventArgs(RoutedEvent routedEvent,
			IEnumerable<string> files,
			IEnumerable<string> folders,
			long destinationDirID)
			: base(routedEvent)
		{
			Files = files;
			Folders = folders;
			DestinationFolderID = destinationDirID;
		}

		public IEnumerable<string> Files
		{
			get { return _Files; }
			private set { _Files = value; }
		}

		public IEnumerable<string> Folders
		{
			get { return _Folders; }
			private set { _Folders = value; }
		}

		public long DestinationFolderID
		{
			get { return _DestinationFolderID; }
			private set { _DestinationFolderID = value; }
		}

		/// <summary>
		/// Backing fields for the read-only properties above.
		/// </summary>
		private IEnumerable<string> _Files, _Folders;
		private long _DestinationFolderID;
	}

	/// <summary>
	/// Handles DirectoryTreeView.ExplorerDragImport: files and folders dropped from Explorer onto a folder.
	/// </summary>
	public delegate void ExplorerDragImportEventHandler(DirectoryTreeView sender, ExplorerDragImportEventArgs e);
}
