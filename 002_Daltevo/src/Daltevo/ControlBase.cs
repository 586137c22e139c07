using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Daltevo.Properties;

namespace Daltevo
{
    /// <summary>
    /// A base class for Daltevo controls, it serves as a skeleton 
    /// that can be customized for specific implementations.
    /// </summary>
    public abstract class ControlBase : WebControl,
        INamingContainer,
        ICompositeControlDesignerAccessor,
        IScriptControl,
        ITheming,
        IControlBase
    {
        private bool _formatCss;
        private string[] _manifestResourceNamesCache;

        /// <summary>
        /// Stores the registered event handlers.
        /// </summary>
        private EventHandler eh_object;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlBase"/> class.
        /// </summary>
        protected ControlBase()
        {
            _manifestResourceNamesCache = GetType().Assembly.GetManifestResourceNames();
            RM = Properties.Resources.ResourceManager;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ControlBase"/> class.
        /// </summary>
        /// <param name="tag">One of the 
        /// <see cref="T:System.Web.UI.HtmlTextWriterTag"/> values.</param>
        protected ControlBase(string tag) : base(tag)
        {
            _manifestResourceNamesCache = GetType().Assembly.GetManifestResourceNames();
            RM = Properties.Resources.ResourceManager;
        }

        internal event EventHandler SelectedSkinChanged
        {
            add
            {
                // Lock-free subscription: the new combined delegate is published only if no other
                // thread swapped the field meanwhile; otherwise the loop retries with the value it
                // found. Delegates are immutable, so each attempt builds a fresh list.
                EventHandler eventHandler = eh_object;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref eh_object, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                // Same compare-and-swap retry as add; removing a handler that is not subscribed
                // leaves the list unchanged and the loop exits after one pass.
                EventHandler eventHandler = eh_object;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref eh_object, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        #region ControlBase Members

        #region CssKey

        /// <summary>
        /// Gets the CSS key.
        /// </summary>
        /// <value>
        /// The CSS key.
        /// </value>
        protected abstract string CssKey
        {
            get;
        }

        #endregion

        #region KeyFormat

        /// <summary>
        /// Gets the key format.
        /// </summary>
        /// <value>The key format.</value>
        protected abstract string KeyFormat
        {
            get;
        }

        #endregion

        #region RenderSharedStyles

        /// <summary>
        /// Gets a value indicating whether shared styles should be inserted.
        /// </summary>
        protected abstract bool RenderSharedStyles
        {
            get;
        }

        #endregion

        #region RenderTreeViewStyles

        /// <summary>
        /// Gets a value indicating whether treeview styles should be inserted.
        /// </summary>
        protected abstract bool RenderTreeViewStyles
        {
            get;
        }

        #endregion

        #region StartupCssStyleIdentifier

        /// <summary>
        /// Gets the startup CSS style identifier.
        /// </summary>
        /// <value>The startup CSS style identifier.</value>
        protected abstract string StartupCssStyleIdentifier
        {
            get;
        }

        #endregion

        #region StyleSheetName

        /// <summary>
        /// Gets the name of the style sheet.
        /// </summary>
        /// <value>The name of the style sheet.</value>
        protected abstract string StyleSheetName
        {
            get;
        }

        #endregion

        #region GetScriptDescriptors

        /// <summary>
        /// Gets the script descriptors.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<ScriptDescriptor> GetScriptDescriptors();

        #endregion

        #region GetScriptReferences

        /// <summary>
        /// Gets the script references.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<ScriptReference> GetScriptReferences();

        #endregion

        #region QueryStringData

        /// <summary>
        /// Returns the queryString data of an external style sheet
        /// The queryStringData is used to clear browser cache.
        /// </summary>
        /// <param name="cssFileToRegister">The CSS file to register.</param>
        /// <returns></returns>
        protected abstract string QueryStringData(CssFile cssFileToRegister);

        #endregion

        #region ResetCollectionsAndStyles

        /// <summary>
        /// Resets the collections and styles.
        /// </summary>
        protected abstract void ResetCollectionsAndStyles();

        #endregion

        #endregion

        #region IControlBase Members

        #region ClientScript

        /// <summary>
        /// Gets the client script manager of the current page.
        /// </summary>
        [Browsable(false)]
        public virtual ClientScriptManager ClientScript
        {
            get
            {
                if (Page == null)
                {
                    return null;
                }

                return Page.ClientScript;
            }
        }

        #endregion

        #region CustomSkin

        /// <summary>
        /// Gets or sets the custom skin.
        /// </summary>
        /// <value>The custom skin.</value>
        [DefaultValue("None"),
        TypeConverter(typeof(SkinConverter)),
        RefreshProperties(RefreshProperties.Repaint)]
        public virtual string CustomSkin
        {
            get
            {
                return (string)(ViewState["CustomSkin"] ?? "None");
            }
            set
            {
                ViewState["CustomSkin"] = value;

                // Resets and change notification run only in the designer, where the property grid
                // needs an immediate repaint; at run time the new value takes effect on the next
                // render.
                if (DesignMode)
                {
                    ResetCollectionsAndStyles();
                    OnSelectedSkinChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region CustomSkinFolder

        /// <summary>
        /// Gets or sets the custom skin folder.
        /// When specified, this folder will be used to retrieve 
        /// the custom skin's style sheet (to enable customization 
        /// of styles, images and templates).
        /// </summary>
        /// <value>The custom skin folder.</value>
        [DefaultValue(""),
        System.ComponentModel.Editor(typeof(FolderNameBrowser), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string CustomSkinFolder
        {
            get
            {
                return (string)(ViewState["CustomSkinFolder"] ?? string.Empty);
            }
            set
            {
                ViewState["CustomSkinFolder"] = value;

                if (DesignMode)
                {
                    // In the designer, changing the folder resets the skin name so a stale skin
                    // from the old folder is not applied.
                    CustomSkin = "None";
                    ResetCollectionsAndStyles();
                }
            }
        }

        #endregion

        #region DesignMode

        /// <summary>
        /// Gets a value indicating whether the control is being used on a design surface.
        /// </summary>
        /// <value></value>
        /// <returns>true if the control is being used on a design surface; otherwise, false.</returns>
        [Browsable(false)]
        public bool DesignMode
        {
            get
            {
                // Design mode is inferred purely from the absence of an HTTP context. Any code run
                // outside a request, such as a background thread or a unit test, is therefore
                // treated as the designer.
                return System.Web.HttpContext.Current == null;
            }
        }

        #endregion

        #region ExternalStyleSheet

        /// <summary>
        /// Gets or sets the external style sheet.
        /// </summary>
        /// <value>The external style sheet.</value>
        [DefaultValue(""),
        System.ComponentModel.Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string ExternalStyleSheet
        {
            get
            {
                string url = (string)(ViewState["ExternalStyleSheet"] ?? string.Empty);

                // An empty value is returned unresolved so callers can keep testing for
                // string.Empty. Resolution is skipped in the designer, which has no request to
                // resolve against.
                if (url != string.Empty && !DesignMode)
                {
                    url = ResolveUrl(url);
                }

                return url;
            }
            set
            {
                ViewState["ExternalStyleSheet"] = value;
            }
        }

        #endregion

        #region IsCallback

        /// <summary>
        /// Gets whether the current request is a callback.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsCallback
        {
            get
            {
                if (DesignMode || Context == null)
                {
                    return false;
                }

                // The flag field name is scoped by UniqueID, so only this control's own callback
                // marker counts. Any non-empty value means true.
                string isCallbackName = string.Format("iscallback${0}", UniqueID);
                string iscallback = Context.Request.Form[isCallbackName];

                return !(string.IsNullOrEmpty(iscallback));
            }
        }

        #endregion

        #region IsCustomSkin

        /// <summary>
        /// Gets a value indicating whether a custom skin has been applied.
        /// </summary>
        /// <value><c>true</c> if custom skin; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public virtual bool IsCustomSkin
        {
            get
            {
                // A custom skin needs both a folder and a skin name other than "None". A skin name
                // alone still resolves resources from the embedded built-in skins.
                return !(string.IsNullOrEmpty(CustomSkinFolder)) && (CustomSkin != "None");
            }
        }

        #endregion

        #region IsDesignMode

        /// <summary>
        /// Gets the value of the HttpContext call to DesignMode 
        /// and whether it was designed in Visual Studio.
        /// </summary>
        /// <value><c>true</c> if design mode; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public virtual bool IsDesignMode
        {
            get
            {
                return DesignMode;
            }
        }

        #endregion

        #region IsIE6AndBelow

        /// <summary>
        /// Gets a value indicating whether this instance is IE6 and below.
        /// </summary>
        /// <value><c>true</c> if this instance is IE6 and below; otherwise, <c>false</c>.</value>
        protected virtual bool IsIE6AndBelow
        {
            get
            {
                if (IsDesignMode)
                {
                    return false;
                }

                HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
                string name = browser.Browser.ToLower();
                // Major and minor versions are added, not combined as major.minor. For example, 6
                // and 0.5 give 6.5, so a version like 5.5 gives 10.5.
                float version = (float)(browser.MajorVersion + browser.MinorVersion);

                // Compares against the lowercased browser name, so the capability string must be
                // exactly "ie" after ToLower.
                return name.Equals("ie") && version <= 6;
            }
        }

        #endregion

        #region IsBrowserUpLevel

        /// <summary>
        /// Gets the value indicating whether requesting browser is an up-level browser.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is browser is up-level; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        [Browsable(false)]
        protected virtual bool IsBrowserUpLevel
        {
            get
            {
                // Once a value is stored in view state, it wins over browser detection for later
                // postbacks. Otherwise the designer always counts as up-level.
                return ViewState["IsBrowserUpLevel"] == null ? 
                    (DesignMode || Helper.IsUpLevel(UseBrowserCaps)) : (bool)ViewState["IsBrowserUpLevel"];
            }
            set
            {
                ViewState["IsBrowserUpLevel"] = value;
            }
        }

        #endregion

        #region ManifestResourceNamesCache

        /// <summary>
        /// Gets the manifest resource names cache.
        /// </summary>
        [Browsable(false)]
        public virtual string[] ManifestResourceNamesCache
        {
            get
            {
                return _manifestResourceNamesCache;
            }
        }

        #endregion

        #region PostbackAllFormData

        /// <summary>
        /// Gets or sets a value indicating whether the 
        /// ajax callback will post all form data.
        /// </summary>
        /// <value><c>true</c> if post all form data; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public virtual bool PostbackAllFormData
        {
            get
            {
                // A missing view state entry reads as false, matching the DefaultValue attribute.
                return this.ViewState["PostbackAllFormData"] != null
                       && (bool) this.ViewState["PostbackAllFormData"];
            }
            set
            {
                this.ViewState["PostbackAllFormData"] = value;
            }
        }

        #endregion

        #region RootImageSkinFolder

        /// <summary>
        /// The root folder where skin images are kept.
        /// </summary>
        string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.{1}";

        /// <summary>
        /// Gets the root image skin folder.
        /// </summary>
        /// <value>The root image skin folder.</value>
        protected virtual string RootImageSkinFolder
        {
            get
            {
                return _rootImageSkinFolder;
            }
        }

        #endregion

        #region RootSkinFolder

        /// <summary>
        /// The root folder where skin resources are kept.
        /// </summary>
        string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";

        /// <summary>
        /// Gets the root skin folder.
        /// </summary>
        /// <value>The root skin folder.</value>
        protected virtual string RootSkinFolder
        {
            get
            {
                return _rootSkinFolder;
            }
        }

        #endregion

        #region RootTemplateSkinFolder

        /// <summary>
        /// The root folder where template resources are kept.
        /// </summary>
        string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";

        /// <summary>
        /// Gets the root template skin folder.
        /// </summary>
        /// <value>The root template skin folder.</value>
        protected virtual string RootTemplateSkinFolder
        {
            get
            {
                return _rootTemplateSkinFolder;
            }
        }

        #endregion

        #region SelectedSkin

        /// <summary>
        /// Gets the selected skin.
        /// </summary>
        [Browsable(false)]
        public virtual string SelectedSkin
        {
            get
            {
                // An empty or "None" custom skin, or one without its folder, falls back to the enum
                // name of Skin, which is why "None" is treated as the unset sentinel throughout.
                return IsCustomSkin && !(string.IsNullOrEmpty(CustomSkin)) ? 
                    CustomSkin : Skin.ToString();
            }
        }

        #endregion

        #region Skin

        /// <summary>
        /// Gets or sets the type of the color skin.
        /// </summary>
        /// <value>The type of the color skin.</value>
        [DefaultValue(typeof(SkinNames), "Classic"),
        RefreshProperties(RefreshProperties.Repaint)]
        public virtual SkinNames Skin
        {
            get
            {
                object skin = ViewState["Skin"];

                if (skin == null)
                {
                    skin = SkinNames.Classic;
                }

                return (SkinNames) skin;
            }
            set
            {
                ViewState["Skin"] = value;

                if (DesignMode)
                {
                    ResetCollectionsAndStyles();
                    OnSelectedSkinChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region SM

        /// <summary>
        /// Gets or sets the script manager.
        /// </summary>
        /// <value>The script manager.</value>
        protected ScriptManager SM
        {
            get;
            set;
        }

        #endregion

        #region SupportsStyleSheet

        /// <summary>
        /// Gets a value indicating whether the current browser supports style sheets.
        /// </summary>
        /// <value>
        /// <c>true</c> if [supports style sheet]; otherwise, <c>false</c>.
        /// </value>
        protected bool SupportsStyleSheet
        {
            get
            {
                // Style sheets are refused when there is no server head, when the browser is
                // xhtml-mp or lacks CSS, and during page callbacks.
                if (Page.Header != null && Page.Header.StyleSheet != null
                    && Context.Request.Browser != null && Context.Request.Browser["preferredRenderingType"] !=
                    "xhtml-mp" && Context.Request.Browser.SupportsCss && !Page.IsCallback)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region TransformationFileName

        /// <summary>
        /// Gets the name of the file that holds image name,width and height 
        /// </summary>
        /// <value>The name of the transformation file.</value>
        protected virtual string TransformationFileName
        {
            get
            {
                return "Preconfig.transformations.xml";
            }
        }

        #endregion

        #region UseBrowserCaps

        /// <summary>
        /// If true, uses HttpBrowserCapabilities
        /// to determine whether a browser is a uplevel browser.
        /// </summary>
        [Description("When true, uses default HttpBrowserCapabilities"), DefaultValue(false)]
        public bool UseBrowserCaps
        {
            get
            {
                return (bool)(ViewState["UseBrowserCaps"] ?? false);
            }
            set
            {
                ViewState["UseBrowserCaps"] = value;
            }
        }

        #endregion

        #region ComponentType

        /// <summary>
        /// Gets the type of the component.
        /// </summary>
        [Browsable(false)]
        public virtual Type ComponentType
        {
            get
            {
                return GetType();
            }
        }

        #endregion        

        #region FormatCss

        /// <summary>
        /// When set to true the embeded css is formatted;
        /// otherwise it's trimmed of all non-essential chars 
        /// (tabs, newlines, carriage returns)
        /// </summary>
        [DefaultValue(false)]
        internal virtual bool FormatCss
        {
            get
            {
                return _formatCss;
            }
            set
            {
                _formatCss = value;
            }
        }

        #endregion

        #region RM (ResourceManager)

        /// <summary>
        /// Gets or sets the manager for resources of current control.
        /// </summary>
        /// <value>The resource manager.</value>
        internal ResourceManager RM
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region IControlBase Overridden Members

        #region DataBind

        /// <summary>
        /// Binds a data source to 
        /// the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            // Raise the DataBinding event
            // to allow for any custom 
            // pre data bind handling.

            OnDataBinding(EventArgs.Empty);
            // Ensure the controls have 
            // been instantiated and 
            // data bound them as well.
            // Let ASP.NET worry about
            // any data source assignments.

            EnsureChildControls();
            DataBindChildren();
        }

        #endregion

        #region Controls

        /// <summary>
        /// Gets a <see cref="T:System.Web.UI.ControlCollection"></see> 
        /// object that represents the child controls for a specified server 
        /// control in the UI hierarchy.
        /// </summary>
        /// <value></value>
        /// <returns>The collection of child controls for the specified server control.
        /// </returns>
        public override ControlCollection Controls
        {
            get
            {
                // Ensure child controls are created.
                EnsureChildControls();
                return base.Controls;
            }
        }

        #endregion

        #endregion        

        #region Protected, Internal, Private Members

        #region EnsureScriptManager

        /// <summary>
        /// Ensures the script manager is initialized and available.
        /// </summary>
        protected void EnsureScriptManager()
        {
            if (SM == null)
            {
                SM = ScriptManager.GetCurrent(Page);
            }
        }

        #endregion

        #region GetLocalizedText

        /// <summary>
        /// Retrieves the localized text for the 
        /// specified key from the embeded resource object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        protected virtual string GetLocalizedText(string key)
        {
            // KeyFormat must contain a {0} placeholder for the key; otherwise every key maps to
            // the same resource name.
            return Helper.GetGlobalResourceObject(RM, string.Format(KeyFormat, key));
        }

        #endregion        

        #region GetTemplateData

        /// <summary>
        /// Gets the template URL data as a string for manipulation.
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns></returns>
        protected virtual string GetTemplateData(string templateName)
        {
            // The Editor type is used as the resource anchor for templates regardless of the
            // concrete subclass.
            Type source = typeof(Editor);
            string result = Helper.GetTemplateData(templateName, true, source, _manifestResourceNamesCache, RM, ClassName, ClientID);
            return result;
        }

        #endregion

        #region GetTemplateFromResource

        /// <summary>
        /// Gets the template from a given resource based on the template name and selected Skin
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        protected virtual DataSet GetTemplateFromResource(string templateName)
        {
            DataSet ds = null;
            // The resource-name lookup result is discarded for custom skins; it is only used on
            // the built-in branch.
            string manifestResourcePath = Helper.GetManifestResourceName(templateName, _manifestResourceNamesCache) ?? string.Empty;

            if (IsCustomSkin)
            {
                if (DesignMode && Host != null)
                {
                    manifestResourcePath = Helper.MapPath(Host, templateName, PathType.Physical);
                }
                else
                {
                    // Custom skins are read from disk, so templateName must be a path MapPath
                    // accepts. ReadXml throws if the file is missing.
                    manifestResourcePath = Context.Server.MapPath(templateName);
                }

                ds = new DataSet();
                ds.ReadXml(manifestResourcePath);
            }
            else if (!string.IsNullOrEmpty(manifestResourcePath))
            {
                ds = new DataSet();

                // GetManifestResourceStream returns null when the name is not in this assembly,
                // and ReadXml would then fail.
                using (System.IO.Stream resStream = GetType().Assembly.GetManifestResourceStream(manifestResourcePath))
                {
                    ds.ReadXml(resStream);
                }
            }
            return ds;
        }

        #endregion        

        #region InitializeCSSRegistration

        /// <summary>
        /// Initializes the CSS registration.
        /// </summary>
        protected virtual void InitializeCSSRegistration()
        {
            if (DesignMode)
            {
                return;
            }

            // External links are added only on full page loads. During an async postback the head
            // is not re-rendered, so links added then would not reach the browser.
            if (!SM.IsInAsyncPostBack && string.IsNullOrEmpty(ExternalStyleSheet))
            {
                if (RenderTreeViewStyles)
                {
                    Helper.RegisterSharedExternalStyleSheetReferences(Page, QueryStringData(CssFile.Shared), 
                        QueryStringData(CssFile.TreeView));
                }

                if (RenderSharedStyles)
                {
                    Helper.RegisterSharedExternalStyleSheetReferences(Page, QueryStringData(CssFile.Shared));
                }
            }

            string id = StartupCssStyleIdentifier;
            // A control with this ID already in the header means the style link was added earlier
            // in this request, so a second one is not added.
            Control c = Page.Header.FindControl(id);

            if (c != null)
            {
                // This code works around an inconsistency whereby 
                // the closing head tag is not rendered
                // because the control does not exist in the control tree.
                // this is a temporary solution because the head tag 
                // still renders some serverside properties: title, stylesheet, etc.
                return;
            }

            if (!string.IsNullOrEmpty(ExternalStyleSheet))
            {
                // Sheets under App_Themes are linked by ASP.NET theming itself, so no extra link
                // is added for them. Either way, the embedded sheet is skipped.
                if (ExternalStyleSheet.IndexOf("App_Themes/", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    string format = @"<link type=""text/css"" rel=""Stylesheet"" href=""{0}"" />";
                    Literal litCss = new Literal();
                    litCss.EnableViewState = false;
                    litCss.ID = id;
                    litCss.Text = string.Format(format, ResolveUrl(ExternalStyleSheet));
                    Page.Header.Controls.Add(litCss);
                }

                // keep in mind that if a themes folder is assigned, 
                // then we've already registered the css as an embeded script,
                // so there is no need to do it again. We are only preventing
                // a custom stylesheet from BEING embedded.
                return;
            }

            // By getting here we assume that an external style sheet has NOT been assigned
            // so we use our internal style sheet instead (stored as an embedded resource),
            // however this is only valid if we have rendered a control and 
            // we are not making an ajax callback. 
            // If this control is visible and we're not in an ajax callback, go ahead 
            // and write out a style sheet.
            if (Visible)
            {
                RegisterEmbededCss();
            }
        }

        #endregion

        #region OnSelectedSkinChanged

        /// <summary>
        /// Raises the <see cref="SelectedSkinChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnSelectedSkinChanged(EventArgs e)
        {
            // The field is read twice, so a handler removed on another thread between the check
            // and the call can still be invoked, or the call can see null.
            if (eh_object != null)
            {
                eh_object(this, e);
            }
        }

        #endregion

        #region RecreateChildControls

        /// <summary>
        /// Recreates the child controls.
        /// </summary>
        protected virtual void RecreateChildControls()
        {
            ChildControlsCreated = false;
            EnsureChildControls();
        }

        #endregion

        #region RegisterEmbededCss

        /// <summary>
        /// Registers a style sheet as an embeded server CSS block.
        /// </summary>
        protected virtual void RegisterEmbededCss()
        {            
            EnsureScriptManager();
            
            // In a partial update the head is not re-rendered, so the CSS is sent as a client
            // script block that adds the styles in the browser.
            if (SM != null && SM.IsInAsyncPostBack)
            {
                // NOTE:
                // This will ensure that the style sheet within 
                // the page (generated during an update panel update pass), 
                // will have the correct dynamic images, after a postback.

                string style = GetCssStyle();

                if (!FormatCss)
                {
                    style = Helper.TrimWhiteSpace(style);
                }

                // The block key is CssKey, so controls sharing a key get their CSS registered once
                // per response.
                if (!Helper.IsClientScriptBlockRegistered(CssKey, SM))
                {
                    string registrationStyle = Helper.GetStyleRegistrationByScriptBlock(style);                    
                    ScriptManager.RegisterClientScriptBlock(this, typeof(Editor), CssKey, registrationStyle, true);
                }

                if (RenderSharedStyles)
                {
                    // Shared and treeview sheets use fixed keys under one type, so several
                    // controls on a page register them only once.
                    string registrationId = @"Daltevo.SharedCss";

                    if (!Helper.IsClientScriptBlockRegistered(registrationId, SM))
                    {
                        string style2 = Helper.GetStyleRegistrationByScriptBlock(GetSharedCssStyle());
                        ScriptManager.RegisterClientScriptBlock
                            (this, typeof(ResourceDummy), registrationId, style2, true);
                    }
                }

                if (RenderTreeViewStyles)
                {
                    string registrationId = @"Daltevo.TreeViewCss";

                    if (!Helper.IsClientScriptBlockRegistered(registrationId, SM))
                    {
                        string style2 = Helper.GetStyleRegistrationByScriptBlock(GetTreeViewCssStyle());
                        ScriptManager.RegisterClientScriptBlock
                            (this, typeof(ResourceDummy), registrationId, style2, true);
                    }
                }

                return;
            }

            RegisterExternalStyleSheetReferences();
        }

        #endregion

        #region RegisterExternalStyleSheetReferences

        /// <summary>
        /// Registers the external style sheet references.
        /// </summary>
        protected virtual void RegisterExternalStyleSheetReferences()
        {
            string id = StartupCssStyleIdentifier;
            string url = Helper.GetEmbeddedWebResourceUrl(typeof(Editor), @"css", true);
            string format = @"<link type=""text/css"" rel=""Stylesheet"" href=""{0}"" />";
            // The CssFile.Auto query string is appended so that a change in its value gives a new
            // URL and defeats browser caching of the old sheet.
            string urlRelative = string.Format("~/{0}{1}", url, QueryStringData(CssFile.Auto));
            Literal litCss = new Literal();
            litCss.EnableViewState = false;
            litCss.ID = id;
            litCss.Text = string.Format(format, Helper.HashQueryString(ResolveUrl(urlRelative)));
            Page.Header.Controls.Add(litCss);
        }

        #endregion

        #region RenderStylesAndScripts

        /// <summary>
        /// Renders the styles and scripts.
        /// </summary>
        protected virtual void RenderStylesAndScripts()
        {
            // SM must be set by the caller before this runs. EnsureScriptManager is only reached
            // later, so a null SM throws here even if the page has a ScriptManager.
            if (SM == null)
            {
                throw new HttpException("A ScriptManager control must exist on the current page.");
            }

            // Down-level browsers get styles but no client script registration.
            if (!DesignMode && !IsBrowserUpLevel)
            {
                InitializeCSSRegistration();
                return;
            }

            if (DesignMode)
            {
                EnsureChildControls();
                return;
            }

            EnsureScriptManager();

            if (SM != null)
            {
                // Register our main script so that it gets rendered.
                SM.RegisterScriptControl(this);
                // Register our script description so that matching JS Type will be created and 
                // matching properties will be set
                SM.RegisterScriptDescriptors(this);
            }

            InitializeCSSRegistration();
        }

        #endregion

        #region ResponseWrite

        /// <summary>
        /// Writes a message to the response output.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="contentType">Type of the content.</param>
        protected virtual void ResponseWrite(string message, string contentType)
        {
            // Clears any buffered output so the response body holds only the message. Headers are
            // kept.
            Context.Response.ClearContent();
            Context.Response.ContentType = contentType;
            Context.Response.Write(message);
        }

        #endregion

        #region TransformCSSImageUrls

        /// <summary>
        /// Transforms <see cref="ControlBase.CustomSkin"/> CSS images
        /// by modifying the image references based on the values from 
        /// the <c>transformations.xml</c> file containing the entry 
        /// i.e. file name, width and height for each individual image.
        /// These values are generally used for the images contained within the CSS.
        /// Radio buttons and checkboxes, as an example, are tricky to properly 
        /// restyle because of their individual pixel dimensions. We want to allow 
        /// for someone to style these buttons; however, we need to provide client JavaScript
        /// with the correct pixel instructions for disabled buttons, etc. So MAKE SURE to 
        /// restyle with the dimensions within the <c>transformations.xml</c>
        /// </summary>
        /// <param name="css">CSS data without transformations.</param>
        /// <param name="useDesigntimeResourceUrl"></param>
        /// <returns>CSS data with transformations.</returns>
        protected virtual string TransformCssImageUrls(string css, bool useDesigntimeResourceUrl)
        {
            string transformationResource =
                string.Format(RootSkinFolder, SelectedSkin, TransformationFileName);

            if (IsCustomSkin)
            {
                transformationResource = Helper.ConvertToPhysicalPath(transformationResource);
            }

            // The custom-skin path reads the transformation file from disk; the built-in path
            // reads it from an embedded resource. GetTemplateFromResource returns null for a
            // built-in skin whose resource name is not found, so this using block and Tables[0]
            // both require the transformation file to exist for the selected skin.
            using (DataSet ds = GetTemplateFromResource(transformationResource))
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    string resource = Helper.GetStringProperty("resource", row);
                    string physicalPath = resource;

                    if (IsCustomSkin)
                    {
                        // For a custom skin, only the lookup path is converted to a physical path;
                        // the original text in resource is still the value that gets replaced in the
                        // CSS.
                        physicalPath = Helper.ConvertToPhysicalPath(resource);
                    }

                    string image =
                        Helper.GetBackgroundImageUrl(this, string.Format(RootSkinFolder, SelectedSkin, physicalPath), 
                        useDesigntimeResourceUrl);
                    // Each row's "resource" value is the literal text searched for in the CSS, so
                    // every occurrence of that exact string is swapped for the resolved image URL.
                    // Rows are applied in table order, and a later row can match text inserted by
                    // an earlier one.
                    css = css.Replace(resource, image);
                }
            }

            return css;
        }

        #endregion

        #region GetCssStyle

        /// <summary>
        /// Retrieves the CSS style.
        /// </summary>        
        public virtual string GetCssStyle()
        {
            return GetCssStyle(false);
        }

        /// <summary>
        /// Retrieves the CSS style.
        /// </summary>
        /// <param name="useDesigntimeResourceUrl">if set to <c>true</c> [use designtime resource URL].</param>
        /// <returns></returns>
        public virtual string GetCssStyle(bool useDesigntimeResourceUrl)
        {
            string result = string.Empty;

            // If the user explicitly defines a style sheet, we use that one,
            // otherwise we use the built-in style sheet.
            if (string.IsNullOrEmpty(ExternalStyleSheet))
            {
                // Custom skins resolve the sheet name as a physical path, while built-in skins use
                // it as a dotted resource name.
                string rss = string.Format(RootSkinFolder, SelectedSkin,
                    IsCustomSkin ? Helper.ConvertToPhysicalPath(StyleSheetName) : StyleSheetName);

                result = GetTemplateData(rss);

                // every CSS image url that exists in a control's 
                // external style sheet needs to be transformed using the app_themes.xml file 
                // to represent a correct url (which flows through HttpHandlers to 
                // retrieve the resource instead of an actual url)

                // that is true for both skinned and non-skinned css because it 
                // allows us to shorten the css that is retrieved by the user 
                // (from Daltevo.Color.xx.dll) and that is possible because 
                // any css image is simply a wrapper to an HttpHandler request.
                result = TransformCssImageUrls(result, useDesigntimeResourceUrl);
            }
            else if (DesignMode)
            {
                string mappedPath = Helper.MapPath(Host, ExternalStyleSheet, PathType.Physical);

                using (System.IO.StreamReader reader = new System.IO.StreamReader(mappedPath))
                {
                    result = reader.ReadToEnd();
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves the shared CSS style.
        /// </summary>
        public virtual string GetSharedCssStyle()
        {
            // Custom skins use folder separators and built-in skins use dots, because the former
            // map to files and the latter to manifest resource names.
            string sharedCssPath = string.Format(RootSkinFolder, SelectedSkin,
                IsCustomSkin ? @"Css/shared.css" : @"Css.shared.css");

            if (IsCustomSkin)
            {
                sharedCssPath = Helper.GetPhysicalPathByResourceNamespace(sharedCssPath, this);
            }

            string result = GetTemplateData(sharedCssPath);
            // These sheets are always transformed with design-time resource URLs, unlike
            // GetCssStyle, where the caller chooses.
            result = TransformCssImageUrls(result, true);
            return result;
        }

        /// <summary>
        /// Retrieves the treeview CSS style.
        /// </summary>
        public virtual string GetTreeViewCssStyle()
        {
            string url = string.Format(RootSkinFolder, SelectedSkin,
                IsCustomSkin ? @"Css/treeview.css" : @"Css.treeview.css");

            if (IsCustomSkin)
            {
                url = Helper.GetPhysicalPathByResourceNamespace(url, this);
            }

            string result = GetTemplateData(url);
            result = TransformCssImageUrls(result, true);
            return result;
        }

        #endregion        

        #region ICompositeControlDesignerAccessor Members

        /// <summary>
        /// Notifies a composite control designer that the control hierarchy of the underlying 
        /// control is stale and should be recreated. This method is not used at run time.
        /// </summary>
        void ICompositeControlDesignerAccessor.RecreateChildControls()
        {
            RecreateChildControls();
        }

        #endregion

        #region IScriptControl Members

        /// <summary>
        /// Gets metadata descriptors that represent this 
        /// control's client behavior and properties.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.Generic.IEnumerable"/> 
        /// of <see cref="T:System.Web.UI.ScriptDescriptor"/> objects 
        /// that represent this control's ECMAScript (JavaScript or JScript) 
        /// type information.
        /// </returns>
        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            return GetScriptDescriptors();
        }

        /// <summary>
        /// Gets script file locations that are associated with this control.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.Generic.IEnumerable"/> 
        /// of <see cref="T:System.Web.UI.ScriptReference"/> objects that 
        /// encapsulate information about the location of an ECMAScript 
        /// (JavaScript or JScript) script file.
        /// </returns>
        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            return GetScriptReferences();
        }

        #endregion       

        #endregion

        #region Helper Methods and Properties

        #region Host

        protected virtual System.ComponentModel.Design.IDesignerHost Host
        {
            get
            {
                System.ComponentModel.Design.IDesignerHost host = null;

                if (DesignMode)
                {
                    // Site is non-null only when the control is sited on a design surface; in a
                    // null-context run outside the designer this throws.
                    host = (System.ComponentModel.Design.IDesignerHost)Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                }

                return host;
            }
        }

        #endregion

        #region ClassName

        protected virtual string ClassName
        {
            get
            {
                // An empty CssClass falls back to ClientID. A null CssClass would not equal
                // string.Empty and would be returned as is.
                return CssClass == string.Empty ? ClientID : CssClass;
            }
        }

        #endregion

        #region CallbackArgument

        string _callbackArgument = string.Empty;

        /// <summary>
        /// Gets or sets the callback argument.
        /// </summary>
        /// <value>The callback argument.</value>
        protected virtual string CallbackArgument
        {
            get
            {
                // An explicitly set argument takes priority. Otherwise the posted formdata field
                // scoped by UniqueID is used, and it is re-read on every access rather than
                // cached.
                if (string.IsNullOrEmpty(_callbackArgument) && !DesignMode)
                {
                    string formdatastring = string.Format("formdata${0}", UniqueID);
                    string formdata = Context.Request.Form[formdatastring];

                    if (!string.IsNullOrEmpty(formdata))
                    {
                        return formdata;
                    }
                }

                return _callbackArgument;
            }
            set
            {
                _callbackArgument = value;
            }
        }

        #endregion

        #region Json Serialization Methods

        /// <summary>
        /// Converts to json string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public virtual string ToJsonString<T>(T input)
        {
            return Helper.ToJsonString(input);
        }

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public virtual T FromJson<T>(string input)
        {
            return Helper.FromJson<T>(input);
        }

        #endregion

        #endregion
    }
}
