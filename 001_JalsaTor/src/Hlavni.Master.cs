/*
 * On every request, this master page points three flag links at Google Translate versions of the
 * current URL in English, German and Polish. It also shows the admin link inside LoginView1
 * outside Administrace URLs, and prefixes every page title.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace JalsaTor
{
    public partial class Hlavni : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            lnkVlajkaVelkaBritanie.NavigateUrl = "http://translate.google.com/translate_c?hl=cs&sl=cs&tl=en&u=" + Request.Url.AbsoluteUri;
            lnkVlajkaNemecko.NavigateUrl = "http://translate.google.com/translate_c?hl=cs&sl=cs&tl=de&u=" + Request.Url.AbsoluteUri;
            lnkVlajkaPolsko.NavigateUrl = "http://translate.google.com/translate_c?hl=cs&sl=cs&tl=pl&u=" + Request.Url.AbsoluteUri;

            // FindControl returns null when the LoginView's active template lacks these controls;
            // the catch below then swallows the resulting exception.
            HyperLink lnkDoAdministrace = (HyperLink)LoginView1.FindControl("lnkDoAdministrace");
            Label lblDoAdministrace = (Label)LoginView1.FindControl("lblDoAdministrace");

            try
            {
                // Any URL containing Administrace, whether in the path or the query, leaves both
                // controls with their markup visibility.
                if (!Request.Url.ToString().Contains("Administrace"))
                {
                    lnkDoAdministrace.Visible = true;
                    lblDoAdministrace.Visible = true;
                }
            }
            catch
            {
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // This runs at PreRender, after the content page has set its title, so a title such as
            // "Upravit jezdce/spolujezdce" gets the fixed prefix and " ~ " in front of it.
            this.Page.Header.Title = "WR Motorsport ~ " + this.Page.Header.Title;
        }
    }
}
