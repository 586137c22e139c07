/*
 * Tests for HtmlDtdParser, which reads an HTML string against the HTML 4 Loose, Strict or Frameset
 * DTD chosen in its constructor and returns an object with the rewritten markup in Source and any
 * validation problems in FailureMessage. Output is indented by two spaces per level unless
 * PrettyHtml is set to false. The expectations show the parser closing elements the markup leaves
 * open, lowercasing tag names and writing empty elements as self-closing.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestSgmlDtdParser
    {
        #region fields
        private TestContext testContextInstance;
        #endregion

        #region constructors
        public UnitTestSgmlDtdParser()
        {
        }
        #endregion

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        [TestMethod]
        public void Parsehtml_missing_closing_div()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);

            // The div is left open; the parser closes it before </body>, and the indented output
            // keeps its text on the same line as its tags.
            string sourceData = @"<html><head></head><body><div>Hello</body></html>";

            string expectedOutput = @"<html>
  <head></head>
  <body>
    <div>Hello</div>
  </body>
</html>";
  
            // Only the second call's result is asserted, so reusing one parser must still give
            // this exact output.
            var output = p.ParseHtml(sourceData);
            output = p.ParseHtml(sourceData);
            Assert.AreEqual(output.Source, expectedOutput);
        }

        [TestMethod]
        public void Parsehtml_ignore_pre_elements()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);

            string sourceData = @"<html><head></head><body><div class=""linecontent"">
            <PRE><Span style=""color:#0000FF"">private</span> <span style=""color:#0000FF"">void</span> AddHighlighter(HighlighterBase highlighter)
 <br>       {
            <span style=""color:#0000FF"">this</span>.highlighters.Add(highlighter);
        }</pre>
        </div></body></html>";

            // Inside pre the whitespace and text are kept as written, but tag names are still
            // lowercased (PRE, Span) and the br is rewritten as <br />.
            string expectedOutput = @"<html>
  <head></head>
  <body>
    <div class=""linecontent"">
            <pre><span style=""color:#0000FF"">private</span> <span style=""color:#0000FF"">void</span> AddHighlighter(HighlighterBase highlighter)
 <br />       {
            <span style=""color:#0000FF"">this</span>.highlighters.Add(highlighter);
        }</pre>
        </div>
  </body>
</html>";

            var output = p.ParseHtml(sourceData);
            output = p.ParseHtml(sourceData);
            Assert.AreEqual(output.Source, expectedOutput);
        }


        [TestMethod]
        public void Parsehtml_do_not_format_output()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);
            p.PrettyHtml = false;

            // With PrettyHtml off nothing is indented. A div is not allowed inside p, so the p is
            // closed empty before it, and the stray </p> after it disappears.
            string sourceData = @"<html><head></head><body><p><div>Hello</div></p></body></html>";

            string expectedOutput = @"<html><head></head><body><p></p><div>Hello</div></body></html>";

            var output = p.ParseHtml(sourceData);
            output = p.ParseHtml(sourceData);
            Assert.AreEqual(output.Source, expectedOutput);
        }

        [TestMethod]
        public void Parsehtml_transitional_doctype_allows_deprecated_html_attributes()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);
            // The second <p> closes the first, so the two paragraphs become siblings; the extra
            // </p> and the misplaced </head> after </body> do not appear in the output. Under the
            // Loose DTD align is kept.
            string sourceData = @"<html><head></head><body><p align=""center"">a<p>b</p></p></body></head></html>";
            string expectedOutput = @"<html>
  <head></head>
  <body>
    <p align=""center"">a</p>
    <p>b</p>
  </body>
</html>";
            var output = p.ParseHtml(sourceData);
            Assert.AreEqual(output.Source, expectedOutput);
        }

        [TestMethod]
        public void Parsehtml_strict_doctype_does_not_allows_deprecated_html_attributes()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Strict);

            string sourceData = @"<html><head></head><body><p align=""center"">a<p>b</p></p></body></head></html>";
            string expectedOutput = @"<html>
  <head></head>
  <body>
    <p>a</p>
    <p>b</p>
  </body>
</html>";
            // Under Strict, align is not a valid attribute of p: it is removed from Source and
            // FailureMessage reports the problem, while the structure matches the Loose test.
            var output = p.ParseHtml(sourceData);

            Assert.AreEqual(output.Source, expectedOutput);
            Assert.AreNotEqual(output.FailureMessage, string.Empty);
        }

        [TestMethod]
        public void Parsehtml_frameset_doctype_allows_iframe_element()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Frameset);
            var input = @"<html><head></head><body><div><iframe></iframe></div></body></html>";
            var output = p.ParseHtml(input);
            Assert.AreEqual(output.FailureMessage, string.Empty);
        }

        [TestMethod]
        public void Parsehtml_strict_doctype_does_not_allows_iframe_element()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Strict);
            var input = @"<html><head></head><body><div><iframe></iframe></div></body></html>";
            // Same input as the Frameset test, but under Strict the iframe is not allowed, and
            // FailureMessage must match this text exactly, including its spacing, the bare \n
            // before "Referenced" and the closing \r\n.
            var expectedOutput = "### Error:Element 'iframe' is not allowed or reconized with the current doctype." +
                "    \nReferenced on line 1, position 40 of internal entity '#document'\r\n";
            var output = p.ParseHtml(input);
            Assert.AreEqual(output.FailureMessage, expectedOutput);
        }

        [TestMethod]
        public void ParseHTML_LineFeedInsideInlineStyle_LineFeedHTMLEntityEquivalent()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);
            string sourceData = @"<html><body><p style=""margin:
            0cm;
            "">hello</p></body></html>";

            // The line breaks inside the style value come back as numeric character references for
            // carriage return and line feed, with the indentation that follows each one kept.
            string expectedOutput = @"<html>
  <body>
    <p style=""margin:&#xD;&#xA;            0cm;&#xD;&#xA;            "">hello</p>
  </body>
</html>";

            var output = p.ParseHtml(sourceData);
            Assert.AreEqual(output.Source, expectedOutput);
        }

        [TestMethod]
        public void ParseHTML_Entity_IsPreserved()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);
            var sourceData = "<html><body><p>&amp;</p></body></html>";
            // The named entity comes back as the numeric reference "&#38;".
            string expectedOutput = @"<html>
  <body>
    <p>&#38;</p>
  </body>
</html>";

            var output = p.ParseHtml(sourceData);
            Assert.AreEqual( output.Source, expectedOutput);
        }

        [TestMethod]
        public void ParseHTML_EmptyElements_CloseAtOnce()
        {
            var p = new HtmlDtdParser(DtdSchema.HTML4Loose);
            p.PrettyHtml = false;
            // br and img are EMPTY in the DTD, so the text after them stays outside them. The
            // reference in the attribute is read as "&" and written back escaped.
            var sourceData = @"<html><body><p>a<br>b<img src=""x.gif?a=1&amp;b=2"" alt="""">c</p></body></html>";
            string expectedOutput = @"<html><body><p>a<br />b<img src=""x.gif?a=1&amp;b=2"" alt="""" />c</p></body></html>";

            var output = p.ParseHtml(sourceData);
            Assert.AreEqual(expectedOutput, output.Source);
        }
    }
}
