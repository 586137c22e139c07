using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;

namespace Daltevo
{
    /// <summary>
    /// The daltevo.axd handler that BaseControlDesigner registers and that every
    /// Helper.GetEmbeddedWebResourceUrl URL goes to. "d=css" returns a control's stylesheet
    /// (ctl: 0 Editor, 1 ImagePicker, 2 UpdatePanelProgress, 3 ColorPicker, 4 MediaFrame,
    /// 5 SlidePane), "d=tg" an ImagePicker thumbnail of "imgurl", and any other "d" the embedded
    /// resource whose name contains it. A query that Helper.HashQueryString packed into "h" is
    /// unpacked first; keys outside it, such as the thumbnail's "imgurl", are kept.
    /// </summary>
    public class WebResourceHandler : IHttpHandler
    {
        static readonly string[] manifestResourceNames = typeof(WebResourceHandler).Assembly.GetManifestResourceNames();

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            NameValueCollection nvc = new NameValueCollection(context.Request.QueryString);

            string packed = GetPackedQueryString(context.Request.RawUrl);
            if (packed != null)
            {
                nvc.Remove("h");
                nvc.Add(HttpUtility.ParseQueryString(Helper.DecodeFrom64(packed)));
            }

            switch (nvc["d"])
            {
                case "css":
                    WriteStyleSheet(context, nvc);
                    break;
                case "tg":
                    // The thumbnail is bounded by a square of the requested width.
                    int width = int.Parse(nvc["width"]);
                    context.Response.ContentType = "image/jpeg";
                    Helper.ResizeImageAndAppendToResponseOutputStream(context, context.Response.OutputStream, nvc["imgurl"], width, width);
                    break;
                default:
                    WriteResource(context, nvc["d"]);
                    break;
            }
        }

        /// <summary>
        /// Returns the "h" value as it stands in the URL. Request.QueryString would turn the
        /// Base64 '+' into a space.
        /// </summary>
        static string GetPackedQueryString(string rawUrl)
        {
            UrlPair up = Helper.ExtractQueryString(rawUrl);
            if (string.IsNullOrEmpty(up.QueryString))
            {
                return null;
            }

            foreach (string pair in up.QueryString.Split('&'))
            {
                if (pair.StartsWith("h=", StringComparison.Ordinal))
                {
                    return pair.Substring(2);
                }
            }

            return null;
        }

        static void WriteStyleSheet(HttpContext context, NameValueCollection nvc)
        {
            string css;
            switch (int.Parse(nvc["ctl"]))
            {
                case 0:
                    css = StyleUtility.GetEditorStyles(context, nvc);
                    break;
                case 1:
                    css = StyleUtility.GetImagePickerStyles(context, nvc);
                    break;
                case (int)ControlType.UpdatePanelProgress:
                    css = StyleUtility.GetUpdatePanelProgressStyles(context, nvc);
                    break;
                case 3:
                    css = StyleUtility.GetColorPickerStyles(context, nvc);
                    break;
                case 4:
                    css = StyleUtility.GetMediaFrameStyles(context, nvc);
                    break;
                case 5:
                    css = StyleUtility.GetSlidePaneStyles(context, nvc);
                    break;
                default:
                    context.Response.StatusCode = 404;
                    return;
            }

            context.Response.ContentType = "text/css";
            context.Response.Write(css);
        }

        static void WriteResource(HttpContext context, string name)
        {
            string resourceName = Helper.GetManifestResourceName(name, manifestResourceNames);
            if (string.IsNullOrEmpty(resourceName))
            {
                context.Response.StatusCode = 404;
                return;
            }

            context.Response.ContentType = MimeMapping.GetMimeMapping(resourceName);
            using (Stream stream = typeof(WebResourceHandler).Assembly.GetManifestResourceStream(resourceName))
            {
                stream.CopyTo(context.Response.OutputStream);
            }
        }
    }
}
