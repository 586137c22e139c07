/*
 * Backs a page that creates an article, edits one, or edits a static page, chosen by the query
 * string: "id" opens FormView1 in edit mode on that Clanky row, "sid" opens it on a row with Typ 4
 * with most fields hidden, and neither opens an empty insert form. Page_Load fills the two
 * rich-text editors through ZiskejText, and the inserting and updating handlers copy their text
 * into SqlDataSource1 parameters before the SQL runs. Uploaded pictures are stored in
 * GalerieProClanky and shrunk in place. After a successful save, or on cancel, the user is
 * redirected according to the query string and role.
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
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace JalsaTor.Administrace
{
    public partial class VytvoreniEditaceClanku : System.Web.UI.Page
    {
        /// <summary>
        /// Sets the author for inserts on every request from the signed-in user's ProviderUserKey,
        /// so the page needs an authenticated user.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            SqlDataSource1.InsertParameters["AutorID"].DefaultValue = (Membership.GetUser().ProviderUserKey.ToString());
            if (!IsPostBack)
            {
                // Když query string obsahuje vlastnost Id:
                if (!String.IsNullOrEmpty(Request.QueryString["id"])) // Když se zobrazují editační pole pro stránku
                {
                    // Records the query-string value now, as .NET does when it selects; Mono would see it
                    // change only at LoadComplete and rebind FormView1, dropping what is set in it below.
                    SqlDataSource1.SelectParameters.UpdateValues(Context, SqlDataSource1);
                    // In "id" mode the article row opens in edit mode and item 3 of DropDownList1
                    // is disabled so it cannot be picked while editing. Both editors are filled
                    // here from the database columns of that row.
                    FormView1.DefaultMode = FormViewMode.Edit;
                    DropDownList ddl=(DropDownList)FormView1.FindControl("DropDownList1");
                    ddl.Items[3].Enabled=false;
                    lblNadpisStranky.Text = "...upravit článek";
                    this.Page.Title = "Editace článku";
                    Daltevo.Editor edtrTextZacatek=(Daltevo.Editor)FormView1.FindControl("edtrTextZacatek");
                    edtrTextZacatek.Text = ZiskejText("Zacatek", "id");
                    Daltevo.Editor edtrTextPokracovani = (Daltevo.Editor)FormView1.FindControl("edtrTextPokracovani");
                    edtrTextPokracovani.Text = ZiskejText("Pokracovani", "id");
                    Label lblNadpis = (Label)FormView1.FindControl("lblNadpis");
                    lblNadpis.Visible = false;
                }
                else if (!String.IsNullOrEmpty(Request.QueryString["sid"])) // Když se zobrazují pole pro editaci statické stránky
                {
                    // The select parameter ClanekID normally reads "id". Switching its field to
                    // "sid" and updating the values at once loads the row chosen by "sid". The
                    // select command is then narrowed to rows with Typ 4, so a "sid" pointing at
                    // another type shows no row.
                    QueryStringParameter QSP = (QueryStringParameter)SqlDataSource1.SelectParameters["ClanekID"];
                    QSP.QueryStringField = "sid";
                    SqlDataSource1.SelectParameters.UpdateValues(Context, SqlDataSource1);
                    FormView1.DefaultMode = FormViewMode.Edit;
                    SqlDataSource1.SelectCommand = "SELECT * FROM [Clanky] WHERE ([ClanekID] = @ClanekID) AND ([Typ] = 4)";
                    lblNadpisStranky.Text = "...upravit statickou stránku";
                    this.Page.Title = "Upravení statické stránky";

                    TextBox txtNadpis = (TextBox)FormView1.FindControl("NadpisTextBox");
                    // The template's controls are hidden only when NadpisTextBox is found;
                    // otherwise they stay as they are and only the update parameters below are
                    // set. In this mode only the continuation editor stays visible: it is widened
                    // to 651 pixels and filled from the "sid" row, and the save button is
                    // relabelled.
                    if (txtNadpis != null)
                    {
                        txtNadpis.Visible = false;
                        RequiredFieldValidator rfv1 = (RequiredFieldValidator)FormView1.FindControl("RequiredFieldValidator1");
                        rfv1.Visible = false;
                        RequiredFieldValidator rfv2 = (RequiredFieldValidator)FormView1.FindControl("RequiredFieldValidator2");
                        rfv2.Visible = false;
                        DropDownList ddl = (DropDownList)FormView1.FindControl("DropDownList1");
                        ddl.Visible = false;
                        Daltevo.Editor Zacatek = (Daltevo.Editor)FormView1.FindControl("edtrTextZacatek");
                        Zacatek.Visible = false;
                        RadioButtonList rbl1 = (RadioButtonList)FormView1.FindControl("RadioButtonList1");
                        rbl1.Visible = false;
                        TextBox txtDatumCas = (TextBox)FormView1.FindControl("txtDatumCas");
                        txtDatumCas.Visible = false;
                        Label lblDatumACas = (Label)FormView1.FindControl("lblDatumACas");
                        lblDatumACas.Visible = false;
                        Label lblSchvaleno = (Label)FormView1.FindControl("lblSchvaleno");
                        lblSchvaleno.Visible = false;
                        CheckBox chkbxSchvaleno = (CheckBox)FormView1.FindControl("chkbxSchvaleno");
                        chkbxSchvaleno.Visible = false;
                        HtmlControl bunka1 = (HtmlControl)FormView1.FindControl("bunka1");
                        bunka1.Visible = false;
                        HtmlControl bunka2 = (HtmlControl)FormView1.FindControl("bunka2");
                        bunka2.Visible = false;
                        HtmlControl bunka3 = (HtmlControl)FormView1.FindControl("bunka3");
                        bunka3.Visible = false;
                        HtmlControl bunka4 = (HtmlControl)FormView1.FindControl("bunka4");
                        bunka4.Visible = false;
                        HtmlControl bunka5 = (HtmlControl)FormView1.FindControl("bunka5");
                        bunka5.Visible = false;
                        HtmlControl bunka6 = (HtmlControl)FormView1.FindControl("bunka6");
                        bunka6.Visible = false;
                        HtmlControl bunka7 = (HtmlControl)FormView1.FindControl("bunka7");
                        bunka7.Visible = false;
                        HtmlControl bunka8 = (HtmlControl)FormView1.FindControl("bunka8");
                        bunka8.Visible = false;
                        HtmlControl radek2 = (HtmlControl)FormView1.FindControl("radek2");
                        radek2.Visible = false;
                        HtmlControl radek3 = (HtmlControl)FormView1.FindControl("radek3");
                        radek3.Visible = false;
                        HtmlControl radek5 = (HtmlControl)FormView1.FindControl("radek5");
                        radek5.Visible = false;
                        HtmlControl radek6 = (HtmlControl)FormView1.FindControl("radek6");
                        radek6.Visible = false;
                        HtmlControl radek7 = (HtmlControl)FormView1.FindControl("radek7");
                        radek7.Visible = false;
                        Daltevo.Editor Pokracovani = (Daltevo.Editor)FormView1.FindControl("edtrTextPokracovani");
                        Pokracovani.Width = 651;
                        Pokracovani.Text = ZiskejText("Pokracovani", "sid");
                        Button btnEdit = (Button)FormView1.FindControl("InsertButton");
                        btnEdit.Text = "Uložit změny ve stránce";
                    }

                    // Fixed update values for the static page: Typ stays 4, the row is stored as
                    // approved with Komentare off, and ClanekID comes from "sid".
                    SqlDataSource1.UpdateParameters["Typ"].DefaultValue = "4";
                    SqlDataSource1.UpdateParameters["Schvaleno"].DefaultValue = true.ToString();
                    SqlDataSource1.UpdateParameters["Komentare"].DefaultValue = false.ToString();
                    SqlDataSource1.UpdateParameters["ClanekID"].DefaultValue = Request.QueryString["sid"];
                }
                else // Když se zobrazují prázdná pole a uživatel tam něco napíše a klikne na uložení, bude to uloženo do databáze
                {
                    FormView1.DefaultMode = FormViewMode.Insert;
                    lblNadpisStranky.Text = "...vytvořit nový článek";
                    this.Page.Title = "Vytvoření článku";
                }
            }
            // Runs on every request, postbacks included. For the "redaktor" role the approval
            // label and checkbox are hidden, and inserts are stored with Schvaleno "False", so
            // such a user's new article is saved unapproved.
            if (Roles.IsUserInRole("redaktor"))
            {
                Label lblSchvaleno = (Label)FormView1.FindControl("lblSchvaleno");
                CheckBox chkbxSchvaleno = (CheckBox)FormView1.FindControl("chkbxSchvaleno");
                lblSchvaleno.Visible = false;
                chkbxSchvaleno.Visible = false;
               
                SqlDataSource1.InsertParameters["Schvaleno"].DefaultValue = "False";
            }    
        }

        /// <summary>
        /// Copies both editors' text into the insert parameters before SqlDataSource1 runs its
        /// insert, then empties the editors.
        /// </summary>
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e) // Když se dává do databáze
        {
            Daltevo.Editor Zacatek = (Daltevo.Editor)FormView1.FindControl("edtrTextZacatek");
            Daltevo.Editor Pokracovani = (Daltevo.Editor)FormView1.FindControl("edtrTextPokracovani");
            SqlDataSource1.InsertParameters["TextZacatek"].DefaultValue = Zacatek.Text;
            SqlDataSource1.InsertParameters["TextPokracovani"].DefaultValue = Pokracovani.Text;
            Zacatek.Text = null;
            Pokracovani.Text = null;
           
        }
        /// <summary>
        /// Does the same for an update. The start editor is read only when the template contains
        /// one, while the continuation editor is expected to exist.
        /// </summary>
        protected void FormView1_ItemEditing(object sender, FormViewUpdateEventArgs e) // Při editaci
        {
            Daltevo.Editor Zacatek = (Daltevo.Editor)FormView1.FindControl("edtrTextZacatek");
            Daltevo.Editor Pokracovani = (Daltevo.Editor)FormView1.FindControl("edtrTextPokracovani");
            if (Zacatek != null)
            {
                SqlDataSource1.UpdateParameters["TextZacatek"].DefaultValue = Zacatek.Text;
                Zacatek.Text = null;
            }
            
            SqlDataSource1.UpdateParameters["TextPokracovani"].DefaultValue = Pokracovani.Text;
            Pokracovani.Text = null;

            // For a static page the title is taken from lblNadpis, and DatumCas becomes the
            // server's current local time, formatted by the current culture.
            if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
            {
                Label lbl = (Label)FormView1.FindControl("lblNadpis");

                SqlDataSource1.UpdateParameters["Nadpis"].DefaultValue = lbl.Text;
                SqlDataSource1.UpdateParameters["DatumCas"].DefaultValue = DateTime.Now.ToString();
            }
        }

        /// <summary>
        /// Reads one text column of the Clanky row whose ClanekID is the query-string value named
        /// by JmenoQueryStringu. The column name is "Text" joined with the first argument, so
        /// ("Pokracovani", "sid") reads TextPokracovani for the row given by "sid"; this page only
        /// passes "Zacatek" or "Pokracovani". The last row read wins, and with no matching row the
        /// result is null.
        /// </summary>
        protected string ZiskejText(string ZacatekNeboPokracovani, string JmenoQueryStringu)
        {
            string ConnString = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string CommandText = "SELECT [Text" + ZacatekNeboPokracovani + "] FROM [Clanky] WHERE [ClanekID] = @ClanekID";
            string Vysledek=null;
            using (SqlConnection conn = new SqlConnection(ConnString))
            {            
                conn.Open();
                using (SqlCommand comm = new SqlCommand(CommandText, conn))
                {
                    comm.Parameters.AddWithValue("@ClanekID", Request.QueryString[JmenoQueryStringu]);
                    SqlDataReader dr = comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while(dr.Read())
                    {
                        Vysledek = dr["Text" + ZacatekNeboPokracovani].ToString();
                    }
                    dr.Close();
                    comm.Dispose();
                }
            }
            return Vysledek; //Vrací text z databáze, kde záleží, jestli chci výsledek z první (Zacatek) nebo druhé (Pokracovani) plochy pro text
        }
        /// <summary>
        /// Handles an upload from the embedded image picker. The file keeps its client file name,
        /// must carry the extension of an installed image decoder, and is saved under
        /// GalerieProClanky in the application folder and then shrunk in place. The picker gets
        /// back the file's URL relative to this page's folder.
        /// </summary>
        protected void EmbeddedImagePicker1_ImageUploaded(object sender, Daltevo.UploadedImageFileEventArgs e)
        {
            // Any failure in saving or resizing is swallowed, and the client then receives no
            // MessageToClient.
            try
            {
                string strCesta = Request.PhysicalApplicationPath + "GalerieProClanky/";
                HttpPostedFile obrazek = e.PostedImageFile;
                string strNazevObrazek = Path.GetFileName(obrazek.FileName);
                // A file with any other extension is dropped without saving and without a message
                // to the client.
                if (!JePriponaObrazku(strNazevObrazek))
                {
                    return;
                }
                strCesta += strNazevObrazek;
                obrazek.SaveAs(strCesta);
                // Source and target are the same path, so the resized image replaces the upload;
                // with the flag set, images up to 550 pixels wide keep their own width.
                VytvorMiniaturu(strCesta, strCesta, 550, 550, true);
                e.MessageToClient = "../GalerieProClanky/" + strNazevObrazek;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Accepts a name whose extension matches one listed by an installed GDI+ decoder.
        /// FilenameExtension holds patterns such as "*.JPG;*.JPEG"; each pattern is trimmed,
        /// stripped of '*' and compared without case, so "photo.jpg" matches ".JPG". A name with no
        /// extension is refused.
        /// </summary>
        private static bool JePriponaObrazku(string NazevSouboru)
        {
            string pripona = Path.GetExtension(NazevSouboru);
            if (String.IsNullOrEmpty(pripona) || pripona == ".")
                return false;
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
            {
                if (String.IsNullOrEmpty(codec.FilenameExtension))
                    continue;
                foreach (string vzor in codec.FilenameExtension.Split(';'))
                {
                    if (String.Equals(vzor.Trim().TrimStart('*'), pripona, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fills the picker's gallery node with one child per file in GalerieProClanky, using the
        /// file name as text and its resolved application URL as value. Every file in the folder is
        /// listed, not only images, and if the folder is missing nothing is added.
        /// </summary>
        protected void EmbeddedImagePicker1_BrowseServerRequest(object sender, EventArgs e)
        {


            string strCestaObrazkuServer = Server.MapPath("~/GalerieProClanky/");
            DirectoryInfo di = new DirectoryInfo(strCestaObrazkuServer);
            if (di.Exists)
            {
                Daltevo.ImagePicker ip = (Daltevo.ImagePicker)sender;
                
                ip.ImageGalleryNode.Text = "My Album";
                FileInfo[] soubory = di.GetFiles();
                foreach (FileInfo soubor in soubory)
                {
                    string path = this.ResolveUrl(string.Format("~/GalerieProClanky/{0}", soubor.Name));
                    Daltevo.HTreeNode node = new Daltevo.HTreeNode();
                    node.Text = soubor.Name;
                    node.Value = path;
                    node.ToolTip = "Include a tooltip";
                    ip.ImageGalleryNode.ChildNodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Scales an image to SirkaMiniatury pixels wide, keeping its aspect ratio, and narrows the
        /// width when the height would pass MaximalniVyskaMiniatury. With both limits at 550, a
        /// 1100×800 image gives height 800*550/1100 = 400, so 550×400. A 600×1200 image would get
        /// height 1100, which is over the cap, so the width becomes 600*550/1200 = 275 and the
        /// result is 275×550.
        /// </summary>
        protected void VytvorMiniaturu(string OriginalniSoubor, string NovySoubor, int SirkaMiniatury, int MaximalniVyskaMiniatury, bool ZmensitJenPokudJeSirsi)
        {
            System.Drawing.Image Original = System.Drawing.Image.FromFile(OriginalniSoubor);
            Original.RotateFlip(RotateFlipType.Rotate180FlipNone); // Otočí obrázek dvakrát o 180 stupňů
            Original.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // With the flag set, a narrower image keeps its own width instead of being enlarged,
            // so a 400×300 image stays 400×300.
            if (ZmensitJenPokudJeSirsi && Original.Width <= SirkaMiniatury)
            {
                SirkaMiniatury = Original.Width;
            }

            // Integer arithmetic truncates, so computed sizes round down.
            int VyskaMiniatury = Original.Height * SirkaMiniatury / Original.Width;
            if (VyskaMiniatury > MaximalniVyskaMiniatury)
            {
                SirkaMiniatury = Original.Width * MaximalniVyskaMiniatury / Original.Height;
                VyskaMiniatury = MaximalniVyskaMiniatury;
            }

            System.Drawing.Image Miniatura = Original.GetThumbnailImage(SirkaMiniatury, VyskaMiniatury, null, IntPtr.Zero);
            Original.Dispose(); // CRITICAL! na principu nasledující podmínky chce uložit jako .jpg, ale předtím je soubor otevřen, je třeba ho uvolnit, jinak nastane chyba
            FileInfo NextoInfo=new FileInfo(OriginalniSoubor);
            // The output format follows the original extension: .jpg and .jpeg are written by the
            // JPEG encoder at quality 80, and any other file goes through Save with no encoder
            // given.
            if (NextoInfo.Extension.ToLower() == ".jpeg" || NextoInfo.Extension.ToLower() == ".jpg")
            {
                SaveJpeg(NovySoubor, Miniatura, 80); //Pokissil by se jpeg, byl by z něj png, který by se nezobrazil kvůli nepězné koncovce, takhle jsou u pěkných koncovek pěkné miniatůry
            }
            else
            {
                Miniatura.Save(NovySoubor);
            }
        }
        /// <summary>
        /// Writes an image as JPEG at the given quality, which must be from 0 to 100; outside that
        /// range it throws before anything is written.
        /// </summary>
        public static void SaveJpeg(string path, System.Drawing.Image img, int quality)
        {
            if (quality < 0 || quality > 100)
                throw new ArgumentOutOfRangeException("quality must be between 0 and 100.");  
            // Encoder parameter for image quality
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            // Jpeg image codec
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;

            img.Save(path, jpegCodec, encoderParams);
        }
        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null when none
        /// does.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];  
            return null;
        }
        /// <summary>
        /// After a successful insert, redirects to SpravaStatickychStranek.aspx when "sid" is
        /// present; otherwise to MojeClanky.aspx for the "redaktor" role and to
        /// VyhledaniClanku.aspx for anyone else. When the insert failed, e.Exception is set and the
        /// page stays where it is.
        /// </summary>
        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            if (e.Exception == null)
            {
                if (!String.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }                                 
                }
                else if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    Response.Redirect("~/Administrace/SpravaStatickychStranek.aspx"); 
                }
                else
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }  
                }
            }
        }
        /// <summary>
        /// Uses the same routing after an update; a failed update leaves the form on the page.
        /// </summary>
        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            if (e.Exception == null)
            {
                if (!String.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }
                }
                else if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    Response.Redirect("~/Administrace/SpravaStatickychStranek.aspx");
                }
                else
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }
                }
            }
        }
        /// <summary>
        /// Only the "cancel" command, compared without case, leaves the page, along the same routes
        /// as after saving; other commands pass through unchanged.
        /// </summary>
        protected void FormView1_ItemCommand(object sender, FormViewCommandEventArgs e)
        {
            if (String.Equals("cancel", e.CommandName, System.StringComparison.OrdinalIgnoreCase))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }
                }
                else if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    Response.Redirect("~/Administrace/SpravaStatickychStranek.aspx");
                }
                else
                {
                    if (Roles.IsUserInRole("redaktor"))
                    {
                        Response.Redirect("~/Administrace/MojeClanky.aspx");
                    }
                    else
                    {
                        Response.Redirect("~/Administrace/VyhledaniClanku.aspx");
                    }
                }
            }
        }
    }
}
