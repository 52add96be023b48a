/*
 * Decides whether a string contains markup by loading it into an HtmlAgilityPack document and
 * checking whether any node is something other than text.
 */
using HtmlAgilityPack;
using System;

namespace CalraRa.Helpers
{
    public static class HTMLOrStringHelper
    {
        private static bool HtmlIsJustText(HtmlNode rootNode)
         {
            // Returns true only when every descendant is a text node. A null root gives false.
            return rootNode?.Descendants()
                .All(n => n.NodeType == HtmlNodeType.Text) ?? false;
        }
        public static bool ContainsHTMLElements(string text)
        {
            //Create new document from html string
            try
            {
                var htmlDocument = new HtmlDocument();
                htmlDocument.LoadHtml(text);
                bool htmlElementInsideText = !HtmlIsJustText(htmlDocument.DocumentNode);
                return htmlElementInsideText;
            }
            catch (Exception ex)
            {
                // Any failure while parsing is reported as containing no HTML.
                return false;
            }
        }
    }
}
