/*
 * Base for skinned, data-bound ASP.NET controls that keep their settings in ViewState and decide
 * which CSS to emit for the selected skin. The skin name comes from Skin, or from CustomSkin
 * together with CustomSkinFolder. It is put into the format strings in the fields to name embedded
 * resources or, for custom skins, files. GetCssStyle, GetSharedCssStyle and GetTreeViewCssStyle
 * load that CSS and pass it through TransformCssImageUrls. At render time RenderStylesAndScripts
 * needs SM set, registers up-level browsers with the ScriptManager and calls
 * InitializeCSSRegistration. That method adds header links or, during async postbacks, style
 * script blocks.
 */
namespace Daltevo {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Drawing.Design;
    using System.Globalization;
    using System.IO;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.Design.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public abstract class DataBoundControlBase : DataBoundControl, INamingContainer, ICompositeControlDesignerAccessor, IScriptControl, ITheming, IControlBase {
        private bool _formatCss;
        private string[] _manifestResourceNamesCache;
        /// <summary>
        /// Raised only from the Skin and CustomSkin setters at design time, after
        /// ResetCollectionsAndStyles has run.
        /// </summary>
        internal event EventHandler SelectedSkinChanged;

        /// <summary>
        /// Caches the resource names of the assembly that holds the concrete derived type, once per
        /// instance; template lookups search this array.
        /// </summary>
        protected DataBoundControlBase() {
            this._manifestResourceNamesCache = this.GetType().Assembly.GetManifestResourceNames();
            this.RM = Properties.Resources.ResourceManager;
        }

        [Browsable(false)]
        public virtual ClientScriptManager ClientScript {
            get {
                if (this.Page == null) {
                    return null;
                }
                return this.Page.ClientScript;
            }
        }

        [Browsable(false)]
        public virtual Type ComponentType {
            get {
                return this.GetType();
            }
        }

        /// <summary>
        /// Creates child controls before the collection is returned, so callers see the composite's
        /// children rather than an empty collection.
        /// </summary>
        public override ControlCollection Controls {
            get {
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint), TypeConverter(typeof(SkinConverter)), DefaultValue("None")]
        public virtual string CustomSkin {
            get {
                return (string)(this.ViewState["CustomSkin"] ?? "None");
            }
            // At design time a change calls ResetCollectionsAndStyles and notifies
            // SelectedSkinChanged listeners; at run time only the ViewState entry changes.
            set {
                this.ViewState["CustomSkin"] = value;
                if (this.DesignMode) {
                    this.ResetCollectionsAndStyles();
                    this.OnSelectedSkinChanged(EventArgs.Empty);
                }
            }
        }

        [DefaultValue(""), Editor(typeof(FolderNameBrowser), typeof(UITypeEditor))]
        public virtual string CustomSkinFolder {
            get {
                return (string)(this.ViewState["CustomSkinFolder"] ?? string.Empty);
            }
            // At design time a new folder first resets CustomSkin to "None", whose setter resets
            // styles and raises SelectedSkinChanged, and then resets styles once more.
            set {
                this.ViewState["CustomSkinFolder"] = value;
                if (this.DesignMode) {
                    this.CustomSkin = "None";
                    this.ResetCollectionsAndStyles();
                }
            }
        }

        /// <summary>
        /// Design time is inferred from the lack of a current HttpContext, so any code running
        /// outside a request takes the design-time paths.
        /// </summary>
        [Browsable(false)]
        public bool DesignMode {
            get {
                return (HttpContext.Current == null);
            }
        }

        [Editor(typeof(UrlEditor), typeof(UITypeEditor)), DefaultValue("")]
        public virtual string ExternalStyleSheet {
            get {
                // At run time a non-empty path such as "~/css/site.css" is resolved against the
                // control; at design time the raw stored path is returned, which GetCssStyle maps
                // to a file.
                string text = (string)(this.ViewState["ExternalStyleSheet"] ?? string.Empty);
                if ((text != string.Empty) && !this.DesignMode) {
                    return this.ResolveUrl(text);
                }
                return text;
            }
            set {
                this.ViewState["ExternalStyleSheet"] = value;
            }
        }

        [Browsable(false)]
        public virtual bool IsCallback {
            get {
                if (this.DesignMode || (this.Context == null)) {
                    return false;
                }
                // A callback is detected by a non-empty form field named after the UniqueID, for
                // example "iscallback$Grid1" for UniqueID "Grid1".
                string userParamName = string.Format(CultureInfo.CurrentCulture, "iscallback${0}", new object[] { this.UniqueID });
                string text2 = this.Context.Request.Form[userParamName];
                return !string.IsNullOrEmpty(text2);
            }
        }

        [Browsable(false)]
        public virtual bool IsCustomSkin {
            get {
                // Both parts are needed: a folder with CustomSkin still "None", or a skin name
                // with no folder, falls back to the Skin enum.
                return (!string.IsNullOrEmpty(this.CustomSkinFolder) && !this.CustomSkin.Equals("None"));
            }
        }

        [Browsable(false)]
        public virtual bool IsDesignMode {
            get {
                return this.DesignMode;
            }
        }

        [Browsable(false)]
        public virtual string[] ManifestResourceNamesCache {
            get {
                return this._manifestResourceNamesCache;
            }
        }

        [DefaultValue(false)]
        public virtual bool PostbackAllFormData {
            get {
                return ((this.ViewState["PostbackAllFormData"] != null) && ((bool)this.ViewState["PostbackAllFormData"]));
            }
            set {
                this.ViewState["PostbackAllFormData"] = value;
            }
        }

        [Browsable(false)]
        public virtual string SelectedSkin {
            get {
                // A custom skin name with its folder takes precedence over the Skin enum; otherwise
                // the enum name, such as "Classic", is used.
                if (this.IsCustomSkin && !string.IsNullOrEmpty(this.CustomSkin)) {
                    return this.CustomSkin;
                }
                return this.Skin.ToString();
            }
        }

        [DefaultValue(typeof(SkinNames), "Classic"), RefreshProperties(RefreshProperties.Repaint)]
        public virtual SkinNames Skin {
            get {
                // An unset entry falls back to Classic, matching the DefaultValue attribute.
                object obj2 = this.ViewState["Skin"];
                if (obj2 == null) {
                    obj2 = SkinNames.Classic;
                }
                return (SkinNames)obj2;
            }
            set {
                this.ViewState["Skin"] = value;
                if (this.DesignMode) {
                    this.ResetCollectionsAndStyles();
                    this.OnSelectedSkinChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Consulted only by IsBrowserUpLevel, and only when no explicit IsBrowserUpLevel value is
        /// stored.
        /// </summary>
        [DefaultValue(false), Description("When true, uses default HttpBrowserCapabilities")]
        public bool UseBrowserCaps {
            get {
                return Convert.ToBoolean(this.ViewState["UseBrowserCaps"] ?? false);
            }
            set {
                this.ViewState["UseBrowserCaps"] = value;
            }
        }

        /// <summary>
        /// Script-block key for this control's own CSS during async postbacks; shared and tree-view
        /// CSS are checked under fixed keys used by every control instead.
        /// </summary>
        protected abstract string CssKey { get; }

        protected virtual string CallbackArgument {
            get {
                // An assigned argument wins. Otherwise, at run time, a non-empty posted
                // "formdata$<UniqueID>" field is returned, and failing that the stored empty
                // string. The run-time read needs a Context with a request.
                if (string.IsNullOrEmpty(this._callbackArgument) && !this.DesignMode) {
                    string userParamName = string.Format(CultureInfo.CurrentCulture, "formdata${0}", new object[] { this.UniqueID });
                    string text2 = this.Context.Request.Form[userParamName];
                    if (!string.IsNullOrEmpty(text2)) {
                        return text2;
                    }
                }
                return this._callbackArgument;
            }
            set {
                this._callbackArgument = value;
            }
        }

        protected virtual string ClassName {
            get {
                // Falls back to ClientID when CssClass is empty; GetTemplateData passes the result
                // to Helper.GetTemplateData together with ClientID.
                if (this.CssClass == string.Empty) {
                    return this.ClientID;
                }
                return this.CssClass;
            }
        }

        [DefaultValue(false)]
        internal virtual bool FormatCss {
            get {
                return this._formatCss;
            }
            set {
                this._formatCss = value;
            }
        }

        protected virtual IDesignerHost Host {
            get {
                IDesignerHost service = null;
                // Site is asked only at design time; at run time callers get null.
                if (this.DesignMode) {
                    service = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));
                }
                return service;
            }
        }

        [Browsable(false), DefaultValue(true)]
        protected virtual bool IsBrowserUpLevel {
            get {
                // A stored value overrides detection; otherwise design time counts as up-level and
                // run time asks Helper.IsUpLevel with UseBrowserCaps.
                if (this.ViewState["IsBrowserUpLevel"] == null) {
                    return (this.DesignMode || Helper.IsUpLevel(this.UseBrowserCaps));
                }
                return (bool)this.ViewState["IsBrowserUpLevel"];
            }
            set {
                this.ViewState["IsBrowserUpLevel"] = value;
            }
        }

        /// <summary>
        /// Format string with one placeholder, which GetLocalizedText fills with a resource key.
        /// </summary>
        protected abstract string KeyFormat { get; }

        protected virtual string RootImageSkinFolder {
            get {
                return this._rootImageSkinFolder;
            }
        }

        protected virtual string RootSkinFolder {
            get {
                return this._rootSkinFolder;
            }
        }

        protected virtual string RootTemplateSkinFolder {
            get {
                return this._rootTemplateSkinFolder;
            }
        }

        /// <summary>
        /// Read by InitializeCSSRegistration and RegisterEmbededCss to decide whether tree-view and
        /// shared style sheets are registered.
        /// </summary>
        protected abstract bool RenderSharedStyles { get; }

        protected abstract bool RenderTreeViewStyles { get; }

        internal ResourceManager RM { get; set; }

        /// <summary>
        /// Set lazily by EnsureScriptManager; RenderStylesAndScripts and InitializeCSSRegistration
        /// expect it to be non-null.
        /// </summary>
        protected ScriptManager SM { get; set; }

        protected bool SupportsStyleSheet {
            get {
                // Returns false when there is no header or header style sheet, no browser
                // capabilities, a preferredRenderingType of "xhtml-mp", or no CSS support. The
                // checks short-circuit left to right, so a null Browser is never indexed.
                if ((((this.Page.Header == null) || (this.Page.Header.StyleSheet == null)) || ((this.Context.Request.Browser == null) || (this.Context.Request.Browser["preferredRenderingType"] == "xhtml-mp"))) || !this.Context.Request.Browser.SupportsCss) {
                    return false;
                }
                if (this.Page.IsCallback) {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ID of the header control that marks this control's CSS as registered;
        /// InitializeCSSRegistration skips registration when the header already has it.
        /// </summary>
        protected abstract string StartupCssStyleIdentifier { get; }

        /// <summary>
        /// Name of the XML table in the skin folder that TransformCssImageUrls uses to rewrite
        /// image references.
        /// </summary>
        protected virtual string TransformationFileName {
            get {
                return "Preconfig.transformations.xml";
            }
        }

        protected abstract string StyleSheetName { get; }

        public virtual T FromJson<T>(string input) {
            return Helper.FromJson<T>(input);
        }

        public virtual string GetCssStyle() {
            return this.GetCssStyle(false);
        }

        /// <summary>
        /// With no external sheet, the name is built from RootSkinFolder. Skin "Classic" gives
        /// "Daltevo.Resources.Skins.Classic." plus StyleSheetName, in physical-path form for custom
        /// skins. That CSS is loaded and its image URLs rewritten. With an external sheet the file
        /// is read only at design time; at run time the result is empty.
        /// </summary>
        public virtual string GetCssStyle(bool useDesigntimeResourceUrl) {
            string str = string.Empty;
            if (string.IsNullOrEmpty(this.ExternalStyleSheet)) {
                string templateName = string.Format(CultureInfo.CurrentCulture, this.RootSkinFolder, new object[] { this.SelectedSkin, this.IsCustomSkin ? Helper.ConvertToPhysicalPath(this.StyleSheetName) : this.StyleSheetName });
                str = this.GetTemplateData(templateName);
                str = this.TransformCssImageUrls(str, useDesigntimeResourceUrl);
            }
            else if (this.DesignMode) {
                string filename = Helper.MapPath(this.Host, this.ExternalStyleSheet, PathType.Physical);
                using (StreamReader reader = new StreamReader(filename)) {
                    str = reader.ReadToEnd();
                }
            }
            return str;
        }

        public virtual string GetSharedCssStyle() {
            // Built-in skins use a dotted resource name, for example
            // "Daltevo.Resources.Skins.Classic.Css.shared.css". Custom skins use a slash path
            // mapped to a physical path. useDesigntimeResourceUrl is passed as true in every mode.
            string templateName = string.Format(CultureInfo.CurrentCulture, this.RootSkinFolder, new object[] { this.SelectedSkin, this.IsCustomSkin ? @"Css/shared.css" : "Css.shared.css" });
            if (this.IsCustomSkin) {
                templateName = Helper.GetPhysicalPathByResourceNamespace(templateName, this);
            }
            string css = this.GetTemplateData(templateName);
            return this.TransformCssImageUrls(css, true);
        }

        public virtual string GetTreeViewCssStyle() {
            string templateName = string.Format(CultureInfo.CurrentCulture, this.RootSkinFolder, new object[] { this.SelectedSkin, this.IsCustomSkin ? @"Css/treeview.css" : "Css.treeview.css" });
            if (this.IsCustomSkin) {
                templateName = Helper.GetPhysicalPathByResourceNamespace(templateName, this);
            }
            string css = this.GetTemplateData(templateName);
            return this.TransformCssImageUrls(css, true);
        }

        /// <summary>
        /// These explicit interface members forward to the protected members, so derived classes
        /// change behaviour by overriding those.
        /// </summary>
        void ICompositeControlDesignerAccessor.RecreateChildControls() {
            this.RecreateChildControls();
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors() {
            return this.GetScriptDescriptors();
        }

        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences() {
            return this.GetScriptReferences();
        }

        public virtual string ToJsonString<T>(T input) {
            return Helper.ToJsonString<T>(input);
        }

        /// <summary>
        /// Looks up the page's ScriptManager again on each call until one is found; once set, SM is
        /// no longer refreshed.
        /// </summary>
        protected void EnsureScriptManager() {
            if (this.SM == null) {
                this.SM = ScriptManager.GetCurrent(this.Page);
            }
        }

        protected virtual string GetLocalizedText(string key) {
            // For example, KeyFormat "Grid_{0}" with key "Save" looks up "Grid_Save" in RM through
            // Helper.GetGlobalResourceObject.
            return Helper.GetGlobalResourceObject(this.RM, string.Format(CultureInfo.CurrentCulture, this.KeyFormat, new object[] { key }));
        }

        protected abstract IEnumerable<ScriptDescriptor> GetScriptDescriptors();

        protected abstract IEnumerable<ScriptReference> GetScriptReferences();

        protected virtual string GetTemplateData(string templateName) {
            // Editor is passed as the resource-owning type along with the cached manifest names,
            // RM, ClassName and ClientID; the helper's string is returned unchanged.
            Type resourceProvider = typeof(Editor);
            string itemIdentifier = Helper.GetTemplateData(templateName, true, resourceProvider, this._manifestResourceNamesCache, this.RM, this.ClassName, this.ClientID);
            return itemIdentifier;
        }

        protected virtual DataSet GetTemplateFromResource(string templateName) {
            DataSet ds = null;
            // Built-in skins read the embedded resource whose cached name Helper matches to
            // templateName, and return null if none matches. Custom skins ignore that match. They
            // read the XML file mapped through the designer host at design time, or through
            // Server.MapPath otherwise.
            string manifestResourcePath = Helper.GetManifestResourceName(templateName, this._manifestResourceNamesCache) ?? string.Empty;
            if (this.IsCustomSkin) {
                if (this.DesignMode && (this.Host != null)) {
                    manifestResourcePath = Helper.MapPath(this.Host, templateName, PathType.Physical);
                }
                else {
                    manifestResourcePath = this.Context.Server.MapPath(templateName);
                }
                ds = new DataSet();
                ds.ReadXml(manifestResourcePath);
            }
            else if (!string.IsNullOrEmpty(manifestResourcePath)) {
                ds = new DataSet();
                using (Stream stream = this.GetType().Assembly.GetManifestResourceStream(manifestResourcePath)) {
                    ds.ReadXml(stream);
                }
            }
            return ds;
        }

        protected virtual void InitializeCSSRegistration() {
            // Nothing is registered at design time; SM must already be set, because its
            // IsInAsyncPostBack is read directly.
            if (!this.DesignMode) {
                // Shared and tree-view link references are registered only on full page loads
                // without an external sheet, using query strings from QueryStringData.
                if (!this.SM.IsInAsyncPostBack && string.IsNullOrEmpty(this.ExternalStyleSheet)) {
                    if (this.RenderTreeViewStyles) {
                        Helper.RegisterSharedExternalStyleSheetReferences(this.Page, new string[] { this.QueryStringData(CssFile.Shared), this.QueryStringData(CssFile.TreeView) });
                    }
                    if (this.RenderSharedStyles) {
                        Helper.RegisterSharedExternalStyleSheetReferences(this.Page, new string[] { this.QueryStringData(CssFile.Shared) });
                    }
                }
                string identifier = this.StartupCssStyleIdentifier;
                // Finding StartupCssStyleIdentifier in the header means registration is done, so
                // this control's own CSS is added at most once per identifier.
                if (this.Page.Header.FindControl(identifier) == null) {
                    if (!string.IsNullOrEmpty(this.ExternalStyleSheet)) {
                        // Paths containing "App_Themes/" in any case get no link here; other
                        // external sheets get a link literal with view state off.
                        if (this.ExternalStyleSheet.IndexOf("App_Themes/", StringComparison.OrdinalIgnoreCase) == -1) {
                            string text2 = "<link type=\"text/css\" rel=\"Stylesheet\" href=\"{0}\" />";
                            Literal child = new Literal { EnableViewState = false, ID = identifier, Text = string.Format(CultureInfo.CurrentCulture, text2, new object[] { this.ResolveUrl(this.ExternalStyleSheet) }) };
                            this.Page.Header.Controls.Add(child);
                        }
                    }
                    else {
                        if (!this.Visible) {
                            return;
                        }
                        this.RegisterEmbededCss();
                    }
                }
            }
        }

        protected virtual void OnSelectedSkinChanged(EventArgs e) {
            if (this.SelectedSkinChanged != null) {
                this.SelectedSkinChanged(this, e);
            }
        }

        protected virtual void RecreateChildControls() {
            this.ChildControlsCreated = false;
            this.EnsureChildControls();
        }

        /// <summary>
        /// During an async postback, CSS is sent as client script blocks. This control's block goes
        /// under CssKey, then shared and, if RenderTreeViewStyles, tree-view CSS under fixed keys.
        /// A block is skipped when its key is already registered. Otherwise a header link is added
        /// through RegisterExternalStyleSheetReferences.
        /// </summary>
        protected virtual void RegisterEmbededCss() {
            this.EnsureScriptManager();
            if ((this.SM != null) && this.SM.IsInAsyncPostBack) {
                string str2;
                string scriptKey;
                string str3 = this.GetCssStyle();
                if (!this.FormatCss) {
                    str3 = Helper.TrimWhiteSpace(str3);
                }
                if (!Helper.IsClientScriptBlockRegistered(this.CssKey, this.SM)) {
                    str2 = Helper.GetStyleRegistrationByScriptBlock(str3);
                    ScriptManager.RegisterClientScriptBlock(this, typeof(Editor), this.CssKey, str2, true);
                }
                scriptKey = "Daltevo.SharedCss";
                if (!Helper.IsClientScriptBlockRegistered(scriptKey, this.SM)) {
                    str2 = Helper.GetStyleRegistrationByScriptBlock(this.GetSharedCssStyle());
                    ScriptManager.RegisterClientScriptBlock(this, typeof(ResourceDummy), scriptKey, str2, true);
                }
                if (this.RenderTreeViewStyles) {
                    scriptKey = "Daltevo.TreeViewCss";
                    if (!Helper.IsClientScriptBlockRegistered(scriptKey, this.SM)) {
                        str2 = Helper.GetStyleRegistrationByScriptBlock(this.GetTreeViewCssStyle());
                        ScriptManager.RegisterClientScriptBlock(this, typeof(ResourceDummy), scriptKey, str2, true);
                    }
                }
            }
            else {
                this.RegisterExternalStyleSheetReferences();
            }
        }

        /// <summary>
        /// Builds "~/" plus the embedded CSS web-resource URL and the CssFile.Auto query string. It
        /// resolves that URL, passes it through Helper.HashQueryString and adds it as a link whose
        /// ID is StartupCssStyleIdentifier.
        /// </summary>
        protected virtual void RegisterExternalStyleSheetReferences() {
            string identifier = this.StartupCssStyleIdentifier;
            string embeddedWebResourceUrl = Helper.GetEmbeddedWebResourceUrl(typeof(Editor), "css", true);
            string format = "<link type=\"text/css\" rel=\"Stylesheet\" href=\"{0}\" />";
            string str3 = string.Format(CultureInfo.CurrentCulture, "~/{0}{1}", new object[] { embeddedWebResourceUrl, this.QueryStringData(CssFile.Auto) });
            Literal child = new Literal { EnableViewState = false, ID = identifier, Text = string.Format(CultureInfo.CurrentCulture, format, new object[] { Helper.HashQueryString(this.ResolveUrl(str3)) }) };
            this.Page.Header.Controls.Add(child);
        }

        protected abstract string QueryStringData(CssFile cssFileToRegister);

        protected abstract void ResetCollectionsAndStyles();

        /// <summary>
        /// Throws HttpException without SM in every mode, design time included, so
        /// EnsureScriptManager must run first. Run-time down-level browsers get only CSS
        /// registration. Design time only ensures child controls. Up-level browsers are registered
        /// as a script control with descriptors before the CSS.
        /// </summary>
        protected virtual void RenderStylesAndScripts() {
            if (this.SM == null) {
                throw new HttpException("A ScriptManager control must exist on the current page.");
            }
            if (!this.DesignMode && !this.IsBrowserUpLevel) {
                this.InitializeCSSRegistration();
            }
            else if (this.DesignMode) {
                this.EnsureChildControls();
            }
            else {
                this.EnsureScriptManager();
                if (this.SM != null) {
                    this.SM.RegisterScriptControl<DataBoundControlBase>(this);
                    this.SM.RegisterScriptDescriptors(this);
                }
                this.InitializeCSSRegistration();
            }
        }

        protected virtual void ResponseWrite(string message, string contentType) {
            // Clears buffered output so only message is sent, with the given content type; the
            // response is not ended here.
            this.Context.Response.ClearContent();
            this.Context.Response.ContentType = contentType;
            this.Context.Response.Write(message);
        }

        protected virtual string TransformCssImageUrls(string css, bool useDesigntimeResourceUrl) {
            // Loads the skin's table, for example
            // "Daltevo.Resources.Skins.Classic.Preconfig.transformations.xml". For each row, in
            // order, it replaces every occurrence of the row's "resource" string in css. The
            // replacement is the URL that Helper.GetBackgroundImageUrl builds for that resource in
            // the skin folder. Custom skins use physical-path forms of both names.
            string templateName = string.Format(CultureInfo.CurrentCulture, this.RootSkinFolder, new object[] { this.SelectedSkin, this.TransformationFileName });
            if (this.IsCustomSkin) {
                templateName = Helper.ConvertToPhysicalPath(templateName);
            }
            using (DataSet set = this.GetTemplateFromResource(templateName)) {
                foreach (DataRow row in set.Tables[0].Rows) {
                    string stringProperty = Helper.GetStringProperty("resource", row);
                    string localVirtual = stringProperty;
                    if (this.IsCustomSkin) {
                        localVirtual = Helper.ConvertToPhysicalPath(stringProperty);
                    }
                    string newUrl = Helper.GetBackgroundImageUrl(this, string.Format(CultureInfo.CurrentCulture, this.RootSkinFolder, new object[] { this.SelectedSkin, localVirtual }), useDesigntimeResourceUrl);
                    css = css.Replace(stringProperty, newUrl);
                }
            }
            return css;
        }

        // Fields
        private string _callbackArgument = string.Empty;
        /// <summary>
        /// These format strings take the selected skin at {0} and the file or resource name at {1};
        /// the Root*Folder properties return them.
        /// </summary>
        private string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.{1}";
        private string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";
        private string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";
    }
}
