/*
 * Provides print sizing and an on-screen preview. The preview renders a paginator into an
 * in-memory XPS package and registers that package under a URI. It then shows the resulting fixed
 * document in a modal viewer window and unregisters the package once the window closes.
 */
using LORRIRIA.Reports.Grid;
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
        /// Width and height are swapped for any orientation other than portrait, and a missing
        /// dimension becomes 0. For example, 816 by 1056 in landscape gives 1056 by 816.
        /// </summary>
        public static Size GetPrintSize(PrintTicket printTicket)
        {
            if (printTicket.PageOrientation == PageOrientation.Portrait)
                return new Size(printTicket.PageMediaSize.Width.GetValueOrDefault(), printTicket.PageMediaSize.Height.GetValueOrDefault());
            return new Size(printTicket.PageMediaSize.Height.GetValueOrDefault(), printTicket.PageMediaSize.Width.GetValueOrDefault());
        }

        public static void PrintPreview(Window owner, DocumentPaginator data)
        {
            using (MemoryStream stream = new MemoryStream())
            using (Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
            {
                // It is recommended to distinguish between outer and inner virtual directory
                // like "xpssam://" and "temp://" (see also PackagePart).
                string packageUriString = $"xpssam://{nameof(PrintHelper)}.xps";

                // Make URI from the string.
                Uri uri = new Uri(packageUriString);

                // Registration lets pack URIs built on this URI resolve to the in-memory package
                // while the viewer reads it. It is removed only after the dialog returns.
                PackageStore.AddPackage(uri, package);

                // Create XPS document object model. 
                XpsDocument xpsd = new XpsDocument(package,
                    CompressionOption.Maximum, packageUriString);

                XpsDocumentWriter xw =
                    XpsDocument.CreateXpsDocumentWriter(xpsd);

                PrintTicket printTicket = new PrintTicket();
                // The ticket takes the paginator's own page size, so no orientation swap is
                // applied here.
                printTicket.PageMediaSize = new PageMediaSize(data.PageSize.Width, data.PageSize.Height);
                // A grid paginator of MTDataGridRow is wrapped in a GridPaginatorSource before
                // writing. Any other paginator is written directly.
                if (data is GridPaginator<MTDataGridRow> paginatedData)
                    xw.Write(new GridPaginatorSource<MTDataGridRow>(paginatedData), printTicket);
                else
                    xw.Write(data, printTicket);

                FixedDocumentSequence fds = xpsd.GetFixedDocumentSequence();

                // The sequence is fetched before closing. The package and stream stay open until
                // the using block ends, after the modal dialog returns.
                xpsd.Close();
                DocumentViewer dv = new DocumentViewer();
                dv.Document = fds;
                Window showPreview = new Window();
                showPreview.Content = dv;

                showPreview.Owner = owner;

                // Open the preview window modally.
                showPreview.ShowDialog();

                PackageStore.RemovePackage(uri);
            }
        }
    }
}
