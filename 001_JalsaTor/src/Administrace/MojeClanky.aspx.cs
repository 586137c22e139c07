/*
 * Lists the signed-in member's articles and cleans up after deletions. On first load the data
 * source is filtered by the current user's provider key. Each data row's numeric type code is
 * shown as a readable label. After a row is deleted successfully, that article's comments are
 * removed with a separate parameterized delete.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace JalsaTor.Administrace
{
    public partial class MojeClanky : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Membership.GetUser() gives the signed-in user, so this expects an authenticated
                // request; the key is passed as a string.
                SqlDataSource2.SelectParameters.Add("AutorID", System.Data.DbType.String, Membership.GetUser().ProviderUserKey.ToString());
            }
        }
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblStav = (Label)e.Row.FindControl("lblTyp");
                // Codes "1", "2" and "3" map to labels; any other value, such as "4" or an empty
                // text, shows an error label instead.
                switch (lblStav.Text)
                {
                    case "1":
                        lblStav.Text = "novinka";
                        break;
                    case "2":
                        lblStav.Text = "tisk. zpr.";
                        break;
                    case "3":
                        lblStav.Text = "článek";
                        break;
                    default:
                        lblStav.Text = "Chyba typu!";
                        break;
                }
            }
        }
        protected void GridView1_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            // Comments are removed only after the article delete succeeds, so a failed delete
            // leaves them in place.
            if (e.Exception == null)
            {
                SmazPrislusneKomentare(e.Keys[0].ToString());
            }
        }
        protected void SmazPrislusneKomentare(string ClanekID)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String insertString = "DELETE FROM KomentarKniha WHERE ClanekID = @ClanekID";

            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                myConnection.Open();

                using (SqlCommand myCommand = new SqlCommand(insertString, myConnection))
                {
                    // A null ID is sent as DBNull.
                    myCommand.Parameters.AddWithValue("@ClanekID", (object)ClanekID ?? DBNull.Value);
                    myCommand.ExecuteNonQuery();
                    myCommand.Dispose();
                }
            }
        }
    }
}
