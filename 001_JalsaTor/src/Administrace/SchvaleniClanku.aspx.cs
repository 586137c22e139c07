/*
 * Lists articles for approval in a grid. While the grid binds, each data row's numeric type code
 * is replaced by a Czech label. Ticking a row's checkbox sets that article's Schvaleno column to
 * true in the database and rebinds the grid so the row shows the new state. The approval takes the
 * article id from a hidden field in the same row as the checkbox.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace JalsaTor.Administrace
{
    public class SchvaleniClanku : System.Web.UI.Page
    {
        protected SqlDataSource SqlDataSource1;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no lblTyp, so only data rows are translated.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblTyp = (Label)e.Row.FindControl("lblTyp");

                // The label arrives holding the raw type code as text; for example "2" becomes
                // "tisk. zpr.", and any other value, including an empty one, shows the error text.
                switch (lblTyp.Text)
                {
                    case "1":
                        lblTyp.Text = "novinka";
                        break;
                    case "2":
                        lblTyp.Text = "tisk. zpr.";
                        break;
                    case "3":
                        lblTyp.Text = "článek";
                        break;
                    default:
                        lblTyp.Text = "Chyba typu!";
                        break;
                }
            }
        }

        protected void chckbxSchvalit_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chckbx = (CheckBox)sender;
            // The checkbox sits in a table cell inside the row, so two Parent steps reach the
            // GridViewRow; any other nesting in the template would make this cast fail.
            GridViewRow row = (GridViewRow)chckbx.Parent.Parent;
            HiddenField hdnFieldID = (HiddenField)row.FindControl("hfSchvalit");

            Schval(hdnFieldID.Value);
            // Rebinding reloads the rows after the update so the grid shows the changed Schvaleno
            // value.
            GridView1.DataBind();
        }

        /// <summary>
        /// Updates the one article whose ClanekID matches; an id that matches no row changes
        /// nothing and raises no error.
        /// </summary>
        protected void Schval(string ClanekID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = "UPDATE [Clanky] SET [Schvaleno] = 'True' WHERE ([ClanekID] = @ClanekID)";

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    // A null id is sent as DBNull, and an equality test against NULL matches no
                    // row.
                    command.Parameters.AddWithValue("@ClanekID", (object)ClanekID ?? DBNull.Value);
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
        }
    }
}
