/*
 * Drives a user-management page in which a grid lists membership users, each row with a role radio
 * list and image buttons for deactivation, reactivation and deletion. Binding happens in
 * Page_PreRender through Nabindovat, after all control events have run. GridView1_RowDataBound
 * then pre-selects each row's current role, hides extra role choices for the user named
 * "administrator", and turns the action button of unapproved users into a reactivate button. Role
 * changes, approval toggles and deletion go through the role and membership providers, and
 * deletion first removes the user's KomentarKniha rows with a SQL query. Before a deletion the
 * browser asks for confirmation, showing counts of the user's rows in Clanky, Galerie and
 * KomentarKniha.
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
using System.Data.SqlClient;

namespace JalsaTor.Administrace
{
    public partial class SpravaUzivatelu : System.Web.UI.Page
    {
        /// <summary>
        /// Runs after Page_Load and all postback events, so a deactivation, reactivation, deletion
        /// or role change made in this request is already in the data the grid is rebound with.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            Nabindovat(); // TOHLE bylo příčinou toho, že hodnoty v radiobuttonlistech, které jsou gridview sloupcích nebyly nabindovaný již při druhém načtení stránky, protože PreRender bere stránku jako celek.
        }
        /// <summary>
        /// On a postback, hides role choices 1 to 3 in the "administrator" row of the grid as
        /// restored from view state. On the first request it returns at once, because the grid is
        /// only bound later, in Page_PreRender.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
            if (!IsPostBack)
            {
                return;
            }

            
            GridViewRow gridAdmina = null;
            // Stops at the first row named "administrator"; if no such row is shown, gridAdmina
            // stays null and there is nothing to adjust.
            foreach (GridViewRow gr in GridView1.Rows) // Hledám administrátora v GridView. Nepočítá se s vícero administrátory. 
            {
                // The label is searched for in cell 1, so the user-name column must stay the
                // second column of the grid.
                Label lblUzivatel = (Label)gr.Cells[1].FindControl("lblUzivatel");
                if(lblUzivatel.Text == "administrator")
                {
                    gridAdmina = gr;
                    break;
                }             
            }
            if (gridAdmina == null)
            {
                return;
            }
            // Items are addressed by index, so the list needs at least four items, and item 0
            // stays selectable; RowDataBound hides the same three items when the grid is bound.
            RadioButtonList rblRole = (RadioButtonList)GridView1.Rows[gridAdmina.RowIndex].FindControl("rblRole");
            Label lblUzivatel1 = (Label)GridView1.Rows[gridAdmina.RowIndex].FindControl("lblUzivatel");
            if (lblUzivatel1.Text.Equals("administrator"))
            {
                rblRole.Items[1].Enabled = false;
                rblRole.Items[1].Attributes.Add("style", "visibility: hidden;");
                rblRole.Items[2].Enabled = false;
                rblRole.Items[2].Attributes.Add("style", "visibility: hidden;");
                rblRole.Items[3].Enabled = false;
                rblRole.Items[3].Attributes.Add("style", "visibility: hidden;");
            } // Vypínám všechny radioButtonu, kromě administrátor v radiobuttonlistu administrátora.
                             

        }
        /// <summary>
        /// Rebinds GridView1 from the membership provider according to rblSkrytZobrazit. Index 0
        /// shows only approved users and index 1 shows all users. Any other index, such as -1 when
        /// nothing is selected, leaves the grid with the rows it already has.
        /// </summary>
        protected void Nabindovat()
        {
            if(rblSkrytZobrazit.SelectedIndex == 0)
            {
                // Filtering happens in memory: every user is fetched and only those with
                // IsApproved set are copied into a new collection, so deactivated users drop out
                // of the list.
                MembershipUserCollection userCollectionAll = Membership.GetAllUsers();
                MembershipUserCollection userCollectionActive = new MembershipUserCollection();
                foreach(MembershipUser u in userCollectionAll)
                {
                    if(u.IsApproved)
                    {
                        userCollectionActive.Add(u);
                    }
                }
                GridView1.DataSource = userCollectionActive;
                GridView1.DataBind();
            }
            else if(rblSkrytZobrazit.SelectedIndex == 1)
            {
                MembershipUserCollection userCollection = Membership.GetAllUsers();
                GridView1.DataSource = userCollection;
                GridView1.DataBind();
            }
             
        }


        /// <summary>
        /// Called once per grid row while binding; header and footer rows are skipped, so DataItem
        /// here is a membership user.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow) // ZÁPORNÝ: Není to DataRow, ale třeba záhlaví nebo zápatí
            {
                RadioButtonList rblRole = (RadioButtonList)e.Row.FindControl("rblRole");
                string[] roles = Roles.GetRolesForUser(
            DataBinder.Eval(e.Row.DataItem, "UserName").ToString());
                // A user with no roles keeps the list's default selection. Otherwise the first
                // non-empty role name is selected, and that name must match an item value, because
                // setting SelectedValue to a value that is not in the list throws.
                if (roles.Length > 0)
                { rblRole.SelectedValue = roles.First(s => !string.IsNullOrEmpty(s)); }
                if (DataBinder.Eval(e.Row.DataItem, "UserName").ToString().Equals("administrator"))
                {
                    rblRole.Items[1].Enabled = false;
                    rblRole.Items[1].Attributes.Add("style", "visibility: hidden;");
                    rblRole.Items[2].Enabled = false;
                    rblRole.Items[2].Attributes.Add("style", "visibility: hidden;");
                    rblRole.Items[3].Enabled = false;
                    rblRole.Items[3].Attributes.Add("style", "visibility: hidden;");
                }
                // Loads the user again by name to read IsApproved. Unapproved rows get
                // ImageButton2 rewired to the ReactivateUser command, with its own icon, tooltip
                // and confirm prompt; approved rows keep the button as the markup defines it.
                MembershipUser user = Membership.GetUser(DataBinder.Eval(e.Row.DataItem, "UserName").ToString());
                if (!user.IsApproved)
                {
                    
                    ImageButton img = (ImageButton)e.Row.FindControl("ImageButton2");
                    img.CommandName = "ReactivateUser";
                    img.ImageUrl = "~/Grafika/Ikony/checkmark.png";
                    img.ToolTip = "Znovu aktivovat uživatele";
                    img.OnClientClick = "javascript: return confirm('Opravdu chce tohoto uživatele znovu aktivovat?')";
                }
            }
        }

        /// <summary>
        /// Fires on postback when a row's role choice changes. It replaces all of the user's roles
        /// with the selected one, so afterwards the user is in exactly that one role.
        /// </summary>
        protected void rblRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            RadioButtonList rb = (RadioButtonList)sender; // Převede sender na RadioButtonList
            // The list sits in a grid cell whose parent is the row; placing the list inside
            // another container would make this cast fail.
            GridViewRow grv = (GridViewRow)rb.Parent.Parent; // Parent záleží na pozici v hierarchii
            Label lblUzivatel = (Label)grv.FindControl("lblUzivatel");
            string[] stareRole = Roles.GetRolesForUser(lblUzivatel.Text);
            if (stareRole.Length > 0)
            { Roles.RemoveUserFromRoles(lblUzivatel.Text, stareRole); }
            Roles.AddUserToRole(lblUzivatel.Text, rb.SelectedValue);
        }

        /// <summary>
        /// CommandArgument carries the user name for each command. Deactivating and reactivating
        /// only flip IsApproved and save it, keeping the account; the new state shows when
        /// Page_PreRender rebinds.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeactivateUser")
            {
                MembershipUser user = Membership.GetUser(e.CommandArgument.ToString());
                user.IsApproved = false;
                Membership.UpdateUser(user);
            }
            if (e.CommandName == "ReactivateUser")
            {
                MembershipUser user = Membership.GetUser(e.CommandArgument.ToString());
                user.IsApproved = true;
                Membership.UpdateUser(user);
            }
            if (e.CommandName == "DeleteUser")
            {
                // The KomentarKniha rows are removed first because the provider key is read from
                // the user, and GetUser can no longer find that user once DeleteUser has run.
                SmazatZKnihy(Membership.GetUser(e.CommandArgument.ToString()).ProviderUserKey.ToString());
                
                Membership.DeleteUser(e.CommandArgument.ToString()); 
            }
        }
        /// <summary>
        /// Deletes the KomentarKniha rows whose AutorID is the given user key and whose
        /// KomentarNeboKniha is 'True'; rows with 'False' are left in place.
        /// </summary>
        protected void SmazatZKnihy(string UserID)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "DELETE FROM KomentarKniha WHERE AutorID = @UserID AND KomentarNeboKniha = 'True'";
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@UserID", UserID);
                    comm.ExecuteNonQuery(); comm.Dispose();
                }
            }
        }

        /// <summary>
        /// Before each render of a row's delete button, builds a client-side confirm prompt. If the
        /// user cancels, confirm returns false and the postback that would run DeleteUser does not
        /// happen. Each of the four counts runs its own query on its own connection.
        /// </summary>
        protected void ImageButton1_PreRender(object sender, EventArgs e)
        {
            ImageButton img = (ImageButton)sender;
            GridViewRow grv = (GridViewRow)img.Parent.Parent; // Parent záleží na pozici v hierarchii
            Label lblUzivatel = (Label)grv.FindControl("lblUzivatel");

            img.OnClientClick = "javascript: return confirm('Opravdu chce tohoto uživatele smazat? Budou smazány také všechny jeho publikace, NEDOPORUČUJE SE! Počet pulikací - Článků: "
                + SpocitejClanky(Membership.GetUser(lblUzivatel.Text).ProviderUserKey.ToString())
                + ", Galerií: " + SpocitejGalerie(Membership.GetUser(lblUzivatel.Text).ProviderUserKey.ToString())
                + ", Komentářů (celkem): " + SpocitejKomentare(Membership.GetUser(lblUzivatel.Text).ProviderUserKey.ToString())
                + ", Příspěvků v knize (celkem): " + SpocitejKnihu(Membership.GetUser(lblUzivatel.Text).ProviderUserKey.ToString()) + "')";
        }
       
        /// <summary>
        /// Returns the number of Clanky rows whose AutorID equals the given user key, as a string.
        /// COUNT(*) yields exactly one row, so the loop reads it once, giving for example "3", or
        /// "0" for a user without such rows.
        /// </summary>
        protected string SpocitejClanky(string UserID)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "SELECT COUNT(*) AS PocetClanku FROM Clanky WHERE AutorID = @UserID";
            string Vysledek = null;
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@UserID", UserID);
                    SqlDataReader dr = comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Vysledek = dr["PocetClanku"].ToString();
                    }
                }
            }
            return Vysledek;
        }

        /// <summary>
        /// Same pattern as SpocitejClanky, but counts Galerie rows matched on VytvorilID.
        /// </summary>
        protected string SpocitejGalerie(string UserID)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "SELECT COUNT(*) AS PocetGalerii FROM Galerie WHERE VytvorilID = @UserID";
            string Vysledek = null;
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@UserID", UserID);
                    SqlDataReader dr = comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Vysledek = dr["PocetGalerii"].ToString();
                    }
                }
            }
            return Vysledek;
        }

        /// <summary>
        /// Counts KomentarKniha rows flagged 'False'. SpocitejKnihu counts the same author's 'True'
        /// rows, so the two counts together cover that author's rows with either flag value.
        /// </summary>
        protected string SpocitejKomentare(string UserID)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "SELECT COUNT(*) AS PocetKomentaru FROM KomentarKniha WHERE KomentarNeboKniha = 'False' AND AutorID = @UserID";
            string Vysledek = null;
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@UserID", UserID);
                    SqlDataReader dr = comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Vysledek = dr["PocetKomentaru"].ToString();
                    }
                }
            }
            return Vysledek;
        }

        protected string SpocitejKnihu(string UserID)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "SELECT COUNT(*) AS PocetPrispevku FROM KomentarKniha WHERE KomentarNeboKniha = 'True' AND AutorID = @UserID";
            string Vysledek = null;
            using (SqlConnection conn = new SqlConnection(ConnString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@UserID", UserID);
                    SqlDataReader dr = comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        Vysledek = dr["PocetPrispevku"].ToString();
                    }
                }
            }
            return Vysledek;
        }
    }
}
