using System;
using System.Collections.Generic;
using System.Data.SqlClient;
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
        /// <summary>A 2×2 PNG.</summary>
        private static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4IScHRAwQCgAfJgQRoo8irwAAAABJRU5ErkJggg==");

        private string tag;

        [TestInitialize]
        public void CreateTag()
        {
            tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        [TestCleanup]
        public void DeleteTaggedRows()
        {
            Execute("DELETE FROM KomentarKniha WHERE ClanekID IN (SELECT ClanekID FROM Clanky WHERE Nadpis LIKE @t + '%')", 0);
            Execute("DELETE FROM Clanky WHERE Nadpis LIKE @t + '%'", 0);
        }

        [TestMethod]
        public void WriteArticle_WithPicture_WaitsForApprovalAndEditsWithItsText()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceClanku.aspx");
            string picture = UploadPicture(browser, form, "test-clanek.png");
            Assert.AreEqual("../GalerieProClanky/test-clanek.png", picture);
            string text = "<p>Úvod <b>tučně</b> <img src=\"" + picture + "\" /></p>";

            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$NadpisTextBox", tag },
                { "$DropDownList1", "3" },
                { "$txtDatumCas", "13.12.2026 10:00" },
                { "$edtrTextZacatek$editortext", text }
            });

            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            Assert.AreEqual(false, Scalar("SELECT Schvaleno FROM Clanky WHERE Nadpis = @t"));
            int id = (int)Scalar("SELECT ClanekID FROM Clanky WHERE Nadpis = @t");
            // Editing: the editor gets the stored text, and the update keeps it.
            WebPage edit = browser.Get("Administrace/VytvoreniEditaceClanku.aspx?id=" + id);
            StringAssert.Contains(edit.Html, "&lt;b&gt;tučně&lt;/b&gt;");
            WebPage updated = browser.Submit(edit, "$InsertButton", new Dictionary<string, string> { { "$NadpisTextBox", tag + " upraveno" } });
            Assert.AreEqual(HttpStatusCode.Found, updated.Status, updated.Html);
            StringAssert.Contains((string)Scalar("SELECT TextZacatek FROM Clanky WHERE Nadpis = @t + ' upraveno'"), "<b>tučně</b>");
        }

        [TestMethod]
        public void PictureUpload_RefusesFileWithoutImageExtension()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceClanku.aspx");

            Assert.AreEqual("", UploadPicture(browser, form, "test-clanek.aspx"));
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
            int id = (int)Scalar("SELECT ClanekID FROM Clanky WHERE Nadpis = @t");
            Execute("INSERT INTO KomentarKniha (Obsah, KomentarNeboKniha, Reakce, ClanekID) VALUES ('komentář', 'False', 'False', @t)", id);
            WebPage list = browser.Get("Administrace/MojeClanky.aspx");
            StringAssert.Matches(list.Html, new Regex(tag + "(?:(?!</tr>).)*>novinka<", RegexOptions.Singleline));

            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(list, tag) } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.AreEqual(0, Scalar("SELECT COUNT(*) FROM Clanky WHERE Nadpis = @t"));
            Assert.AreEqual(0, Count("SELECT COUNT(*) FROM KomentarKniha WHERE ClanekID = @t", id));
        }

        [TestMethod]
        public void ApproveArticle_ShowsItOnHomePage()
        {
            Execute("INSERT INTO Clanky (Nadpis, TextZacatek, Typ, Schvaleno, Komentare, DatumCas) VALUES (@t, 'text', 1, 'False', 'False', '2026-12-13 10:00')", 0);
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SchvaleniClanku.aspx");
            string box = Regex.Match(Row(list, tag), "name=\"([^\"]*chckbxSchvalit)\"").Groups[1].Value;

            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { box, "on" }, { "__EVENTTARGET", box } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.IsFalse(after.Html.Contains(tag), "The approved article is still waiting.");
            StringAssert.Contains(browser.Get("Default.aspx").Html, tag);
        }

        [TestMethod]
        public void SearchArticles_FindsArticleAndDeletesItWithItsComments()
        {
            Execute("INSERT INTO Clanky (Nadpis, TextZacatek, Typ, Schvaleno, Komentare) VALUES (@t, '<p>hledané slovo, Šumava</p>', 3, 'True', 'False')", 0);
            int id = (int)Scalar("SELECT ClanekID FROM Clanky WHERE Nadpis = @t");
            Execute("INSERT INTO KomentarKniha (Obsah, KomentarNeboKniha, Reakce, ClanekID) VALUES ('komentář', 'False', 'False', @t)", id);
            Browser browser = Browser.Admin();
            WebPage search = browser.Get("Administrace/VyhledaniClanku.aspx");
            // The search ignores case, that of Czech letters too.
            StringAssert.Contains(Row(browser.Submit(search, "$Button1", new Dictionary<string, string> { { "$txtVyhledavani", "šumava" } }), tag), ">článek<");

            WebPage found = browser.Submit(search, "$Button1", new Dictionary<string, string> { { "$txtVyhledavani", "hledané slovo" } });
            StringAssert.Contains(Row(found, tag), ">článek<");
            WebPage after = browser.Submit(found, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(found, tag) } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.AreEqual(0, Scalar("SELECT COUNT(*) FROM Clanky WHERE Nadpis = @t"));
            Assert.AreEqual(0, Count("SELECT COUNT(*) FROM KomentarKniha WHERE ClanekID = @t", id));
        }

        [TestMethod]
        public void StaticPage_EditsOnlyItsText()
        {
            Execute("INSERT INTO Clanky (Nadpis, TextPokracovani, Typ, Schvaleno, Komentare) VALUES (@t, '<p>puvodni verze</p>', 4, 'True', 'False')", 0);
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SpravaStatickychStranek.aspx");
            string link = Regex.Match(Row(list, tag), "href=\"(VytvoreniEditaceClanku\\.aspx\\?sid=\\d+)\"").Groups[1].Value;
            WebPage form = browser.Get("Administrace/" + link);
            StringAssert.Contains(form.Html, "puvodni verze");
            Assert.IsFalse(form.Html.Contains("NadpisTextBox"), "The title of a static page is editable.");

            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$edtrTextPokracovani$editortext", "<p>nová <b>verze</b></p>" }
            });

            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            StringAssert.EndsWith(saved.Location, "/Administrace/SpravaStatickychStranek.aspx");
            StringAssert.Contains((string)Scalar("SELECT TextPokracovani FROM Clanky WHERE Nadpis = @t"), "nová <b>verze</b>");
        }

        /// <summary>
        /// Sends a picture as the first editor's image picker does; its script names the file's
        /// form field in __EVENTARGUMENT. Returns the address the page answers, or "".
        /// </summary>
        private static string UploadPicture(Browser browser, WebPage form, string fileName)
        {
            string picker = Regex.Match(form.Html, "id=\"([^\"]*_edtrTextZacatek)\"").Groups[1].Value + "_imagepicker";
            WebPage answer = browser.Upload(form, "__EVENTARGUMENT", fileName, "image/png", Picture, new Dictionary<string, string>
            {
                { "__EVENTTARGET", picker + "_fileupload" },
                { "__EVENTARGUMENT", "{\"clientSidePath\":\"" + fileName + "\",\"id\":\"__EVENTARGUMENT\"}" }
            });
            Assert.AreEqual(HttpStatusCode.OK, answer.Status, answer.Html);
            return Regex.Match(answer.Html, "\"messageFromServer\":\"([^\"]*)\"").Groups[1].Value.Replace("\\/", "/");
        }

        private static string Row(WebPage page, string text)
        {
            Match row = Regex.Match(page.Html, "<tr>(?:(?!</tr>).)*" + text + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.IsTrue(row.Success, "No row with " + text + ":\n" + page.Html);
            return row.Value;
        }

        private static string DeleteTarget(WebPage page, string text)
        {
            return Regex.Match(Row(page, text), "__doPostBack\\(&#39;([^&]*lnkSmazat)&#39;").Groups[1].Value;
        }

        private object Scalar(string sql)
        {
            using (SqlConnection db = Site.OpenDatabase())
            {
                var command = new SqlCommand(sql, db);
                command.Parameters.AddWithValue("@t", tag);
                return command.ExecuteScalar();
            }
        }

        private int Count(string sql, int id)
        {
            using (SqlConnection db = Site.OpenDatabase())
            {
                var command = new SqlCommand(sql, db);
                command.Parameters.AddWithValue("@t", id);
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>Runs SQL with @t = the tag, or = <paramref name="id"/> when it is not 0.</summary>
        private void Execute(string sql, int id)
        {
            using (SqlConnection db = Site.OpenDatabase())
            {
                var command = new SqlCommand(sql, db);
                command.Parameters.AddWithValue("@t", id == 0 ? (object)tag : id);
                command.ExecuteNonQuery();
            }
        }
    }
}
