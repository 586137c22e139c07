// Stands in for AjaxControlToolkit's AsyncFileUpload: a file input that sends the chosen file
// at once, without leaving the page. On choosing a file the browser posts the whole form
// (view state and fields included) into a hidden iframe, with "AsyncFileUploadID=<UniqueID>"
// added to the form's address. The page runs as a post-back; once all posted fields are loaded
// the control raises UploadedComplete, and the iframe gets only a short script in return that
// clears the input and calls the page's OnClientUploadComplete function, if one is named, as
// fn(input, { get_fileName() }).
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class AsyncFileUpload : WebControl, IPostBackDataHandler
    {
        private const string KlicPozadavku = "AsyncFileUploadID";

        private HttpPostedFile postedFile;

        public event EventHandler<AsyncFileUploadEventArgs> UploadedComplete;

        public AsyncFileUpload() : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>Name of a client function called after each upload.</summary>
        public string OnClientUploadComplete
        {
            get { return (string)ViewState["OnClientUploadComplete"] ?? String.Empty; }
            set { ViewState["OnClientUploadComplete"] = value; }
        }

        public HttpPostedFile PostedFile
        {
            get { return postedFile; }
        }

        public bool HasFile
        {
            get { return postedFile != null && postedFile.ContentLength > 0; }
        }

        public string FileName
        {
            get { return HasFile ? Path.GetFileName(postedFile.FileName) : String.Empty; }
        }

        public void SaveAs(string fileName)
        {
            postedFile.SaveAs(fileName);
        }

        private string JmenoRamce
        {
            get { return ClientID + "_ramec"; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The file is not among the posted form fields, so the page is asked to call
            // LoadPostData anyway.
            Page.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute("onchange",
                "if(!this.value)return;var f=this.form,a=f.action,t=f.target,e=f.enctype;" +
                "f.action=a+(a.indexOf('?')<0?'?':'&')+'" + KlicPozadavku + "='+encodeURIComponent(this.name);" +
                "if(f.__EVENTTARGET)f.__EVENTTARGET.value='';f.target='" + JmenoRamce + "';f.enctype=f.encoding='multipart/form-data';f.submit();" +
                "f.action=a;f.target=t;f.enctype=f.encoding=e;");
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            writer.Write("<iframe name=\"" + JmenoRamce + "\" src=\"about:blank\" style=\"display:none\"></iframe>");
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            HttpRequest request = Page.Request;
            postedFile = request.Files[UniqueID];
            return HasFile && request.QueryString[KlicPozadavku] == UniqueID;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            OnUploadedComplete(new AsyncFileUploadEventArgs());

            // The iframe needs no page: it gets the script that reports back to the page.
            string volani = "var v=parent.document.getElementById('" + ClientID + "');if(v)v.value='';";
            if (OnClientUploadComplete.Length != 0)
            {
                volani += "var f=parent['" + OnClientUploadComplete + "'];if(f)f(v,{get_fileName:function(){return " +
                    HttpUtility.JavaScriptStringEncode(FileName, true) + ";}});";
            }
            Page.SetRenderMethodDelegate(delegate(HtmlTextWriter writer, Control container)
            {
                writer.Write("<html><body><script type=\"text/javascript\">" + volani + "</script></body></html>");
            });
        }

        protected virtual void OnUploadedComplete(AsyncFileUploadEventArgs e)
        {
            if (UploadedComplete != null)
            {
                UploadedComplete(this, e);
            }
        }
    }
}
