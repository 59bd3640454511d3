/*
 * Provides two print helpers. GetPrintSize turns a PrintTicket's media size into a width and
 * height that follow its orientation. PrintPreview renders a paginator into an in-memory XPS
 * package registered in PackageStore under a fixed URI, then shows the resulting fixed document in
 * a modal DocumentViewer window owned by the caller's window. The package is unregistered after
 * the dialog closes, and the package and stream are disposed after that.
 */
using ActiproSoftware.Windows.Controls.DataGrid;
using System;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace LORRIRIA.Printing
{
    public static class PrintHelper
    {
        /// <summary>
        /// Gets the print size regardless of orienation.
        /// </summary>
        public static Size GetPrintSize(PrintTicket printTicket)
        {
            // Portrait keeps the media width and height; any other value, including a null
            // orientation, swaps them, so 816 x 1056 becomes 1056 x 816. Missing dimensions become
            // 0.
            if (printTicket.PageOrientation == PageOrientation.Portrait)
            {
                return new Size(printTicket.PageMediaSize.Width.GetValueOrDefault(), printTicket.PageMediaSize.Height.GetValueOrDefault());
            }
            else
            {
                return new Size(printTicket.PageMediaSize.Height.GetValueOrDefault(), printTicket.PageMediaSize.Width.GetValueOrDefault());
            }
        }

        public static void PrintPreview(Window owner, DocumentPaginator data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
                {
                    string memoryName = "memorystream://temp.xps"; // write method requires this to indicate either file or memorystream
                    Uri uri = new Uri(memoryName);
                    // Registration lets the XpsDocument find the package by this URI; it is
                    // removed again only after the preview window closes.
                    PackageStore.AddPackage(uri, package);
                    XpsDocument document = new XpsDocument(package, CompressionOption.Maximum, memoryName);
                    XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(document);

                    PrintTicket printticket = new PrintTicket();
                    printticket.PageMediaSize = new PageMediaSize(data.PageSize.Width, data.PageSize.Height);
                    // Grid reports are written through their preview paginator.
                    if (data is GridPaginator<Reports.Grid.MTDataGridRow>)
                    {
                        GridPaginator<Reports.Grid.MTDataGridRow> toro = data as GridPaginator<Reports.Grid.MTDataGridRow>;
                        writer.Write(toro.GetPreviewPaginator(), printticket);
                    }
                    else
                    {

                        writer.Write(data, printticket);
                    }
                    // The sequence is taken before Close, and the package and stream stay open
                    // until ShowDialog returns because both using blocks end after it.
                    FixedDocumentSequence seq = document.GetFixedDocumentSequence();
                    document.Close();

                    Window preview = new Window();
                    DocumentViewer doc = new DocumentViewer();

                    doc.Document = seq;
                    preview.Content = doc;
                    preview.Owner = owner;
                    preview.ShowDialog();
                    PackageStore.RemovePackage(uri);
                }
            }
        }
    }
}
