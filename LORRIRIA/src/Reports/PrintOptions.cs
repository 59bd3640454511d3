/*
 * Holds report page settings, a WPF PrintTicket plus a page margin, and lets them pass through
 * .NET serialization. The public constructor defaults to Letter paper with equal margins.
 * GetObjectData stores the four margin sides as doubles and the ticket as XML bytes, and the
 * private constructor reads the same keys back.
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
		public PrintOptions()
		{
			this.PrintTicket = new PrintTicket();
			// At 96 device-independent units per inch, 816 by 1056 is 8.5 by 11 inches, and the 48
			// margin below is half an inch.
			this.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter, 816.0, 1056.0);
			this.Margin = new Thickness(48.0);
		}

		private PrintOptions(SerializationInfo info, StreamingContext context)
		{
			// Thickness takes left, top, right, bottom, so each key read here must match the side
			// GetObjectData stored under it.
			this.Margin = new Thickness(info.GetDouble(global::gb.A(1023779138U)), info.GetDouble(global::gb.A(1023778995U)), info.GetDouble(global::gb.A(1023778979U)), info.GetDouble(global::gb.A(1023778961U)));
			MemoryStream memoryStream = new MemoryStream((byte[])info.GetValue(global::gb.A(1023778948U), typeof(byte[])));
			this.PrintTicket = new PrintTicket(memoryStream);
		}

		public PrintTicket PrintTicket
		{
			get
			{
				return this.printTicket;
			}
			set
			{
				this.printTicket = value;
			}
		}

		public Thickness Margin
		{
			get
			{
				return this.margin;
			}
			set
			{
				this.margin = value;
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(global::gb.A(1023778995U), this.Margin.Top);
			info.AddValue(global::gb.A(1023778961U), this.Margin.Bottom);
			info.AddValue(global::gb.A(1023779138U), this.Margin.Left);
			info.AddValue(global::gb.A(1023778979U), this.Margin.Right);
			byte[] array = this.PrintTicket.GetXmlStream().ToArray();
			info.AddValue(global::gb.A(1023778948U), array);
		}

		private PrintTicket printTicket;

		private Thickness margin;
	}
}
