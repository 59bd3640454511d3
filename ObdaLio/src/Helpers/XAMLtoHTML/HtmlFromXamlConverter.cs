using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace ObdaLio.Helpers.XAMLtoHTML
{
    /// <summary>
    /// Converts flow document XAML (as written by XamlWriter for a FlowDocument, Section or
    /// Paragraph) to HTML: blocks, inlines, lists, tables and hyperlinks, with their font, colour,
    /// alignment and spacing attributes turned into inline CSS.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        /// <summary> Element names and the HTML tags they become. </summary>
        private static readonly Dictionary<string, string> Tags = new Dictionary<string, string>
        {
            { "FlowDocument", "div" },
            { "Section", "div" },
            { "Paragraph", "p" },
            { "Run", "span" },
            { "Span", "span" },
            { "Bold", "b" },
            { "Italic", "i" },
            { "Underline", "u" },
            { "Hyperlink", "a" },
            { "LineBreak", "br" },
            { "List", "ul" },
            { "ListItem", "li" },
            { "Table", "table" },
            { "TableRowGroup", "tbody" },
            { "TableRow", "tr" },
            { "TableCell", "td" },
        };

        /// <summary> Elements whose whitespace-only text is layout, not content. </summary>
        private static readonly HashSet<string> BlockContainers = new HashSet<string>
        {
            "FlowDocument", "Section", "List", "ListItem", "Table", "TableRowGroup", "TableRow", "TableCell"
        };

        /// <summary>
        /// Returns the HTML for the XAML, wrapped in html and body elements.
        /// </summary>
        public static string ConvertXamlToHtml(string xamlString)
        {
            if (xamlString == null)
                throw new ArgumentNullException("xamlString");

            var html = new StringBuilder();
            html.Append("<html><body>");
            var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreProcessingInstructions = true };
            using (XmlReader reader = XmlReader.Create(new StringReader(xamlString), settings))
            {
                reader.MoveToContent();
                WriteElement(reader, html);
            }
            html.Append("</body></html>");
            return html.ToString();
        }

        /// <summary>
        /// Writes the element the reader is on, with its content, and leaves the reader after it.
        /// </summary>
        private static void WriteElement(XmlReader reader, StringBuilder html)
        {
            string name = reader.LocalName;
            // Property elements (Table.Columns, Paragraph.TextDecorations...) and elements with no
            // HTML form (figures, UI containers) are dropped with their content.
            string tag;
            if (name.IndexOf('.') >= 0 || !Tags.TryGetValue(name, out tag))
            {
                reader.Skip();
                return;
            }

            if (name == "List" && reader.GetAttribute("MarkerStyle") is string marker && IsNumbered(marker))
                tag = "ol";

            html.Append('<').Append(tag);
            WriteAttributes(reader, name, html);
            string text = reader.GetAttribute("Text");

            if (tag == "br")
            {
                html.Append(" />");
                reader.Skip();
                return;
            }
            html.Append('>');

            if (text != null)
                html.Append(Encode(text));

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            WriteElement(reader, html);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.SignificantWhitespace:
                        case XmlNodeType.Whitespace:
                            if (!BlockContainers.Contains(name) || reader.Value.Trim().Length > 0)
                                html.Append(Encode(reader.Value));
                            reader.Read();
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                reader.Read();
            }
            html.Append("</").Append(tag).Append('>');
        }

        private static bool IsNumbered(string markerStyle)
        {
            return markerStyle == "Decimal" || markerStyle.EndsWith("Latin", StringComparison.Ordinal) || markerStyle.EndsWith("Roman", StringComparison.Ordinal);
        }

        private static void WriteAttributes(XmlReader reader, string name, StringBuilder html)
        {
            var style = new StringBuilder();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string value = reader.Value;
                    switch (reader.LocalName)
                    {
                        case "FontWeight":
                            style.Append("font-weight:").Append(value.ToLowerInvariant()).Append(';');
                            break;
                        case "FontStyle":
                            style.Append("font-style:").Append(value.ToLowerInvariant()).Append(';');
                            break;
                        case "FontSize":
                            style.Append("font-size:").Append(Length(value)).Append(';');
                            break;
                        case "FontFamily":
                            style.Append("font-family:").Append(value).Append(';');
                            break;
                        case "Foreground":
                            style.Append("color:").Append(Color(value)).Append(';');
                            break;
                        case "Background":
                            style.Append("background-color:").Append(Color(value)).Append(';');
                            break;
                        case "TextDecorations":
                            style.Append("text-decoration:").Append(value.Replace("Strikethrough", "line-through").Replace("Baseline", "").Replace(',', ' ').Trim().ToLowerInvariant()).Append(';');
                            break;
                        case "TextAlignment":
                            style.Append("text-align:").Append(value.ToLowerInvariant()).Append(';');
                            break;
                        case "Margin":
                            style.Append("margin:").Append(Thickness(value)).Append(';');
                            break;
                        case "Padding":
                            style.Append("padding:").Append(Thickness(value)).Append(';');
                            break;
                        case "BorderThickness":
                            style.Append("border-style:solid;border-width:").Append(Thickness(value)).Append(';');
                            break;
                        case "BorderBrush":
                            style.Append("border-color:").Append(Color(value)).Append(';');
                            break;
                        case "NavigateUri":
                            if (name == "Hyperlink")
                                html.Append(" href=\"").Append(Encode(value)).Append('"');
                            break;
                        case "ColumnSpan":
                            html.Append(" colspan=\"").Append(Encode(value)).Append('"');
                            break;
                        case "RowSpan":
                            html.Append(" rowspan=\"").Append(Encode(value)).Append('"');
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (style.Length > 0)
                html.Append(" style=\"").Append(Encode(style.ToString())).Append('"');
        }

        /// <summary> WPF lengths are device independent pixels; a bare number becomes px. </summary>
        private static string Length(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture) + "px";
            return value;
        }

        /// <summary> A WPF thickness is left,top,right,bottom; CSS wants top right bottom left. </summary>
        private static string Thickness(string value)
        {
            string[] parts = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (parts.Length)
            {
                case 1:
                    return Length(parts[0]);
                case 2:
                    return Length(parts[1]) + " " + Length(parts[0]);
                case 4:
                    return Length(parts[1]) + " " + Length(parts[2]) + " " + Length(parts[3]) + " " + Length(parts[0]);
                default:
                    return value;
            }
        }

        /// <summary> #AARRGGBB becomes #RRGGBB when opaque, rgba() otherwise; names pass through. </summary>
        private static string Color(string value)
        {
            if (value.Length == 9 && value[0] == '#')
            {
                int a = int.Parse(value.Substring(1, 2), NumberStyles.HexNumber);
                if (a == 255)
                    return "#" + value.Substring(3);
                int r = int.Parse(value.Substring(3, 2), NumberStyles.HexNumber);
                int g = int.Parse(value.Substring(5, 2), NumberStyles.HexNumber);
                int b = int.Parse(value.Substring(7, 2), NumberStyles.HexNumber);
                return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", r, g, b, a / 255.0);
            }
            return value;
        }

        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }
    }
}
