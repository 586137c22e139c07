/*
 * Feeds HTML strings as character arrays to HtmlFormatter.Parse and compares each returned text
 * with a fixed expected string, mostly ignoring letter case. Each test builds its own formatter,
 * so no state is shared between tests. Most tests pass a single space as the first constructor
 * argument, and the expected strings show that as one space per nesting level. The cases cover
 * nested, self-closing, broken and unclosed elements, style, script, comment and declaration text
 * kept as written, script blocks that are moved, and the mode set through
 * RemoveFormattingAndSpaces. The other constructor overloads are run with an id list and a content
 * element list.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace Daltevo.Tests
{
    /// <summary>
    /// Run by the MSTest framework. No method reads a field, and each builds a new HtmlFormatter,
    /// so the tests can run in any order.
    /// </summary>
    [TestClass]
    public class UnitTestHtmlFormatter
    {
        #region .Methods

        #region .Public

        /// <summary>
        /// A style block stays inside head with its inner text, line breaks and spacing unchanged,
        /// while the markup around it is indented again.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatButIgnoreCssStyleBlocks()
        {
            // With a single-space first argument, an element at depth two, such as <ol>, is
            // written after a newline and two spaces.
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<html>\r\n<head>\r\n<style type=\"text/css\">\r\n" +
                "    ol.alpha li  { list-style: lower-alpha }\r\n    ul li        { list-style: disc }\r\n" +
                "  </style>\r\n</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n" +
                "      <li>level 1\r\n      <ul>\r\n         <li>level 2</li>\r\n" +
                "      </ul>\r\n    </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            // Parse takes a char array, so the string is converted first, and the result is the
            // whole formatted document as one string.
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Between tags the CR LF pairs disappear but the other whitespace stays, so the break
            // and two spaces after </head> become two spaces, then a newline and one space of
            // indent before <body>. An element that holds text gets its end tag on its own line at
            // the depth of its opening tag.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <style type=\"text/css\">\r\n    ol.alpha li  { list-style: lower-alpha }\r\n    ul li        { list-style: disc }\r\n  </style>\n " +
                "</head>  \n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         \n     <li>level 2\n     </li>      \n    " +
                "</ul>    \n   </li>    \n  </ol>  \n </body>\n</html>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A script block in head is taken out of its place and written just before &lt;/body&gt;
        /// at depth one, with its content unchanged.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatButIgnoreScriptBlocksElements()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<script type=\"text/javascript\">\r\n" +
                "    var a=\"abc\";\r\n    var b=\"def\";\r\n    var d=false;\r\n    var f=\"ho ho ho\";\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1</li>\r\n      <ul>\r\n         <li>level 2</li>\r\n      " +
                "</ul>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // In the expected string the head holds only the title, and the script follows </ol>
            // inside body. Its end tag gains one leading space after the CR LF that was kept.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document\n  </title>\n </head>  " +
                "\n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1" +
                "\n   </li>      \n   <ul>         \n    <li>level 2\n    </li>      \n   </ul>    \n  </ol>  \n <script type=\"text/javascript\">\r\n    " +
                "var a=\"abc\";\r\n    var b=\"def\";\r\n    var d=false;\r\n    var f=\"ho ho ho\";\r\n " +
                "</script>\n </body>\n</html>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Indentation grows with depth when there is no text or whitespace between the tags.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatDeeplyNestedStructure()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // Four empty elements, each nested in the one before, so <d> is three levels deep.
            string html = "<a><b><c><d></d></c></b></a>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Each opening tag gets a newline plus one space per enclosing element, so <d> sits
            // after three spaces. The empty <d></d> is still split, with its end tag on the next
            // line at the same depth, and then the depths unwind one by one.
            Assert.IsTrue(formatted.Equals("\n<a>\n <b>\n  <c>\n   <d>\n   </d>\n  </c>\n </b>\n</a>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Self-closing elements get a line of their own but open no level and get no end tag.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatSelfClosingElements()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            string html = "<a><b /><c><d><b /></d></c></a>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // <b /> and <c> both sit at depth one, which shows that <b /> left the depth
            // unchanged. The inner <b /> sits at depth three under <d>.
            Assert.IsTrue(formatted.Equals("\n<a>\n <b />\n <c>\n  <d>\n   <b />\n  </d>\n " +
                "</c>\n</a>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A large table whose opening tag spans several lines and whose cells hold either text or
        /// nothing.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatTableStructure()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // The summary attribute value contains CR LF pairs, and a CR LF follows every tag.
            var html = "<table border=\"1\"\r\nsummary=\"this table summarizes travel expenses\r\n" +
                "incurred during august trips to\r\nsan jose and seattle\">\r\n<caption>\r\n" +
                "travel expense report\r\n</caption>\r\n<tr>\r\n<th></th>\r\n<th id=\"a2\" axis=\"expenses\">" +
                "meals</th>\r\n<th id=\"a3\" axis=\"expenses\">hotels</th>\r\n" +
                "<th id=\"a4\" axis=\"expenses\">transport</th>\r\n<td>subtotals</td>\r\n</tr>\r\n" +
                "<tr>\r\n<th id=\"a6\" axis=\"location\">san jose</th>\r\n<th></th>\r\n<th></th>\r\n" +
                "<th></th>\r\n<td></td>\r\n</tr>\r\n<tr>\r\n<td id=\"a7\" axis=\"date\">25-aug-97</td>\r\n" +
                "<td headers=\"a6 a7 a2\">37.74</td>\r\n<td headers=\"a6 a7 a3\">112.00</td>\r\n" +
                "<td headers=\"a6 a7 a4\">45.00</td>\r\n<td></td>\r\n</tr>\r\n<tr>\r\n<td id=\"a8\" axis=\"date\">" +
                "26-aug-97</td>\r\n<td headers=\"a6 a8 a2\">27.28</td>\r\n<td headers=\"a6 a8 a3\">112.00</td>\r\n" +
                "<td headers=\"a6 a8 a4\">45.00</td>\r\n<td></td>\r\n</tr>\r\n<tr>\r\n<td>subtotals</td>\r\n" +
                "<td>65.02</td>\r\n<td>224.00</td>\r\n<td>90.00</td>\r\n<td>379.02</td>\r\n</tr>\r\n<tr>\r\n" +
                "<th id=\"a10\" axis=\"location\">seattle</th>\r\n<th></th>\r\n<th></th>\r\n<th></th>\r\n" +
                "<td></td>\r\n</tr>\r\n<tr>\r\n<td id=\"a11\" axis=\"date\">27-aug-97</td>\r\n<td headers=\"a10 a11 a2\">96.25</td>\r\n" +
                "<td headers=\"a10 a11 a3\">109.00</td>\r\n<td headers=\"a10 a11 a4\">36.00</td>\r\n<td></td>\r\n</tr>\r\n" +
                "<tr>\r\n<td id=\"a12\" axis=\"date\">28-aug-97</td>\r\n<td headers=\"a10 a12 a2\">35.00</td>\r\n" +
                "<td headers=\"a10 a12 a3\">109.00</td>\r\n<td headers=\"a10 a12 a4\">36.00</td>\r\n<td></td>\r\n</tr>\r\n" +
                "<tr>\r\n<td>subtotals</td>\r\n<td>131.25</td>\r\n<td>218.00</td>\r\n<td>72.00</td>\r\n<td>421.25</td>\r\n" +
                "</tr>\r\n<tr>\r\n<th>totals</th>\r\n<td>196.27</td>\r\n<td>442.00</td>\r\n<td>162.00</td>\r\n<td>800.27</td>\r\n" +
                "</tr>\r\n</table>\r\n";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Inside the tag each CR and each LF becomes a space, so the break between border and
            // summary turns into two spaces. In text the CR LF pairs are dropped, so the caption
            // text follows <caption> directly. Empty cells such as <th></th> still get their end
            // tag on the next line at the cell's depth.
            Assert.IsTrue(formatted.Equals("\n<table border=\"1\"  summary=\"this table summarizes travel expenses  " +
                "incurred during august trips to  san jose and seattle\">\n <caption>travel expense report\n " +
                "</caption>\n <tr>\n  <th>\n  </th>\n  <th id=\"a2\" axis=\"expenses\">meals\n  </th>\n  " +
                "<th id=\"a3\" axis=\"expenses\">hotels\n  </th>\n  <th id=\"a4\" axis=\"expenses\">transport\n  " +
                "</th>\n  <td>subtotals\n  </td>\n </tr>\n <tr>\n  <th id=\"a6\" axis=\"location\">san jose\n  " +
                "</th>\n  <th>\n  </th>\n  <th>\n  </th>\n  <th>\n  </th>\n  <td>\n  </td>\n " +
                "</tr>\n <tr>\n  <td id=\"a7\" axis=\"date\">25-aug-97\n  </td>\n  <td headers=\"a6 a7 a2\">37.74\n  " +
                "</td>\n  <td headers=\"a6 a7 a3\">112.00\n  </td>\n  <td headers=\"a6 a7 a4\">45.00\n  </td>\n  " +
                "<td>\n  </td>\n </tr>\n <tr>\n  <td id=\"a8\" axis=\"date\">26-aug-97\n  </td>\n " +
                " <td headers=\"a6 a8 a2\">27.28\n  </td>\n  <td headers=\"a6 a8 a3\">112.00\n  </td>\n  " +
                "<td headers=\"a6 a8 a4\">45.00\n  </td>\n  <td>\n  </td>\n </tr>\n <tr>\n  <td>subtotals\n  " +
                "</td>\n  <td>65.02\n  </td>\n  <td>224.00\n  </td>\n  <td>90.00\n  </td>\n  <td>379.02\n  " +
                "</td>\n </tr>\n <tr>\n  <th id=\"a10\" axis=\"location\">seattle\n  </th>\n  " +
                "<th>\n  </th>\n  <th>\n  </th>\n  <th>\n  </th>\n  <td>\n  </td>\n " +
                "</tr>\n <tr>\n  <td id=\"a11\" axis=\"date\">27-aug-97\n  </td>\n  <td headers=\"a10 a11 a2\">96.25\n  " +
                "</td>\n  <td headers=\"a10 a11 a3\">109.00\n  </td>\n  <td headers=\"a10 a11 a4\">36.00\n  </td>\n  " +
                "<td>\n  </td>\n </tr>\n <tr>\n  <td id=\"a12\" axis=\"date\">28-aug-97\n  </td>\n  " +
                "<td headers=\"a10 a12 a2\">35.00\n  </td>\n  <td headers=\"a10 a12 a3\">109.00\n  </td>\n  " +
                "<td headers=\"a10 a12 a4\">36.00\n  </td>\n  <td>\n  </td>\n " +
                "</tr>\n <tr>\n  <td>subtotals\n  </td>\n  <td>131.25\n  </td>\n  <td>218.00\n  </td>\n  " +
                "<td>72.00\n  </td>\n  <td>421.25\n  </td>\n </tr>\n <tr>\n  <th>totals\n  </th>\n  " +
                "<td>196.27\n  </td>\n  <td>442.00\n  </td>\n  <td>162.00\n  </td>\n  " +
                "<td>800.27\n  </td>\n </tr>\n</table>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A CDATA wrapper written as script comments inside a script block does not disturb
        /// parsing and travels with the moved script.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatTolerateCDataBlock()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<script type=\"text/javascript\">\r\n" +
                "//<![CDATA[\r\nvar a=\"abc\";\r\nvar b=\"def\";\r\nvar d=false;\r\nvar f=\"ho ho ho\";\r\n" +
                "//]]>\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      <ul>\r\n         <li>level 2</li>\r\n      " +
                "</ul>\r\n    </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The script text, including the CDATA markers, appears unchanged before </body>. The
            // list above it is indented as if the script had never been in head.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document\n  </title>\n </head>  " +
                "\n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         " +
                "\n     <li>level 2\n     </li>      \n    </ul>    \n   </li>    \n  </ol>  \n " +
                "<script type=\"text/javascript\">\r\n//<![CDATA[\r\nvar a=\"abc\";\r\nvar b=\"def\";\r\nvar d=false;\r\nvar f=\"ho ho ho\";" +
                "\r\n//]]>\r\n </script>\n </body>\n</html>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A list item with no end tag does not stop the rest of the document from being written.
        /// </summary>
        [TestMethod]
        public void ParseAndFormatTolerateUnclosedElements()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // The inner item holding level 2 is never closed before </ul>.
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n</head>\r\n" +
                "  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      <ul>\r\n         <li>level 2\r\n      </ul>\r\n" +
                "    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // No </li> is added for the unclosed item. </ul> lands at the depth of <ul>, but
            // </ol>, </body> and </html> each land one level deeper than their opening tags, and
            // the whitespace before them is not kept.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document\n  </title>\n " +
                "</head>  \n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         " +
                "\n     <li>level 2      \n    </ul>\n   </ol>\n  </body>\n </html>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// In this mode the result has no added newlines or indentation.
        /// </summary>
        [TestMethod]
        public void ParseAndRemoveFormatting()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // Set before Parse so that the call below runs in this mode.
            htmlFormatter.RemoveFormattingAndSpaces = true;
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n</head>\r\n  " +
                "<body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1</li>\r\n      <ul>\r\n         " +
                "<li>level 2</li>\r\n      </ul>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The expected string keeps the spaces between tags and drops only the CR LF pairs, so
            // </head>, CR LF and two spaces become </head> and two spaces. The output also has no
            // leading newline.
            Assert.IsTrue(formatted.Equals(
                "<html><head><title>This is an HTML document</title></head>  <body>" +
                "    <ol class=\"alpha\">      <li>level 1</li>      " +
                "<ul>         <li>level 2</li>      </ul>    </ol>  </body></html>"
                , System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A table holding a pre block full of inline markup, run in the mode that strips
        /// formatting.
        /// </summary>
        [TestMethod]
        public void ParseAndRemoveFormattingIgnorePreBlock()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            htmlFormatter.RemoveFormattingAndSpaces = true;
            // The pre content holds no CR LF pairs, only inline spans and <br /> tags.
            string html = "<table style=\"width: 100%;\">\r\n        <tbody>\r\n          <tr>\r\n            " +
                "<td colspan=\"2\" style=\"font-weight: bold;\">C#</td>\r\n          </tr>\r\n          " +
                "<tr>\r\n            <td style=\"text-align: right; vertical-align: top; width: 1%;\">\r\n              " +
                "<br />\r\n            </td>\r\n            <td style=\"vertical-align: top; width: 99%;\">" +
                "\r\n              <pre>" +
                "<span style=\"color: rgb(0, 0, 255);\">string</span> ParseAttributeName(" +
                "<span style=\"color: rgb(0, 0, 255);\">string</span> <span " +
                "style=\"color: rgb(0, 0, 255);\">value</span>)<br />        {<br />            " +
                "<span style=\"color: rgb(0, 0, 255);\">if</span> (<span " +
                "style=\"color: rgb(0, 0, 255);\">string</span>.IsNullOrEmpty(<span " +
                "style=\"color: rgb(0, 0, 255);\">value</span>)) <span style=\"color: rgb(0, 0, 255);\">" +
                "return</span> <span style=\"color: rgb(0, 0, 255);\">string</span>.Empty;<br />            " +
                "<span style=\"color: rgb(0, 0, 255);\">string</span>[] pairs = <span style=\"color: rgb(0, 0, 255);\">" +
                "value</span>.Split('=');<br />            <span style=\"color: rgb(0, 0, 255);\">return</span> " +
                "(pairs[0] ?? <span style=\"color: rgb(0, 0, 255);\">string</span>.Empty).Trim();<br />        " +
                "}<br /></pre>\r\n            </td>\r\n          </tr>\r\n        </tbody>\r\n      </table>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Before the pre block only the CR LF pairs disappear and the spaces stay. The pre
            // content comes out unchanged. After </pre> the whitespace between the end tags is
            // gone entirely, leaving the end tags back to back.
            Assert.IsTrue(formatted.Equals("<table style=\"width: 100%;\">" +
                "        <tbody>          <tr>            <td colspan=\"2\" style=\"font-weight: bold;\">C#" +
                "</td>          </tr>          <tr>            <td style=\"text-align: right; vertical-align: top; width: 1%;\">" +
                "              <br />            </td>            <td style=\"vertical-align: top; width: 99%;\">" +
                "              <pre><span style=\"color: rgb(0, 0, 255);\">string</span> ParseAttributeName(" +
                "<span style=\"color: rgb(0, 0, 255);\">string</span> <span style=\"color: rgb(0, 0, 255);\">value</span>)" +
                "<br />        {<br />            <span style=\"color: rgb(0, 0, 255);\">if</span> (<span style=\"color: rgb(0, 0, 255);\">" +
                "string</span>.IsNullOrEmpty(<span style=\"color: rgb(0, 0, 255);\">value</span>)) <span style=\"color: rgb(0, 0, 255);\">" +
                "return</span> <span style=\"color: rgb(0, 0, 255);\">string</span>.Empty;<br />            <span style=\"color: rgb(0, 0, 255);\">" +
                "string</span>[] pairs = <span style=\"color: rgb(0, 0, 255);\">value</span>.Split('=');<br />            " +
                "<span style=\"color: rgb(0, 0, 255);\">return</span> (pairs[0] ?? <span style=\"color: rgb(0, 0, 255);\">string</span>.Empty).Trim();" +
                "<br />        }<br /></pre></td></tr></tbody></table>"
                , System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// With formatting stripped, a script block is still moved from head to the end of body,
        /// and its text is kept exactly.
        /// </summary>
        [TestMethod]
        public void ParseAndRemoveFormattingIgnoreScriptBlock()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            htmlFormatter.RemoveFormattingAndSpaces = true;
            string html =
                "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n" +
                "<script type=\"text/javascript\">\r\n" +
                "//<![CDATA[\r\n    var a=\"abc\";\r\n    var b=\"def\";\r\n    var d=false;\r\n    " +
                "var f=\"ho ho ho\";\r\n//]]>\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1</li>\r\n      " +
                "<ul>\r\n         <li>level 2</li>\r\n      </ul>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The CR LF pairs inside the script are kept while those between tags are removed. As
            // in indenting mode, a single space appears before </script>.
            Assert.IsTrue(formatted.Equals("<html><head><title>This is an HTML document</title>" +
                "</head>  <body>    <ol class=\"alpha\">      <li>level 1</li>      <ul>         " +
                "<li>level 2</li>      </ul>    </ol>  <script type=\"text/javascript\">\r\n//<![CDATA[" +
                "\r\n    var a=\"abc\";\r\n    var b=\"def\";\r\n    var d=false;\r\n    " +
                "var f=\"ho ho ho\";\r\n//]]>\r\n </script></body></html>"
                , System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// With formatting stripped, a style block stays where it was, inner line breaks included.
        /// </summary>
        [TestMethod]
        public void ParseAndRemoveFormattingIgnoreStyleBlock()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            htmlFormatter.RemoveFormattingAndSpaces = true;
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<style type=\"text/css\">" +
                "\r\n    ol.alpha li  { list-style: lower-alpha }\r\n    ul li        { list-style: disc }" +
                "\r\n  </style>\r\n</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      " +
                "<li>level 1</li>\r\n      <ul>\r\n         <li>level 2</li>\r\n      " +
                "</ul>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The style block stays in head and keeps its CR LF pairs and the two spaces before
            // </style>, while every CR LF outside it is gone.
            Assert.IsTrue(formatted.Equals("<html><head><title>This is an HTML document</title>" +
                "<style type=\"text/css\">\r\n    ol.alpha li  { list-style: lower-alpha }\r\n    " +
                "ul li        { list-style: disc }\r\n  </style></head>  <body>    <ol class=\"alpha\">" +
                "      <li>level 1</li>      <ul>         <li>level 2</li>      " +
                "</ul>    </ol>  </body></html>"
                , System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Runs the four-argument constructor with both leading arguments null and a list of ids.
        /// </summary>
        [TestMethod]
        public void ParseDoNotTouchContentNodes()
        {
            var skipIds = new List<string>();
            skipIds.Add("someid");
            // The expected output shows one tab per level of depth when the first argument is
            // null.
            var htmlFormatter = new HtmlFormatter(null, null, true, skipIds);
            string html = "<div>\r\n                     <a href=\"http://www.letsgosomewhere.com\">" +
                "codeplex</a> k z</div>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The run of spaces after <div> stays right after it. The anchor gets its own line one
            // tab deep, and its end tag follows on the next line. The text after </a> stays right
            // after it.
            Assert.IsTrue(formatted.Equals("\n<div>                     \n\t<a href=\"http://www.letsgosomewhere.com" +
                "\">codeplex\n\t</a> k z\n</div>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Markup inside an element named in the content list stays inline.
        /// </summary>
        [TestMethod]
        public void ParseFormatAllElementsNotInList()
        {
            var contentElements = new List<string>();
            // The entry is given with its angle brackets.
            contentElements.Add("<td>");
            // The fifth argument carries the content list, and the fourth, the id list, is null
            // here.
            var htmlFormatter = new HtmlFormatter(" ", null, true, null, contentElements);
            string html = "<table><tr><td><a href=\"#\">" +
                "do not include formatting around this anchor</a></td></tr></table>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Outside the td the usual indenting applies. The anchor inside the td stays on the
            // td's line with no newline before <a> or </a>, and only the td's own end tag moves to
            // the next line.
            Assert.IsTrue(formatted.Equals("\n<table>\n <tr>\n  <td><a href=\"#\">do not include formatting around this anchor" +
                "</a>\n  </td>\n </tr>\n</table>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A div tag with no closing angle bracket inside a list item.
        /// </summary>
        [TestMethod]
        public void ParseFormatAndTolerateBrokenElementWithoutClosingTag()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // The div tag runs straight into </li> without a > of its own.
            var html = "<ul><li><div class=\"o\" </li><li></li></ul>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The broken div text is written inline after <li>, like plain text, and opens no
            // level. So </li> still closes at depth one, and the second item is formatted as
            // usual.
            Assert.IsTrue(formatted.Equals("\n<ul>\n <li><div class=\"o\" \n </li>\n " +
                "<li>\n </li>\n</ul>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A script whose id is in the id list stays in head instead of being moved to the end of
        /// body.
        /// </summary>
        [TestMethod]
        public void ParseFormatDoNotMoveInlineScriptBlockWithSpecificId()
        {
            var skipIds = new List<string>();
            skipIds.Add("someid");
            var htmlFormatter = new HtmlFormatter(null, null, true, skipIds);
            // This script has a src attribute and an empty body.
            string html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n" +
                "<script id=\"someid\" src=\"/somewhere/here/there.js\" " +
                "type=\"text/javascript\"></script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      " +
                "<ul>\r\n         <li>level 2</li>\r\n      </ul>\r\n     </li>\r\n    </ol>\r\n  " +
                "</body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The script sits at depth two inside head with its end tag right after the opening
            // tag, and body ends with no script in it. Every level is indented with a tab.
            Assert.IsTrue(formatted.Equals("\n<html>\n\t<head>\n\t\t<title>This is an HTML document\n\t\t" +
                "</title>\n\t\t<script id=\"someid\" src=\"/somewhere/here/there.js\" " +
                "type=\"text/javascript\"></script>\n\t" +
                "</head>  \n\t<body>    \n\t\t<ol class=\"alpha\">      \n\t\t\t<li>level 1" +
                "      \n\t\t\t\t<ul>         \n\t\t\t\t\t<li>level 2\n\t\t\t\t\t</li>      " +
                "\n\t\t\t\t</ul>     \n\t\t\t</li>    \n\t\t</ol>  \n\t</body>\n</html>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Like the case before, but the script that stays has inline content wrapped in CDATA
        /// comments.
        /// </summary>
        [TestMethod]
        public void ParseFormatDoNotMoveScriptBlockWithSpecificId()
        {
            var skipIds = new List<string>();
            skipIds.Add("someid");
            var htmlFormatter = new HtmlFormatter(null, null, true, skipIds);
            string html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n" +
                "<script id=\"someid\" type=\"text/javascript\">\r\n" +
                "//<![CDATA[\r\n    " +
                "var a=1;\r\n    var b=3;\r\n//]]>\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      <ul>\r\n         <li>level 2</li>" +
                "\r\n      </ul>\r\n     </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The script stays in head with its content and its </script> unchanged. No space is
            // added before the end tag, unlike the scripts that are moved.
            Assert.IsTrue(formatted.Equals("\n<html>\n\t<head>\n\t\t" +
                "<title>This is an HTML document" +
                "\n\t\t</title>\n\t\t<script id=\"someid\" type=\"text/javascript\">" +
                "\r\n//<![CDATA[\r\n    var a=1;\r\n    var b=3;\r\n//]]>\r\n</script>\n\t" +
                "</head>  \n\t<body>    \n\t\t" +
                "<ol class=\"alpha\">      \n\t\t\t<li>level 1      \n\t\t\t\t<ul>         " +
                "\n\t\t\t\t\t<li>level 2\n\t\t\t\t\t</li>      \n\t\t\t\t</ul>     \n\t\t\t</li>" +
                "    \n\t\t</ol>  \n\t</body>\n</html>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The &gt; and &lt; characters inside a style block are not read as tag edges.
        /// </summary>
        [TestMethod]
        public void ParseFormatIgnoreStyleBlockWithAngles()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            // The CSS contains html>body and html<body, both of which would look like tag edges
            // outside a style block.
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<style type=\"text/css\">\r\n\t" +
                "html>body #wrapper {\r\n  \t\twidth: 750px; /* ..or this reinforcement of the standards width. */\r\n\t" +
                "}\r\n    " +
                "html<body{background:yellow;} \r\n</style>\r\n</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      " +
                "<li>level 1\r\n      <ul>\r\n         <li>level 2</li>\r\n      </ul>\r\n     </li>\r\n    </ol>\r\n  </body>\r\n" +
                "</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Both selectors come back unchanged, and the style block ends only at the real
            // </style>. The document around it is indented as usual.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document" +
                "\n  </title>\n  <style type=\"text/css\">\r\n\t" +
                "html>body #wrapper {\r\n  \t\twidth: 750px; /* ..or this reinforcement of the standards width. */\r\n\t" +
                "}\r\n    html<body{background:yellow;} \r\n</style>\n " +
                "</head>  \n <body>    " +
                "\n  <ol class=\"alpha\">      " +
                "\n   <li>level 1      \n    <ul>         \n     <li>level 2\n     </li>      " +
                "\n    </ul>     \n   </li>    \n  </ol>  \n " +
                "</body>\n</html>", System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Two script blocks, one in head and one in body, end up merged at the end of body.
        /// </summary>
        [TestMethod]
        public void ParseFormatMultipleScriptBlocks()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<script type=\"text/javascript\">\r\n" +
                "//<![CDATA[\r\n    var a=1;\r\n    var b=3;\r\n    if(a<b)" +
                "//note usage of angle\r\n\talert('a is less than b');\r\n    else if (a>b)" +
                "//note usage of angle\r\n\talert(a' is more than b');\r\n//]]>\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n<script type=\"text/javascript\">\r\n//<![CDATA[\r\n    " +
                "\tvar todo=\"yes ok, what\";\r\n\talert(todo);\r\n//]]>\r\n</script>\r\n" +
                "    <ol class=\"alpha\">\r\n      <li>level 1\r\n      <ul>\r\n         <li>level 2</li>\r\n      " +
                "</ul>\r\n     </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // Only one script tag appears, with the first block's attributes. The two contents are
            // joined back to back, so the CR LF that ends the first and the CR LF that starts the
            // second leave a blank line between them. The second pair of script tags is gone.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document\n  </title>\n " +
                "</head>  \n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         " +
                "\n     <li>level 2\n     </li>      \n    </ul>     \n   </li>    " +
                "\n  </ol>  \n " +
                "<script type=\"text/javascript\">\r\n//<![CDATA[\r\n    var a=1;\r\n    var b=3;\r\n    " +
                "if(a<b)//note usage of angle\r\n\talert('a is less than b');\r\n    else if (a>b)" +
                "//note usage of angle\r\n\talert(a' is more than b');\r\n//]]>" +
                "\r\n\r\n//<![CDATA[\r\n    \tvar todo=\"yes ok, what\";\r\n\talert(todo);\r\n//]]>\r\n </script>\n </body>\n</html>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A single script whose code compares values with &lt; and &gt;.
        /// </summary>
        [TestMethod]
        public void ParseFormatScriptBlockWithAngleBrackets()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html =
                "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n<script type=\"text/javascript\">\r\n" +
                "//<![CDATA[\r\n    var a=1;\r\n    var b=3;\r\n    if(a<b)//note usage of angle\r\n\talert('a is less than b');" +
                "\r\n    else if (a>b)//note usage of angle\r\n\talert(a' is more than b');\r\n//]]>\r\n</script>\r\n" +
                "</head>\r\n  <body>\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      <ul>\r\n         <li>level 2</li>\r\n      " +
                "</ul>\r\n     </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The a<b and a>b tests survive inside the moved script without being split into tags.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document\n  </title>\n " +
                "</head>  \n <body>    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         " +
                "\n     <li>level 2\n     </li>      \n    </ul>     \n   </li>    \n  </ol>  \n " +
                "<script type=\"text/javascript\">\r\n//<![CDATA[\r\n    var a=1;\r\n    var b=3;\r\n    " +
                "if(a<b)//note usage of angle\r\n\talert('a is less than b');\r\n    else if (a>b)" +
                "//note usage of angle\r\n\talert(a' is more than b');\r\n//]]>\r\n </script>\n </body>\n</html>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// An HTML comment is kept and does not change the depth.
        /// </summary>
        [TestMethod]
        public void ParseFormatTolerateCommentBlocks()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<html>\r\n<head>\r\n<title>This is an HTML document</title>\r\n</head>\r\n  <body>\r\n\t" +
                "<!-- Now lets have a comment here -->\r\n    <ol class=\"alpha\">\r\n      <li>level 1\r\n      " +
                "<ul>\r\n         <li>level 2</li>\r\n      </ul>\r\n     </li>\r\n    </ol>\r\n  </body>\r\n</html>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The comment follows <body> directly with no newline or indent, and the tab before it
            // is dropped. The list after it is indented at depth two, as if the comment were not
            // there.
            Assert.IsTrue(formatted.Equals("\n<html>\n <head>\n  <title>This is an HTML document" +
                "\n  </title>\n " +
                "</head>  \n <body>" +
                "<!-- Now lets have a comment here -->    \n  <ol class=\"alpha\">      \n   <li>level 1      \n    <ul>         " +
                "\n     <li>level 2\n     </li>      \n    </ul>     \n   </li>    \n  " +
                "</ol>  " +
                "\n </body>\n</html>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A document made only of a declaration.
        /// </summary>
        [TestMethod]
        public void ParseFormatTolerateDocDeclaration()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html =
                "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The declaration comes back exactly as given, with no leading newline, unlike an
            // opening tag.
            Assert.IsTrue(formatted.Equals(
                "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" " +
                "\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Markup inside a script string literal is not parsed as elements.
        /// </summary>
        [TestMethod]
        public void ParseFormatTolerateHtmlInScriptBlocks()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            var html = "<body><script type=\"text/javascript\">\r\n    var k=\"<div>html</div>\";\r\n" +
                "</script></body>";
            string formatted = htmlFormatter.Parse(html.ToCharArray());
            // The script follows <body> on a new line with no indent. Its div markup and line
            // breaks are kept, and the end tag gets no added space.
            Assert.IsTrue(formatted.Equals("\n<body>\n<script type=\"text/javascript\">\r\n    " +
                "var k=\"<div>html</div>\";\r\n</script>\n</body>",
                System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A void element written without a closing slash, inside a paragraph.
        /// </summary>
        [TestMethod]
        public void ParseFormatClosesParentOfLineBreakWithoutSlash()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            string formatted = htmlFormatter.Parse("<div><p>a<br></p>x y</div>".ToCharArray());
            // "<br>" opens nothing, so "</p>" closes the paragraph and the text after it keeps
            // its space.
            Assert.AreEqual("\n<div>\n <p>a\n  <br>\n </p>x y\n</div>", formatted);
        }

        /// <summary>
        /// A script inside a fragment whose root is a div rather than a full document.
        /// </summary>
        [TestMethod]
        public void ParseFormatKeepsScriptOfFragmentInPlace()
        {
            var htmlFormatter = new HtmlFormatter(" ", true);
            string formatted = htmlFormatter.Parse("<div><script type=\"text/javascript\">var a = 1;</script></div>".ToCharArray());
            // A fragment has no body whose end would write the gathered scripts out.
            Assert.AreEqual("\n<div>\n <script type=\"text/javascript\">var a = 1;</script>\n</div>", formatted);
        }

        #endregion

        #endregion
    }
}
