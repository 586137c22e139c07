/*
 * Code-behind for a page that adds or edits one JezdecSpolujezdec record through FormView1 bound
 * to SqlDataSource1, with the Info text kept in an AjaxControlToolkit Editor inside the form
 * template. A non-empty query-string id switches the form to edit mode on the first request.
 * Because the data source does not bind the Editor, the page copies its text into the Info
 * parameter before an insert or update, and loads it from the data item after binding in edit
 * mode. A successful insert or update, or a cancel command, redirects to
 * SpravaJezdcuSpolujezdcu.aspx. Images uploaded through the Editor's picker are saved to a gallery
 * folder and shrunk in place to fit 200×200. When the picker browses the server, that folder's
 * files are listed back to it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Daltevo;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using AjaxControlToolkit;

namespace JalsaTor.Administrace
{
    public partial class PridaniEditaceJezdceSpolujezdce : System.Web.UI.Page
    {
        /// <summary>
        /// On postbacks nothing happens here, so the mode and title chosen on the first request are
        /// the only ones this method sets.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Without an id the form keeps the mode given in markup, which the insert handlers
                // below rely on.
                if (String.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    return;
                }
                else
                {
                    FormView1.DefaultMode = FormViewMode.Edit;
                    lblNadpisStranky.Text = "...upravení jezdce/spolujezdce";
                    this.Page.Title = "Upravit jezdce/spolujezdce";
                }
            }
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            // Only an insert that raised no exception navigates away, so a failed insert does not
            // redirect.
            if (e.Exception == null)
            {
                Response.Redirect("~/Administrace/SpravaJezdcuSpolujezdcu.aspx");
            }
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            if (e.Exception == null)
            {
                Response.Redirect("~/Administrace/SpravaJezdcuSpolujezdcu.aspx");
            }
        }

        protected void FormView1_ItemCommand(object sender, FormViewCommandEventArgs e)
        {
            // The command name is compared case-insensitively; any other command falls through
            // with no action here.
            if (String.Equals("cancel", e.CommandName, StringComparison.OrdinalIgnoreCase))
            {
                Response.Redirect("~/Administrace/SpravaJezdcuSpolujezdcu.aspx");
            }
        }

        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            // Only edit mode fills the Editor, because an insert form has no data item to read
            // Info from.
            if (FormView1.CurrentMode == FormViewMode.Edit)
            {
                Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
                edtrInfo.Text = DataBinder.Eval(FormView1.DataItem, "Info").ToString();
            }
        }
        
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            // The text is set as the parameter's DefaultValue here, just before SqlDataSource1
            // runs its insert, so it is in place when the INSERT executes.
            Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
            SqlDataSource1.InsertParameters["Info"].DefaultValue = edtrInfo.Text;
        }

        protected void FormView1_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            // This mirrors the insert path for updates and must run in ItemUpdating, before the
            // UPDATE executes.
            Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
            SqlDataSource1.UpdateParameters["Info"].DefaultValue = edtrInfo.Text;
        }

        protected void EmbeddedImagePicker1_ImageUploaded(object sender, UploadedImageFileEventArgs e)
        {
            try
            {
                // Uploads go under the application's physical root, and the client later gets a
                // relative URL to this same folder.
                string path = Request.PhysicalApplicationPath + "GalerieProClanky/DatabazeJezdcuSpolujezdcu/";

                System.Web.HttpPostedFile postedImageFile = e.PostedImageFile;
                // GetFileName keeps only the last path segment, so a posted name such as
                // C:\pics\car.jpg becomes car.jpg, and a later upload with the same name replaces
                // the earlier file.
                string filePath = Path.GetFileName(postedImageFile.FileName);
                // A name whose extension matches no installed image decoder is dropped: nothing is
                // saved and no message is sent to the client.
                if (!MaPriponuObrazku(filePath))
                {
                    return;
                }
                path += filePath;
                postedImageFile.SaveAs(path);

                // Source and target are the same path, so the upload is overwritten by its resized
                // copy; true keeps images narrower than 200 px at their own width.
                VytvorMiniaturu(path, path, 200, 200, true);

                // The picker receives this URL only after the save and resize succeed; if any step
                // throws, the empty catch leaves MessageToClient unset.
                e.MessageToClient = "../GalerieProClanky/DatabazeJezdcuSpolujezdcu/" + filePath;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds the picker's gallery tree from the upload folder; if the folder does not exist,
        /// no nodes are added.
        /// </summary>
        protected void EmbeddedImagePicker1_BrowseServerRequest(object sender, EventArgs e)
        {
            string path = Server.MapPath("~/GalerieProClanky/DatabazeJezdcuSpolujezdcu/");
            DirectoryInfo dirInfo = new DirectoryInfo(path);

            if (dirInfo.Exists)
            {
                Editor edtrInfo = (Editor)FormView1.FindControl("edtrInfo");
                
                // The gallery node belongs to the Editor inside FormView1, so the Editor must be
                // present in the current template.
                ImagePicker imgPicker = edtrInfo.EmbeddedImagePicker;
                imgPicker.ImageGalleryNode.Text = "My Album";

                // GetFiles returns every file in the folder, whatever its type, and each one
                // becomes a child node.
                FileInfo[] images = dirInfo.GetFiles();
                foreach (FileInfo imageFile in images)
                {
                    // ResolveUrl turns the app-relative path into a client URL, and that URL
                    // becomes the node's value.
                    string imageUrl = ResolveUrl(string.Format("~/GalerieProClanky/DatabazeJezdcuSpolujezdcu/{0}", imageFile.Name));

                    HTreeNode node = new HTreeNode();
                    node.Text = imageFile.Name;
                    node.Value = imageUrl;
                    node.ToolTip = "Include a tooltip";
                    imgPicker.ImageGalleryNode.ChildNodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Scales an image to at most SirkaMiniatury wide and MaximalniVyskaMiniatury high, keeping
        /// its proportions. With 200×200, an 800×600 image gets height 600*200/800 = 150, so
        /// 200×150. A 600×900 image gets height 300, which is too tall, so its width becomes
        /// 600*200/900 = 133 and the result is 133×200.
        /// </summary>
        protected void VytvorMiniaturu(string OriginalniSoubor, string NovySoubor, int SirkaMiniatury, int MaximalniVyskaMiniatury, bool ZmensitJenPokudJeSirsi)
        {
            System.Drawing.Image img = System.Drawing.Image.FromFile(OriginalniSoubor);
            // The two 180° turns cancel out in the pixels; a rotation also drops any thumbnail
            // embedded in the file, which GetThumbnailImage would otherwise scale up instead of
            // the full image.
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);

            if (ZmensitJenPokudJeSirsi && img.Width <= SirkaMiniatury) SirkaMiniatury = img.Width;
            // Integer arithmetic truncates, so every dimension is rounded down.
            int VyskaMiniatury = img.Height * SirkaMiniatury / img.Width;
            if (VyskaMiniatury > MaximalniVyskaMiniatury)
            {
                // Prekrocena vyska
                SirkaMiniatury = img.Width * MaximalniVyskaMiniatury / img.Height;
                VyskaMiniatury = MaximalniVyskaMiniatury;
            }

            // GetThumbnailImage needs a callback argument, and null is passed here.
            System.Drawing.Image.GetThumbnailImageAbort myCallback = null;

            System.Drawing.Image.GetThumbnailImageAbort dCallBack = myCallback;
            System.Drawing.Image imgMina = img.GetThumbnailImage(SirkaMiniatury, VyskaMiniatury, dCallBack, IntPtr.Zero);
            // The source must be disposed before saving, because FromFile keeps the file locked
            // and the target may be that same file.
            img.Dispose();

            FileInfo fifi = new FileInfo(OriginalniSoubor);
            // The format follows the source extension: .jpg or .jpeg in any case is re-encoded at
            // quality 80, and every other extension goes through plain Save.
            if (fifi.Extension.ToLower() == ".jpeg" || fifi.Extension.ToLower() == ".jpg")
            {
                // jpeg: mensi velikost videt okem
                SaveJpeg(NovySoubor, imgMina, 80);
            }
            else
            {
                // gif a png:nedela to proceduru
                imgMina.Save(NovySoubor);
            }
        }

        /// <summary>
        /// Writes img through the image/jpeg encoder with the given quality; a value outside 0–100
        /// throws before anything is written.
        /// </summary>
        public static void SaveJpeg(string path, System.Drawing.Image img, int quality)
        {
            if (quality < 0 || quality > 100)
                throw new ArgumentOutOfRangeException("quality must be between 0 and 100.");

            // Encoder parameter for image quality 
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            // Jpeg image codec 
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

            // The encoder gets exactly one parameter, the quality.
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            img.Save(path, jpegCodec, encoderParams);
        }
        /// <summary>
        /// Accepts a file name whose extension equals one of the installed decoders' patterns,
        /// ignoring case. For example, photo.png has extension .png, which matches *.PNG once the
        /// star is trimmed. A name with no extension is rejected at once.
        /// </summary>
        private static bool MaPriponuObrazku(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            if (String.IsNullOrEmpty(extension))
                return false;

            foreach (ImageCodecInfo decoder in ImageCodecInfo.GetImageDecoders())
            {
                if (decoder.FilenameExtension == null)
                    continue;
                // A decoder's FilenameExtension holds a semicolon-separated list of patterns, and
                // each pattern is checked on its own.
                foreach (string pattern in decoder.FilenameExtension.Split(';'))
                {
                    if (String.Equals(pattern.Trim().TrimStart('*'), extension, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Searches linearly for the encoder with exactly this MIME type, comparing
        /// case-sensitively, and returns null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
    }
}
