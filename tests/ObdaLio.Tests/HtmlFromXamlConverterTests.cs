using ObdaLio.Helpers.XAMLtoHTML;
using Xunit;

namespace ObdaLio.Tests
{
    public class HtmlFromXamlConverterTests
    {
        private const string Ns = "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";

        [Fact]
        public void FlowDocumentBecomesHtmlWithInlineStyles()
        {
            // PagePadding and AllowDrop have no HTML form and are dropped. FlowDocument and
            // Section each become a div.
            string xaml = "<FlowDocument PagePadding=\"5,0,5,0\" AllowDrop=\"True\" " + Ns + ">"
                + "<Section><Paragraph TextAlignment=\"Center\"><Run FontWeight=\"Bold\" Foreground=\"#FFFF0000\">Alarm</Run> on <Bold>T1</Bold><LineBreak />next</Paragraph></Section>"
                + "</FlowDocument>";

            string html = HtmlFromXamlConverter.ConvertXamlToHtml(xaml);

            // Opaque ARGB colours lose their alpha byte: #FFFF0000 becomes #FF0000.
            Assert.Equal("<html><body><div><div><p style=\"text-align:center;\"><span style=\"font-weight:bold;color:#FF0000;\">Alarm</span> on <b>T1</b><br />next</p></div></div></body></html>", html);
        }

        [Fact]
        public void TextIsEncodedAndRunTextAttributesAreKept()
        {
            // The Run's Text attribute becomes element content and is encoded again in the output.
            string html = HtmlFromXamlConverter.ConvertXamlToHtml("<Paragraph " + Ns + "><Run Text=\"a &lt; b &amp; c\" /></Paragraph>");
            Assert.Equal("<html><body><p><span>a &lt; b &amp; c</span></p></body></html>", html);
        }

        [Fact]
        public void ListsTablesAndLinksMapAndPropertyElementsAreDropped()
        {
            // The Table.Columns property element is dropped together with the column width it
            // holds.
            string xaml = "<Section " + Ns + ">\n"
                + "  <List MarkerStyle=\"Decimal\"><ListItem><Paragraph>one</Paragraph></ListItem></List>\n"
                + "  <Table><Table.Columns><TableColumn Width=\"40\" /></Table.Columns><TableRowGroup><TableRow><TableCell ColumnSpan=\"2\"><Paragraph><Hyperlink NavigateUri=\"http://x/?a=1&amp;b=2\">x</Hyperlink></Paragraph></TableCell></TableRow></TableRowGroup></Table>\n"
                + "</Section>";

            string html = HtmlFromXamlConverter.ConvertXamlToHtml(xaml);

            // A Decimal list becomes ol, ColumnSpan becomes colspan, and the & in the link is
            // encoded again.
            Assert.Equal("<html><body><div><ol><li><p>one</p></li></ol><table><tbody><tr><td colspan=\"2\"><p><a href=\"http://x/?a=1&amp;b=2\">x</a></p></td></tr></tbody></table></div></body></html>", html);
        }

        [Fact]
        public void TranslucentColoursAndThicknessesBecomeCss()
        {
            string html = HtmlFromXamlConverter.ConvertXamlToHtml("<Paragraph Background=\"#80000000\" Margin=\"1,2,3,4\" FontSize=\"12\" " + Ns + ">t</Paragraph>");
            // Alpha 0x80 is 128/255 ≈ 0.502. The XAML thickness order left, top, right, bottom
            // becomes CSS top, right, bottom, left. A unitless size gets px.
            Assert.Equal("<html><body><p style=\"background-color:rgba(0,0,0,0.502);margin:2px 3px 4px 1px;font-size:12px;\">t</p></body></html>", html);
        }
    }
}
