/*
 * Runs an admin page that creates a photo gallery, or adds photos to an existing one and removes
 * them. Page_Load fills the rider and race lists, switches to edit mode when the query string
 * carries an id, and handles a pending photo deletion during async postbacks. Each uploaded image
 * goes through AsyncFileUpload1_UploadComplete: it may create the album folder and gallery row,
 * then saves the file, shrinks it in place, writes a thumbnail and inserts a photo row. Hidden
 * fields (hfAlbumVytvoreno, hfNazevAlba, hfNazevNeboZavod, hfZavodID) carry the album state
 * between requests. OdstranDiakritiku turns a name into the folder name stored in the Slozka
 * column, and each database helper opens its own connection.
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
using System.Data.SqlClient;
using AjaxControlToolkit;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Text;

namespace JalsaTor.Administrace
{
    public partial class VytvoreniFotogalerie : System.Web.UI.Page
    {
        /// <summary>
        /// Deletion comes first, so the photo is gone before the lists and fields below are
        /// rebuilt; a non-empty hfSmazatFotografii in an async postback holds the file name to
        /// remove.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            /* Smazani obrazku - musi jit do Page_Load */
            if (ToolkitScriptManager1.IsInAsyncPostBack == true && hfSmazatFotografii.Value.Length != 0)
            {
                // Removes the database row first, finding the gallery by its folder name, because
                // ZjistiIDGalerie(false, …) matches on the Slozka column.
                SmazatFotografii(ZjistiIDGalerie(false, OdstranDiakritiku(hfNazevAlba.Value)), hfSmazatFotografii.Value);

                string slozkaGalerii = Request.PhysicalApplicationPath + @"Galerie\";
                string slozkaAlba = slozkaGalerii + OdstranDiakritiku(hfNazevAlba.Value);
                // The thumbnail and the full image share the same lower-cased file name and differ
                // only by the miniatury subfolder.
                string cestaMiniatura = slozkaAlba + @"\miniatury\" + hfSmazatFotografii.Value;
                string cestaObrazek = slozkaAlba + @"\" + hfSmazatFotografii.Value;

                // Files are deleted only when the album folder resolves inside Galerie and each
                // file resolves inside its own folder. A name holding ".." that resolves elsewhere
                // fails the check, and nothing is deleted.
                if (JeVSlozce(slozkaAlba, slozkaGalerii))
                {
                    if (JeVSlozce(cestaMiniatura, slozkaAlba + @"\miniatury") && File.Exists(cestaMiniatura))
                    { File.Delete(cestaMiniatura); }
                    if (JeVSlozce(cestaObrazek, slozkaAlba) && File.Exists(cestaObrazek))
                    { File.Delete(cestaObrazek); }
                }

                // Empties the field so the file name does not stay set after the deletion has run.
                hfSmazatFotografii.Value = null;
            }

            chkbxPriraditKRally.Attributes.Add("onclick", "ZakazPovol()");
            // The client IDs are written out in full. They follow the nesting of the two content
            // placeholders, so moving the drop-downs to another container changes the IDs that
            // these scripts receive.
            chkbxPriraditJezdce.Attributes.Add("onclick", "ZakazPovolJezdecSpolujezdec('ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_ddlJezdec')");
            chkbxPriraditSpolujezdce.Attributes.Add("onclick", "ZakazPovolJezdecSpolujezdec('ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_ddlSpolujezdec')");
            // VyplnPrirazeni only appends items. Calling it on every postback would duplicate the
            // entries already restored from view state.
            if (!IsPostBack) VyplnPrirazeni(); /* pri postbacku vraci polozky view state */
            // The leading space plus VypisVsechnyGalerie's trailing spaces put a space on each
            // side of every folder name, e.g. " album_a album_b ". With no galleries the helper
            // returns null and the field becomes " ".
            hfSeznamVsechGalerii.Value = " " + VypisVsechnyGalerie();

            /* na urovni stranky odkud bylo kliknuto na odkaz upravit v seznamu fotogalerie */
            if (!String.IsNullOrEmpty(Request.QueryString["id"]))
            {
                // "1" sends later uploads into the existing-album branch of
                // AsyncFileUpload1_UploadComplete, and the name and race controls are hidden
                // because the album already exists.
                hfAlbumVytvoreno.Value = "1";
                txtNazevFotogalerie.Visible = false;
                chkbxPriraditKRally.Visible = false;
                lblPriraditKRally.Visible = false;
                ddlVyberRally.Visible = false;
                // Index 0 of the returned array is the gallery name and index 1 is the attached
                // race id. If the id matches no row, both are null.
                lblNazevAlba.Text = VypisNazevAPripojenyZavodGalerieID(Request.QueryString["id"])[0];
                // Stores the display name, not the folder name. Every later use passes it through
                // OdstranDiakritiku to reach the folder and the Slozka value.
                hfNazevAlba.Value = VypisNazevAPripojenyZavodGalerieID(Request.QueryString["id"])[0];
                hfZavodID.Value = VypisNazevAPripojenyZavodGalerieID(Request.QueryString["id"])[1];
                lblNazevAlbaZprava.Text = null;
                lblNadpisStranky.Text = "...upravit fotogalerii";
                Page.Header.Title = "Upravit fotogalerii";
                btnDokoncitNahravani.Text = "Dokončit úpravy";
                BunkaPridaneFotografie1.Style.Remove("visibility");
                BunkaPridaneFotografie2.Style.Remove("visibility");
                // Race id "0" marks a gallery with no race, so uploads look it up by folder name.
                // Any other value, including null for an unknown id, selects lookup by race id.
                if (VypisNazevAPripojenyZavodGalerieID(Request.QueryString["id"])[1] == "0") { hfNazevNeboZavod.Value = "Nazev"; } else { hfNazevNeboZavod.Value = "Zavod"; }
                // Gives the existing file names space-delimited, in the same form as
                // hfSeznamVsechGalerii.
                hfSeznamAktualneNahranychSouboru.Value = VypisSouboryGalerie(); /* seznam souboru, ktere jsou jiz v galerii */
            }
        }

        /* Overi, ze cesta lezi uvnitr zadane slozky */
        private static bool JeVSlozce(string cesta, string zakladniSlozka)
        {
            string plnaCesta = Path.GetFullPath(cesta);
            // Appending exactly one separator stops a sibling with a longer name from passing as a
            // prefix. Example: base C:\app\Galerie\album becomes C:\app\Galerie\album\, so
            // C:\app\Galerie\album2\x.jpg is rejected.
            string plnaSlozka = Path.GetFullPath(zakladniSlozka).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath has already resolved "." and ".." segments, so the prefix test compares
            // real locations. The check ignores case, matching Windows file names, and the Equals
            // branch accepts the folder itself when written with a trailing separator.
            return plnaCesta.StartsWith(plnaSlozka, StringComparison.OrdinalIgnoreCase)
                || plnaCesta.Equals(plnaSlozka, StringComparison.OrdinalIgnoreCase);
        }

        protected void SmazatFotografii(string GalerieID, string JmenoSouboru)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            // Removes only the row matching both the gallery and the file name; photos with the
            // same name in other galleries stay.
            String queryDELETE = "DELETE FROM [Fotografie] WHERE [GalerieID] = @GalerieID AND [JmenoSouboru] = @JmenoSouboru";
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(queryDELETE, connection))
                {
                    // A null gallery id or name is sent as DBNull. Under SQL Server's default ANSI
                    // null handling, "= NULL" matches nothing, so no row is deleted.
                    command.Parameters.AddWithValue("@GalerieID", (object)GalerieID ?? DBNull.Value);
                    command.Parameters.AddWithValue("@JmenoSouboru", (object)JmenoSouboru ?? DBNull.Value);
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
        }

        protected void UpdatePanel1_UnLoad(object sender, EventArgs e)
        {
        }

        protected void btnDokoncitNahravani_Click(object sender, EventArgs e)
        {
            Response.Redirect("../Administrace/SpravaFotogalerii.aspx"); /* Dokonceni nahravani - redirekt na stranku se vsemi galeriemi */
        }

        protected void AsyncFileUpload1_UploadComplete(Object sender, AsyncFileUploadEventArgs e)
        {
            // Points at the target file inside the album named by hfNazevAlba. It is only
            // consulted in the existing-album branch, to skip a file that is already there.
            FileInfo fileInf = new FileInfo(Request.PhysicalApplicationPath + @"Galerie\" + OdstranDiakritiku(hfNazevAlba.Value.ToString()) + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower());
            
            /* upload obrazku pro novy zavod */
            if (hfAlbumVytvoreno.Value.ToString() == "0")
            {
                /* nezadalo se jmeno a nevybralo se pripojeni k zavodu*/
                if (!(chkbxPriraditKRally.Checked) && (txtNazevFotogalerie.Text.Length == 0)) { return; }

                /* nevybrala se rallye */
                if (chkbxPriraditKRally.Checked && ddlVyberRally.SelectedValue.ToString() == "0") { return; }

                /* existuje galerie s takovym nazvem */
                if (ExistujeGalerieZavodu(true, OdstranDiakritiku(txtNazevFotogalerie.Text))) { return; }

                /* nahravany soubor neni typu obrazek */
                if (AsyncFileUpload1.PostedFile.ContentType.Contains("image") == false) { return; }

                /* nahrani samostatne galerie bez pripojeni k rallye */
                if (!chkbxPriraditKRally.Checked)
                {
                    string cestaAdresar = Request.PhysicalApplicationPath + @"Galerie\" + OdstranDiakritiku(txtNazevFotogalerie.Text);
                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // uploads into the same new album do not fail here.
                    System.IO.Directory.CreateDirectory(cestaAdresar); //vytvoreni adresare pro album
                    System.IO.Directory.CreateDirectory(cestaAdresar + @"\miniatury\"); //vytvoreni adresare pro miniatury album
                    // The display name keeps its diacritics for JmenoGalerie, while Slozka gets
                    // the normalised form that later lookups search for.
                    VlozAlbumDoDatabaze(false /* 0 = nezavodni */, txtNazevFotogalerie.Text, 0 /* 0 = soutezni aktivita, nepripadna k zavodu */, OdstranDiakritiku(txtNazevFotogalerie.Text));
                    AsyncFileUpload1.SaveAs(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower());
                    // Source and target are the same file, so the original is overwritten by a
                    // copy at most 1200×800. The thumbnail on the next line is then made from this
                    // reduced file, not from the full upload.
                    VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 1200, 800, true); /* Vytvoreni velkého nahledu */
                    VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\miniatury\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 200, 125, true); /* Vytvori miniaturu obrazku */
                    // The gallery id is read back by folder name after the insert, so the row from
                    // VlozAlbumDoDatabaze must already exist. The rider and co-driver values must
                    // be integers because VlozFotografiiDoDatabaze parses them.
                    VlozFotografiiDoDatabaze(ddlJezdec.SelectedItem.Value, ddlSpolujezdec.SelectedItem.Value, txtPoznamka.Text, ZjistiIDGalerie(false, OdstranDiakritiku(txtNazevFotogalerie.Text)), AsyncFileUpload1.PostedFile.FileName.ToLower());
                }

                /* nahrani galerie pripojene k rallye */
                if (chkbxPriraditKRally.Checked)
                {
                    // The folder comes from the list text, i.e. race name plus year, passed
                    // through OdstranDiakritiku.
                    string cestaAdresar = Request.PhysicalApplicationPath + @"Galerie\" + OdstranDiakritiku(ddlVyberRally.SelectedItem.Text);
                    System.IO.Directory.CreateDirectory(cestaAdresar); //vytvoreni adresare pro album
                    System.IO.Directory.CreateDirectory(cestaAdresar + @"\miniatury\"); //vytvoreni adresare pro miniatury album
                    VlozAlbumDoDatabaze(false, ddlVyberRally.SelectedItem.Text, Int32.Parse(ddlVyberRally.SelectedItem.Value), OdstranDiakritiku(ddlVyberRally.SelectedItem.Text));
                    AsyncFileUpload1.SaveAs(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower());
                    VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 1200, 800, true); /* Vytvoreni velkého nahledu */
                    VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\miniatury\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 200, 125, true); /* Vytvori miniaturu obrazku */
                    // Looks up the new gallery by the attached race id instead of the folder name.
                    // This works because VyplnPrirazeni lists only races that have no gallery yet.
                    VlozFotografiiDoDatabaze(ddlJezdec.SelectedItem.Value, ddlSpolujezdec.SelectedItem.Value, txtPoznamka.Text, ZjistiIDGalerie(true, ddlVyberRally.SelectedItem.Value), AsyncFileUpload1.PostedFile.FileName.ToLower());
                }                
            }

            /* upload obrazku pro existujici album */
            else if(hfAlbumVytvoreno.Value.ToString() == "1")
            {
                /* nahravany soubor neni typu obrazek */
                if (AsyncFileUpload1.PostedFile.ContentType.Contains("image") == false) { return; }

                /* existuje fotografie */
                if (fileInf.Exists) { return; }

                string cestaAdresar = Request.PhysicalApplicationPath + @"Galerie\" + OdstranDiakritiku(hfNazevAlba.Value.ToString());
                AsyncFileUpload1.SaveAs(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower());
                VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 1200, 800, true); /* Vytvoreni velkého nahledu */
                VytvorMiniaturu(cestaAdresar + @"\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), cestaAdresar + @"\miniatury\" + AsyncFileUpload1.PostedFile.FileName.ToLower(), 200, 125, true); /* Vytvori miniaturu obrazku */

                // Picks the gallery lookup set up in Page_Load. If hfNazevNeboZavod holds neither
                // value, the files are saved but no photo row is inserted.
                if (hfNazevNeboZavod.Value == "Zavod") { VlozFotografiiDoDatabaze(ddlJezdec.SelectedItem.Value, ddlSpolujezdec.SelectedItem.Value, txtPoznamka.Text, ZjistiIDGalerie(true, hfZavodID.Value), AsyncFileUpload1.PostedFile.FileName.ToLower()); }
                else if (hfNazevNeboZavod.Value == "Nazev") { VlozFotografiiDoDatabaze(ddlJezdec.SelectedItem.Value, ddlSpolujezdec.SelectedItem.Value, txtPoznamka.Text, ZjistiIDGalerie(false, OdstranDiakritiku(hfNazevAlba.Value)), AsyncFileUpload1.PostedFile.FileName.ToLower()); }
            }
        }
        
        /* Vytvoreni miniatury */
        protected void VytvorMiniaturu(string OriginalniSoubor, string NovySoubor, int SirkaMiniatury, int MaximalniVyskaMiniatury, bool ZmensitJenPokudJeSirsi)
        {
            // Path separators are swapped before the image is loaded.
            OriginalniSoubor = OriginalniSoubor.Replace('\\', '/'); NovySoubor = NovySoubor.Replace('\\', '/'); /* System.Drawing na Linuxu nepreklada \ na / */
            System.Drawing.Image originalniImg = System.Drawing.Image.FromFile(OriginalniSoubor);

            // The two 180° turns cancel out, so the pixels keep their original orientation.
            originalniImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
            originalniImg.RotateFlip(RotateFlipType.Rotate180FlipNone);

            /* neni nutne obrazek menset - je mensi nez pozadovana miniatura - je vytvorena copie */
            if (ZmensitJenPokudJeSirsi && (originalniImg.Width <= SirkaMiniatury)) { SirkaMiniatury = originalniImg.Width; }
            // Integer arithmetic truncates. Example for a 4000×3000 image at 1200×800: height =
            // 3000*1200/4000 = 900 > 800, so width becomes 4000*800/3000 = 1066 and height 800. At
            // 200×125: height 150 > 125, so the result is 166×125.
            int VyskaMiniatury = (originalniImg.Height * SirkaMiniatury) / originalniImg.Width;
            // A narrow image such as 800×600 with ZmensitJenPokudJeSirsi keeps width 800 and
            // height 600, since 600 ≤ 800, giving a same-size copy.
            if (VyskaMiniatury > MaximalniVyskaMiniatury)
            {
                SirkaMiniatury = (originalniImg.Width * MaximalniVyskaMiniatury) / originalniImg.Height;
                VyskaMiniatury = MaximalniVyskaMiniatury;
            }

            System.Drawing.Image miniaturaImg = originalniImg.GetThumbnailImage(SirkaMiniatury, VyskaMiniatury, null, IntPtr.Zero);
            // Image.FromFile keeps the source file locked until disposed. Disposing before the
            // save lets NovySoubor be the same path as OriginalniSoubor.
            originalniImg.Dispose();

            /* konkretni formaty obrazku */
            FileInfo fileInf = new FileInfo(OriginalniSoubor);
            // The format comes from the source extension. JPEG goes through SaveJpeg at quality
            // 80; any other extension uses Image.Save(path) with no encoder parameters.
            if (fileInf.Extension.ToLower() == ".jpeg" || fileInf.Extension.ToLower() == ".jpg") { SaveJpeg(NovySoubor, miniaturaImg, 80); }
            else { miniaturaImg.Save(NovySoubor); }
        }

        /* Konkretni uprava JPG obrazku */
        public static void SaveJpeg(string path, System.Drawing.Image img, int quality)
        {
            // Only 0–100 is accepted for the JPEG quality parameter; anything else throws before
            // an encoder is looked up.
            if (quality < 0 || quality > 100)
                throw new ArgumentOutOfRangeException("quality must be between 0 and 100.");

            System.Drawing.Imaging.EncoderParameter qualityParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            System.Drawing.Imaging.ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
            System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;

            // Encodes with the JPEG codec and the one quality parameter.
            img.Save(path, jpegCodec, encoderParams);
        }

        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // Returns the first installed encoder whose MIME type matches exactly, or null when
            // none does.
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];
            }
            return null;
        }

        /* Odstrani diakritiku + odstrani nepovolene znaky */
        public static string OdstranDiakritiku(string Retezec)
        {
            // FormD decomposition splits letters such as "č" into "c" plus a combining mark, so
            // the loop below can drop the marks.
            Retezec = Retezec.Normalize(System.Text.NormalizationForm.FormD);
            StringBuilder RetezecSDiakritikou = new StringBuilder();

            for (int i = 0; i < Retezec.Length; i++)
            {
                // NonSpacingMark characters are the combining accents split off above. All other
                // characters are kept.
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(Retezec[i]) !=
                    System.Globalization.UnicodeCategory.NonSpacingMark)

                    RetezecSDiakritikou.Append(Retezec[i]);
            }

            // Example: "Rallye Český Krumlov" becomes "rallye_cesky_krumlov". Spaces turn into
            // underscores, and \ / : * ? " < > | are removed because they cannot appear in Windows
            // file names. A null argument throws at Normalize.
            string Retezec1 = RetezecSDiakritikou.ToString().ToLower();
            Retezec1 = Regex.Replace(Retezec1, " ", "_");
            Retezec1 = Retezec1.Replace("\\", "");
            Retezec1 = Retezec1.Replace("/", "");
            Retezec1 = Retezec1.Replace(":", "");
            Retezec1 = Retezec1.Replace("*", "");
            Retezec1 = Retezec1.Replace("?", "");
            Retezec1 = Retezec1.Replace("\"", "");
            Retezec1 = Retezec1.Replace("<", "");
            Retezec1 = Retezec1.Replace(">", "");
            Retezec1 = Retezec1.Replace("|", "");
            return Retezec1;
        }

        /* Napln drop-down list + radio buttony pro role */
        protected void VyplnPrirazeni()
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            // Only enabled people are listed, sorted by surname, with the display text "surname
            // name".
            String querySelectPrirazeni = "SELECT [JezdecSpolujezdec].[Prijmeni] + ' ' + [JezdecSpolujezdec].[Jmeno] AS [JezdecSpolujezdec], [JezdecSpolujezdec].[JezdecSpolujezdecID], [JezdecSpolujezdec].[Role] FROM [JezdecSpolujezdec] WHERE [Enabled] = 'True' ORDER BY [JezdecSpolujezdec].[Prijmeni]";
            // Lists races that have already started, newest first.
            String querySelectZavody = "SELECT [Zavod].* FROM [Zavod] WHERE [DatumOd] <= GETDATE() ORDER BY [Zavod].[DatumOd] DESC";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                using (SqlCommand commandPrirazeni = new SqlCommand(querySelectPrirazeni, connection))
                {
                    // This reader is closed before the race query runs, because the connection
                    // serves one open reader at a time.
                    SqlDataReader lstReader = commandPrirazeni.ExecuteReader();

                    while (lstReader.Read())
                    {
                        ListItem lstPrirazeni = new ListItem(lstReader["JezdecSpolujezdec"].ToString(), lstReader["JezdecSpolujezdecID"].ToString());
                        // Role "0" fills only the rider list, "1" only the co-driver list, and "2"
                        // both, using the same ListItem. Any other role value is not listed.
                        switch(lstReader["Role"].ToString())
                        {
                            case "0":
                                ddlJezdec.Items.Add(lstPrirazeni);
                                break;
                            case "1":
                                ddlSpolujezdec.Items.Add(lstPrirazeni);
                                break;
                            case "2":
                                ddlJezdec.Items.Add(lstPrirazeni);
                                ddlSpolujezdec.Items.Add(lstPrirazeni);
                                break;
                        }
                    }
                    lstReader.Close();
                    commandPrirazeni.Dispose();
                }
                
                /* Naplneni droplist s aktivitami zavodu - nejsou povolene duplicitni zavody */
                using (SqlCommand commandZavod = new SqlCommand(querySelectZavody, connection))
                {
                    SqlDataReader lstReader = commandZavod.ExecuteReader(CommandBehavior.CloseConnection);
                    while (lstReader.Read())
                    {
                        // Races that already have a gallery are left out, so one race cannot get
                        // two galleries. Each row opens a separate connection for this check.
                        if (!ExistujeGalerieZavodu(false, lstReader["ZavodID"].ToString()))
                        {
                            DateTime predefinovaneDatum = Convert.ToDateTime(lstReader["DatumOd"].ToString());
                            string year = Convert.ToString(predefinovaneDatum.Year);
                            // The list text is the race name plus its starting year, e.g. "Rallye
                            // 2019". The value is the ZavodID.
                            ListItem lstZavod = new ListItem(lstReader["Nazev"].ToString() + " " + year, lstReader["ZavodID"].ToString());
                            ddlVyberRally.Items.Add(lstZavod);
                        }
                    }
                }
                connection.Close();
            }
        }
        
        /* Existuje galerie Zavodu */
        protected bool ExistujeGalerieZavodu(bool ZjistitPodleSlozky, string ZavodID)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string SQLdotaz = null;

            // The mode switches the compared column between Slozka (folder name) and
            // PripojenyZavodID. In both modes the value is passed in ZavodID.
            if (ZjistitPodleSlozky)
            {
                SQLdotaz = "SELECT [Galerie].[Slozka] FROM [Galerie] WHERE [Galerie].[Slozka] = @ZavodID";
            }
            else
            {
                SQLdotaz = "SELECT [Galerie].[PripojenyZavodID] FROM [Galerie] WHERE [Galerie].[PripojenyZavodID] = @ZavodID";
            }
            
            bool ExistujeAlbum = false;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLdotaz, connection))
                {
                    command.Parameters.AddWithValue("@ZavodID", (object)ZavodID ?? DBNull.Value);
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        string galerie = null;
                        if (ZjistitPodleSlozky) { galerie = reader["Slozka"].ToString(); }
                        else { galerie = reader["PripojenyZavodID"].ToString(); }

                        // The result is true when any matching row has a non-empty value.
                        // Searching for an empty folder name therefore returns false even if such
                        // a row exists.
                        if (galerie.Length != 0) { ExistujeAlbum = true; }
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return ExistujeAlbum;
        }

        /* Vlozeni galerie do databaze */
        protected void VlozAlbumDoDatabaze(bool Typ, string JmenoGalerie, int PripojenyZavodID, string Slozka)
        {
            // Switches off FK_Galerie_Zavod for the insert and back on after it, so the
            // PripojenyZavodID value is not checked against Zavod.
            SQLKontrola(false, "Galerie", "FK_Galerie_Zavod");
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;

            String queryINSERT = "INSERT INTO [Galerie] ([VytvorilID], " +
                                                        "[Vytvoreno], " +
                                                        "[Typ], " +
                                                        "[JmenoGalerie], " +
                                                        "[PripojenyZavodID], " +
                                                        "[Slozka]) " +
                                 "VALUES (@VytvorilID, " +
                                        "@Vytvoreno, " +
                                        "@Typ, " +
                                        "@JmenoGalerie, " +
                                        "@PripojenyZavodID, " +
                                        "@Slozka)";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(queryINSERT, connection))
                {
                    command.Parameters.Add("@VytvorilID", SqlDbType.UniqueIdentifier);
                    command.Parameters.Add("@Vytvoreno", SqlDbType.DateTime);
                    command.Parameters.Add("@Typ", SqlDbType.Bit);
                    command.Parameters.Add("@JmenoGalerie", SqlDbType.NVarChar, 100);
                    command.Parameters.Add("@PripojenyZavodID", SqlDbType.Int);
                    command.Parameters.Add("@Slozka", SqlDbType.NVarChar, 150);

                    // Requires a signed-in membership user, whose provider key becomes VytvorilID.
                    command.Parameters["@VytvorilID"].Value = Membership.GetUser().ProviderUserKey;
                    command.Parameters["@Vytvoreno"].Value = DateTime.Now;
                    // Both call sites in this page pass false for Typ.
                    command.Parameters["@Typ"].Value = Typ;
                    command.Parameters["@JmenoGalerie"].Value = JmenoGalerie;
                    command.Parameters["@PripojenyZavodID"].Value = PripojenyZavodID;
                    command.Parameters["@Slozka"].Value = Slozka;
                    
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
            SQLKontrola(true, "Galerie", "FK_Galerie_Zavod");
        }

        /* Vlozeni fotografii do databaze */
        protected void VlozFotografiiDoDatabaze(string PrirazenyJezdecID, string PrirazenySpolujezdecID, string Komentar, string GalerieID, string JmenoSouboru)
        {
            // Both foreign keys to JezdecSpolujezdec, for rider and co-driver, are switched off
            // around the insert and back on afterwards.
            SQLKontrola(false, "Fotografie", "FK_Fotografie_JezdecSpolujezdec");
            SQLKontrola(false, "Fotografie", "FK_Fotografie_JezdecSpolujezdec1");
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;

            String queryINSERT = "INSERT INTO [Fotografie] ([GalerieID], " +
                                                            "[PrirazenyJezdecID], " +
                                                            "[PrirazenySpolujezdecID], " +
                                                            "[Komentar], " +
                                                            "[JmenoSouboru]) " +
                                 "VALUES (@GalerieID, " +
                                        "@PrirazenyJezdecID, " +
                                        "@PrirazenySpolujezdecID, " +
                                        "@Komentar, " +
                                        "@JmenoSouboru)";
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(queryINSERT, connection))
                {
                    command.Parameters.Add("@GalerieID", SqlDbType.Int);
                    command.Parameters.Add("@PrirazenyJezdecID", SqlDbType.Int);
                    command.Parameters.Add("@PrirazenySpolujezdecID", SqlDbType.Int);
                    command.Parameters.Add("@Komentar", SqlDbType.NVarChar, 100);
                    command.Parameters.Add("@JmenoSouboru", SqlDbType.NVarChar, 100);

                    // Each id string must parse as an integer, or Int32.Parse throws before the
                    // insert. Komentar and JmenoSouboru are bound as NVarChar(100).
                    command.Parameters["@GalerieID"].Value = Int32.Parse(GalerieID);
                    command.Parameters["@PrirazenyJezdecID"].Value = Int32.Parse(PrirazenyJezdecID);
                    command.Parameters["@PrirazenySpolujezdecID"].Value = Int32.Parse(PrirazenySpolujezdecID);
                    command.Parameters["@Komentar"].Value = Komentar;
                    command.Parameters["@JmenoSouboru"].Value = JmenoSouboru;
                    command.ExecuteNonQuery();
                }
                connection.Close();
            }
            SQLKontrola(true, "Fotografie", "FK_Fotografie_JezdecSpolujezdec");
            SQLKontrola(true, "Fotografie", "FK_Fotografie_JezdecSpolujezdec1");
        }

        protected string ZjistiIDGalerie(bool HledatAlbumPodleIDZavodu, string ZavodIDNeboNazevAlba)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String SQLSELECT = null;
            // The first mode matches by attached race id, the second by folder name (Slozka).
            if (HledatAlbumPodleIDZavodu) { SQLSELECT = "SELECT [Galerie].[GalerieID] FROM [Galerie] WHERE [Galerie].[PripojenyZavodID] = @ZavodIDNeboNazevAlba"; }
            else { SQLSELECT = "SELECT [Galerie].[GalerieID] FROM [Galerie] WHERE [Galerie].[Slozka] = @ZavodIDNeboNazevAlba"; }
            string GalerieID = null;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLSELECT, connection))
                {
                    command.Parameters.AddWithValue("@ZavodIDNeboNazevAlba", (object)ZavodIDNeboNazevAlba ?? DBNull.Value);
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    // When several rows match, the id of the last row read is returned; with no
                    // match the result is null.
                    while (reader.Read())
                    {
                        GalerieID = reader["GalerieID"].ToString();
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return GalerieID;
        }

        /* Vypsani vsech galerii */
        protected string VypisVsechnyGalerie()
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String SQLSELECT = "SELECT [Galerie].[Slozka] FROM [Galerie] ORDER BY [Galerie].[Slozka]";
            string ListAlb = null;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLSELECT, connection))
                {
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Each folder name is followed by one space, e.g. "a b ". With no rows the
                        // result stays null.
                        ListAlb = ListAlb + reader["Slozka"].ToString() + " ";
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return ListAlb;
        }

        /* Zjisteni nazvu a ZavodID Galerie podle ID Galerie */
        protected string[] VypisNazevAPripojenyZavodGalerieID(string GalerieID)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String SQLSELECT = "SELECT [Galerie].[JmenoGalerie], [Galerie].[PripojenyZavodID] FROM [Galerie] WHERE [Galerie].[GalerieID] = @GalerieID";
            string[] NazevAPripojenyZavodID = new string[2];

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLSELECT, connection))
                {
                    command.Parameters.AddWithValue("@GalerieID", (object)GalerieID ?? DBNull.Value);
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    // When several rows match, the last one read fills both entries; with no row
                    // both stay null.
                    while (reader.Read())
                    {
                        NazevAPripojenyZavodID[0] = reader["JmenoGalerie"].ToString();
                        NazevAPripojenyZavodID[1] = reader["PripojenyZavodID"].ToString();
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return NazevAPripojenyZavodID;
        }

        /* Zjisteni nazvu soubouru galerie podle ID Galerie */
        protected string VypisSouboryGalerie()
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String SQLSELECT = "SELECT [Fotografie].[JmenoSouboru] FROM [Fotografie] WHERE [Fotografie].[GalerieID] = @GalerieID";
            string Soubory = " ";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLSELECT, connection))
                {
                    // The gallery id is taken straight from the "id" query string.
                    command.Parameters.AddWithValue("@GalerieID", (object)Request.QueryString["id"] ?? DBNull.Value);
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Starts from " " and appends a space after each name, e.g. " a.jpg b.jpg
                        // ", so every name has a space on both sides.
                        Soubory = Soubory + reader["JmenoSouboru"].ToString() + " ";
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return Soubory;
        }

        /* Naplneni ListBoxu pro JezdceSpolujezdce */
        protected void Repeater1_DataBound(object sender, RepeaterItemEventArgs e)
        {
            // At binding time the labels hold rider and co-driver ids. They are replaced with
            // names, or null when no person matches.
            Label lblJezdec = (Label)e.Item.FindControl("lblJezdec");
            Label lblSpolujezdec = (Label)e.Item.FindControl("lblSpolujezdec");

            lblJezdec.Text = ZjistiJmenoJezdceSpolujezdce(lblJezdec.Text);
            lblSpolujezdec.Text = ZjistiJmenoJezdceSpolujezdce(lblSpolujezdec.Text);

            HyperLink lnkObrazek = (HyperLink)e.Item.FindControl("lnkObrazek");
            // Every image link gets the same rel value, so all items share one group.
            lnkObrazek.Attributes.Add("rel", "ColorBox_Galerie");

            /* zalomeni nazvu, pokud je moc dlouhy */
            Label NazevSouboru = (Label)e.Item.FindControl("lblJmenoSouboru");
            // Names longer than 30 characters get a line break after the 30th, e.g. a 45-character
            // name shows 30 characters, <br />, then 15. Label text is written out as HTML, so the
            // tag takes effect.
            if (NazevSouboru.Text.Length > 30)
            {
                string StringA;
                string StringB;
                StringA = NazevSouboru.Text.Substring(0, 30);
                StringB = NazevSouboru.Text.Substring(30, NazevSouboru.Text.Length - 30);
                NazevSouboru.Text = StringA + @"<br />" + StringB;
            }
        }

        protected string ZjistiJmenoJezdceSpolujezdce(string JezdecSpolujezdecID)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            String SQLSELECT = "SELECT [JezdecSpolujezdec].[Prijmeni] + ' ' + [JezdecSpolujezdec].[Jmeno] AS [JmenoAPrijmeni] FROM [JezdecSpolujezdec] WHERE [JezdecSpolujezdec].[JezdecSpolujezdecID] = @JezdecSpolujezdecID";
            string Jmeno = null;

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLSELECT, connection))
                {
                    command.Parameters.AddWithValue("@JezdecSpolujezdecID", (object)JezdecSpolujezdecID ?? DBNull.Value);
                    SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    // When several rows match, the last name read is returned; with no match the
                    // result is null.
                    while (reader.Read())
                    {
                        Jmeno = reader["JmenoAPrijmeni"].ToString();
                    }
                    reader.Close();
                    command.Dispose();
                }
            }
            return Jmeno;
        }

        /* Zapne/Vypne SQL kontrolu relace */
        protected void SQLKontrola(bool Zapnuto, string JmenoTabulky, string JmenoRelace)
        {
            String connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            // The table and constraint names go straight into the statement text; every call in
            // this page passes literals.
            string SQLdotazZapnout = "ALTER TABLE " + JmenoTabulky + " CHECK CONSTRAINT " + JmenoRelace;
            string SQLdotazVypnout = "ALTER TABLE " + JmenoTabulky + " NOCHECK CONSTRAINT " + JmenoRelace;
            string SQLdotaz = null;

            // NOCHECK suspends checking of the constraint for later writes. CHECK turns it back on
            // without re-validating rows already written.
            if (Zapnuto) { SQLdotaz = SQLdotazZapnout; }
            else { SQLdotaz = SQLdotazVypnout; }

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand(SQLdotaz, connection))
                {
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                connection.Close();
            }
        }
    }
}
