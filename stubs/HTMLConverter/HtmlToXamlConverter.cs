// Stand-in for the HTML-to-XAML converter that MainWindow uses for the new version's notes; the
// converter is not served by the package registry here. It makes one Paragraph per HTML paragraph,
// line break, div or list item, with the tags stripped, entities decoded and the text XML-escaped.
namespace HTMLConverter
{
    using System.Net;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;

    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly Regex BlockBreak = new Regex(@"<\s*/?\s*(?:p|br|div|li)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");
        private static readonly Regex Spaces = new Regex(@"\s+");

        public static string ConvertHtmlToXaml(string html, bool asFlowDocument)
        {
            var root = asFlowDocument ? "FlowDocument" : "Section";
            var xaml = new StringBuilder("<" + root + " xmlns=\"" + XamlNamespace + "\">");
            foreach (var block in BlockBreak.Split(html ?? string.Empty))
            {
                var text = Spaces.Replace(WebUtility.HtmlDecode(Tag.Replace(block, string.Empty)), " ").Trim();
                if (text.Length > 0)
                {
                    xaml.Append("<Paragraph>").Append(SecurityElement.Escape(text)).Append("</Paragraph>");
                }
            }

            return xaml.Append("</" + root + ">").ToString();
        }
    }
}
