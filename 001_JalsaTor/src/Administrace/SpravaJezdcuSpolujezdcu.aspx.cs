/*
 * Code-behind for the GridView1 list of JezdecSpolujezdec records. It turns each numeric role code
 * into text and handles a custom command that deletes a record, or marks it disabled when the
 * delete fails.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace JalsaTor.Administrace
{
    public partial class SpravaJezdcuSpolujezdcu : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblRole = (Label)e.Row.FindControl("lblRole");
                // Codes 0, 1 and 2 become jezdec, spolujezdec and jezdec i spolujezdec; any other
                // text is left as it is.
                if (lblRole.Text == "0")
                {
                    lblRole.Text = "jezdec";
                    return;
                }

                if (lblRole.Text == "1")
                {
                    lblRole.Text = "spolujezdec";
                    return;
                }

                if (lblRole.Text == "2")
                {
                    lblRole.Text = "jezdec i spolujezdec";
                }
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "TryDeleteElseDeactivate")
            {
                // The command argument carries the row's JezdecSpolujezdecID, which both the
                // delete and the fallback update use.
                SqlDataSource1.DeleteParameters["JezdecSpolujezdecID"].DefaultValue = e.CommandArgument.ToString();

                try
                {
                    SqlDataSource1.Delete();
                }
                catch
                {
                    // When the delete throws, the same data source and id parameter are reused
                    // with the command replaced by an UPDATE that sets Enabled to False; the
                    // replaced command stays in effect for the rest of the request.
                    SqlDataSource1.DeleteCommand = "UPDATE [JezdecSpolujezdec] SET [Enabled] = 'False' WHERE [JezdecSpolujezdecID] = @JezdecSpolujezdecID";
                    SqlDataSource1.Delete();
                }
            }
        }
    }
}
