using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Daltevo
{
    [ToolboxData("<{0}:UpdatePanelProgress runat=\"server\"></{0}:UpdatePanelProgress>")]
    [ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.updatepanelprogress.bmp")]
    [Designer(typeof(UpdatePanelProgressDesigner))]
    [AspNetHostingPermission(SecurityAction.Demand,
        Level = AspNetHostingPermissionLevel.Minimal)]
    public partial class UpdatePanelProgress : ControlBase, IScriptControl
    {
        /// <summary>
        /// The skin folder formats below take the skin as {0} and a file or resource name as {1},
        /// as in SlidePane.
        /// </summary>
        private readonly string _cssKey = @"Daltevo.UpdatePanelProgress";
        private readonly string _keyFormat = @"UpdatePanelProgress_{0}";
        private readonly string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.UpdatePanelProgress.{1}";
        private readonly string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";
        private readonly string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";
        private readonly string _styleSheetName = @"Css.updatepanelprogress.css";
        private ClientScriptManager cs;
        private string _webResponseData = string.Empty;

       

        public UpdatePanelProgress()
            : base("div")
        {
        }

#region Properties
        
        /// <summary>
        /// Defaults to true when no value is stored, and is passed to the client as "detectAjax".
        /// </summary>
        public bool DetectAjax
        {
            get
            {
                bool detectAjax;
                if(ViewState["DetectAjax"] != null)
                {
                    detectAjax = (bool)ViewState["DetectAjax"];
                }
                else
                {
                    detectAjax = true;
                }

                return detectAjax;
            }
            set
            {
                ViewState["DetectAjax"] = value;
            }
        }

        /// <summary>
        /// Defaults to 500 when no value is stored, and is passed to the client unchanged as
        /// "displayAfter".
        /// </summary>
        public int DisplayAfter
        {
            get
            {
                int displayAfter;
                if (ViewState["DisplayAfter"] != null)
                {
                    displayAfter = (int)ViewState["DisplayAfter"];
                }
                else
                {
                    displayAfter = 500;
                }

                return displayAfter;
            }
            set
            {
                ViewState["DisplayAfter"] = value;
            }
        }
        
        /// <summary>
        /// Name of a client-side handler. An empty string is the default.
        /// </summary>
        public string OnPostRequestError
        {
            get
            {
                if (ViewState["OnPostRequestError"] != null)
                {
                    return (string)ViewState["OnPostRequestError"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnPostRequestError"] = value;
            }
        }

        public string OnPostRequestSucceeded
        {
            get
            {
                if (ViewState["OnPostRequestSucceeded"] != null)
                {
                    return (string)ViewState["OnPostRequestSucceeded"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnPostRequestSucceeded"] = value;
            }
        }
        
        protected override string ClassName
        {
            get
            {
                // Falls back to ClientID when CssClass is empty. For example, ClientID "upp1" with
                // no CssClass gives "upp1 upp".
                string cc = CssClass != string.Empty ? CssClass : ClientID;
                return cc + " upp";
            }
        }

   
        protected override string CssKey
        {
            get { return _cssKey; }
        }

  
        protected override string KeyFormat
        {
            get { return _keyFormat; }
        }

        protected override string RootImageSkinFolder
        {
            get
            {
                // For a custom skin the namespace format becomes a physical path. Otherwise the
                // format string keeps its placeholders.
                string templateFolder = _rootImageSkinFolder;
                if (IsCustomSkin)
                {
                    templateFolder = Helper.GetPhysicalPathByResourceNamespace(templateFolder, this);
                }

                return templateFolder;
            }
        }

       
        protected override string RootSkinFolder
        {
            get
            {
                string rootSkinFolder = _rootSkinFolder;

                if (IsCustomSkin)
                {
                    rootSkinFolder = Helper.GetPhysicalPathByResourceNamespace(rootSkinFolder, this);
                }

                return rootSkinFolder;
            }
        }

        protected override string RootTemplateSkinFolder
        {
            get
            {
                string rootTemplateSkinFolder = _rootTemplateSkinFolder;
                if (IsCustomSkin)
                {
                    rootTemplateSkinFolder = Helper.GetPhysicalPathByResourceNamespace(rootTemplateSkinFolder, this);
                }

                return rootTemplateSkinFolder;
            }
        }
        
        /// <summary>
        /// Defaults to false. The client receives it under a different name,
        /// "suppressProgressOnCallbackError".
        /// </summary>
        public bool SuppressRequestOnCallbackError
        {
            get
            {
                bool supproessRequestOnCallbackError;
                if (ViewState["SuppressRequestOnCallbackError"] != null)
                {
                    supproessRequestOnCallbackError = (bool)ViewState["SuppressRequestOnCallbackError"];
                }
                else
                {
                    supproessRequestOnCallbackError = false;
                }

                return supproessRequestOnCallbackError;
            }
            set
            {
                ViewState["SuppressRequestOnCallbackError"] = value;
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            get { return "updpnl"; }
        }


        protected override string StyleSheetName
        {
            get { return _styleSheetName; }
        }
#endregion

        #region TemplateContainer
        /// <summary>
        /// Not kept in view state, so it must be supplied on every request. Its content is the
        /// child content of the control.
        /// </summary>
        [TemplateContainer(typeof(TemplateContainerEmpty))]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate DisplayTemplate
        {
            get;
            set;
        }
        #endregion
        
#region method AddAttributesToRender

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (ID != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            }

            if (ClassName != string.Empty)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, ClassName);
            }

            // Outside the designer the element starts hidden and only the client script can show
            // it. In the designer it stays visible.
            if (!DesignMode)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "display:none;");
            }
            
            base.AddAttributesToRender(writer);
        }
#endregion

#region method CreateChildControls
        protected override void CreateChildControls()
        {
            //prevent downlevel browsers from error'ing out
            if (!IsBrowserUpLevel)
            {
                return;
            }

            // cs is picked up here as well, because EnsureChildControls can run before OnLoad
            // assigns it.
            if (cs == null && Page != null)
            {
                cs = Page.ClientScript;
            }

            CreateProgressbox();
        }
#endregion

#region method CreateProgressbox

        private void CreateProgressbox()
        {
            // With no DisplayTemplate the control has no child controls.
            if (DisplayTemplate != null)
            {
                TemplateContainerEmpty empty = new TemplateContainerEmpty();
                DisplayTemplate.InstantiateIn(empty);

                this.Controls.Add(empty);
            }
        }
#endregion

#region method GetScriptDescriptors
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor("Daltevo.UpdatePanelProgress", ClientID);

            // In design mode the descriptor is returned with no properties or events.
            if (DesignMode)
            {
                return new ScriptDescriptor[] { descriptor };
            }

            descriptor.AddProperty("displayAfter", this.DisplayAfter);
            descriptor.AddProperty("dynamicLayout", this.DynamicLayout);
            descriptor.AddProperty("suppressProgressOnCallbackError", this.SuppressRequestOnCallbackError);
            descriptor.AddProperty("detectAjax", this.DetectAjax);

            descriptor.AddEvent("beginWebRequest", this.OnClientBeginWebRequest);
            descriptor.AddEvent("endWebRequest", this.OnClientEndWebRequest);
            descriptor.AddEvent("postRequestError", this.OnPostRequestError);
            descriptor.AddEvent("postRequestSucceeded", this.OnPostRequestSucceeded);

            return new ScriptDescriptor[] { descriptor };
        }
#endregion

#region method GetScriptReferences
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            // cs is null until OnLoad or CreateChildControls has run with a Page, and then no
            // scripts are referenced.
            if (cs == null)  //No Thanks...
            {
                return null;
            }

            ScriptReference r1 = new ScriptReference();
            //Using the scriptmode to determine if a CssResponse request should be built via a
            //debug request or a release request.
            bool isScriptModeDebug = SM.ScriptMode == ScriptMode.Debug;
            string scriptData;

            //get our startup js-file [round 1 of the script download 'game']
            scriptData = !isScriptModeDebug ? @"ClientScripts.jsevch.min.js" : @"ClientScripts.jsevch.js";
            r1.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));

            //get our startup js-file [round 2 of the script download 'game']
            scriptData = !isScriptModeDebug ? @"ClientScripts.upp_startup.min.js" : @"ClientScripts.upp_startup.js";
            ScriptReference r2 = new ScriptReference();
            r2.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));


            //get our main js-file [round 3 of the script download 'game']
            scriptData = !isScriptModeDebug ? @"ClientScripts.updatepanelprogress.min.js" : @"ClientScripts.updatepanelprogress.js";
            ScriptReference r3 = new ScriptReference();
            r3.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));

            // The array order is the load order: jsevch, then upp_startup, then
            // updatepanelprogress.
            return new ScriptReference[] { r1, r2, r3 };
        }
