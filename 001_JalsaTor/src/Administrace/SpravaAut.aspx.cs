/*
 * Deletes a car when a grid row raises TryDeleteElseDeactivate, and marks the car disabled instead
 * when the delete throws.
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
    public partial class SpravaAut : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Pokus o smazání auta; pokud se smazání nezdaří, auto se deaktivuje
            if (e.CommandName == "TryDeleteElseDeactivate")
            {
                // The row's command argument becomes AutoID for both the delete and the fallback
                // update.
                SqlDataSource1.DeleteParameters["AutoID"].DefaultValue = e.CommandArgument.ToString();

                try
                {
                    SqlDataSource1.Delete();
                }
                catch
                {
                    // Any exception from the first delete lands here; the same delete parameters
                    // now drive an UPDATE that sets Enabled to False.
                    SqlDataSource1.DeleteCommand = "UPDATE [Auto] SET [Enabled] = 'False' WHERE [AutoID] = @AutoID";
                    SqlDataSource1.Delete();
                }
            }

        }
    }
}
