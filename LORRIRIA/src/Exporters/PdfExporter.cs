using System;
using System.IO;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LORRIRIA.Exporters
{
    /// <summary>
    /// Writes the pages that a report's print paginator lays out to a PDF file, each page drawn
    /// as an image of the printed page.
    /// </summary>
    public static class PdfExporter
    {
        /// <summary>
        /// Resolution of the page images; WPF lays pages out at 96 units an inch, PDF at 72.
        /// </summary>
        const double DPI = 300;

        public static void Save(DocumentPaginator paginator, string filePath)
        {
            using (PdfDocument document = new PdfDocument())
            {
                for (int i = 0; i < paginator.PageCount; i++)
                {
                    using (DocumentPage page = paginator.GetPage(i))
                    using (MemoryStream stream = new MemoryStream())
                    {
                        RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(page.Size.Width * DPI / 96), (int)Math.Ceiling(page.Size.Height * DPI / 96), DPI, DPI, PixelFormats.Pbgra32);
                        bitmap.Render(page.Visual);
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bitmap));
                        encoder.Save(stream);
                        stream.Position = 0;

                        PdfPage pdfPage = document.AddPage();
                        pdfPage.Width = XUnit.FromPoint(page.Size.Width * 72 / 96);
                        pdfPage.Height = XUnit.FromPoint(page.Size.Height * 72 / 96);
                        using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                        using (XImage image = XImage.FromStream(stream))
                        {
                            graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                        }
                    }
                }
                document.Save(filePath);
            }
        }
    }
}
