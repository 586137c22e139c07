using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JalsaTor
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        // Metoda nastavuje atribut "rel" pro ColorBox u odkazu na poslední fotografii
        protected void Repeater1_DataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no link, so only data items get the rel
            // value that groups photos for ColorBox.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HyperLink lnkPosledniFoto = (HyperLink)e.Item.FindControl("lnkPosledniFoto");
                lnkPosledniFoto.Attributes.Add("rel", "ColorBox_Galerie");
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Pro závody v létě/v zimě:
            // Sloupec se závodem a do sloupce s datem závodu - pokud nastala plánovaný termín závodu, zajišťuje, že se závod/ datum jeho konání vystříkne/ŠKRTNE.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //get current row values of each cell
                Label lblDatum = (Label)e.Row.FindControl("lblDatum");
                Label lblZavod = (Label)e.Row.FindControl("lblZavod");

                DateTime datumHrany = DateTime.Now;
                // The first six characters of the label are dropped and the current year is
                // appended, so the parsed date always falls in this year. Parsing uses the server
                // culture.
                DateTime datumDatabaze = DateTime.Parse(lblDatum.Text.Substring(6) + " " + DateTime.Now.Year);

                // Porovnání nynějšího datumu s datumem v DB
                if (datumHrany.CompareTo(datumDatabaze) > 0)
                {
                    lblDatum.Font.Strikeout = true;
                    lblZavod.Font.Strikeout = true;
                }
            }
        }

        protected void lnkReaguj_PreRender(object sender, EventArgs e)
        {
            // Nastavování odkazu pro naplnění textboxu obsahem 'Reakce na'
            HyperLink lnkReaguj = (HyperLink)sender;
            // Climbing three parents depends on how the template nests the link. Changing that
            // nesting makes the lookup return null.
            HiddenField hfPrispevekID = (HiddenField)lnkReaguj.Parent.Parent.Parent.FindControl("hfPrispevekID");

            // The post ID is passed to the client function ReagujNa as a quoted string.
            lnkReaguj.Attributes.Add("onclick", "ReagujNa('" + hfPrispevekID.Value + "')");
            lnkReaguj.Style.Add("cursor", "pointer");
        }

        protected void imgbtnSmazatPrispevek_OnPreRender(object sender, EventArgs e)
        {
            // Mazání komentářů - nastavením ID komentáře, který bude odstraňován
            ImageButton imgbtnSmazatPrispevek = (ImageButton)sender;
            HiddenField hfPrispevekID = (HiddenField)imgbtnSmazatPrispevek.Parent.Parent.Parent.FindControl("hfPrispevekID");

            // CommandArgument carries the post ID to Repeater2_ItemCommand, which deletes by it.
            imgbtnSmazatPrispevek.CommandArgument = hfPrispevekID.Value;
        }

        /// <summary>
        /// Komentare is compared with bool.TrueString, so only a true value hides the count. Type
        /// "1" hides both the link and the count.
        /// </summary>
        protected void ListView1_OnItemDataBound(object sender, ListViewItemEventArgs e)
        {
            // Metoda sloužicí pro zařizování kompletu výpisu aktualit a článků a skrytí panelu pro komentáře pro novinky
            HyperLink hlVice = (HyperLink)e.Item.FindControl("hlVice");
            Label lblPocetKomentaru = (Label)e.Item.FindControl("lblPocetKomentaru");

            // Načtení hodnot z DB
            string Komentare = DataBinder.Eval(e.Item.DataItem, "Komentare").ToString();
            string Typ = DataBinder.Eval(e.Item.DataItem, "Typ").ToString();

            // Pokud má sloupec Komentare hodnotu True, skryje se počet komentářů
            if (Komentare == bool.TrueString)
            {
                lblPocetKomentaru.Visible = false;
            }

            // Pokud se jedná o novinku, odstraní se panel pro komentáře a odkaz pro zobrazení více
            if (Typ == "1")
            {
                hlVice.Visible = false;
                lblPocetKomentaru.Visible = false;
            }
        }

        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            // Nastavení ID autora příspěvku
            SqlDataSource3.InsertParameters["AutorID"].DefaultValue = Membership.GetUser().ProviderUserKey.ToString();

            // Vložení hodnot do SQL parametrů
            SqlDataSource3.InsertParameters["Datum"].DefaultValue = DateTime.Now.ToString(); // Aktuální datum -> datum kdy je vloženo
            // This insert always writes "True" here.
            SqlDataSource3.InsertParameters["KomentarNeboKniha"].DefaultValue = bool.TrueString; // tato metoda slouží pouze pro kniku návštěv, default hodnota pro komentáře

            // Metoda pro přidávání reakcí
            TextBox txtObsah = (TextBox)LoginView1.FindControl("FormView1").FindControl("txtObsah");

            // Pokud textbox obsahuje v textu tyto legendy
            if (txtObsah.Text.StartsWith("[Reakce na: ") && txtObsah.Text.IndexOf("]") > 0)
            {
                // Nastavení potřebných proměnných pro vypočítání ID reakce na a následného výběrování textu, který chce použštěný v textboxu
                string Reakce = txtObsah.Text.Substring(12, txtObsah.Text.IndexOf("]") - 12);
                SqlDataSource3.InsertParameters["Reakce"].DefaultValue = bool.TrueString;
                SqlDataSource3.InsertParameters["ReakceNaID"].DefaultValue = Reakce;
                // Example: "[Reakce na: 42] Díky" gives Reakce "42" and indexTextu 12+2+2 = 16, so
                // "Díky" is stored. The +2 skips the bracket and one following character. Math.Min
                // keeps the index inside the text when nothing follows "]".
                int indexTextu = Math.Min(12 + Reakce.Length + 2, txtObsah.Text.Length);
                int dalsiIndex = txtObsah.Text.Length - (indexTextu);
                // Do obsahu se uloží text bez úvodní značky reakce
                e.Values["Obsah"] = txtObsah.Text.Substring(indexTextu, dalsiIndex);
            }
            else // pokud nemá v textboxu tyto legendy, nejedná se o reakci
                SqlDataSource3.InsertParameters["Reakce"].DefaultValue = bool.FalseString;
        }

        // Metoda s navozená pro prvek Repeat, která se spustí v případě, pokud je provedena operace mazání
        protected void Repeater2_ItemCommand(object sender, RepeaterCommandEventArgs e)
        {  
            // V případě pokud jde o operaci mazání
            if (e.CommandName.ToString().Equals("Delete"))
            {
               SmazatPrispevek(e.CommandArgument.ToString()); // Smazání příspěvku
                // Obnovení dat v prvcích po smazání
               Repeater r = (Repeater)sender;
               // Both the grid and the repeater are rebound so the removed post disappears from
               // each.
               GridView2.DataBind();
               r.DataBind();
            }
        }
        /// <summary>
        /// int.Parse throws for an ID that is not a whole number.
        /// </summary>
        protected void SmazatPrispevek(string PrispevekID)
        {
            // Mazání záznamu z DB dle načteného parametru
            string connString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string cmdText = "DELETE FROM KomentarKniha WHERE PrispevekID = @PrispevekID";

            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(cmdText, conn))
                {
                    cmd.Parameters.Add("@PrispevekID", SqlDbType.Int);
                    cmd.Parameters["@PrispevekID"].Value = int.Parse(PrispevekID);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
        }
    }
}
