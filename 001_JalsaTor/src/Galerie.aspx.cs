/*
 * Public page that shows one photo gallery in Repeater1, lists other galleries through
 * SqlDataSource2 and SqlDataSource3, and embeds a YouTube player. The fid and vid query values
 * pick the photo gallery and the video. Each adds a GalerieID parameter and rewrites the select
 * commands so the side lists leave that gallery out; Typ 'False' marks photo galleries and 'True'
 * video ones. VypisLinkVidea reads the chosen video, or the newest one, directly from the
 * database. The Repeater handler turns the crew ids in each photo's tooltip into names through
 * VypisJmenoAPrijmeni, one query per id.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;
using System.Data.SqlClient;

namespace JalsaTor
{
    public partial class Galerie : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!String.IsNullOrEmpty(Request.QueryString["fid"]))
                {
                    // A single parameter object reads fid as an Int32 and is added to both
                    // SqlDataSource1 and SqlDataSource2.
                    QueryStringParameter ID = new QueryStringParameter("GalerieID", TypeCode.Int32, "fid");
                    SqlDataSource1.SelectParameters.Add(ID);
                    SqlDataSource2.SelectParameters.Add(ID);

                    // Photo paths are built as Slozka/JmenoSouboru and thumbnails as
                    // Slozka/miniatury/JmenoSouboru; the side list shows the other photo galleries
                    // newest first, each with its photo count.
                    SqlDataSource1.SelectCommand = @"SELECT Galerie.GalerieID, Fotografie.Komentar, Galerie.JmenoGalerie, Fotografie.PrirazenyJezdecID, Fotografie.PrirazenySpolujezdecID, Galerie.Slozka + '/' + Fotografie.JmenoSouboru AS CestaKFotografii, Galerie.Slozka + '/miniatury/' + Fotografie.JmenoSouboru AS CestaKMiniature FROM Fotografie INNER JOIN Galerie ON Fotografie.GalerieID = Galerie.GalerieID WHERE (Fotografie.GalerieID = @GalerieID) AND (Galerie.Typ = 'False')";
                    SqlDataSource2.SelectCommand = @"SELECT GalerieID, Vytvoreno, JmenoGalerie, (SELECT COUNT(*) FROM Fotografie WHERE Fotografie.GalerieID = Galerie.GalerieID) AS PocetFotografii FROM Galerie WHERE (GalerieID <> @GalerieID) AND (Galerie.Typ = 'False') ORDER BY Vytvoreno DESC";
                }

                if (!String.IsNullOrEmpty(Request.QueryString["vid"]))
                {
                    QueryStringParameter ID = new QueryStringParameter("GalerieID", TypeCode.Int32, "vid");
                    SqlDataSource3.SelectParameters.Add(ID);

                    SqlDataSource3.SelectCommand = @"SELECT GalerieID, Vytvoreno, JmenoGalerie FROM Galerie WHERE (GalerieID <> @GalerieID) AND (Galerie.Typ = 'True') ORDER BY Vytvoreno DESC";
                }

                // Each VypisLinkVidea() call runs a new query, so this path queries up to five
                // times; an element is null only when no row was read.
                if (VypisLinkVidea()[0] != null)
                {
                    // odkaz na youtube.com
                    if (VypisLinkVidea()[0].Contains("www.youtube.com"))
                    {
                        YouTubePlayer.Attributes["src"] = "http://www.youtube.com/embed/" + VypisLinkVidea()[0].Substring(VypisLinkVidea()[0].IndexOf("v=") + 2, 11) + "?rel=0&wmode=Opaque";
                        // Format "True" sets the height to 314; otherwise the height attribute is
                        // left untouched.
                        if (VypisLinkVidea()[1] == "True")
                        {
                            YouTubePlayer.Attributes["height"] = "314";
                        }
                    }
                }
                else
                {
                    // vid nebylo nalezeno
                    YouTubePlayer.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns {Slozka, Format} of one video gallery: the one given by vid when present,
        /// otherwise the newest by Vytvoreno. Both elements stay null when no row matches. As a
        /// side effect, lblJmenoVidea receives the gallery name.
        /// </summary>
        protected string[] VypisLinkVidea()
        {
            string connectstring = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string vyberID = @"SELECT GalerieID, VytvorilID, Vytvoreno, Typ, JmenoGalerie, PripojenyZavodID, Slozka, Format FROM Galerie WHERE (GalerieID = (SELECT TOP (1) GalerieID FROM Galerie AS Galerie_1 WHERE (Typ = 'True') ORDER BY Vytvoreno DESC))";

            // klik v bocnim menu pro konkretni video
            if (!String.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                vyberID = @"SELECT GalerieID, VytvorilID, Vytvoreno, Typ, JmenoGalerie, PripojenyZavodID, Slozka, Format FROM Galerie WHERE (GalerieID = @GalerieID) AND (Typ = 'True')";
            }

            string[] vypisOdkazu = new string[2];

            using (SqlConnection conn = new SqlConnection(connectstring))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(vyberID, conn))
                {
                    if (!String.IsNullOrEmpty(Request.QueryString["vid"]))
                    {
                        cmd.Parameters.AddWithValue("@GalerieID", Request.QueryString["vid"]);
                    }

                    // CloseConnection closes the connection when the reader closes, and the using
                    // blocks also dispose it.
                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        vypisOdkazu[0] = dr["Slozka"].ToString();
                        vypisOdkazu[1] = dr["Format"].ToString();
                        lblJmenoVidea.Text = dr["JmenoGalerie"].ToString();
                    }
                    dr.Close();
                    cmd.Dispose();
                }
            }
            return vypisOdkazu;
        }

        /// <summary>
        /// Expects the link's ToolTip to hold two crew ids as "first;second" and its Target to hold
        /// the text used as the title and the Akce label. A ToolTip with no ';' makes IndexOf
        /// return -1, and Substring then throws.
        /// </summary>
        protected void Repeater1_DataBound(object sender, RepeaterItemEventArgs e)
        {
            HyperLink lnkOdkazNaFotku = ((HyperLink)e.Item.FindControl("lnkOdkazNaFotku"));

            string nazevAkce = lnkOdkazNaFotku.Target;

            // do title dam string probehnuti akce a autora
            int pozice = lnkOdkazNaFotku.ToolTip.IndexOf(";");
            int delka = lnkOdkazNaFotku.ToolTip.Length;
            string prvni = lnkOdkazNaFotku.ToolTip.Substring(0, pozice);

            int delkaPromenne = prvni.ToString().Length;
            // The length is the remainder after the ';': for "12;34", delka 5 and delkaPromenne 2
            // give Substring(3, 2) = "34".
            string druha = lnkOdkazNaFotku.ToolTip.Substring(pozice + 1, (delka - delkaPromenne - 1));

            string skutecneJmenoUlozeno = VypisJmenoAPrijmeni(prvni);
            string skutecnePrijmeniUlozeno = VypisJmenoAPrijmeni(druha);

            // The first item's Target becomes the page heading; this must happen before Target is
            // cleared below.
            if (e.Item.ItemIndex == 0)
            {
                lblJmenoGalerie.Text = lnkOdkazNaFotku.Target;
            }

            // If either id resolves to a name, the crew is shown and a missing name appears empty;
            // both branches clear Target so the text is not written out as a link target.
            if (skutecneJmenoUlozeno != null || skutecnePrijmeniUlozeno != null)
            {
                lnkOdkazNaFotku.ToolTip = "Akce: " + nazevAkce + ", Posádka: " + skutecneJmenoUlozeno + " - " + skutecnePrijmeniUlozeno;
                lnkOdkazNaFotku.Target = null;
            }
            else
            {
                lnkOdkazNaFotku.ToolTip = "Akce: " + nazevAkce;
                lnkOdkazNaFotku.Target = null;
            }

            // Every photo of one gallery gets the same rel, for example ColorBox_Galerie_ID7, so
            // they form one group.
            lnkOdkazNaFotku.Attributes.Add("rel", "ColorBox_Galerie_ID" + DataBinder.Eval(e.Item.DataItem, "GalerieID"));
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblPocetFotografii = (Label)e.Row.FindControl("lblPocetFotografii");
                string pocetFotografii = lblPocetFotografii.Text;
                // Counts 1 to 4 take "fotografie"; every other value, including 0 and 5 or more,
                // takes "fotografií".
                if (pocetFotografii == "1" || pocetFotografii == "2" || pocetFotografii == "3" || pocetFotografii == "4")
                {
                    lblPocetFotografii.Text = " (" + pocetFotografii + " fotografie)";
                    return;
                }
                else
                {
                    lblPocetFotografii.Text = " (" + pocetFotografii + " fotografií)";
                    return;
                }
            }
        }

        /// <summary>
        /// Looks up "Prijmeni Jmeno" for one id on its own connection; returns null when no row
        /// matches.
        /// </summary>
        protected string VypisJmenoAPrijmeni(string JezdecSpolujezdecID)
        {
            string connectstring = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;

            string vyber_jmeno = "SELECT [JezdecSpolujezdec].[Prijmeni] + ' ' + [JezdecSpolujezdec].[Jmeno] AS PrijmeniJmeno FROM [JezdecSpolujezdec] WHERE [JezdecSpolujezdec].[JezdecSpolujezdecID] = @JezdecSpolujezdecID";

            string PrijmeniJmeno = null;

            using (SqlConnection conn = new SqlConnection(connectstring))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(vyber_jmeno, conn))
                {
                    cmd.Parameters.AddWithValue("@JezdecSpolujezdecID", JezdecSpolujezdecID);

                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    while (dr.Read())
                    {
                        PrijmeniJmeno = dr["PrijmeniJmeno"].ToString();
                    }
                    dr.Close();
                    cmd.Dispose();
                }
            }

            return PrijmeniJmeno;
        }
    }
}
