/*
 * Checks that MSWordParser.Cleanup turns Word-generated HTML into plainer HTML, with each test
 * building a fresh parser, passing in a literal and comparing the returned string exactly with an
 * expected literal. The cases cover three kinds of rewrite: presentational attributes moved into
 * an appended style attribute, Word-only markup dropped, and font tags rewritten as spans. The
 * Word-only markup includes conditional comments, o:p elements, meta, link and style blocks, -mso-
 * declarations, lang attributes, class="MsoNormal" and v:shapes. Because the check is exact string
 * equality, attribute order, the semicolon after each CSS entry and the surrounding whitespace are
 * all part of what is tested.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{   
    /// <summary>
    /// Summary description for UnitTestMSWordParser
    /// </summary>
    [TestClass]
    public class UnitTestMSWordParser
    {
        public UnitTestMSWordParser()
        {
        }

        /// <summary>
        /// Backs TestContext, which the MSTest runner assigns through the property before the tests
        /// run; no test in this class reads it.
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
        public void Cleanup_AppendAttributeToExistingStyleAttribute_ReplacedWithCSSVariants()
        {
            // The original declaration stays first and the converted width is appended after it,
            // each ending in a semicolon even though margin:0px had none. The width attribute
            // itself is removed from its place.
            MSWordParser parser = new MSWordParser();

            string actual = "<p width=\"300px\" style=\"margin:0px\">When I wanted sunshine, I got rain!</p>";
            actual = parser.Cleanup(actual);

            string expected = "<p style=\"margin:0px;width:300px;\">When I wanted sunshine, I got rain!</p>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_CustomInlineXmlOElement_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // This literal is verbatim, so its line breaks and indentation are part of the input.
            // The expected string must repeat them exactly, because Cleanup leaves whitespace
            // between tags alone.
            string actual = @"<p class=""MsoNormal"">
            <b><span style=""mso-ansi-language: EN-US"" lang=""EN-US"">Hello</span></b>
            <span style=""mso-ansi-language: EN-US"" lang=""EN-US"">, yes ok whatever<o:p /></span>
            </p>";
            actual = parser.Cleanup(actual);

            // The spans whose style holds only mso-ansi-language, together with their lang
            // attribute, are unwrapped to bare text. The o:p element disappears, and
            // class="MsoNormal" is dropped from the paragraph.
            string expected = @"<p>
            <b>Hello</b>
            , yes ok whatever
            </p>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_FaceAttribute_ReplacedWithCSSFontFamily()
        {
            MSWordParser parser = new MSWordParser();

            // The font element is renamed to span at both ends, and face becomes a font-family
            // entry.
            string actual = "<font face=\"verdana\">This is some text!</font>";
            actual = parser.Cleanup(actual);

            string expected = "<span style=\"font-family:verdana;\">This is some text!</span>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_Font_ReplacedWithSpanAndCSS()
        {
            MSWordParser parser = new MSWordParser();

            string actual = "<font size=\"2\">Hey man</font>";
            actual = parser.Cleanup(actual);

            // The expected output maps size 2 to the keyword x-small rather than to a pixel value.
            string expected = "<span style=\"font-size:x-small;\">Hey man</span>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_GTEMSOConditionalComment_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // A complete "gte mso 9" block is removed through its endif, including the XML between
            // the markers, leaving an empty string.
            string actual = @"<!--[if gte mso 9]>
            <xml>
              <w:WordDocument>
            <w:View>Normal</w:View>
              </w:WordDocument>
            </xml>
            <![endif]-->";
            actual = parser.Cleanup(actual);

            string expected = string.Empty;
            Assert.AreEqual(actual, expected);

            // With no endif, only the opening marker is stripped and the following content
            // survives.
            actual = "<!--[if gte mso 9]><p>Hello</p>";
            actual = parser.Cleanup(actual);
            expected = "<p>Hello</p>";
            Assert.AreEqual(actual, expected);

            // Even when the marker is missing its closing '>', it is still stripped without eating
            // the paragraph.
            actual = "<!--[if gte mso 9]<p>Hello</p>";
            actual = parser.Cleanup(actual);
            expected = "<p>Hello</p>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_HeightAttribute_ReplacedWithCSSHeight()
        {
            MSWordParser parser = new MSWordParser();

            // An unquoted numeric height gains a px unit. The new style attribute is placed at the
            // end of the tag, after src.
            string actual = "<img height=400 src=\"Images/test.gif\">";
            actual = parser.Cleanup(actual);

            string expected = "<img src=\"Images/test.gif\" style=\"height:400px;\">";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_HSpaceAttribute_ReplacedWithCSSPadding()
        {
            MSWordParser parser = new MSWordParser();

            // A single hspace value becomes equal left and right padding, 12px each.
            string actual = "<img src=\"Images/test.gif\" hspace=12>";
            actual = parser.Cleanup(actual);

            string expected = "<img src=\"Images/test.gif\" style=\"padding-left:12px;padding-right:12px;\">";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_LinkTag_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // The whole link element, including its self-closing slash, is removed.
            string actual = @"<link href=""file:///C:%5CUsers%5Cusername%5CAppData%5CLocal%5CTemp%5Cmsohtmlclip1%5C01%5Cclip_themedata.thmx"" rel=""themeData"" />";
            actual = parser.Cleanup(actual);

            string expected = string.Empty;
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_MetaTag_Removed()
        {
            MSWordParser parser = new MSWordParser();

            string actual = @"<meta content=""Microsoft Word 14"" name=""Originator"" />";
            actual = parser.Cleanup(actual);

            string expected = string.Empty;
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_MSOStyleAttributeInlineCSS_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // The only declaration contains -mso-, so it is removed. Because that leaves the style
            // attribute empty, the attribute is dropped entirely.
            string actual = "<div style=\"border-color: windowtext windowtext windowtext -mso-use-text-color\">hello</div>";
            actual = parser.Cleanup(actual);

            string expected = "<div>hello</div>";
            Assert.AreEqual(actual, expected);

            //When two styles have mixed use of "-mso-", e.g. Word balls up and puts in crap for things like background: #fff, we need to retain that
            actual = "<div style=\"background:#000;border-color: windowtext windowtext windowtext -mso-use-text-color\">hello</div>";
            actual = parser.Cleanup(actual);

            // The declaration without -mso- is kept with its semicolon, while the -mso-
            // declaration is removed.
            expected = "<div style=\"background:#000;\">hello</div>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_SizeAttribute_ReplacedWithCSSFontSize()
        {
            MSWordParser parser = new MSWordParser();

            string actual = "<font size=\"5\">Hey man</font>";
            actual = parser.Cleanup(actual);

            // The expected output maps size 5 to the keyword medium.
            string expected = "<span style=\"font-size:medium;\">Hey man</span>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_SpanLangAttribute_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // The span's style holds only an mso- entry, so the span is unwrapped and the text
            // stays inside the b element.
            string actual = @"<b><span style=""mso-ansi-language: EN-US"" lang=""EN-US"">Hello</span></b>";
            actual = parser.Cleanup(actual);

            string expected = @"<b>Hello</b>";
            Assert.AreEqual(actual, expected);

            //When "lang" is ahead of the "style" attribute make sure the attribute is still removed
            actual = "<p class=\"MsoNormal\"><span lang=\"EN-US\" style=\"mso-ansi-language:EN-US\">Best regards,</span></p>";
            actual = parser.Cleanup(actual);

            expected = "<p>Best regards,</p>";
            Assert.AreEqual(actual, expected);

            // Here lang precedes a non-mso style, and the expected result still removes the whole
            // span, including color:#000.
            actual = "<p class=\"MsoNormal\"><span lang=\"EN-US\" style=\"color:#000;\">Best regards,</span></p>";
            actual = parser.Cleanup(actual);

            expected = "<p>Best regards,</p>";
            Assert.AreEqual(actual, expected);

            //Here we have no message Style="MSO-Something", and the lang comes ahead of the Style atribute - make sure the attribute is removed and CSS is retained
            actual = "<span style=\"color:#000;\" lang=\"EN-US\">Best regards,</span>";
            actual = parser.Cleanup(actual);

            expected = "<span style=\"color:#000;\">Best regards,</span>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_SpanSpace_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // Two spans are unwrapped here, one nested inside the other. The non-breaking space
            // (U+00A0) inside the mso-spacerun span is kept as a raw character, not as an entity.
            string actual = "<p class=\"MsoNormal\"><span lang=\"EN-US\" style=\"mso-ansi-language:EN-US\">requirements of your applications. <span style=\"mso-spacerun:yes\">\u00A0</span></span></p>";
            actual = parser.Cleanup(actual);

            string expected = "<p>requirements of your applications. \u00A0</p>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_StyleBlock_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // The style element is removed together with its HTML comment wrapper and its font
            // definitions.
            string actual = "<style><!-- /* Font Definitions */ @font-face{font-family:Cambria;mso-generic-font-family:roman;mso-fontpitch:variable}--></style>";
            actual = parser.Cleanup(actual);

            string expected = string.Empty;
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_VML_ReplacedWithEmbeddedContent()
        {
            MSWordParser parser = new MSWordParser();

            // Both the bare form (<![if !vml]>) and the comment form (<!--[if !vml]-->) are
            // covered. In each, the markers are removed and the embedded span and img are kept.
            string actual = @"<![if !vml]>
            <span style=""z-index: 5; left: 1px; width: 758px; position: absolute; top: 2px; height: 104px"">
            <img alt="""" height=""104"" width=""758"" src=""image322.png"" v:shapes=""_x0000_s1037"">
            </span>
            <![endif]>

            <!--[if !vml]-->
            <span style=""z-index: 5; left: 1px; width: 758px; position: absolute; top: 2px; height: 104px"">
            <img alt="""" height=""104"" width=""758"" src=""image322.png"" v:shapes=""_x0000_s1037"">
            </span>
            <!--[endif]-->";
            actual = parser.Cleanup(actual);

            // Blank lines appear where the markers stood. The span's inline style is left exactly
            // as written, with no semicolon added. On the img, height and width move into style in
            // their original order and v:shapes is dropped.
            string expected = @"
            <span style=""z-index: 5; left: 1px; width: 758px; position: absolute; top: 2px; height: 104px"">
            <img alt="""" src=""image322.png"" style=""height:104px;width:758px;"">
            </span>
            

            
            <span style=""z-index: 5; left: 1px; width: 758px; position: absolute; top: 2px; height: 104px"">
            <img alt="""" src=""image322.png"" style=""height:104px;width:758px;"">
            </span>
            ";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_VShapesAttribute_Removed()
        {
            MSWordParser parser = new MSWordParser();

            // Style entries follow the order of the source attributes, width then height. The
            // unquoted align=left is passed through unchanged.
            string actual = "<img width=492 height=400 src=\"Images/test.gif\" align=left v:shapes=\"_x0000_s1027\">";
            actual = parser.Cleanup(actual);

            string expected = "<img src=\"Images/test.gif\" align=left style=\"width:492px;height:400px;\">";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_VSpaceAttribute_ReplacedWithCSSPadding()
        {
            MSWordParser parser = new MSWordParser();

            // A single vspace value becomes equal top and bottom padding, 12px each.
            string actual = "<img src=\"Images/test.gif\" vspace=12>";
            actual = parser.Cleanup(actual);

            string expected = "<img src=\"Images/test.gif\" style=\"padding-top:12px;padding-bottom:12px;\">";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_WidthAttribute_ReplacedWithCSSWidth()
        {
            MSWordParser parser = new MSWordParser();

            // Unquoted width=492 becomes width:492px in a style appended after src.
            string actual = "<img width=492 src=\"Images/test.gif\">";
            actual = parser.Cleanup(actual);

            string expected = "<img src=\"Images/test.gif\" style=\"width:492px;\">";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod]
        public void Cleanup_TrailingSpaceInStyleUpperCaseStyleEndAndUnclosedVmlCondition()
        {
            MSWordParser parser = new MSWordParser();

            // A blank property after the last semicolon leaves the tag name and its attribute apart.
            Assert.AreEqual("<p style=\"color:red; \">x</p>", parser.Cleanup("<p style=\"color:red; \">x</p>"));
            // The style block is found by its end tag in any case, and a !vml condition with no
            // endif loses only its marker.
            Assert.AreEqual("<p class=MsoX>a</p>", parser.Cleanup("<STYLE>.MsoX{color:red}</STYLE><p class=MsoX>a</p>"));
            // An img with no size attributes gains no style attribute.
            Assert.AreEqual("<p>a</p><img src=\"a.png\">", parser.Cleanup("<p>a</p><![if !vml]><img src=\"a.png\">"));
        }
    }
}
