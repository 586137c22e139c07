/*
 * Tests for NetSpellDictionary, which takes an en-US dictionary as a stream, read from this
 * assembly's embedded resources or, in one test, from Editor, and either lists suggestions for one
 * word or spell-checks an HTML string. SpellCheck reports through the SpellCheckComplete event;
 * the tests that capture the result in a lambda assert after the call, so they depend on the event
 * being raised before SpellCheck returns. By default the result is the input HTML with each
 * misspelled word wrapped in a numbered b element, followed by a "$spell$checker$complete$sep$"
 * separator, "null", the separator again and a number. With HtmlEnableResults set to false it is
 * just the misspelled words joined by commas.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestNetSpell
    {
        [TestMethod]
        public void NetSpell_GetSuggestions_ListOfSuggestions()
        {
            // GetResourceByName looks this name up in the assembly that defines the test class, so
            // the dictionary must be embedded in the test project under exactly this name.
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);            
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            string targetWord = "prblem";            
            // For "prblem" exactly one suggestion is expected, so the joined list must equal
            // "problem" with no comma.
            var suggestions = nsd.GetSuggestions(d, targetWord);
            string output = "problem"; 
            Assert.AreEqual(string.Join(",", suggestions.ToArray()), output);

        }

        [TestMethod]
        public void NetSpell_SpellCheck_MisspelledJson()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);            
            string testHtml = "<div>Hello, wht is yur <span>prblem</span></div>";            
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            // The editor id becomes the prefix of each mark's id and CSS class, as the expected
            // results show with editor1_1_misspellword and editor1-misspelledword.
            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            // The assertion lives in the handler; it expects wht, yur and prblem marked 1 to 3 in
            // text order, with the span around prblem left in place.
            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler(nsd_SpellCheckComplete1);            

            nsd.SpellCheck(d, testHtml);
        }

        [TestMethod]
        public void NetSpell_SpellCheck_GetRawMisspellResults()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);
            string testHtml = "<div>Hello!, wht is yur <span>prblem?</span></div>";
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            // With HTML results off, the handler receives only the misspelled words, comma-joined
            // in the order they occur: "wht,yur,prblem".
            nsd.HtmlEnableResults = false;

            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler(
                nsd_SpellCheckComplete5);

            nsd.SpellCheck(d, testHtml);
        }

        [TestMethod]
        public void NetSpell_SpellCheckWithPunctuations_MisspelledJson()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);
            // Punctuation next to a word is not part of it: "Hello!," is accepted, and the "?"
            // after "prblem" stays outside its mark.
            string testHtml = "<div>Hello!, wht is yur <span>prblem?</span></div>";
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler(nsd_SpellCheckComplete4);

            nsd.SpellCheck(d, testHtml);
        }

        [TestMethod]
        public void NetSpell_SpellCheckWithHtmlEntity_MisspelledJson()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);
            // "&nbsp;" is followed by a space here, so "seriosly" stands as a separate word and
            // gets marked.
            string testHtml = "<div>Hello, wht is yur <span>prblem</span>&nbsp; seriosly man</div>";
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler(nsd_SpellCheckComplete3);

            nsd.SpellCheck(d, testHtml);
        }

        [TestMethod]
        public void NetSpell_SpellCheckWithHtmlEntityAttachedToWord_MisspelledJson()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);
            // Once tags are set aside, "prblem&nbsp;seriosly" has no space, so the expected result
            // marks neither word.
            string testHtml = "<div>Hello, wht is yur <span>prblem</span>&nbsp;seriosly man</div>";
            string editorId = "editor1";
            string customDictionaryPath = "editor1";

            var nsd = new NetSpellDictionary(
                string.Empty,
                editorId,
                customDictionaryPath);

            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler(nsd_SpellCheckComplete2);            

            nsd.SpellCheck(d, testHtml);
        }

        [TestMethod]
        public void NetSpell_SpellCheck_DoubledIgnoredAndBlockSeparatedWords()
        {
            string resource = "Daltevo.Tests.Resources.en-US.dic";
            Stream d = Helper.GetResourceByName(this.GetType(), resource);
            // "is is" is a doubled word, which does not stop the check; "yur" is ignored; a
            // possessive of a known word is known; "</p><p>" ends a word as a space does.
            string testHtml = "<p>Hello, what is is yur problem's</p><p>wht</p>";

            var nsd = new NetSpellDictionary(string.Empty, "editor1", "editor1");
            nsd.HtmlEnableResults = false;
            nsd.IgnoredWords = "yur";
            string actual = null;
            nsd.SpellCheckComplete += (sender, e) => actual = e.Result;

            nsd.SpellCheck(d, testHtml);

            Assert.AreEqual("wht", actual);
        }

        [TestMethod]
        public void NetSpell_SpellCheck_MarksEachRepeatOfAWordAtItsPlace()
        {
            Stream d = Helper.GetResourceByName(this.GetType(), "Daltevo.Tests.Resources.en-US.dic");
            // Twelve times: the marks' numbers grow from one digit to two within this word's matches.
            string testHtml = "<p>" + string.Join(" and ", Enumerable.Repeat("wht", 12)) + "</p>";

            var nsd = new NetSpellDictionary(string.Empty, "editor1", "editor1");
            string actual = null;
            nsd.SpellCheckComplete += (sender, e) => actual = e.Result;

            nsd.SpellCheck(d, testHtml);

            string expected = "<p>" + string.Join(" and ", Enumerable.Range(1, 12).Select(n =>
                "<b id=\"editor1_" + n + "_misspellword\" class=\"editor1-misspelledword\">wht</b>")) + "</p>";
            // The trailing number is 1 although twelve marks are made, so it does not count marks;
            // handler 3 likewise expects 4 with three marks.
            Assert.AreEqual(expected + "$spell$checker$complete$sep$null$spell$checker$complete$sep$1", actual);
        }

        [TestMethod]
        public void NetSpell_SpellCheck_SecondTextReportsOnlyItsOwnWords()
        {
            var nsd = new NetSpellDictionary(string.Empty, "editor1", "editor1");
            nsd.HtmlEnableResults = false;
            string actual = null;
            nsd.SpellCheckComplete += (sender, e) => actual = e.Result;

            // Each call is handed its own stream, since the check closes the one it reads.
            nsd.SpellCheck(Helper.GetResourceByName(this.GetType(), "Daltevo.Tests.Resources.en-US.dic"), "<p>wht</p>");
            // The second result replaces the first rather than adding to it: only "yur" is
            // reported, not "wht,yur".
            nsd.SpellCheck(Helper.GetResourceByName(this.GetType(), "Daltevo.Tests.Resources.en-US.dic"), "<p>yur</p>");

            Assert.AreEqual("yur", actual);
        }

        [TestMethod]
        public void NetSpell_EditorDictionary_SuggestsFromShippedWords()
        {
            // "en-US" is the Value of the default item in Dictionary.defaults.xml; the Editor finds
            // "<Value>.dic" among Daltevo's embedded resources.
            Stream d = new Editor().GetDictionaryFile(
                new DictionaryItem("English (United States)", "en-US", string.Empty, true));

            var nsd = new NetSpellDictionary(string.Empty, "editor1", "editor1");
            // Suggestions must come back in exactly this order, "receive" before "relieve", for
            // the joined string to match.
            var suggestions = nsd.GetSuggestions(d, "recieve");

            Assert.AreEqual("receive,relieve", string.Join(",", suggestions.ToArray()));
        }


        #region helpers

        /// <summary>
        /// Mark numbers follow text order: prblem is number 3 although it sits inside the span,
        /// whose tags are kept around the mark.
        /// </summary>
        void nsd_SpellCheckComplete1(object sender, SpellCheckCompleteEventArgs e)
        {
            string actual = e.Result;

            string expected = @"<div>Hello, <b id=""editor1_1_misspellword"" class=""editor1-misspelledword"">wht</b>" +
                @" is <b id=""editor1_2_misspellword"" class=""editor1-misspelledword"">yur</b> <span>" +
                @"<b id=""editor1_3_misspellword"" class=""editor1-misspelledword"">prblem</b></span></div>" +
                "$spell$checker$complete$sep$" + "null" + "$spell$checker$complete$sep$" + 3;

            Assert.AreEqual(actual, expected);
        }

        /// <summary>
        /// Expected result for "prblem&lt;/span&gt;&amp;nbsp;seriosly": neither word is marked and
        /// the span and entity are left as written, yet the trailing number is 3 with only two
        /// marks.
        /// </summary>
        void nsd_SpellCheckComplete2(object sender, SpellCheckCompleteEventArgs e)
        {
            string actual = e.Result;

            string expected = @"<div>Hello, <b id=""editor1_1_misspellword"" class=""editor1-misspelledword"">wht</b>" +
                @" is <b id=""editor1_2_misspellword"" class=""editor1-misspelledword"">yur</b> <span>prblem</span>&nbsp;seriosly man</div>" +
                "$spell$checker$complete$sep$" + "null" + "$spell$checker$complete$sep$" + 3;

            Assert.AreEqual(actual, expected);
        }

        /// <summary>
        /// With a space after &amp;nbsp;, seriosly becomes mark 3, while prblem, still joined to
        /// the entity, stays unmarked; the trailing number is 4.
        /// </summary>
        void nsd_SpellCheckComplete3(object sender, SpellCheckCompleteEventArgs e)
        {
            string actual = e.Result;

            string expected = @"<div>Hello, <b id=""editor1_1_misspellword"" class=""editor1-misspelledword"">wht</b>" +
                @" is <b id=""editor1_2_misspellword"" class=""editor1-misspelledword"">yur</b> <span>prblem</span>" +
                @"&nbsp; <b id=""editor1_3_misspellword"" class=""editor1-misspelledword"">seriosly</b> man</div>" +
                "$spell$checker$complete$sep$" + "null" + "$spell$checker$complete$sep$" + 4;
            
            Assert.AreEqual(actual, expected);
        }

        /// <summary>
        /// Same as the first expectation, except that "Hello!," and the "?" after prblem are
        /// carried through unchanged outside the marks.
        /// </summary>
        void nsd_SpellCheckComplete4(object sender, SpellCheckCompleteEventArgs e)
        {
            string actual = e.Result;

            string expected = @"<div>Hello!, <b id=""editor1_1_misspellword"" class=""editor1-misspelledword"">wht</b>" +
                @" is <b id=""editor1_2_misspellword"" class=""editor1-misspelledword"">yur</b> <span>" +
                @"<b id=""editor1_3_misspellword"" class=""editor1-misspelledword"">prblem</b>?</span></div>" +
                "$spell$checker$complete$sep$" + "null" + "$spell$checker$complete$sep$" + 3;

            Assert.AreEqual(actual, expected);
        }

        /// <summary>
        /// Plain-list form used when HtmlEnableResults is false; no separators or number are
        /// appended.
        /// </summary>
        void nsd_SpellCheckComplete5(object sender, SpellCheckCompleteEventArgs e)
        {
            string actual = e.Result;

            string expected = "wht,yur,prblem";

            Assert.AreEqual(actual, expected);
        }

        #endregion
    }
}
