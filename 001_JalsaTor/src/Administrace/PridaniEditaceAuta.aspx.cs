using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Daltevo;
using Image = System.Drawing.Image;

namespace JalsaTor.Administrace
{
    public partial class PridaniEditaceAuta : System.Web.UI.Page
    {
        /// <summary>
        /// A non-empty "id" query value switches the form to edit mode. Without it the FormView
        /// keeps the default mode declared in markup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (String.IsNullOrEmpty(Request.QueryString["id"]))
                    return;
                else
                {
                    // Provedena editace -> změna ve FormView formátu na FormViewMode.Edit
                    FormView1.DefaultMode = FormViewMode.Edit;
                    lblNadpisStranky.Text = "...upravení auta";
                    Page.Title = "Upravit auto";
                }
            }
        }

        /// <summary>
        /// In insert mode there is no data item, so the editor is filled from the "Info" column
        /// only in edit mode.
        /// </summary>
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            // Bind DalteVo editoru to hodnotě z DB (pokud najde)
            if (FormView1.CurrentMode == FormViewMode.Edit)
            {
                Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
                edtrInfo.Text = DataBinder.Eval(FormView1.DataItem, "Info").ToString();
            }

        }

        /// <summary>
        /// The editor is not bound through the FormView, so its text is copied into the insert
        /// parameter's default value before the data source runs the insert.
        /// </summary>
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            // Vložení hodnoty z DalteVo editoru do SQL parametru
            Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
            SqlDataSource1.InsertParameters["Info"].DefaultValue = edtrInfo.Text;
        }

        /// <summary>
        /// As with inserting, the editor text reaches the update only through the parameter's
        /// default value set here.
        /// </summary>
        protected void FormView1_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            // Vložení hodnoty z DalteVo editoru do SQL parametru (pro editaci auta)
            Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
            SqlDataSource1.UpdateParameters["Info"].DefaultValue = edtrInfo.Text;

        }

        /// <summary>
        /// The page returns to the list only when the insert raised no exception. Otherwise it
        /// stays on the form.
        /// </summary>
        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            if (e.Exception == null)
                Response.Redirect("~/Administrace/SpravaAut.aspx");
        }

        /// <summary>
        /// The page returns to the list only when the update raised no exception. Otherwise it
        /// stays on the form.
        /// </summary>
        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            if (e.Exception == null)
                Response.Redirect("~/Administrace/SpravaAut.aspx");
        }

        /// <summary>
        /// The comparison ignores case, so "Cancel" and "cancel" both lead back to the car list.
        /// </summary>
        protected void FormView1_ItemCommand(object sender, FormViewCommandEventArgs e)
        {
            // Při stisknutí tlačítka "Storno" se přechází zpět na správu aut
            if (string.Equals("cancel", e.CommandName, StringComparison.OrdinalIgnoreCase))
                Response.Redirect("~/Administrace/SpravaAut.aspx");
        }

        /// <summary>
        /// Files are stored under their own names in one shared folder. A later upload with the
        /// same name replaces the earlier file, and the resize then rewrites it in place. The
        /// returned path is relative to the Administrace folder.
        /// </summary>
        protected void EmbeddedImagePicker1_ImageUploaded(object sender, Daltevo.UploadedImageFileEventArgs e)
        {
            /* Odeslání obrázku na server
             * Zakladní postup: 
             * 1. Definice složky pro nahrávané obrázky
             * 2. Uložení obrázku
             * 3. Zmenšení obrázku
             * 4. Vytvoření cesty pro návrat a zobrazení odeslaného obrázku */
            try
            {
                string PluginFolder = Request.PhysicalApplicationPath + "GalerieProClanky/DatabazeAut/";

                //get the filename
                HttpPostedFile postedFile = e.PostedImageFile;
                // Path.GetFileName drops any directory part sent by the client, so only the bare
                // name is used.
                string filename = Path.GetFileName(postedFile.FileName);
                // Only an extension that an installed image decoder names is taken, as on the drivers' page
                if (!Array.Exists(ImageCodecInfo.GetImageDecoders(), d => Array.IndexOf((d.FilenameExtension ?? "").ToLowerInvariant().Split(';'), "*" + Path.GetExtension(filename).ToLowerInvariant()) != -1))
                    return;

                PluginFolder = PluginFolder + filename;

                // An existing file with the same name is overwritten.
                postedFile.SaveAs(PluginFolder);

                // Zmenšení obrázku v závislosti na požadované šířce a výšce
                VytvorMiniaturu(PluginFolder, PluginFolder, 350, 250, true);

                //return URL back to the DalteVo Editor
                e.MessageToClient = ("../GalerieProClanky/DatabazeAut/" + filename);


            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Every file in the folder, image or not, becomes a child of the picker's gallery node. If
        /// the folder does not exist, nothing is added.
        /// </summary>
        protected void EmbeddedImagePicker1_BrowseServerRequest(object sender, EventArgs e)
        {
            // Metoda načítá obrázky z konkrétního adresáře
            string path = Server.MapPath("~/GalerieProClanky/DatabazeAut/");
            DirectoryInfo di = new DirectoryInfo(path);

            if (di.Exists)
            {
                Editor edtr = (Editor)FormView1.FindControl("edtrInfo");
                Daltevo.ImagePicker imagePicker = edtr.EmbeddedImagePicker;
                imagePicker.ImageGalleryNode.Text = "My Album";
                FileInfo[] fis = di.GetFiles();

                // Cyklus prochází všechny soubory v složce
                foreach (FileInfo fi in fis)
                {
                    // Metoda ResolveUrl převádí cestu začínající "~" na URL v rámci aplikace
                    string url = this.ResolveUrl(string.Format("~/GalerieProClanky/DatabazeAut/{0}", fi.Name));
                    HTreeNode treeNode = new HTreeNode();
                    treeNode.Text = fi.Name;
                    treeNode.Value = url;
                    treeNode.ToolTip = "Include a tooltip";

                    imagePicker.ImageGalleryNode.ChildNodes.Add(treeNode);
                }
            }
        }
        /// <summary>
        /// Scales to fit within SirkaMiniatury by MaximalniVyskaMiniatury while keeping the aspect
        /// ratio. Integer division truncates. The caller passes one path for both arguments, so the
        /// original must be disposed before saving, because Image.FromFile keeps the file locked
        /// until then.
        /// </summary>
        protected void VytvorMiniaturu (String OriginalniSoubor, String NovySoubor, int SirkaMiniatury, int MaximalniVyskaMiniatury, bool ZmensitJenPokudJeSirsi)
        {
            //nacteni originalniho souboru
            Image ObrazekOriginal = Image.FromFile(OriginalniSoubor);

            // Orientace obrázku
            ObrazekOriginal.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // The two half-turns cancel out, so the pixel orientation ends as loaded.
            ObrazekOriginal.RotateFlip(RotateFlipType.Rotate180FlipNone);

            // Example: 1000x600 with width 350 gives height 600*350/1000 = 210, which is within
            // 250, so the result is 350x210.
            int VyskaMiniatury;

            // Pokud chceme zmenšovat jen širší obrázky a náš obrázek je užší než požadovaný, šířka zůstane stejná jako u originálního obrázku
            if (ZmensitJenPokudJeSirsi && ObrazekOriginal.Width <= SirkaMiniatury)
                SirkaMiniatury = ObrazekOriginal.Width;

            // Výpočet výšky miniatury v závislosti na šířce miniatury a výšce a šířce originálního obrázku
            VyskaMiniatury = (ObrazekOriginal.Height * SirkaMiniatury) / ObrazekOriginal.Width;

            // Pokud je výška miniatury větší než maximální výška miniatury,
            // výška se omezí na maximum a šířka se přepočítá
            if (VyskaMiniatury > MaximalniVyskaMiniatury)
            {
                // Example: 800x1000 with width 350 gives height 437, which is over 250. The width
                // becomes 800*250/1000 = 200, so the result is 200x250.
                SirkaMiniatury = (ObrazekOriginal.Width * MaximalniVyskaMiniatury) / ObrazekOriginal.Height;
                VyskaMiniatury = MaximalniVyskaMiniatury;
            }

            // Uložení miniatury do promnné 
            // první paramétr šířka miniatury, druhý paramétr výška miniatury, třetí parametr je callback pro přerušení (nevyužito)
            Image ObrazekMiniatura = ObrazekOriginal.GetThumbnailImage(SirkaMiniatury, VyskaMiniatury, null,
            new IntPtr());
            // uvolnění z paměti
            ObrazekOriginal.Dispose();

            //ulozeni souboru

            FileInfo fi = new FileInfo(OriginalniSoubor);
            // The format is chosen by the original's extension. Only .jpg and .jpeg, in any letter
            // case, go through the quality-80 encoder.
            if (fi.Extension.ToLower() == ".jpeg" || fi.Extension.ToLower() == ".jpg")
                SaveJpeg(NovySoubor, ObrazekMiniatura, 80); // uložení JPEG s kvalitou 80
            else
                ObrazekMiniatura.Save(NovySoubor); //ulozi obrazek primo
        }

        // Uložení obrázku ve formátu JPEG s danou kvalitou
        public static void SaveJpeg(string path, Image img, int quality)
        {
            // Quality must be within 0 to 100 inclusive.
            if (quality < 0 || quality > 100)
                throw new ArgumentOutOfRangeException("quality must be between 0 and 100.");
            // Parametr kodeku pro kvalitu (JPEG)
            EncoderParameter qualityParam = new EncoderParameter(Encoder.Quality, quality);
            // Získání JPEG kodeku
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
            // Sada parametrů kodeku
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            // Uložení obrázku
            img.Save(path, jpegCodec, encoderParams);
        }

        // Získání informací o kodeku podle MIME typu
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // Získání všech dostupných kodeků
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // Cyklus prochází jednotlivé kodeky dokud nenajde kodek s daným MIME typem
            for (int j = 0; j < encoders.Length; j++)
            {
                // The MIME type must match exactly, including case. The first matching encoder is
                // returned.
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            // Returns null when no installed encoder has the given MIME type.
            return null;
        }
    }
}
