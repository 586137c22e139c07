/*
 * Labels the admin menu's approve link with the number of articles still awaiting approval. During
 * PreRender, users in neither checked role get the link inside LoginView8 relabelled. The count
 * comes from PocetClankuKeSchvaleni, which queries the Clanky table through the JalsaTor
 * connection string on every such request.
 */
namespace JalsaTor.Administrace
{
    #region

    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    #endregion

    public partial class HlavniVcetneAdminMenu : MasterPage
    {
        protected void Page_Load(object sender, EventArgs e) { }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Zobrazit pocet dosud neschvalenych clanku u odkazu schvalit clanek
            if (Roles.IsUserInRole("uzivatel")) return;
            // Either role returns early, so the count query runs only for users in neither role.
            if (Roles.IsUserInRole("redaktor")) return;
            // The link sits inside a LoginView template, so it is found by id at run time rather
            // than through a designer field.
            var lks = (HyperLink) LoginView8.FindControl("lnkSchvalitClanek");
            lks.Text = "schválit (počet čekajících: " + PocetClankuKeSchvaleni() + ")";
        }

        protected string PocetClankuKeSchvaleni()
        {
            // Spocitat pocet vsech clanku Schvaleno False a vratit jako retezec
            String strConnect = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            const string strSql =
                "SELECT COUNT(*) AS PocetClanku FROM [Clanky] WHERE ([Schvaleno] = 'False')";
            string PocetClanku = null;

            using (var conn = new SqlConnection(strConnect))
            {
                conn.Open();

                using (var cmd = new SqlCommand(strSql, conn))
                {
                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // COUNT(*) without GROUP BY yields one row, so the loop assigns once; for
                    // example, four pending articles give "4".
                    while (dr.Read())
                    {
                        PocetClanku = dr["PocetClanku"].ToString();
                    }
                    dr.Close();
                    cmd.Dispose();
                }
            }

            return PocetClanku;
        }
    }
}
