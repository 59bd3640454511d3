/*
 * Holds a report's page setup, a print ticket and a margin, and saves and restores it through
 * ISerializable. A new instance defaults to US Letter at 816 x 1056 with 48 on every side, in WPF
 * units of 1/96 inch. GetObjectData writes the four margin sides as doubles and the ticket as XML
 * bytes. The private constructor reads the same keys back, so key names must match in both places.
 */
using System;
using System.IO;
using System.Printing;
using System.Runtime.Serialization;
using System.Windows;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class PrintOptions : ISerializable
    {
        private PrintTicket _printTicket;
        private Thickness _margin;

        public PrintOptions()
        {
            PrintTicket = new PrintTicket();
            PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter, 816, 1056); // 8.5" x 11" or 216 mm x 279 mm
            Margin = new Thickness(48); // 0.5" or 12.7 mm
        }
        /// <summary>
        /// The formatter calls this constructor when deserializing. Thickness takes left, top,
        /// right, bottom, which differs from the write order in GetObjectData. Values are read by
        /// key, so the order does not matter.
        /// </summary>
        private PrintOptions(SerializationInfo info, StreamingContext context)
        {
            Margin = new Thickness(
                info.GetDouble("Left"),
                info.GetDouble("Top"),
                info.GetDouble("Right"),
                info.GetDouble("Bottom"));

            // Rebuilds the ticket from the XML bytes stored under "PrintTicket".
            MemoryStream stream = new MemoryStream((byte[])info.GetValue("PrintTicket", typeof(byte[])));
            PrintTicket = new PrintTicket(stream);
        }

        public PrintTicket PrintTicket
        {
            get { return _printTicket; }
            set { _printTicket = value; }
        }


        public Thickness Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Top", Margin.Top);
            info.AddValue("Bottom", Margin.Bottom);
            info.AddValue("Left", Margin.Left);
            info.AddValue("Right", Margin.Right);

            // ToArray copies the whole stream, whatever its position, so the full ticket XML is
            // stored.
            byte[] ticketStream = PrintTicket.GetXmlStream().ToArray();
            info.AddValue("PrintTicket", ticketStream);
        }
    }
}
