/*
 * Unit tests for HtmlStripper, which is built from a list of ElementPair rules and a StripMode and
 * turns a char array of markup into a string. Each rule names an element by its start tag,
 * optionally an end tag, and the attribute names it may keep. The expectations show three modes:
 * PreserveInclusion keeps only the listed elements with their text, VisibleContent keeps all text
 * plus the listed elements, and TagAndContent drops unlisted elements together with their content
 * while keeping loose text. Most tests compare with OrdinalIgnoreCase, so the letter case of the
 * output is not checked there.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestBCodeParser
    {
        [TestMethod]
        public void ParseInclusionBTagOnly()
        {
            var input = "<p>a</p><b>hello</b><div>ok man erhm</div>";
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";

            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            
            // In PreserveInclusion, text outside a listed element goes as well, so "a" and "ok man
            // erhm" are missing from the expected result.
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                "<b>hello</b>",
                StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseOnlyInnerTextRemoveMarkup()
        {
            var tags = new List<ElementPair>();
            // An empty rule list in VisibleContent strips every tag and joins the text of adjacent
            // elements with nothing between them, e.g. "Heading" followed by "hello man" gives
            // "Headinghello man".
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);

            string html = @"<h1>Heading</h1><div>hello man</div><p>what is going on?</p><p>A paragraph <span>Yayy</span></p>";
                Assert.IsTrue(
                    parser.Parse(html.ToCharArray()).Equals(
                        @"Headinghello manwhat is going on?A paragraph Yayy",
                        StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionBTagAllowClassAttribute()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";
            // Listing "class" keeps that attribute with its value and drops the unlisted id, so <b
            // id="d" class="yes"> becomes <b class="yes">.
            tag.Attributes.Add("class");
            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            var input = "<b id=\"d\" class=\"yes\">a</b>";
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    "<b class=\"yes\">a</b>",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionBTagAllowIdAttribute()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";
            // The mirror of the class test: only id is listed, so id stays and class goes.
            tag.Attributes.Add("id");
            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            var input = "<b id=\"d\" class=\"yes\">a</b>";
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    "<b id=\"d\">a</b>",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionBTagAndContentNoAttribute()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";

            tags.Add(tag);

            // No attribute names are listed, so both attributes are dropped and the start tag is
            // written back bare as <b>.
            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            var input = "<b id=\"d\" class=\"yes\">a</b>";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    "<b>a</b>",
                    StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseInclusionBTagAndContent()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";

            tags.Add(tag);

            // VisibleContent with b listed: the p and div tags are removed but their text stays,
            // and the b element is kept whole, giving "a<b>hello</b>ok man erhm".
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);

            var input = "<p>a</p><b>hello</b><div>ok man erhm</div>";
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                "a<b>hello</b>ok man erhm",
                StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseInclusionDivTagOnly()
        {
            var input = "<p>a</p><b>hello</b><div>ok man erhm</div>";
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<div>";
            tag.EndTag = "</div>";

            tags.Add(tag);
            // Same input with div listed instead: now the b tags go and the div is kept, so the
            // result ends with <div>ok man erhm</div>.
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                "ahello<div>ok man erhm</div>",
                StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseInclusionDivTagOnlyMissingOpeningTag()
        {
            // The end tag </div> has no matching start tag; the expected output drops it and keeps
            // the text before it, even though div is a listed element.
            var input = "<p>a</p><b>hello</b>ok man erhm</div>";
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<div>";
            tag.EndTag = "</div>";

            tags.Add(tag);
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                @"ahellook man erhm",
                StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseInclusionNestedBTagAllowIdAttribute()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";
            tag.Attributes.Add("id");
            tags.Add(tag);

            // The surrounding div is not listed, so its tag and id are removed, while the listed b
            // inside it is still found and kept with only its id.
            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            var input = "<div id=\"a\"><b id=\"d\" class=\"yes\">a</b></div>";
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<b id=""d"">a</b>",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionNestedBTagAllowIdAttributeRedudantSpaceToleration()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<b>";
            tag.EndTag = "</b>";
            tag.Attributes.Add("id");
            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);
            // Doubled spaces between attributes and before the closing bracket are tolerated; the
            // kept start tag is rebuilt with a single space before each kept attribute and none
            // before the bracket.
            var input = "<div  id=\"a\"><b  id=\"d\"  class=\"yes\"  >a</b></div>";
            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<b id=""d"">a</b>",
                    StringComparison.OrdinalIgnoreCase));

        }
        

        [TestMethod]
        public void ParseInclusionSelfClosingBRTagAndContentNested()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            // A rule with only a StartTag and no EndTag stands for a self-closing element.
            tag.StartTag = "<br />";

            tags.Add(tag);
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);
            // The unlisted element d is removed in VisibleContent, but its text on both sides of
            // the kept br stays.
            var input = "<d>e<br />jlkjlk</d>";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    "e<br />jlkjlk",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionSelfClosingBRTagOnlyNested()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<br />";

            tags.Add(tag);
            var parser = new HtmlStripper(tags, StripMode.VisibleContent);

            // The style attribute is not listed, so the br comes back as a bare <br /> while the
            // text on both sides, including the leading space, is unchanged.
            var input = @"<div>what's up<br style=""clear:both;"" /> again content here</div>";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"what's up<br /> again content here",
                    StringComparison.OrdinalIgnoreCase));
        }

        [TestMethod]
        public void ParseInclusionSelfClosingInputTag()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();
            // Both type and value are listed and keep their order and values, while onclick is
            // removed; the element is still closed with " />" in the output.
            tag.StartTag = "<input />";
            tag.Attributes.Add("type");
            tag.Attributes.Add("value");
            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);

            var input = @"<input type=""text"" value=""hi man"" onclick=""alert('123')"" />";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<input type=""text"" value=""hi man"" />",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionSelfClosingBRTag()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<br />";

            tags.Add(tag);
            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);

            var input = @"<br />";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<br />",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionSelfClosingBRTagNoSpace()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            // The rule is written without the space; the expected output shows it still matches
            // the spaced "<br />" input and is written back with the space.
            tag.StartTag = "<br/>";

            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);

            var input = @"<br />";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<br />",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseInclusionSelfClosingBRTagExcessiveSpaceTolerance()
        {
            var tags = new List<ElementPair>();
            var tag = new ElementPair();

            tag.StartTag = "<br />";

            tags.Add(tag);

            var parser = new HtmlStripper(tags, StripMode.PreserveInclusion);

            // Extra spaces inside the self-closing tag are collapsed, giving "<br />".
            var input = @"<br   />";

            Assert.IsTrue(
                parser.Parse(input.ToCharArray()).Equals(
                    @"<br />",
                    StringComparison.OrdinalIgnoreCase));

        }

        [TestMethod]
        public void ParseKeepsTextAfterLineBreaksAndStrippedElementsAndSlashesInUrls()
        {
            var paragraph = new ElementPair();
            paragraph.StartTag = "<p>";
            paragraph.EndTag = "</p>";
            var link = new ElementPair();
            link.StartTag = "<a>";
            link.EndTag = "</a>";
            link.Attributes.Add("href");
            // Unlike the tests above, these use Assert.AreEqual, so the output must also match in
            // letter case.
            var tags = new List<ElementPair> { paragraph, link };

            // A line break, with or without its slash, leaves the paragraph open for the text and
            // the end tag that follow it.
            Assert.AreEqual("<p>ab</p><p>c</p>", new HtmlStripper(tags, StripMode.PreserveInclusion).Parse("<p>a<br>b</p><p>c</p>".ToCharArray()));
            Assert.AreEqual("<p>ab</p>", new HtmlStripper(tags, StripMode.PreserveInclusion).Parse("<p>a<br />b</p>".ToCharArray()));
            // The slashes inside the quoted href value do not end the tag or the attribute; the
            // whole address comes back unchanged.
            Assert.AreEqual("<a href=\"http://example.com/a/b\">link</a>", new HtmlStripper(tags, StripMode.PreserveInclusion).Parse("<a href=\"http://example.com/a/b\">link</a>".ToCharArray()));
            // The content of a stripped element goes, the text after it stays.
            Assert.AreEqual("<p>x</p> kept", new HtmlStripper(tags, StripMode.TagAndContent).Parse("<p>x</p><div>gone</div> kept".ToCharArray()));
        }

        [TestMethod]
        public void ParseDropsAllowedAttributeHoldingScriptAddress()
        {
            var link = new ElementPair();
            link.StartTag = "<a>";
            link.EndTag = "</a>";
            link.Attributes.Add("href");
            link.Attributes.Add("title");
            // href and title are both listed, yet the expected output keeps title and drops href
            // whenever its value is a script address.
            var parser = new HtmlStripper(new List<ElementPair> { link }, StripMode.PreserveInclusion);

            // The second href is written with a leading space, mixed case and a character
            // reference inside the scheme name; the expected output removes it just the same,
            // leaving a bare <a>.
            Assert.AreEqual("<a title=\"t\">x</a><a>y</a>", parser.Parse("<a href=\"javascript:alert(1)\" title=\"t\">x</a><a href=\" JaVa&#x53;cript:alert(1)\">y</a>".ToCharArray()));
        }
    }
}
