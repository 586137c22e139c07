/*
 * Checks that SyntaxHighlighter, built from a language name, an HtmlParser, a line-numbering flag
 * and the source text, produces coloured HTML from GetParsedSourceCode. The output wraps the code
 * in a pre inside a linecontent div, puts tokens in spans with inline colours and escapes markup
 * characters as entities. Each result goes through Helper.TrimAllWhiteSpace, and the expected
 * strings contain no whitespace at all (hence "divclass"). As a result, only token order, colours
 * and escaping are compared, not layout. Setting AllowLineNumbering on the same instance and
 * calling GetParsedSourceCode again adds a linenumber div before the content.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Sylara.CodeHilighter.Engine.SyntaxHighlighting;

namespace Daltevo.Tests
{
    /// <summary>
    /// Summary description for UnitTestSyntaxHighlighter
    /// </summary>
    [TestClass]
    public class UnitTestSyntaxHighlighter
    {
        public UnitTestSyntaxHighlighter()
        {
        }

        /// <summary>
        /// Backs TestContext, which the MSTest runner assigns through the property; no test in this
        /// class reads it.
        /// </summary>
        private TestContext testContextInstance;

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
        public void GetParsedSourceCode_ASPNET_ColorCoded()
        {
            string input = "<cc1:Editor ID=\"Editor1\" runat=\"server\"></cc1:Editor>";
            SyntaxHighlighter parser = new SyntaxHighlighter("ASPX", new HtmlParser(), false, input);
            string actual = Helper.TrimAllWhiteSpace(parser.GetParsedSourceCode());

            // In ASPX mode, brackets are Blue, the prefixed tag name cc1:Editor is Brown,
            // attribute names are Red and quoted values are Blue with the quotes as &quot;. The
            // '=' sign stays uncoloured.
            string expected = "<divclass=\"linecontent\"><pre><spanstyle=\"color:Blue\">&lt;</span><spanstyle=\"color:Brown\">cc1:Editor</span><spanstyle=\"color:Red\">ID</span>=<spanstyle=\"color:Blue\">&quot;Editor1&quot;</span><spanstyle=\"color:Red\">runat</span>=<spanstyle=\"color:Blue\">&quot;server&quot;</span><spanstyle=\"color:Blue\">&gt;</span><spanstyle=\"color:Blue\">&lt;/</span><spanstyle=\"color:Brown\">cc1:Editor</span><spanstyle=\"color:Blue\">&gt;</span></pre></div>";
            Assert.AreEqual(actual, expected);

            //Include line numbers
            parser.AllowLineNumbering = true;
            actual = Helper.TrimAllWhiteSpace(parser.GetParsedSourceCode());
            // A one-line input yields a single line number, and numbering starts at 0, not 1.
            expected = "<divclass=\"linenumber\"><pre><spanclass=\"numbers\">0</span></pre></div><divclass=\"linecontent\"><pre><spanstyle=\"color:Blue\">&lt;</span><spanstyle=\"color:Brown\">cc1:Editor</span><spanstyle=\"color:Red\">ID</span>=<spanstyle=\"color:Blue\">&quot;Editor1&quot;</span><spanstyle=\"color:Red\">runat</span>=<spanstyle=\"color:Blue\">&quot;server&quot;</span><spanstyle=\"color:Blue\">&gt;</span><spanstyle=\"color:Blue\">&lt;/</span><spanstyle=\"color:Brown\">cc1:Editor</span><spanstyle=\"color:Blue\">&gt;</span></pre></div>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void GetParsedSourceCode_CSharp_ColorCoded()
        {
            string input = @"private void AddHighlighter(HighlighterBase highlighter)
            {
            this.highlighters.Add(highlighter);
            }";
            SyntaxHighlighter parser = new SyntaxHighlighter("C#", new HtmlParser(), false, input);
            string actual = Helper.TrimAllWhiteSpace(parser.GetParsedSourceCode());

            // Only the keywords private, void and this are coloured Blue. Identifiers, type names
            // and punctuation are left plain.
            string expected = "<divclass=\"linecontent\"><pre><spanstyle=\"color:Blue\">private</span><spanstyle=\"color:Blue\">void</span>AddHighlighter(HighlighterBasehighlighter){<spanstyle=\"color:Blue\">this</span>.highlighters.Add(highlighter);}</pre></div>";
            Assert.AreEqual(actual, expected);

            //Include line numbers
            parser.AllowLineNumbering = true;
            actual = Helper.TrimAllWhiteSpace(parser.GetParsedSourceCode());
            // The four source lines produce the numbers 0 to 3, joined by <br/> with none after
            // the last.
            expected = "<divclass=\"linenumber\"><pre><spanclass=\"numbers\">0</span><br/><spanclass=\"numbers\">1</span><br/><spanclass=\"numbers\">2</span><br/><spanclass=\"numbers\">3</span></pre></div><divclass=\"linecontent\"><pre><spanstyle=\"color:Blue\">private</span><spanstyle=\"color:Blue\">void</span>AddHighlighter(HighlighterBasehighlighter){<spanstyle=\"color:Blue\">this</span>.highlighters.Add(highlighter);}</pre></div>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void GetParsedSourceCode_CSS_ColorCoded()
        {
            string input = @"<style type=""text/css"">
            .syntaxhighlighter
            {
            float:left;
            background:pink;
            }
            </style>";
            SyntaxHighlighter parser = new SyntaxHighlighter("CSS", new HtmlParser(), false, input);
            string actual = Helper.TrimAllWhiteSpace(parser.GetParsedSourceCode());

            // In CSS mode, the style tag name, the attribute words and the selector are Brown. The
            // value text/css is split at '/' into two Brown words. Property names are Red and
            // values are Blue, while braces, colons, semicolons and the escaped angle brackets are
            // plain.
            string expected = "<divclass=\"linecontent\"><pre>&lt;<spanstyle=\"color:Brown\">style</span><spanstyle=\"color:Brown\">type</span>=&quot;<spanstyle=\"color:Brown\">text</span>/<spanstyle=\"color:Brown\">css</span>&quot;&gt;.<spanstyle=\"color:Brown\">syntaxhighlighter</span>{<spanstyle=\"color:Red\">float</span>:<spanstyle=\"color:Blue\">left</span>;<spanstyle=\"color:Red\">background</span>:<spanstyle=\"color:Blue\">pink</span>;}&lt;/<spanstyle=\"color:Brown\">style</span>&gt;</pre></div>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void GetParsedSourceCode_CSharp_CommentsAndStringsHideKeywords()
        {
            // Keywords inside comments and strings keep the comment or string colour; \" does not
            // end a string, but a backslash does not escape in a verbatim string.
            string input = "// if\nreturn \"a\\\"if\" + @\"c:\\\";";
            string actual = Helper.TrimAllWhiteSpace(new SyntaxHighlighter("C#", new HtmlParser(), false, input).GetParsedSourceCode());

            // The comment "// if" is all Green up to the newline. The string "a\"if" stays one
            // DarkRed span despite the inner quote. The verbatim @"c:\" closes at its second
            // quote, so the final ';' is plain.
            string expected = "<divclass=\"linecontent\"><pre><spanstyle=\"color:Green\">//if</span><spanstyle=\"color:Blue\">return</span><spanstyle=\"color:DarkRed\">&quot;a\\&quot;if&quot;</span>+<spanstyle=\"color:DarkRed\">@&quot;c:\\&quot;</span>;</pre></div>";
            Assert.AreEqual(expected, actual);
        }

        [TestMethod]
        public void GetParsedSourceCode_ASPX_ServerBlocksAndComments()
        {
            string input = "<%@ Page %><!-- <b> --><%= x %>";
            string actual = Helper.TrimAllWhiteSpace(new SyntaxHighlighter("ASPX", new HtmlParser(), false, input).GetParsedSourceCode());

            // Each <%...%> block, directive or expression, is a single Maroon span. The <b> inside
            // the HTML comment is not coloured as a tag, because the whole comment is one Green
            // span.
            string expected = "<divclass=\"linecontent\"><pre><spanstyle=\"color:Maroon\">&lt;%@Page%&gt;</span><spanstyle=\"color:Green\">&lt;!--&lt;b&gt;--&gt;</span><spanstyle=\"color:Maroon\">&lt;%=x%&gt;</span></pre></div>";
            Assert.AreEqual(expected, actual);
        }
    }
}
