/*
 * Stores a print ticket and page margins, and serializes them by hand. GetObjectData writes each
 * margin side as a double and the ticket as its XML bytes. The private constructor reads the same
 * keys back to rebuild both.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Printing;
using System.Windows;

namespace LORRIRIA.Reports
{
  [Serializable]
  public class PrintOptions : ISerializable
  {
    private PrintTicket printTicket;
    private Thickness margin;

    #region ISerializable Members

    private PrintOptions( SerializationInfo info,  StreamingContext context )
    {
      // Thickness takes left, top, right, bottom in that order. The keys must match the names
      // written in GetObjectData.
      Margin = new Thickness( info.GetDouble( "MarginLeft" ), info.GetDouble( "MarginTop" ), info.GetDouble( "MarginRight" ), info.GetDouble( "MarginBottom" ) );
      var ms = new MemoryStream( (byte[]) info.GetValue( "PrintTicket", typeof( byte[] ) ) );
      PrintTicket = new PrintTicket( ms );
    }

    public PrintTicket PrintTicket
    {
      get { return printTicket; }
      set { printTicket = value; }
    }

    public Thickness Margin
    {
      get { return margin; }
      set { margin = value; }
    }

    public void GetObjectData( SerializationInfo info,  StreamingContext context )
    {
      info.AddValue( "MarginTop", Margin.Top );
      info.AddValue( "MarginBottom", Margin.Bottom );
      info.AddValue( "MarginLeft", Margin.Left );
      info.AddValue( "MarginRight", Margin.Right );

      // PrintTicket must be non-null here. Its XML stream is copied to a byte array so the whole
      // ticket is stored as one value.
      var data = PrintTicket.GetXmlStream().ToArray();
      info.AddValue( "PrintTicket", data );
    }

    #endregion
  }
}