#endregion

#region method OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Assigned unconditionally, so Page must not be null by OnLoad.
            cs = Page.ClientScript;

            //tell that we have some child controls
            EnsureChildControls();

            if (!DesignMode)
            {
                //Ensure ScriptManager
                EnsureScriptManager();

                //handle callbacks
                RaiseCallbackEvent();
            }
        }
#endregion

#region method OnPreRender
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Script and CSS registration are skipped in the designer and during callbacks.
            if (DesignMode || IsCallback)
            {
                return;
            }

            // Registered in PreRender so that Render can call RegisterScriptDescriptors.
            SM.RegisterScriptControl<UpdatePanelProgress>(this);

            if (RegisterCSS)
            {
                InitializeCSSRegistration();
            }
        }
#endregion

#region method QueryStringData
        protected override string QueryStringData(CssFile cssFileToRegister)
        {
            bool isScriptModeDebug = SM.ScriptMode == ScriptMode.Debug;
            StringBuilder sb = new StringBuilder(6);
            // The control code comes from the CssExtenderControl value. fcss is written as "True"
            // or "False".
            sb.AppendFormat("&ctl={0}", (int)CssExtenderControl.UpdatePanelProgress);
            sb.AppendFormat("&s={0}", (int)Skin);
            sb.AppendFormat("&cs={0}", CustomSkin);
            sb.AppendFormat("&csf={0}", CustomSkinFolder);
            sb.AppendFormat("&cc={0}", ClassName);
            sb.AppendFormat("&fcss={0}", isScriptModeDebug);
            sb.AppendFormat("&cssfile={0}", cssFileToRegister);

            return sb.ToString();
        }
#endregion

#region method Render
        protected override void Render(HtmlTextWriter writer)
        {
            // During a callback nothing is rendered.
            if (IsCallback)
            {
                return;
            }

            if (DesignMode)
            {
                EnsureChildControls();
            }
            else
            {
                if (SM != null && SM.SupportsPartialRendering)
                {
                    SM.RegisterScriptDescriptors(this);
                }
            }
            
            // Only the child controls are written here, because this method does not call the
            // begin and end tag rendering.
            RenderContents(writer);
        }
#endregion
    }
}
