/*
 * Routed event data describing a drag import: the dropped files and folders, plus the numeric ID
 * of the destination folder.
 */
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Collections;
using System.Windows;

namespace LORRIRIA.DirectoryClasses
{
    public class ExplorerDragImportEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Private setters mean only code inside this class can assign these values.
        /// </summary>
        public IEnumerable<string> Files { get; private set; }
        public IEnumerable<string> Folders { get; private set; }
        public long DestinationFolderID { get; private set; }
    }
}
