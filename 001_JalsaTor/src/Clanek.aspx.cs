/*
 * Code-behind for a page that shows one article and its comments. Page_Load requires an "id" query
 * value, redirecting to the home page without it, and uses the id to build the login and register
 * links and to read the article's Komentare flag, which hides the comment area when true. When a
 * comment is inserted, the server fills in the author, the time and a type flag, and turns a
 * leading "[Reakce na: N] " prefix into reply fields. Each post's PreRender handlers copy its
 * hidden post id into a client onclick and a delete CommandArgument, which Repeater2_ItemCommand
 * then reads to delete the row and rebind.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Web.Configuration;
using System.Data.SqlClient;

namespace JalsaTor
{
    public class Clanek : System.Web.UI.Page
    {
        /// <summary>
        /// Fields for controls declared in the page markup; the handlers below look up nested
        /// template controls through them with FindControl.
        /// </summary>
        protected SqlDataSource SqlDataSource1;
        protected FormView FormView2;
        protected SqlDataSource SqlDataSource3;
        protected GridView GridView2;
        protected LoginView LoginView1;
        protected Label lblKomentareZakazany;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["id"]))
            {
                if (!Page.User.Identity.IsAuthenticated)
                {
                    HyperLink lnkPrihlasit = (HyperLink)LoginView1.FindControl("lnkPrihlasit");
                    HyperLink lnkZaregistrovat = (HyperLink)LoginView1.FindControl("lnkZaregistrovat");
                    // The raw id is appended to whatever URL each link already holds.
                    lnkPrihlasit.NavigateUrl += Request.QueryString["id"];
                    lnkZaregistrovat.NavigateUrl += Request.QueryString["id"];
                }

                // A true Komentare value hides the whole LoginView, including the insert form, and
                // shows the notice label instead.
                if (ZakazatPovolitKomentare(Request.QueryString["id"]))
                {
                    LoginView1.Visible = false;
                    lblKomentareZakazany.Visible = true;
                }
            } else
            {
                Response.Redirect("~/Default.aspx");
            }
        }
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            //přidání obsahu, který není edituelný v databázi
            SqlDataSource3.InsertParameters["AutorID"].DefaultValue = Membership.GetUser().ProviderUserKey.ToString();
            // Server local time, formatted as a string in the current culture.
            SqlDataSource3.InsertParameters["Datum"].DefaultValue = DateTime.Now.ToString();
            SqlDataSource3.InsertParameters["KomentarNeboKniha"].DefaultValue = false.ToString();  //false - komentář u článku

            //zjištění, jestli se nejedná o reakci na předchozí příspěvek
            TextBox reakce = (TextBox)LoginView1.FindControl("FormView1").FindControl("txtObsah");

            // Tracing "[Reakce na: 42] Ahoj": the prefix is 12 characters and "]" sits at index
            // 14, so the substring below is (12, 2), which gives "42".
            if (reakce.Text.StartsWith("[Reakce na: ") && reakce.Text.IndexOf("]") > 0)
            {
                string reagujNa = reakce.Text.Substring("[Reakce na: ".Length, reakce.Text.IndexOf("]") - ("[Reakce na: ".Length));

                SqlDataSource3.InsertParameters["Reakce"].DefaultValue = true.ToString(); //true - jedná se o reakci
                SqlDataSource3.InsertParameters["ReakceNaID"].DefaultValue = reagujNa; //id komentáře, na který se reaguje

                // For the same text, ZacitatOd = min(12+2+2, 20) = 16 and Delka = 4, so "Ahoj" is
                // stored. Math.Min covers text ending right at "]" (length 15), which leaves empty
                // content.
                int ZacitatOd = Math.Min("[Reakce na: ".Length + reagujNa.Length + "] ".Length, reakce.Text.Length);
                int Delka = reakce.Text.Length - ZacitatOd;

                e.Values["Obsah"] = reakce.Text.Substring(ZacitatOd, Delka);
                // Returning here keeps the reply flag at true instead of the false set below.
                return;
            }
            SqlDataSource3.InsertParameters["Reakce"].DefaultValue = false.ToString(); //false - nejedná se o reakci
        }

        protected void FormView2_DataBound(object sender, EventArgs e)
        {
            // The article headline is appended to the header's existing title.
            if (FormView2.DataItem != null)
                this.Page.Title = Page.Header.Title + DataBinder.Eval(FormView2.DataItem, "Nadpis").ToString();
        }

        protected void lnkReaguj_PreRender(object sender, EventArgs e)
        {
            HyperLink lnkReaguj = (HyperLink)sender;
            // Three Parent steps climb from the link to the container that holds hfPrispevekID, so
            // this depends on the template's nesting depth.
            HiddenField hfPrispevekID = (HiddenField)lnkReaguj.Parent.Parent.Parent.FindControl("hfPrispevekID");

            lnkReaguj.Attributes.Add("onclick", "ReagujNa('" + hfPrispevekID.Value + "')");
            lnkReaguj.Style.Add("cursor", "pointer");
        }

        protected void imgbtnSmazatPrispevek_OnPreRender(object sender, EventArgs e)
        {
            ImageButton imgbtnSmazatPrispevek = (ImageButton)sender;
            HiddenField hfPrispevekID = (HiddenField)imgbtnSmazatPrispevek.Parent.Parent.Parent.FindControl("hfPrispevekID");

            // The CommandArgument set here is what Repeater2_ItemCommand passes to
            // SmazatPrispevek.
            imgbtnSmazatPrispevek.CommandArgument = hfPrispevekID.Value;
        }

        protected void Repeater2_ItemCommand(object sender, RepeaterCommandEventArgs e)
        {
            if (e.CommandName.ToString().Equals("Delete"))
            {
                SmazatPrispevek(e.CommandArgument.ToString());
                Repeater r = (Repeater)sender;
                // Both bound controls are refreshed so the deleted post no longer appears.
                GridView2.DataBind();
                r.DataBind();
            }
        }

        protected void SmazatPrispevek(string PrispevekID)
        {
            //smaže vše o konkrétním příspěvku
            string strConnection = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string strCommand = "DELETE FROM KomentarKniha WHERE PrispevekID = @PrispevekID";

            using (SqlConnection Connection = new SqlConnection(strConnection))
            {
                Connection.Open();
                using (SqlCommand Command = new SqlCommand(strCommand, Connection))
                {
                    Command.Parameters.Add("@PrispevekID", SqlDbType.Int);
                    // int.Parse throws FormatException if the argument is not numeric.
                    Command.Parameters["@PrispevekID"].Value = int.Parse(PrispevekID);

                    Command.ExecuteNonQuery();
                    Command.Dispose();
                }
            }
        }

        protected bool ZakazatPovolitKomentare(string ID)
        {
            string strConection = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string strQuery = "SELECT [Clanky].[Komentare] FROM [Clanky] WHERE [Clanky].[ClanekID] = @ClanekID";
            bool komentare = false;

            using (SqlConnection con = new SqlConnection(strConection))
            {
                con.Open();
                using (SqlCommand cmd = new SqlCommand(strQuery, con))
                {
                    cmd.Parameters.AddWithValue("@ClanekID", ID);
                    // CloseConnection closes the connection when the reader is closed.
                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // If several rows match, the last one wins; with no row the result stays
                    // false.
                    while (dr.Read())
                    {
                        // bool.Parse accepts only "True"/"False" text, so a DBNull value (empty
                        // string) throws.
                        komentare = bool.Parse(dr["Komentare"].ToString());
                    }

                    dr.Close();
                    cmd.Dispose();
                }
            }
            return komentare;
        }
    }
}
