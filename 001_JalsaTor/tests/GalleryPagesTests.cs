/*
 * Integration tests that drive the gallery admin pages and the public gallery page through a
 * browser logged in as admin, then check the database rows and the files on disk. Each test makes
 * its names unique with a new GUID, so runs don't collide with each other or with real data. Each
 * test's finally block deletes the rows and folders it made, even when an assertion fails.
 * SiteFolder locates the site on disk where gallery folders are written, and Scalar reads counts
 * and IDs back through Site.Sql.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class GalleryPagesTests
    {
        [TestMethod]
        public void VytvoreniFotogalerie_FirstUploadMakesGalleryWithPhotoAndThumbnail_RefusesUsedNameAndNonImage()
        {
            var browser = Browser.Admin();
            string id = Guid.NewGuid().ToString("N");
            // The test expects the page to derive the folder from the gallery name, "Test <id>"
            // becoming "test_<id>" under Galerie.
            string name = "Test " + id, folder = Path.Combine(SiteFolder(), "Galerie", "test_" + id), driver = Site.Unique("Ridic");
            // The driver's surname is unique, so counting it in the page's HTML finds only this
            // row.
            Site.Sql("INSERT INTO JezdecSpolujezdec (Jmeno, Prijmeni, Role, DatumNarozeni, Enabled) VALUES ('Jan', @p0, 2, @p1, 'True')", driver, new DateTime(1980, 1, 1));
            try
            {
                WebPage page = browser.Get("Administrace/VytvoreniFotogalerie.aspx");
                // A postback keeps the driver once in each of the two lists.
                Assert.AreEqual(2, Regex.Matches(browser.Submit(page, null, null).Html, driver).Count);
                // The first upload carries the gallery name, so it must create the gallery, its
                // photo row and both image files in one request.
                browser.Upload(page, "$AsyncFileUpload1", "a.png", "image/png", Browser.Picture,
                    new Dictionary<string, string> { { "$txtNazevFotogalerie", name } });

                Assert.AreEqual(1, Scalar("SELECT COUNT(*) FROM [Galerie] WHERE [JmenoGalerie] = @p0", name));
                Assert.AreEqual(1, Scalar("SELECT COUNT(*) FROM [Fotografie] INNER JOIN [Galerie] ON [Fotografie].[GalerieID] = [Galerie].[GalerieID] WHERE [JmenoGalerie] = @p0", name));
                Assert.IsTrue(File.Exists(Path.Combine(folder, "a.png")), "photo");
                Assert.IsTrue(File.Exists(Path.Combine(folder, "miniatury", "a.png")), "thumbnail");

                // A new gallery under the same name, and a file that is no image, are refused.
                browser.Upload(page, "$AsyncFileUpload1", "b.png", "image/png", Browser.Picture,
                    new Dictionary<string, string> { { "$txtNazevFotogalerie", name } });
                // The text file is posted with the hidden fields set as for a later upload to the
                // gallery just made, not as a new gallery.
                browser.Upload(page, "$AsyncFileUpload1", "c.txt", "text/plain", Encoding.ASCII.GetBytes("text"),
                    new Dictionary<string, string> { { "$hfAlbumVytvoreno", "1" }, { "$hfNazevAlba", name }, { "$hfNazevNeboZavod", "Nazev" } });
                // Still one row under the name shows the second upload made no duplicate gallery.
                Assert.AreEqual(1, Scalar("SELECT COUNT(*) FROM [Galerie] WHERE [JmenoGalerie] = @p0", name));
                Assert.IsFalse(File.Exists(Path.Combine(folder, "b.png")) || File.Exists(Path.Combine(folder, "c.txt")));
            }
            finally
            {
                // Photos go first because their subquery needs the gallery rows still present.
                Site.Sql("DELETE FROM [Fotografie] WHERE [GalerieID] IN (SELECT [GalerieID] FROM [Galerie] WHERE [JmenoGalerie] = @p0); DELETE FROM [Galerie] WHERE [JmenoGalerie] = @p0", name);
                Site.Sql("DELETE FROM JezdecSpolujezdec WHERE Prijmeni = @p0", driver);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [TestMethod]
        public void SpravaFotogalerii_DeletesGalleryWithItsFolderAndPhotos()
        {
            string id = Guid.NewGuid().ToString("N");
            string name = "Test " + id, folder = Path.Combine(SiteFolder(), "Galerie", id);
            // Fewer thumbnails than photos, as when a thumbnail was not made.
            Directory.CreateDirectory(Path.Combine(folder, "miniatury"));
            foreach (string file in new[] { "a.png", "b.png", "c.png", "miniatury/a.png", "miniatury/b.png" })
            {
                File.WriteAllBytes(Path.Combine(folder, file), Browser.Picture);
            }
            // Typ 'False' marks a photo gallery, as opposed to the 'True' queried for videos in
            // the video test.
            Site.Sql("INSERT INTO [Galerie] ([Vytvoreno], [Typ], [JmenoGalerie], [Slozka]) VALUES (GETDATE(), 'False', @p0, @p1)", name, id);
            int gallery = Scalar("SELECT [GalerieID] FROM [Galerie] WHERE [JmenoGalerie] = @p0", name);
            // Only a.png has a row, so deleting the folder must also remove files the database
            // doesn't list.
            Site.Sql("INSERT INTO [Fotografie] ([GalerieID], [JmenoSouboru]) VALUES (@p0, 'a.png')", gallery);
            try
            {
                var browser = Browser.Admin();
                WebPage page = browser.Get("Administrace/SpravaFotogalerii.aspx");
                // The lazy match takes the first lnkbtnSmazat postback after this gallery's name,
                // not a later row's; Singleline lets it span lines, and &#39; is the HTML-encoded
                // quote around the control ID.
                Match delete = Regex.Match(page.Html, Regex.Escape(name) + "</a>.*?__doPostBack\\(&#39;([^&]*lnkbtnSmazat)&#39;", RegexOptions.Singleline);
                Assert.IsTrue(delete.Success, "No delete link for the gallery:\n" + page.Html);

                // Setting __EVENTTARGET to the captured control ID replays a click on the delete
                // link as a postback.
                WebPage answer = browser.Submit(page, null, new Dictionary<string, string> { { "__EVENTTARGET", delete.Groups[1].Value } });

                Assert.AreEqual(HttpStatusCode.OK, answer.Status, answer.Html);
                Assert.IsFalse(Directory.Exists(folder), "folder");
                Assert.AreEqual(0, Scalar("SELECT COUNT(*) FROM [Galerie] WHERE [GalerieID] = @p0", gallery));
                Assert.AreEqual(0, Scalar("SELECT COUNT(*) FROM [Fotografie] WHERE [GalerieID] = @p0", gallery));
                StringAssert.DoesNotMatch(answer.Html, new Regex(Regex.Escape(name)));
            }
            finally
            {
                Site.Sql("DELETE FROM [Fotografie] WHERE [GalerieID] = @p0; DELETE FROM [Galerie] WHERE [GalerieID] = @p0", gallery);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [TestMethod]
        public void PridaniEditaceVidea_AddsVideoThatGaleriePlays()
        {
            var browser = Browser.Admin();
            string name = "Test " + Guid.NewGuid();
            try
            {
                WebPage page = browser.Get("Administrace/PridaniEditaceVidea.aspx");
                WebPage answer = browser.Submit(page, "$InsertButton", new Dictionary<string, string>
                {
                    { "$JmenoGalerieTextBox", name },
                    { "$SlozkaTextBox", "http://www.youtube.com/watch?v=Ab3_-xyz789" }
                });

                // A 302 means the insert succeeded and redirected to the videos section of the
                // management page.
                Assert.AreEqual(HttpStatusCode.Found, answer.Status, answer.Html);
                StringAssert.EndsWith(answer.Location, "/Administrace/SpravaFotogalerii.aspx#Videa");
                int video = Scalar("SELECT [GalerieID] FROM [Galerie] WHERE [JmenoGalerie] = @p0 AND [Typ] = 'True' AND [PripojenyZavodID] IS NULL", name);
                // The ID from the watch URL, "Ab3_-xyz789", must reach the embed URL whole,
                // including its '_' and '-'.
                StringAssert.Contains(browser.Get("Galerie.aspx?vid=" + video).Html, "src=\"http://www.youtube.com/embed/Ab3_-xyz789?rel=0");
            }
            finally
            {
                Site.Sql("DELETE FROM [Galerie] WHERE [JmenoGalerie] = @p0", name);
            }
        }

        /// <summary>The site root (001_JalsaTor/src), where the galleries are kept.</summary>
        private static string SiteFolder()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until a folder holds start.sh; trimming the
            // trailing '/' makes each step drop a whole folder.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            return Path.Combine(root, "001_JalsaTor", "src");
        }

        /// <summary>The first value of the first row (0 when none); @p0, @p1… are the values.</summary>
        private static int Scalar(string sql, params object[] values)
        {
            return Convert.ToInt32(Site.Sql(sql, values));
        }
    }
}
