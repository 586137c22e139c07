/*
 * Drives the administration forms as the administrator, then checks the database rows and the
 * public pages they produce. Setup rows come from NewCar, NewPerson, NewRace and NewResult. These
 * insert the per-test tag as the car's Model, the person's Prijmeni or the race's Nazev, and read
 * back the newest matching id. DeleteTaggedRows finds all those rows again by that tag. Delete
 * links are pressed by posting the __doPostBack target that DeleteTarget pulls out of the list
 * page.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    /// <summary>
    /// The administration of cars, drivers and co-drivers, races and results, as the administrator
    /// uses it. Each test names its rows with its own tag and removes them afterwards.
    /// </summary>
    [TestClass]
    public class TeamAndResultsPagesTests
    {
        /// <summary>
        /// Set fresh before each test by CreateTag. Every helper and every typed name carries it,
        /// so the LIKE patterns in cleanup find this test's rows and no others.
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
            string pattern = "%" + tag + "%";
            // Results go first: any result whose race, person or car carries the tag, so no result
            // is left pointing at a deleted row.
            Site.Sql("DELETE FROM Vysledek WHERE ZavodID IN (SELECT ZavodID FROM Zavod WHERE Nazev LIKE @p0)" +
                " OR JezdecID IN (SELECT JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE Prijmeni LIKE @p0)" +
                " OR AutoID IN (SELECT AutoID FROM Auto WHERE Model LIKE @p0)", pattern);
            Site.Sql("DELETE FROM Zavod WHERE Nazev LIKE @p0", pattern);
            Site.Sql("DELETE FROM JezdecSpolujezdec WHERE Prijmeni LIKE @p0", pattern);
            Site.Sql("DELETE FROM Auto WHERE Model LIKE @p0", pattern);
        }

        [TestMethod]
        public void AddCar_WithUploadedPhoto_IsShownOnTechnika()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/PridaniEditaceAuta.aspx");
            // Uploads the file through the editor's picture upload on this form. The returned
            // relative path is then put into the editor HTML that is saved.
            string photo = browser.UploadPicture(form, "edtrInfo", "test-auto.png");
            Assert.AreEqual("../GalerieProClanky/DatabazeAut/test-auto.png", photo);

            // ModelTextBox takes the tag, so cleanup removes the car this form saves.
            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$ZnackaTextBox", "Škoda" },
                { "$ModelTextBox", tag },
                { "$edtrInfo$editortext", "<p>Popis <img src=\"" + photo + "\" /></p>" }
            });

            // A 302 Found is the success answer; a refused save would come back as a page. The
            // HTML is passed as the failure message.
            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            WebPage technika = browser.Get("Technika.aspx");
            StringAssert.Contains(technika.Html, "Škoda " + tag);
            StringAssert.Contains(technika.Html, "GalerieProClanky/DatabazeAut/test-auto.png");
            Assert.AreEqual(HttpStatusCode.OK, browser.Get("GalerieProClanky/DatabazeAut/test-auto.png").Status);
        }

        [TestMethod]
        public void CarList_DeletingCarUsedByResult_DeactivatesIt()
        {
            int car = NewCar();
            // The result ten days ago uses the car, so deleting the car must only set Enabled
            // false.
            NewResult(NewRace(-10), NewPerson(0), car);
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SpravaAut.aspx");

            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(list, tag) } });

            Assert.AreEqual(HttpStatusCode.OK, after.Status, after.Html);
            Assert.IsFalse(after.Html.Contains(tag), "The deactivated car is still listed.");
            // ExecuteScalar returns the bit column as a bool, hence the comparison with false.
            Assert.AreEqual(false, Site.Sql("SELECT Enabled FROM Auto WHERE AutoID = @p0", car));
        }

        [TestMethod]
        public void AddDriver_WithUploadedPhoto_IsShownOnPosadky()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/PridaniEditaceJezdceSpolujezdce.aspx");
            string photo = browser.UploadPicture(form, "edtrInfo", "test-jezdec.png");
            Assert.AreEqual("../GalerieProClanky/DatabazeJezdcuSpolujezdcu/test-jezdec.png", photo);

            WebPage saved = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$JmenoTextBox", "Jan" },
                { "$PrijmeniTextBox", tag },
                { "$ddlRole", "1" },
                { "$DatumNarozeniTextBox", "24.3.1985" },
                { "$edtrInfo$editortext", "<p><img src=\"" + photo + "\" /></p>" }
            });

            Assert.AreEqual(HttpStatusCode.Found, saved.Status, saved.Html);
            WebPage posadky = browser.Get("Posadky.aspx");
            StringAssert.Contains(posadky.Html, "Jan " + tag);
            StringAssert.Contains(posadky.Html, "GalerieProClanky/DatabazeJezdcuSpolujezdcu/test-jezdec.png");
            Assert.AreEqual(new DateTime(1985, 3, 24), Site.Sql("SELECT DatumNarozeni FROM JezdecSpolujezdec WHERE Prijmeni = @p0", tag));
        }

        [TestMethod]
        public void AddDriver_RefusesEmptyBirthDate()
        {
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/PridaniEditaceJezdceSpolujezdce.aspx");

            WebPage answer = browser.Submit(form, "$InsertButton", new Dictionary<string, string>
            {
                { "$JmenoTextBox", "Jan" }, { "$PrijmeniTextBox", tag }, { "$ddlRole", "0" }, { "$DatumNarozeniTextBox", "" }
            });

            // A refused form answers 200 with the page again instead of a 302. The count confirms
            // no row was written.
            Assert.AreEqual(HttpStatusCode.OK, answer.Status, answer.Html);
            Assert.AreEqual(0, Site.Sql("SELECT COUNT(*) FROM JezdecSpolujezdec WHERE Prijmeni = @p0", tag));
        }

        [TestMethod]
        public void DriverList_ShowsRoleAndDeactivatesDriverUsedByResult()
        {
            int driver = NewPerson(2);
            NewResult(NewRace(-10), driver, NewCar());
            Browser browser = Browser.Admin();
            WebPage list = browser.Get("Administrace/SpravaJezdcuSpolujezdcu.aspx");
            // Role 2 must show as "jezdec i spolujezdec" in the same row as the surname.
            StringAssert.Matches(list.Html, new Regex(tag + "</td>.*?>jezdec i spolujezdec<", RegexOptions.Singleline));

            WebPage after = browser.Submit(list, null, new Dictionary<string, string> { { "__EVENTTARGET", DeleteTarget(list, tag) } });

            Assert.IsFalse(after.Html.Contains(tag), "The deactivated driver is still listed.");
            Assert.AreEqual(false, Site.Sql("SELECT Enabled FROM JezdecSpolujezdec WHERE JezdecSpolujezdecID = @p0", driver));
        }

        [TestMethod]
        public void RaceCalendar_AddsRaceAndListsResults()
        {
            NewResult(NewRace(-10), NewPerson(0), NewCar());
            Browser browser = Browser.Admin();
            WebPage calendar = browser.Get("Administrace/SpravaVysledku.aspx");
            // NewResult stores class place 3 and overall place 5. The row shows the person as
            // "<tag> Petr", surname first.
            StringAssert.Matches(calendar.Html, new Regex(tag + " Petr</td>.*?>3\\. ve třídě, 5\\. celkově<", RegexOptions.Singleline));

            WebPage after = browser.Submit(calendar, "$btnPridat", new Dictionary<string, string>
            {
                { "$txtNazev", tag + " nový" },
                { "$txtDatumOd", "14.5.2026" },
                { "$txtDatumDo", "15.5.2026" },
                { "$ddlTyp", "2" }
            });

            // The date pattern accepts "14.5.2026" or "14.05.2026". Race type 2 must be shown as
            // MMČR.
            StringAssert.Matches(after.Html, new Regex(tag + " nový<.*?>14\\.0?5\\.2026<.*?>MMČR<", RegexOptions.Singleline));
        }

        [TestMethod]
        public void ResultForm_RecordsResultAndRefusesSecondForSameRaceAndDriver()
        {
            int race = NewRace(-10), driver = NewPerson(0), car = NewCar();
            Browser browser = Browser.Admin();
            var result = new Dictionary<string, string>
            {
                { "$ddlZavod", race.ToString() },
                { "$ddlJezdec", driver.ToString() },
                { "$ddlAuto", car.ToString() },
                { "$txtUmisteniTrida", "1" },
                { "$txtUmisteniCelkove", "4" }
            };

            // The same fields are posted twice, each time on a freshly loaded form. The first post
            // must redirect; the second must stay on the page with a message naming the race,
            // which is the tag.
            WebPage first = browser.Submit(browser.Get("Administrace/VytvoreniEditaceVysledku.aspx"), "$InsertButton", result);
            WebPage second = browser.Submit(browser.Get("Administrace/VytvoreniEditaceVysledku.aspx"), "$InsertButton", result);

            Assert.AreEqual(HttpStatusCode.Found, first.Status, first.Html);
            Assert.AreEqual(HttpStatusCode.OK, second.Status);
            StringAssert.Contains(second.Html, "již má z " + tag);
            Assert.AreEqual(1, Site.Sql("SELECT COUNT(*) FROM Vysledek WHERE ZavodID = @p0", race));
        }

        [TestMethod]
        public void ResultForm_Edit_RefusesDriverWhoAlreadyHasResultFromThatRace()
        {
            // Role 2: each is also in the co-driver list, where the result names them.
            int race = NewRace(-10), car = NewCar(), driver = NewPerson(2), other = NewPerson(2);
            int edited = NewResult(race, driver, car);
            NewResult(race, other, car);
            Browser browser = Browser.Admin();
            WebPage form = browser.Get("Administrace/VytvoreniEditaceVysledku.aspx?id=" + edited);
            Assert.IsFalse(form.Html.Contains("(smaz"), "An enabled entry is shown as deleted.");

            WebPage answer = browser.Submit(form, "$UpdateButton", new Dictionary<string, string> { { "$ddlJezdec", other.ToString() } });

            Assert.AreEqual(HttpStatusCode.OK, answer.Status);
            StringAssert.Contains(answer.Html, "již má z " + tag);
            Assert.AreEqual(driver, Site.Sql("SELECT JezdecID FROM Vysledek WHERE VysledekID = @p0", edited));
        }

        /// <summary>The postback target of the delete link in the row that shows <paramref name="text"/>.</summary>
        private static string DeleteTarget(WebPage list, string text)
        {
            // Singleline lets .*? cross lines. Being lazy, it takes the first delete link after
            // the text, i.e. the one in that row. &#39; is the HTML-encoded quote around the
            // __doPostBack target.
            Match link = Regex.Match(list.Html, Regex.Escape(text) + "<.*?__doPostBack\\(&#39;([^&]*lnkbtnSmazat)&#39;", RegexOptions.Singleline);
            Assert.IsTrue(link.Success, "No delete link for " + text + ":\n" + list.Html);
            return link.Groups[1].Value;
        }

        private int NewCar()
        {
            Site.Sql("INSERT INTO Auto (Znacka, Model, Info, Enabled) VALUES ('Ford', @p0, '', 'True')", tag);
            // The newest AutoID with this Model is the row just inserted. Several cars made in one
            // test each get their own id this way.
            return (int)Site.Sql("SELECT MAX(AutoID) FROM Auto WHERE Model = @p0", tag);
        }

        private int NewPerson(int role)
        {
            // Role is an int and goes into the SQL text directly; surname and birth date go in as
            // parameters.
            Site.Sql("INSERT INTO JezdecSpolujezdec (Jmeno, Prijmeni, Role, DatumNarozeni, Info, Enabled) VALUES ('Petr', @p0, " + role + ", @p1, '', 'True')", tag, new DateTime(1980, 1, 1));
            return (int)Site.Sql("SELECT MAX(JezdecSpolujezdecID) FROM JezdecSpolujezdec WHERE Prijmeni = @p0", tag);
        }

        private int NewRace(int days)
        {
            Site.Sql("INSERT INTO Zavod (Nazev, DatumOd, DatumDo, Typ, Enabled) VALUES (@p0, @p1, @p1, 1, 'True')", tag, DateTime.Today.AddDays(days));
            return (int)Site.Sql("SELECT MAX(ZavodID) FROM Zavod WHERE Nazev = @p0", tag);
        }

        private int NewResult(int race, int driver, int car)
        {
            // The same person is stored as both JezdecID and SpolujezdecID, with Dokonceno true,
            // class place 3 and overall place 5.
            Site.Sql("INSERT INTO Vysledek (ZavodID, JezdecID, SpolujezdecID, AutoID, Dokonceno, UmisteniTrida, UmisteniCelkove) VALUES (" +
                race + ", " + driver + ", " + driver + ", " + car + ", 'True', 3, 5)");
            return (int)Site.Sql("SELECT MAX(VysledekID) FROM Vysledek WHERE ZavodID = @p0", race);
        }
    }
}
