/*
 * Decorates each rider item in the repeater. The race count gets its share of the overall total,
 * the birth date gets an age, the co-driver names come from a separate query, and the numeric role
 * becomes a word. VypisSpolujezdce opens its own connection for each call and joins the names with
 * HTML line breaks.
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

namespace JalsaTor
{
    public partial class Posadky : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data item, so only Item and
            // AlternatingItem rows are processed.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Label lblPocetZavodu = (Label)e.Item.FindControl("lblPocetZavodu");
                // PocetCelkem - počet závodů všech jezdců jako 100%; v DB se jedná o aliasový název pro tento sloupec
                string pocetCelkem = (DataBinder.Eval(e.Item.DataItem, "PocetCelkem").ToString());

                string procenta = null;

                // V případě situace při 0 počtu závodů bude zobrazeno 0%; jinak se vtvoří proměnná obsahující počet závodů v procentech
                if (int.Parse(pocetCelkem) != 0 && int.Parse(lblPocetZavodu.Text) != 0)
                {
                    // Integer division truncates: 7 races of 40 gives 700 / 40 = 17, so the label
                    // reads 7 (17% z celkových 40). A zero in either count skips this branch and
                    // shows 0%, which also avoids dividing by zero.
                    int pocetProcenta = (100 * int.Parse(lblPocetZavodu.Text)) / int.Parse(pocetCelkem);

                    procenta = pocetProcenta.ToString() + "%";
                }
                else
                {
                    procenta = "0%";
                }

                // Připočítání procent k hodnotě závodů
                lblPocetZavodu.Text = lblPocetZavodu.Text + " (" + procenta + " z celkových " + pocetCelkem + ")";

                Label lblDatumNarozeni = (Label)e.Item.FindControl("lblDatumNarozeni");
                DateTime dnesniDatum = DateTime.Now;
                // The label holds the birth date as bound from the data, parsed with the current
                // culture.
                DateTime datumVypoctu = DateTime.Parse(lblDatumNarozeni.Text);
                
                // Get TotalDays
                TimeSpan ts = dnesniDatum.Date - datumVypoctu.Date;
                // Both sides are reduced to dates only, so TotalDays is a whole number of days.
                double dagys = ts.TotalDays;

                // Substring z věku pro výpis pouze dvoučíslového data věku
                string vek = ((int.Parse(dagys.ToString()) / 365.2425).ToString()).Substring(0, 2);

                // The age text is the first two characters of days / 365.2425: 9500 days gives
                // 26.01..., so 26. lblDatumNarozeniVek is the same label object, so the age is
                // appended to the date.
                Label lblDatumNarozeniVek = lblDatumNarozeni;
                lblDatumNarozeniVek.Text = lblDatumNarozeniVek.Text + " (" + vek + " let)";

                // Výpis spolujezdců daného jezdce
                Label lblSpolujezdci = (Label)e.Item.FindControl("lblSpolujezdci");
                // The co-driver query runs here and again in the check below. A null or empty
                // result hides the list and blanks its heading.
                lblSpolujezdci.Text = VypisSpolujezdce(DataBinder.Eval(e.Item.DataItem, "JezdecSpolujezdecID").ToString());

                if (String.IsNullOrEmpty(VypisSpolujezdce(DataBinder.Eval(e.Item.DataItem, "JezdecSpolujezdecID").ToString())))
                {
                    lblSpolujezdci.Visible = false;
                    Label lblSpolujezdciNaz = (Label)e.Item.FindControl("lblSpolujezdciNadpis");
                    lblSpolujezdciNaz.Text = "";
                }

                // Nastavování informace o roli profilu v Repeateru dle dané role
                Label lblPozice = (Label)e.Item.FindControl("lblPozice");
                // Roles 0, 1 and 2 become words; any other value leaves the label as bound.
                if (DataBinder.Eval(e.Item.DataItem, "Role").ToString() == "0")
                {
                    lblPozice.Text = "jezdec";
                }
                else if (DataBinder.Eval(e.Item.DataItem, "Role").ToString() == "1")
                {
                    lblPozice.Text = "spolujezdec";
                }
                else if (DataBinder.Eval(e.Item.DataItem, "Role").ToString() == "2")
                {
                    lblPozice.Text = "jezdec i spolujezdec";
                }
            }
        }

        // Vypis spolujezdce
        protected string VypisSpolujezdce(string JezdecSpolujezdecID)
        {
            string connString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            // DISTINCT lists each co-driver once, even when paired with this rider in several
            // results.
            string cmdText = "SELECT DISTINCT JezdecSpolujezdec.Jmeno + ' ' + JezdecSpolujezdec.Prijmeni AS Spolujezdci FROM Vysledek INNER JOIN JezdecSpolujezdec ON Vysledek.SpolujezdecID = JezdecSpolujezdec.JezdecSpolujezdecID WHERE Vysledek.JezdecID = @JezdecSpolujezdecID";
            // Stays null when the rider has no results, which the caller treats as having no
            // co-drivers.
            string VypisVystupu = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@JezdecSpolujezdecID", JezdecSpolujezdecID);
                    // CloseConnection makes dr.Close also close the connection.
                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    int pocet = 0;

                    while (dr.Read())
                    {
                        // Nastavení vkládání odřádkování mezi jednotlivé složky
                        if (pocet == 0)
                        {
                            // The first name goes in with no leading break; += on a null string
                            // yields just the name.
                            VypisVystupu += dr["Spolujezdci"].ToString();
                            pocet++;
                        }
                        else
                        {
                            VypisVystupu = VypisVystupu + "<br />" + dr["Spolujezdci"].ToString();
                            pocet++;
                        }
                    }

                    dr.Close();
                    cmd.Dispose();
                }
            }

            return VypisVystupu;
        }
    }
}
