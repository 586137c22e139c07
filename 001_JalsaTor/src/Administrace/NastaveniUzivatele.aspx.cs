/*
 * Fills the account labels once, on the first request: the email from the membership user, the
 * first and last name from the profile, and every role name the user has.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace JalsaTor.Administrace
{
    public partial class NastaveniUzivatele : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lblEmail.Text = Membership.GetUser().Email;
                lblJmeno.Text = WebProfile.Current.FirstName;
                lblPrijmeni.Text = WebProfile.Current.LastName;

                // Získání uživatelských rolí
                string[] role = Roles.GetRolesForUser(Membership.GetUser().UserName);
                for (int i = 0; i <= role.Length - 1; i++)
                {
                    // Names are appended with no separator, so roles admin and uzivatel show as
                    // adminuzivatel.
                    lblRole.Text += role[i].ToString(); // Přidávají se role userů
                }
            }
        }
    }
}
