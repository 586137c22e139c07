/*
 * Requests pages of the running site and checks three things. Default.aspx carries the parts of
 * both master pages. An anonymous request for an administration page is redirected to login. The
 * administration master's pending count rises by one when a [Clanky] row with Schvaleno false is
 * added.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class MasterPagesTests
    {
        [TestMethod]
        public void DefaultPage_IsServedThroughBothMasters()
        {
            WebPage page = new Browser().Get("Default.aspx");

            Assert.AreEqual(HttpStatusCode.OK, page.Status);
            // Hlavni: the title prefix, the translation flags and the login box.
            StringAssert.Contains(page.Html, "<title>");
            StringAssert.Matches(page.Html, new Regex("<title>\\s*WR Motorsport ~ "));
            // The HTML encodes & as &amp;, and the link ends with the page's own absolute address,
            // built from Site.BaseUrl.
            StringAssert.Contains(page.Html, "translate_c?hl=cs&amp;sl=cs&amp;tl=en&amp;u=" + Site.BaseUrl + "Default.aspx");
            StringAssert.Contains(page.Html, "href=\"Prihlaseni.aspx\"");
            // HlavniVcetneMenu: the public menu.
            StringAssert.Contains(page.Html, "href=\"Posadky.aspx\"");
        }

        [TestMethod]
        public void AdministrationPage_SendsAnonymousUserToLogin()
        {
            WebPage page = new Browser().Get("Administrace/NastaveniUzivatele.aspx");

            Assert.AreEqual(HttpStatusCode.Found, page.Status);
            // Location may be relative, so it is resolved against the requested URL before its
            // start is compared.
            StringAssert.StartsWith(new Uri(page.Url, page.Location).ToString(), Site.BaseUrl + "Prihlaseni.aspx?ReturnUrl=");
        }

        [TestMethod]
        public void AdministrationMaster_ShowsNumberOfUnapprovedArticles()
        {
            var browser = Browser.Admin();
            int before = PendingCount(browser.Get("Administrace/NastaveniUzivatele.aspx"));

            string title = "Test " + Guid.NewGuid();
            // Schvaleno false is the value expected to raise the count by one. The GUID title lets
            // the finally block delete exactly this row, even when the assert fails.
            Site.Sql("INSERT INTO [Clanky] ([Nadpis], [Typ], [Schvaleno], [Komentare]) VALUES (@p0, 1, @p1, @p2)", title, false, false);
            try
            {
                Assert.AreEqual(before + 1, PendingCount(browser.Get("Administrace/NastaveniUzivatele.aspx")));
            }
            finally
            {
                Site.Sql("DELETE FROM [Clanky] WHERE [Nadpis] = @p0", title);
            }
        }

        private static int PendingCount(WebPage page)
        {
            Assert.AreEqual(HttpStatusCode.OK, page.Status, page.Html);
            // Captures the digits N from the link text "schválit (počet čekajících: N)" of the
            // element whose id ends in lnkSchvalitClanek. The id prefix is skipped with [^"]*.
            Match count = Regex.Match(page.Html, "id=\"[^\"]*lnkSchvalitClanek\"[^>]*>schválit \\(počet čekajících: (\\d+)\\)<");
            Assert.IsTrue(count.Success, "No pending count on the page:\n" + page.Html);
            return int.Parse(count.Groups[1].Value);
        }
    }
}
