/*
 * Lists articles in GridView1 and turns their type codes into words. When a row delete succeeds,
 * it removes that article's comments by ClanekID and then rebinds both grids.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JalsaTor.Administrace
{
    public partial class VyhledaniClanku : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Transformace hodnoty z DB "TypClanku" na slovní hodnotu v případě hodnoty z toho sloupce
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblTyp = (Label)e.Row.FindControl("lblTyp");
                // Text 1, 2 or 3 is replaced by its word; anything else, empty text included,
                // becomes Chyba typu!.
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

        protected void GridView1_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            if (e.Exception == null)
            {
                // Keys[0] is the first data key of the deleted row, used as the article ID whose
                // comments are removed.
                SmazPrislusneKomentare(e.Keys[0].ToString());
            }
            // Rebinding runs whether or not the delete failed, so both grids are requeried from
            // the tables.
            GridView1.DataBind();
            GridView2.DataBind();
        }

        protected void SmazPrislusneKomentare(string ClanekID)
        {
            // Mazání komentářů pro daného konkrétní vymazaný článek
            string connString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            // Every KomentarKniha row with this ClanekID is removed; zero matching rows is not an
            // error.
            string cmdText = "DELETE FROM KomentarKniha WHERE ClanekID = @ClanekID";

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // Open must come before ExecuteNonQuery; both using blocks close the connection
                // and command even if the delete throws.
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@ClanekID", ClanekID);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
        }
    }
}
