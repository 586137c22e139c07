/*
 * Code-behind for a page that adds or edits an entry whose Typ is true, through FormView1 and
 * SqlDataSource1. A query-string id switches it to edit mode on the first request, and success or
 * cancel returns to the #Videa section of SpravaFotogalerii.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace JalsaTor.Administrace
{
    public partial class PridaniEditaceVidea : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every request, so the creator id and Typ are always set before an
            // insert. The creator is the logged-in member's provider key, and Typ is the string
            // "True". GetUser returns null when no one is logged in, in which case this line
            // throws.
            SqlDataSource1.InsertParameters["VytvorilID"].DefaultValue = Membership.GetUser().ProviderUserKey.ToString();
            SqlDataSource1.InsertParameters["Typ"].DefaultValue = true.ToString();
            
            if (!IsPostBack)
            {
                if (!String.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    FormView1.DefaultMode = FormViewMode.Edit;
                }
            }
        }

        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            // The creation time is the server's local time, formatted by the current culture,
            // taken when the insert starts.
            SqlDataSource1.InsertParameters["Vytvoreno"].DefaultValue = DateTime.Now.ToString();
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            if (e.Exception == null)
            {
                Response.Redirect("~/Administrace/SpravaFotogalerii.aspx#Videa");
            }
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            if (e.Exception == null)
            {
                Response.Redirect("~/Administrace/SpravaFotogalerii.aspx#Videa");
            }
        }

        protected void FormView1_ItemCommand(object sender, FormViewCommandEventArgs e)
        {
            if (String.Equals("cancel", e.CommandName, StringComparison.OrdinalIgnoreCase))
            {
                Response.Redirect("~/Administrace/SpravaFotogalerii.aspx#Videa");
            }
        }
    }
}
