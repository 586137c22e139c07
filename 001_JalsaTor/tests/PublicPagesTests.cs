/*
 * Seeds rows straight into the site's database through Site.Sql, fetches or posts pages with
 * Browser, and checks the HTML the public pages render from those rows. Each test makes its names
 * with Site.Unique, so its queries, matches and deletes touch only its own rows, and a finally
 * block removes them even when an assert fails. Posts go through Browser.Submit with the page just
 * received, a button name or null, and field values. Each step continues from the page it returns.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class PublicPagesTests
    {
        [TestMethod]
        public void Default_ListsApprovedArticleAndStrikesPastRace()
        {
            string title = Site.Unique("Clanek"), race = Site.Unique("Zavod");
            // The 'True'/'False' strings are converted by SQL Server to bit values. Typ 3 with
            // Schvaleno 'True' is the kind of row the home page is expected to link to.
            Site.Sql("INSERT INTO Clanky (Nadpis, TextZacatek, Typ, Schvaleno, Komentare, DatumCas) VALUES (@p0, '<p>x</p>', 3, 'True', 'False', @p1)", title, DateTime.Now);
            Site.Sql("INSERT INTO Zavod (Nazev, DatumOd, DatumDo, Typ, Enabled) VALUES (@p0, @p1, @p1, 1, 'True')", race, new DateTime(DateTime.Now.Year, 1, 1));
            try
            {
                // ExecuteScalar returns object, so the id is converted before it is put into the
                // expected link.
                int id = Convert.ToInt32(Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", title));
                string html = new Browser().Get("Default.aspx").Html;

                StringAssert.Contains(html, "href=\"Clanek.aspx?id=" + id + "\"");
                StringAssert.Contains(html, "text-decoration:line-through;\">" + race + "</span>");
            }
            finally
            {
                Site.Sql("DELETE FROM Clanky WHERE Nadpis = @p0", title);
                Site.Sql("DELETE FROM Zavod WHERE Nazev = @p0", race);
            }
        }

        [TestMethod]
        public void Default_GuestbookReplyAppearsUnderItsPostAndAdministratorDeletesIt()
        {
            string post = Site.Unique("Prispevek"), reply = Site.Unique("Reakce");
            var browser = Browser.Admin();
            try
            {
                // The first post stores the top-level post. Its id is read back at the next line,
                // because the reply must name it.
                WebPage page = browser.Submit(browser.Get("Default.aspx"), "$InsertButton", new Dictionary<string, string> { { "$txtObsah", post } });
                object postId = Site.Sql("SELECT PrispevekID FROM KomentarKniha WHERE Obsah = @p0", post);
                page = browser.Submit(page, "$InsertButton", new Dictionary<string, string> { { "$txtObsah", "[Reakce na: " + postId + "] " + reply } });

                // The reply stands in its post's thread (one grid cell), after the post.
                StringAssert.Matches(page.Html, new Regex(post + "</div>(?:(?!</td>).)*>" + reply + "</div>", RegexOptions.Singleline));

                object replyId = Site.Sql("SELECT PrispevekID FROM KomentarKniha WHERE Obsah = @p0 AND Reakce = 'True' AND ReakceNaID = @p1", reply, postId);
                // Captures the name prefix, ending in "$", of the hidden field that holds the
                // reply's id. Appending imgbtnSmazatPrispevek and posting it as __EVENTTARGET
                // presses that item's delete button.
                string item = Regex.Match(page.Html, "name=\"([^\"]*\\$)hfPrispevekID\" value=\"" + replyId + "\"").Groups[1].Value;
                page = browser.Submit(page, null, new Dictionary<string, string> { { "__EVENTTARGET", item + "imgbtnSmazatPrispevek" } });

                Assert.IsFalse(page.Html.Contains(reply), "The deleted reply is still shown");
                StringAssert.Contains(page.Html, post);

                // A reply that is only the marker is taken, with no text.
                page = browser.Submit(page, "$InsertButton", new Dictionary<string, string> { { "$txtObsah", "[Reakce na: " + postId + "]" } });
                Assert.AreEqual(HttpStatusCode.OK, page.Status);
                Assert.IsNotNull(Site.Sql("SELECT PrispevekID FROM KomentarKniha WHERE Reakce = 'True' AND ReakceNaID = @p0", postId), "The reply was not stored");
            }
            finally
            {
                // The subquery catches every reply tied to the post, whatever its stored text, so
                // the marker-only reply is removed too.
                Site.Sql("DELETE FROM KomentarKniha WHERE Obsah = @p0 OR Obsah = @p1 OR ReakceNaID IN (SELECT PrispevekID FROM KomentarKniha WHERE Obsah = @p0)", post, reply);
            }
        }

        [TestMethod]
        public void Clanek_CommentAppearsAndClosedArticleShowsNotice()
        {
            string open = Site.Unique("Otevreny"), closed = Site.Unique("Zavreny"), comment = Site.Unique("Komentar");
            // The article the test treats as open has Komentare 'False', and the closed one at the
            // next line has 'True'. The page is expected to refuse comments when the column is
            // true.
            Site.Sql("INSERT INTO Clanky (Nadpis, Typ, Schvaleno, Komentare) VALUES (@p0, 3, 'True', 'False')", open);
            Site.Sql("INSERT INTO Clanky (Nadpis, Typ, Schvaleno, Komentare) VALUES (@p0, 3, 'True', 'True')", closed);
            var browser = Browser.Admin();
            try
            {
                object openId = Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", open);
                WebPage page = browser.Submit(browser.Get("Clanek.aspx?id=" + openId), "$InsertButton", new Dictionary<string, string> { { "$txtObsah", comment } });

                StringAssert.Contains(page.Html, ">" + comment + "</div>");
                // Both sides are boxed values from ExecuteScalar. Assert.AreEqual compares them
                // with Equals, so equal ids pass. KomentarNeboKniha 'False' is the flag this test
                // expects on an article comment.
                Assert.AreEqual(openId, Site.Sql("SELECT ClanekID FROM KomentarKniha WHERE Obsah = @p0 AND KomentarNeboKniha = 'False'", comment));

                string html = browser.Get("Clanek.aspx?id=" + Site.Sql("SELECT ClanekID FROM Clanky WHERE Nadpis = @p0", closed)).Html;
                StringAssert.Contains(html, "Komentáře k tomuto článku jsou zakázány.");
                // The closed article must render no field named $txtObsah at all, not just a
                // notice.
                Assert.IsFalse(html.Contains("$txtObsah"), "A closed article offers the comment form");

                // id=0 matches no row, and the page must still answer 200.
                Assert.AreEqual(HttpStatusCode.OK, browser.Get("Clanek.aspx?id=0").Status, "An article that does not exist breaks the page");
            }
            finally
            {
                Site.Sql("DELETE FROM KomentarKniha WHERE Obsah = @p0", comment);
                Site.Sql("DELETE FROM Clanky WHERE Nadpis = @p0 OR Nadpis = @p1", open, closed);
            }
        }

        [TestMethod]
        public void Galerie_ShowsPhotosWithCrewInLightboxAndVideo()
        {
            string driver = Site.Unique("Ridic"), codriver = Site.Unique("Navigator"), folder = Site.Unique("Slozka"), video = Site.Unique("Video");
            Site.Sql("INSERT INTO JezdecSpolujezdec (Jmeno, Prijmeni, Role, DatumNarozeni, Enabled) VALUES ('Jan', @p0, 0, @p2, 'True'), ('Petr', @p1, 1, @p2, 'True')", driver, codriver, new DateTime(1980, 1, 1));
            // Typ 'False' makes a photo gallery whose Slozka is the folder name. Typ 'True' makes
            // a video whose Slozka holds a YouTube watch URL.
            Site.Sql("INSERT INTO Galerie (Vytvoreno, Typ, JmenoGalerie, PripojenyZavodID, Slozka, Format) VALUES (@p0, 'False', @p1, NULL, @p1, 'False'), (@p0, 'True', @p2, NULL, 'http://www.youtube.com/watch?v=abcdefghijk', 'False')", DateTime.Now, folder, video);
            object photos = Site.Sql("SELECT GalerieID FROM Galerie WHERE JmenoGalerie = @p0", folder), videoId = Site.Sql("SELECT GalerieID FROM Galerie WHERE JmenoGalerie = @p0", video);
            // a.jpg gets both people through subqueries on their unique surnames. b.jpg, at the
            // next line, gets neither, so the two captions can be told apart.
            Site.Sql("INSERT INTO Fotografie (GalerieID, PrirazenyJezdecID, PrirazenySpolujezdecID, Komentar, JmenoSouboru) SELECT @p0, (SELECT JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE Prijmeni = @p1), (SELECT JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE Prijmeni = @p2), '', 'a.jpg'", photos, driver, codriver);
            Site.Sql("INSERT INTO Fotografie (GalerieID, PrirazenyJezdecID, PrirazenySpolujezdecID, Komentar, JmenoSouboru) VALUES (@p0, NULL, NULL, '', 'b.jpg')", photos);
            try
            {
                string html = new Browser().Get("Galerie.aspx?fid=" + photos).Html;

                // The caption puts the surname before the first name, e.g. "Ridicxxxx Jan -
                // Navigatorxxxx Petr". rel carries the gallery id, and href points into
                // Galerie/<folder>/.
                StringAssert.Contains(html, "title=\"Akce: " + folder + ", Posádka: " + driver + " Jan - " + codriver + " Petr\" rel=\"ColorBox_Galerie_ID" + photos + "\" href=\"Galerie/" + folder + "/a.jpg\"");
                // With no crew set, the caption stops after the Akce part.
                StringAssert.Contains(html, "title=\"Akce: " + folder + "\" rel=\"ColorBox_Galerie_ID" + photos + "\" href=\"Galerie/" + folder + "/b.jpg\"");
                // The 11-character video id from the watch URL must come out in an embed URL with
                // rel=0 and wmode=Opaque.
                StringAssert.Contains(new Browser().Get("Galerie.aspx?vid=" + videoId).Html, "src=\"http://www.youtube.com/embed/abcdefghijk?rel=0&amp;wmode=Opaque\"");
            }
            finally
            {
                // Photos go first, then galleries, then people, so no row is left pointing at a
                // deleted one.
                Site.Sql("DELETE FROM Fotografie WHERE GalerieID = @p0", photos);
                Site.Sql("DELETE FROM Galerie WHERE GalerieID = @p0 OR GalerieID = @p1", photos, videoId);
                Site.Sql("DELETE FROM JezdecSpolujezdec WHERE Prijmeni = @p0 OR Prijmeni = @p1", driver, codriver);
            }
        }

        [TestMethod]
        public void Posadky_ShowsDriverWithRoleRaceCountAndCoDriver()
        {
            string driver = Site.Unique("Ridic"), codriver = Site.Unique("Navigator"), race = Site.Unique("Zavod");
            Site.Sql("INSERT INTO JezdecSpolujezdec (Jmeno, Prijmeni, Role, DatumNarozeni, Enabled) VALUES ('Jan', @p0, 0, @p2, 'True'), ('Petr', @p1, 1, @p2, 'True')", driver, codriver, new DateTime(1980, 1, 1));
            // A result at a 2020 race, marked finished with Dokonceno 'True', gives the driver a
            // race count of 1.
            Site.Sql("INSERT INTO Zavod (Nazev, DatumOd, DatumDo, Typ, Enabled) VALUES (@p0, @p1, @p1, 1, 'True')", race, new DateTime(2020, 5, 1));
            Site.Sql("INSERT INTO Vysledek (ZavodID, JezdecID, SpolujezdecID, Dokonceno) SELECT (SELECT ZavodID FROM Zavod WHERE Nazev = @p0), (SELECT JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE Prijmeni = @p1), (SELECT JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE Prijmeni = @p2), 'True'", race, driver, codriver);
            try
            {
                string html = new Browser().Get("Posadky.aspx").Html;

                // Each (?:(?!class="posadka").)* gap stops at the next crew block. So the role
                // "jezdec", the count "1 (P% z celkových N)" and co-driver Petr must all sit in
                // the driver's own block.
                StringAssert.Matches(html, new Regex("Jan " + driver + " \\(<span[^>]*>jezdec</span>\\)(?:(?!class=\"posadka\").)*lblPocetZavodu\">1 \\(\\d+% z celkových \\d+\\)(?:(?!class=\"posadka\").)*lblSpolujezdci\">Petr " + codriver + "</span>", RegexOptions.Singleline));
            }
            finally
            {
                Site.Sql("DELETE FROM Vysledek WHERE ZavodID = (SELECT ZavodID FROM Zavod WHERE Nazev = @p0)", race);
                Site.Sql("DELETE FROM Zavod WHERE Nazev = @p0", race);
                Site.Sql("DELETE FROM JezdecSpolujezdec WHERE Prijmeni = @p0 OR Prijmeni = @p1", driver, codriver);
            }
        }

        [TestMethod]
        public void Technika_ListsEnabledCarsOnly()
        {
            string car = Site.Unique("Auto"), retired = Site.Unique("Vyrazene");
            Site.Sql("INSERT INTO Auto (Znacka, Model, Info, Enabled) VALUES (@p0, 'R5', '<p>info</p>', 'True'), (@p1, 'R5', '', 'False')", car, retired);
            try
            {
                string html = new Browser().Get("Technika.aspx").Html;

                StringAssert.Contains(html, "<h3>" + car + " R5</h3>");
                Assert.IsFalse(html.Contains(retired), "A deactivated car is listed");
            }
            finally
            {
                Site.Sql("DELETE FROM Auto WHERE Znacka = @p0 OR Znacka = @p1", car, retired);
            }
        }

        [TestMethod]
        public void Partneri_ShowsThePartnersStaticPage()
        {
            string text = Site.Unique("Partner");
            Site.Sql("INSERT INTO Clanky (Nadpis, TextPokracovani, Typ, Schvaleno, Komentare, DatumCas) VALUES ('Partneři', @p0, 4, 'True', 'False', @p1)", "<p>" + text + "</p>", DateTime.Now);
            try
            {
                StringAssert.Contains(new Browser().Get("Partneri.aspx").Html, "<p>" + text + "</p>");
            }
            finally
            {
                Site.Sql("DELETE FROM Clanky WHERE TextPokracovani = @p0", "<p>" + text + "</p>");
            }
        }
    }
}
