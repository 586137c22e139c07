/*
 * Before each test a new tag comes from Site.Unique, and the test uses it as, or as the start of,
 * its article titles. Cleanup deletes comments and then articles whose title starts with the tag,
 * so it catches rows made through the pages as well as through SQL. Tests seed rows with Site.Sql
 * or through the editor, act as the administrator through Browser, and check both the HTML answer
 * and the table rows. Row and DeleteTarget find one table row, and its delete link, by that tag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    /// <summary>
    /// Writing, approving, finding and deleting articles and editing static pages, as the
    /// administrator does it. Each test titles its articles with its own tag and removes them
    /// afterwards.
    /// </summary>
    [TestClass]
    public class ArticlePagesTests
    {
        /// <summary>
        /// Set anew for every test by CreateTag. Cleanup matches it as a title prefix, so titles
        /// such as tag + " upraveno" go too.
        /// </summary>
        private string tag;

        [TestInitialize]
        public void CreateTag()
        {
            tag = Site.Unique("T");
        }

        [TestCleanup]
        public void DeleteTaggedRows()
        {
            // Comments go first because they are found through the article ids that the second
            // statement removes.
            Site.Sql("DELETE FROM KomentarKniha WHERE ClanekID IN (SELECT ClanekID FROM Clanky WHERE Nadpis LIKE @p0 + '%')", tag);
            Site.Sql("DELETE FROM Clanky WHERE Nadpis LIKE @p0 + '%'", tag);
        }

        [TestMethod]
        public void WriteArticle_WithPicture_WaitsForApprovalAndEditsWithItsText()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceClanku.aspx");
            // The picture is uploaded before the form is posted. The address returned, relative to
            // Administrace, then goes into the text as the img src.
            string picture = browser.UploadPicture(form, "edtrTextZacatek", "test-clanek.png");
            Assert.AreEqual("../GalerieProClanky/test-clanek.png", picture);
            string text = "<p>Úvod <b>tučně</b> <img src=\"" + picture + "\" /></p>";

            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$NadpisTextBox", tag },
                { "$DropDownList1", "3" },
                { "$txtDatumCas", "13.12.2026 10:00" },
                { "$edtrTextZacatek$editortext", text }
            });

            // 302 Found is the redirect after a successful save; on any other status the page's
            // HTML becomes the failure message.
            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            // A new article is stored unapproved, so Schvaleno must read false.
            Assert.AreEqual(false, Site.Sql("SELECT Schvaleno FROM Clanky WHERE Nadpis = @p0", tag));
            int id = (int)Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", tag);
            // Editing: the editor gets the stored text, and the update keeps it.
            WebPage edit = browser.Get("Administrace/VytvoreniEditaceClanku.aspx?id=" + id);
            // The editor's textarea carries the stored HTML encoded, so the bold tag shows up as
            // &lt;b&gt;.
            StringAssert.Contains(edit.Html, "&lt;b&gt;tučně&lt;/b&gt;");
            // Only the title is changed. FormFields posts the textarea decoded, so the stored text
            // must come back from the update with its HTML intact.
            WebPage updated = browser.Submit(edit, "$InsertButton", new Dictionary<string, string> { { "$NadpisTextBox", tag + " upraveno" } });
            Assert.AreEqual(HttpStatusCode.Found, updated.Status, updated.Html);
            StringAssert.Contains((string)Site.Sql("SELECT TextZacatek FROM Clanky WHERE Nadpis = @p0 + ' upraveno'", tag), "<b>tučně</b>");
        }

        [TestMethod]
        public void PictureUpload_RefusesFileWithoutImageExtension()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceClanku.aspx");

            // An .aspx file is refused: the answer carries no address, and nothing under that name
            // can be fetched from GalerieProClanky.
            Assert.AreEqual("", browser.UploadPicture(form, "edtrTextZacatek", "test-clanek.aspx"));
            Assert.AreEqual(HttpStatusCode.NotFound, browser.Get("GalerieProClanky/test-clanek.aspx").Status);
        }

        [TestMethod]
        public void MyArticles_DeletesArticleWithItsComments()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceClanku.aspx");
            browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$NadpisTextBox", tag }, { "$DropDownList1", "1" }, { "$txtDatumCas", "13.12.2026 10:00" }
            });
            int id = (int)Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", tag);
            Site.Sql("INSERT INTO KomentarKniha (Obsah, KomentarNeboKniha, Reakce, ClanekID) VALUES ('komentář', 'False', 'False', @p0)", id);
            WebPage list = browser.Get("Administrace/MojeClanky.aspx");
            // The tempered token (?:(?!</tr>).)* keeps the match inside one table row, so
            // ">novinka<" must sit in the same row as the tag. Singleline lets . span line breaks.
            StringAssert.Matches(list.Html, new Regex(tag + "(?:(?!</tr>).)*>novinka<", RegexOptions.Singleline));

            // The delete link posts back through __doPostBack, so the form is sent with
            // __EVENTTARGET naming that link and with no button.
            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(list, tag) } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.AreEqual(0, Site.Sql("SELECT COUNT(*) FROM Clanky WHERE Nadpis = @p0", tag));
            Assert.AreEqual(0, Site.Sql("SELECT COUNT(*) FROM KomentarKniha WHERE ClanekID = @p0", id));
        }

        [TestMethod]
        public void ApproveArticle_ShowsItOnHomePage()
        {
            // Inserted directly as unapproved, so that it appears on the approval list.
            Site.Sql("INSERT INTO Clanky (Nadpis, TextZacatek, Typ, Schvaleno, Komentare, DatumCas) VALUES (@p0, 'text', 1, 'False', 'False', '2026-12-13 10:00')", tag);
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SchvaleniClanku.aspx");
            // Takes the full name of the approve checkbox from this article's row.
            string box = Regex.Match(Row(list, tag), "name=\"([^\"]*chckbxSchvalit)\"").Groups[1].Value;

            // Posts the way the checkbox's change postback would: the box checked and named as the
            // event target.
            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { box, "on" }, { "__EVENTTARGET", box } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            // Once approved, the article leaves the waiting list and is listed on Default.aspx.
            Assert.IsFalse(after.Html.Contains(tag), "The approved article is still waiting.");
            StringAssert.Contains(browser.Get("Default.aspx").Html, tag);
        }

        [TestMethod]
        public void SearchArticles_FindsArticleAndDeletesItWithItsComments()
        {
            Site.Sql("INSERT INTO Clanky (Nadpis, TextZacatek, Typ, Schvaleno, Komentare) VALUES (@p0, '<p>hledané slovo, Šumava</p>', 3, 'True', 'False')", tag);
            int id = (int)Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", tag);
            Site.Sql("INSERT INTO KomentarKniha (Obsah, KomentarNeboKniha, Reakce, ClanekID) VALUES ('komentář', 'False', 'False', @p0)", id);
            Browser browser = Browser.Admin();
            WebPage search = browser.Get("Administrace/VyhledaniClanku.aspx");
            // The search ignores case, that of Czech letters too.
            StringAssert.Contains(Row(browser.Submit(search, "$Button1", new Dictionary<string, string> { { "$txtVyhledavani", "šumava" } }), tag), ">článek<");

            // The second search posts the original search page again, not the page of the first
            // result.
            WebPage found = browser.Submit(search, "$Button1", new Dictionary<string, string> { { "$txtVyhledavani", "hledané slovo" } });
            StringAssert.Contains(Row(found, tag), ">článek<");
            // The delete link comes from the results page, so the postback carries that page's
            // view state.
            WebPage after = browser.Submit(found, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(found, tag) } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.AreEqual(0, Site.Sql("SELECT COUNT(*) FROM Clanky WHERE Nadpis = @p0", tag));
            Assert.AreEqual(0, Site.Sql("SELECT COUNT(*) FROM KomentarKniha WHERE ClanekID = @p0", id));
        }

        [TestMethod]
        public void StaticPage_EditsOnlyItsText()
        {
            // Typ 4 with only TextPokracovani is the kind of row the static page list shows.
            Site.Sql("INSERT INTO Clanky (Nadpis, TextPokracovani, Typ, Schvaleno, Komentare) VALUES (@p0, '<p>puvodni verze</p>', 4, 'True', 'False')", tag);
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SpravaStatickychStranek.aspx");
            // Static pages link to the editor with sid= instead of id=.
            string link = Regex.Match(Row(list, tag), "href=\"(VytvoreniEditaceClanku\\.aspx\\?sid=\\d+)\"").Groups[1].Value;
            WebPage form = browser.Get("Administrace/" + link);
            StringAssert.Contains(form.Html, "puvodni verze");
            Assert.IsFalse(form.Html.Contains("NadpisTextBox"), "The title of a static page is editable.");

            // Only the continuation text is changed, since the form has no title field for a
            // static page.
            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$edtrTextPokracovani$editortext", "<p>nová <b>verze</b></p>" }
            });

            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            // Saving a static page redirects back to the static page list.
            StringAssert.EndsWith(saved.Location, "/Administrace/SpravaStatickychStranek.aspx");
            StringAssert.Contains((string)Site.Sql("SELECT TextPokracovani FROM Clanky WHERE Nadpis = @p0", tag), "nová <b>verze</b>");
        }

        private static string Row(WebPage page, string text)
        {
            // Returns the whole <tr>…</tr> that holds text. Text goes into the pattern as it
            // stands, so it is read as a regular expression.
            Match row = Regex.Match(page.Html, "<tr>(?:(?!</tr>).)*" + text + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.IsTrue(row.Success, "No row with " + text + ":\n" + page.Html);
            return row.Value;
        }

        private static string DeleteTarget(WebPage page, string text)
        {
            // The link's href calls __doPostBack with the control name in HTML-encoded single
            // quotes. Group 1 is the name ending in lnkSmazat, or "" when the row has no such
            // link.
            return Regex.Match(Row(page, text), "__doPostBack\\(&#39;([^&]*lnkSmazat)&#39;").Groups[1].Value;
        }
    }
}
