/*
 * On a failed login, when the account exists but is not approved, replaces the failure text with a
 * deactivation notice that links by mail to the administrator account's address, with a
 * reactivation request as the subject. Any other failure keeps the existing failure text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace JalsaTor
{
    public class Prihlaseni : System.Web.UI.Page
    {
        protected Login Login1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Login1_LoginError(object sender, EventArgs e)
        {
            // Get the user who failed to log in
            MembershipUser user = Membership.GetUser(Login1.UserName);
            // GetUser returns null for an unknown user name, and the failure text is then left
            // unchanged.
            if (user != null)
            {
                if (!user.IsApproved)
                {
                    // The "@" becomes "%40" in the link target and "(zavináč)" in the visible
                    // text; the subject and the visible text are HTML-encoded.
                    Login1.FailureText = "chyba: ...Váš účet je deaktivovaný, o obnovení si zažádejte na "
                       + "<a href='mailto:" + Membership.GetUser("administrator").Email.Replace("@", "%40") + "?subject="
                       + Server.HtmlEncode("Žádost o znovuaktivaci uživatele: " + Login1.UserName) + "'"
                       + " style='color: Red;'>" + Server.HtmlEncode(Membership.GetUser("administrator").Email.Replace("@", "(zavináč)")) + "</a>";
                }
            }
        }
    }
}
