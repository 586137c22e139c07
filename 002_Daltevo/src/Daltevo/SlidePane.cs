/*
 * Server control that renders a collapsible pane: an outer div holding a body div (with the
 * optional PaneTemplate content), a toggle anchor and a hidden field, laid out by orientation and
 * button side. Settings sit in view state and are copied onto a ScriptControlDescriptor in
 * GetScriptDescriptors, next to four script references. The expanded state makes a round trip: the
 * client writes the hidden field, LoadViewState compares it with Expanded, flips Expanded and sets
 * _toggled, and OnLoad then raises Toggled. On a callback, OnLoad dispatches the callback
 * argument, the data request fills _webResponseData from an HTML template, OnUnload writes it to
 * the response, and Render outputs nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Daltevo
{
    /// <summary>
    /// Renders as a div holding a body div and a toggle anchor. Settings live in view state and are
    /// passed to the client component "Daltevo.SlidePane" through the script descriptor.
    /// </summary>
    [ToolboxData("<{0}:SlidePane runat=\"server\"></{0}:SlidePane>")]
    [ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.slidepane.bmp")]
    [Designer(typeof(SlidePaneControlDesigner))]
    [ParseChildren(true)]
    [DefaultProperty("ToggleButtonImageUrl")]
    public class SlidePane : ControlBase
    {
        /// <summary>
        /// Key object under which SlidePaneItemCommand handlers are stored in the Events list. The
        /// list matches keys by identity, and the field is static, so every instance shares this
        /// one key.
        /// </summary>
        private static readonly object EventSlidePaneItemCommand    = new object();
        private readonly string[] _commonCssImageList = new string[]
                                                        { "togglebutton.gif",
                                                          "tristatebutton110x33.gif",
                                                          "tristatebutton200x33.gif",
                                                          "tristateclosebutton16x48.gif"
                                                        };
        
        /// <summary>
        /// Returned by the CssKey override.
        /// </summary>
        private readonly string _cssKey               = @"Daltevo.SlidePane";
        /// <summary>
        /// Returned by the KeyFormat override. The {0} placeholder is filled wherever the base
        /// reads KeyFormat.
        /// </summary>
        private readonly string _keyFormat            = @"SlidePane_{0}";
        /// <summary>
        /// {0} is the skin and {1} is a file or resource name. For example,
        /// Format(_rootTemplateSkinFolder, skin, "SlidePane.html") gives
        /// "Daltevo.Resources.Skins.&lt;skin&gt;.Templates.SlidePane.html".
        /// </summary>
        private readonly string _rootImageSkinFolder  = "Daltevo.Resources.Skins.{0}.Images.SlidePane.{1}";
        /// <summary>
        /// {0} is the skin and {1} a resource name. With skin "S" and "Css.slidepane.css",
        /// formatting gives "Daltevo.Resources.Skins.S.Css.slidepane.css".
        /// </summary>
        private readonly string _rootSkinFolder       = "Daltevo.Resources.Skins.{0}.{1}";
        /// <summary>
        /// Read through RootTemplateSkinFolder by OnSlidePaneDataRequest, which passes
        /// "SlidePane.html" as {1}.
        /// </summary>
        private readonly string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";
        /// <summary>
        /// Returned by StyleSheetName.
        /// </summary>
        private readonly string _styleSheetName       = @"Css.slidepane.css";
        /// <summary>
        /// Held in a plain field, not in view state, so markup must supply it on every request.
        /// CreatePaneTemplate instantiates it once per child-control build.
        /// </summary>
        private ITemplate _paneTemplate;

        /// <summary>
        /// The page's ClientScriptManager, assigned in CreateChildControls and again in OnLoad.
        /// While it is null, GetScriptReferences returns null.
        /// </summary>
        private ClientScriptManager cs;
        /// <summary>
        /// Built in CreateSlidePane and filled by CreatePaneTemplate, so CreateSlidePane has to run
        /// first or CreatePaneTemplate meets a null _body.
        /// </summary>
        private HtmlGenericControl _body;
        /// <summary>
        /// Stays empty unless a "SlidePanelDataRequest" callback fills it. OnUnload then writes it
        /// after the callback argument and ClientID, so other callbacks get empty data after the
        /// separator.
        /// </summary>
        private string _webResponseData               = string.Empty;
        /// <summary>
        /// Set by LoadViewState when the posted state differs from Expanded.
        /// </summary>
        private bool _toggled;
       

        /// <summary>
        /// Creates a new instance of the <see cref="SlidePane" />
        ///  class.
        /// </summary>
        public SlidePane()
            : base("div")
        {
        }

#region Events
      /// <summary>
      /// Raised when a command event occurs within the SlidePaneItem template.
      /// </summary>
      [Category("Action")]
      [Description("Raised when a CommandEvent occurs within  SlidePaneItem template.")]
      public event SlidePaneItemCommandEventHandler SlidePaneItemCommand
      {
          // Handlers go into the Events list under the shared key rather than into a delegate
          // field. OnSlidePaneItemCommand reads them back from the same list.
          add
          {
              Events.AddHandler(EventSlidePaneItemCommand, value);
          }
          remove
          {
              // Removing a handler that was never added leaves the list unchanged.
              Events.RemoveHandler(EventSlidePaneItemCommand, value);
          }
      }

      /// <summary>
      /// Raised when the control is toggled
      /// </summary>
      public event ColorSelectionEventHandler Toggled;
#endregion

#region Properties
      /// <summary>
      /// Nothing here reads it except SetEnableEffectsDescriptor, which sends it to the client as
      /// "enableEffects".
      /// </summary>
      [DefaultValue(true)]
      [RefreshProperties(RefreshProperties.Repaint)]
      [NotifyParentProperty(true)]
      public bool EnableEffects
      {
          get
          {
              // With no stored value the getter returns true, matching the DefaultValue attribute.
              if (ViewState["EnableEffects"] != null)
              {
                  return (bool)ViewState["EnableEffects"];
              }
              else
              {
                  return true;
              }
          }
          set
          {
              ViewState["EnableEffects"] = value;
          }
      }

      /// <summary>
      /// Flag indicating whether the pane will be shown expanded or not.
      /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public bool Expanded
        {
            // Defaults to true when nothing is stored. LoadViewState can flip it from the posted
            // hidden field before the children are built. CreateSlidePane reads it to hide the
            // body and to choose the toggle button's state class.
            get
            {
                if (ViewState["Expanded"] != null)
                {
                    return (bool)ViewState["Expanded"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["Expanded"] = value;
            }
        }

        /// <summary>
        /// Determines the side of the SlidePane.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(CssFloatStyle.Right)]
        public CssFloatStyle Float
        {
          // Read only by AddAttributesToRender, and only when ToggleButtonOrientation is Vertical.
          // Right is the fallback when nothing is stored.
          get
          {
              if (ViewState["Float"] != null)
              {
                  return (CssFloatStyle)ViewState["Float"];
              }
              else
              {
                  return CssFloatStyle.Right;
              }
          }
          set
          {
              ViewState["Float"] = value;
          }
        }

        [Category("ClientSide Events")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string OnClientBeginWebRequest
        {
            // An empty value, the default, makes SetClientSideEventsDescriptor leave out the
            // "beginWebRequest" event.
            get
            {
                if (ViewState["OnClientBeginWebRequest"] != null)
                {
                    return (string)ViewState["OnClientBeginWebRequest"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientBeginWebRequest"] = value;
            }
        }
        [Category("ClientSide Events")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string OnClientEndWebRequest
        {
            // An empty value leaves out "endWebRequest" in the same way.
            get
            {
                if (ViewState["OnClientEndWebRequest"] != null)
                {
                    return (string)ViewState["OnClientEndWebRequest"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientEndWebRequest"] = value;
            }
        }
        /// <summary>
        /// Gets/sets the client-side script that will be raised when the pane is toggled.
        /// </summary>
       [Category("ClientSide Events")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string OnClientSlideToggle
        {
            // Sent as the "onSlideToggle" client event, and only when it is non-empty.
            get
            {
                if (ViewState["OnClientSlideToggle"] != null)
                {
                    return (string)ViewState["OnClientSlideToggle"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientSlideToggle"] = value;
            }
        }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(SlidePaneItem))]
        public ITemplate PaneTemplate
        {
            // Null means CreatePaneTemplate adds no template div at all.
            get
            {
                return _paneTemplate;
            }
            set
            {
                _paneTemplate = value;
            }
        }

      [Browsable(false)]
      [DefaultValue(true)]
      public virtual bool RegisterCSS
      {
          get
          {
              // The ?? supplies true when nothing is stored. A stored false stops OnPreRender from
              // calling InitializeCSSRegistration.
              return (bool)(ViewState["RegisterCSS"] ?? true);
          }
          set
          {
              ViewState["RegisterCSS"] = value;
          }
      }

        [DefaultValue(ButtonDirection.Left)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public ButtonDirection ToggleButtonFloat
        {
            get
            {
                // Right gives the toggle button the "collapsed" class even while expanded. In
                // vertical layout it also puts the body before the button.
                if(ViewState["ToggleButtonFloat"] != null)
                { 
                   return (ButtonDirection)ViewState["ToggleButtonFloat"]; 
                }
                else
                {
                    return ButtonDirection.Left;
                }
            }
            set
            {
                ViewState["ToggleButtonFloat"] = value;
            }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(System.Web.UI.WebControls.Orientation.Horizontal)]
        public System.Web.UI.WebControls.Orientation ToggleButtonOrientation
        {
            get
            {
                // Lower-cased into the body and button class names ("horizontal" or "vertical").
                // It picks the child order in CreateSlidePane and is sent to the client as
                // "orientation".
                if (ViewState["ToggleButtonOrientation"] != null)
                {
                    return (System.Web.UI.WebControls.Orientation)ViewState["ToggleButtonOrientation"];
                }
                else
                {
                    return Orientation.Horizontal;
                }
            }
            set
            {
                ViewState["ToggleButtonOrientation"] = value;
            }
        }

        /// <summary>
        /// Gets the class string that will be applied to the rendered <see cref="SlidePane" /> 
        /// control.
        /// </summary>
        protected override string ClassName
        {
            get
            {
                // Falls back to ClientID when CssClass is empty. For example, ClientID "sp1" gives
                // "sp1 slidepane". The same string goes into the class attribute, the "className"
                // descriptor, the "cc" query value and the template's "controlID" replacement.
                string cc = CssClass != string.Empty ? CssClass : ClientID;
                return cc + " slidepane";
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

        protected override bool RenderSharedStyles
        {
            get { return false; }
        }

        protected override bool RenderTreeViewStyles
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a base path for images,
        /// </summary>
        protected override string RootImageSkinFolder
        {
            get
            {
                string templateFolder = _rootImageSkinFolder;
                // For a custom skin, the resource-namespace format is passed to
                // Helper.GetPhysicalPathByResourceNamespace. Otherwise the embedded-resource
                // format is returned unchanged.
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

                // The same custom-skin rule as RootImageSkinFolder, applied to the general skin
                // format.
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
                // The same custom-skin rule, applied to the template format that
                // OnSlidePaneDataRequest uses.
                if (IsCustomSkin)
                {
                    rootTemplateSkinFolder = Helper.GetPhysicalPathByResourceNamespace(rootTemplateSkinFolder, this);
                }

                return rootTemplateSkinFolder;
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            // Startup CSS style identifier for this control.
            get { return "sp"; }
        }
        
        protected override string StyleSheetName
        {
            get { return _styleSheetName; }
        }
#endregion

#region method OnSlidePaneDataRequest
        internal virtual void OnSlidePaneDataRequest(EventArgs e)
        {
            // Formats the template path from the current SelectedSkin; for a custom skin the
            // format has already been mapped to a physical path.
            string path = string.Format(RootTemplateSkinFolder, SelectedSkin, "SlidePane.html");
            // Every "controlID" in the template text is replaced with ClassName, so "controlID"
            // becomes, for example, "sp1 slidepane". The result waits in _webResponseData until
            // OnUnload writes it.
            _webResponseData = GetTemplateData(path).Replace("controlID", this.ClassName);
        }
#endregion

#region method OnToggled 
        internal virtual void OnToggled(ColorSelectionEventArgs e)
        {
            // With no subscribers the event is null and nothing is raised.
            if (Toggled != null)
            {
                Toggled(this, e);
            }
        }
#endregion

#region method SetClientSideEventsDescriptor

        internal virtual void SetClientSideEventsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Pairs each client event name with the handler name stored in view state.
            Dictionary<string, string> clientEvents = new Dictionary<string, string>();
            
            clientEvents.Add("beginWebRequest", OnClientBeginWebRequest);
            clientEvents.Add("endWebRequest", OnClientEndWebRequest);
            clientEvents.Add("onSlideToggle", OnClientSlideToggle);

            foreach (string eventName in clientEvents.Keys)
            {
                string eventHandler = clientEvents[eventName];
                // Null or empty handler names are skipped, so only configured events reach the
                // descriptor.
                if (!string.IsNullOrEmpty(eventHandler))
                {
                    descriptor.AddEvent(eventName, eventHandler);
                }

            }
        }

#endregion

#region method SetEnableEffectsDescriptor
        internal virtual void SetEnableEffectsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Client property "enableEffects".
            descriptor.AddProperty("enableEffects", EnableEffects);
        }
#endregion

#region method SetExpandedDescriptor

        internal virtual void SetExpandedDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Sent after any flip made in LoadViewState, so the client starts from the state the
            // server last accepted.
            descriptor.AddProperty("expanded", Expanded);
        }
#endregion

#region method SetGlobalClassNameDescriptor
        internal virtual void SetGlobalClassNameDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Client property "className", the same string used for the class attribute.
            descriptor.AddProperty("className", ClassName);
        }
#endregion

#region method SetToggleButtonFloatDescriptor
        internal virtual void SetToggleButtonFloatDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // The enum value is handed to the descriptor, which serializes it for the client.
            descriptor.AddProperty("toggleButtonFloat", ToggleButtonFloat);
        }
#endregion

#region method SetToggleButtonOrientationDescriptor
        internal virtual void SetToggleButtonOrientationDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Passed under the client name "orientation".
            descriptor.AddProperty("orientation", ToggleButtonOrientation);
        }
#endregion

#region method System.Web.UI.WebControls.AddAttributesToRender
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            //Render an ID to the html generated from this control, so that
            //client-side script can get a reference to it.
            if (ID != null)
            {
                // Skipped when no ID is set, so an unnamed pane renders without an id attribute.
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            }

            if (ClassName != string.Empty)
            {
                // ClassName always ends in " slidepane", so this check passes in every case.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, ClassName);
            }

            // need to reset the float since it'll be added rather than set to expand right/left
            if (ToggleButtonOrientation == Orientation.Vertical)
            {
                // Vertical layout floats the outer div by Float, e.g. Left writes "left".
                if (Float != CssFloatStyle.None)
                {
                    Style["float"] = Float.ToString().ToLower();
                }
                else
                {
                    // None is replaced by "right", so a vertical pane always floats.
                    Style["float"] = CssFloatStyle.Right.ToString().ToLower();
                }

            }

            // Runs after the float has been put into Style.
            base.AddAttributesToRender(writer);
        }
#endregion

#region method CreateChildControls
        protected override void CreateChildControls()
        {
            //prevent downlevel browsers from error'ing out
            if (!IsBrowserUpLevel)
            {
                // Down-level browsers get no children, not even the hidden field, so no posted
                // expanded value comes back from them.
                return;
            }

            // Only filled when still null. OnLoad assigns it again regardless.
            if (cs == null && Page != null)
            {
                cs = Page.ClientScript;
            }

            // The body must exist before CreatePaneTemplate adds the template into it.
            CreateSlidePane();
            CreatePaneTemplate();

            // The client writes the pane's state here when it is toggled; LoadViewState reads it
            // back as "<UniqueID>$expanded".
            if (!DesignMode)
            {
                // Not created in design mode.
                HiddenField expanded = new HiddenField();
                expanded.ID = "expanded";
                Controls.Add(expanded);
            }
        }
#endregion

#region method GetScriptDescriptors
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            // Ties the client component type "Daltevo.SlidePane" to this control's ClientID.
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor("Daltevo.SlidePane", ClientID);

            if (DesignMode)
            {
                // The designer gets the bare descriptor with no properties or events.
                return new ScriptDescriptor[] { descriptor };
            }

            // Each Set method adds one group of properties or events to the same descriptor. The
            // ref lets overrides work on it, and the order does not depend on any call before it.
            SetGlobalClassNameDescriptor(ref descriptor);
            SetClientSideEventsDescriptor(ref descriptor);
            SetExpandedDescriptor(ref descriptor);
            SetToggleButtonOrientationDescriptor(ref descriptor);
            SetToggleButtonFloatDescriptor(ref descriptor);
            SetEnableEffectsDescriptor(ref descriptor);
            return new ScriptDescriptor[] { descriptor };
        }
#endregion

#region method GetScriptReferences
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            if (cs == null)  //No Thanks...
            {
                // Returns null while cs is unassigned.
                return null;
            }

            ScriptReference r1 = new ScriptReference();
            //Using the scriptmode to determine if a CssResponse request should be built via a
            //debug request or a release request.
            bool isScriptModeDebug = SM.ScriptMode == ScriptMode.Debug;
            // Reused for each file. Debug script mode picks the full script, otherwise the .min
            // variant.
            string scriptData;
          

            //get our startup js-file [round 1 of the script download 'game']
            scriptData = !isScriptModeDebug ? @"ClientScripts.startup.min.js" : @"ClientScripts.startup.js";
            // GetWebResourceUrl finds the resource in ResourceDummy's assembly;
            // Helper.GetManifestResourceName resolves the name against ManifestResourceNamesCache.
            r1.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));

            scriptData = !isScriptModeDebug ? @"ClientScripts.spryeffects.min.js" : @"ClientScripts.spryeffects.js";
            ScriptReference r2 = new ScriptReference();
            r2.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));

            scriptData = !isScriptModeDebug ? @"ClientScripts.effects.min.js" : @"ClientScripts.effects.js";
            ScriptReference r3 = new ScriptReference();
            r3.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));
            //get our main js-file [round 2 of the script download 'game']
            scriptData = !isScriptModeDebug ? @"ClientScripts.slidepane.min.js" : @"ClientScripts.slidepane.js";
            ScriptReference r4 = new ScriptReference();
            r4.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(scriptData, ManifestResourceNamesCache, isScriptModeDebug));

            // The references are returned in this order: startup, spryeffects, effects, slidepane.
            return new ScriptReference[] { r1, r2, r3, r4 };
        }
#endregion

#region method LoadViewState
        protected override void LoadViewState(object state)
        {
            if (state != null)
            {
                // The state is the one-element array built by SaveViewState, whose element 0 holds
                // the base state.
                object[] o = (object[])state;
                base.LoadViewState(o[0]);
            }

            // A toggle on the client comes back as the posted state, which the pane keeps. It is
            // read here, before the post data builds the child controls from Expanded; OnLoad
            // raises Toggled.
            string expanded = Context.Request.Form[UniqueID + "$expanded"];
            // A missing or empty value changes nothing. bool.Parse accepts only true or false text
            // and throws on anything else. For example, stored Expanded true with posted "false"
            // makes Expanded false and sets _toggled.
            if (!string.IsNullOrEmpty(expanded) && bool.Parse(expanded) != Expanded)
            {
                // Writing the flipped value into view state keeps it for later postbacks.
                Expanded = !Expanded;
                _toggled = true;
            }
        }
#endregion

#region method OnBubbleEvent
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            // Events of other types return false, so they keep bubbling to the parent.
            bool handled = false;

            if (e is SlidePaneItemCommandEventArgs)
            {
                SlidePaneItemCommandEventArgs se = (SlidePaneItemCommandEventArgs)e;
                // A SlidePaneItemCommandEventArgs raises SlidePaneItemCommand and stops bubbling
                // here.
                OnSlidePaneItemCommand(se);
                handled = true;
            }

            return handled;
        }
#endregion

#region method System.Web.UI.WebControls.OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Assigned on every load, so GetScriptReferences has it even when CreateChildControls
            // returned early.
            cs = Page.ClientScript;

            //tell that we have some child controls
            EnsureChildControls();

            // No script manager check, callback dispatch or Toggled event in design mode.
            if (!DesignMode)
            {
                //Ensure ScriptManager
                EnsureScriptManager();

                //handle callbacks
                RaiseCallbackEvent();

                if (_toggled)
                {
                    // Raised after LoadViewState's flip, so the argument is the new state as
                    // "True" or "False".
                    OnToggled(new ColorSelectionEventArgs(Expanded.ToString()));
                }
            }
        }
#endregion

#region method OnPreRender
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Design mode and callbacks skip script and CSS registration.
            if (DesignMode || IsCallback)
            {
                return;
            }

            if (SM == null)
            {
                // Pages without SM fail here, before any registration.
                throw new HttpException("A ScriptManager control must exist on the current page.");
            }

            SM.RegisterScriptControl<SlidePane>(this);

            // A stored false in RegisterCSS skips CSS registration entirely.
            if (RegisterCSS)
            {
                InitializeCSSRegistration();
            }
        }
#endregion
        
#region method System.Web.UI.WebControls.OnSlidePaneItemCommand
        protected virtual void OnSlidePaneItemCommand(SlidePaneItemCommandEventArgs e)
        {
            // Null when no handler was ever added under the key.
            SlidePaneItemCommandEventHandler eh = (SlidePaneItemCommandEventHandler)Events[EventSlidePaneItemCommand];
            if (eh != null)
            {
                eh(this, e);
            }
        }
#endregion

#region method OnUnload
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            if (DesignMode)
            {
                return;
            }

            // Only callbacks with a non-empty argument write a response.
            if (IsCallback)
            {
                if (!string.IsNullOrEmpty(CallbackArgument))
                {
                 
                  // For example, argument "SlidePanelDataRequest", ClientID "sp1" and data
                  // "<div/>" give "SlidePanelDataRequest$callbackdata$sp1$sep$<div/>", written as
                  // text/plain.
                  ResponseWrite(string.Format("{0}$callbackdata${1}$sep${2}", CallbackArgument, this.ClientID, _webResponseData), "text/plain");
                }
             }
        }
#endregion

#region method System.Web.UI.WebControls.QueryStringData
        protected override string QueryStringData(CssFile cssFileToRegister)
        {
            bool isScriptModeDebug = SM.ScriptMode == ScriptMode.Debug;
            // The 6 is only the builder's starting capacity, which grows as values are appended.
            StringBuilder sb = new StringBuilder(6);
            // Sends the control number 5 as a literal.
            sb.AppendFormat("&ctl={0}", 5);
            sb.AppendFormat("&s={0}", (int)Skin);
            sb.AppendFormat("&cs={0}", CustomSkin);
            sb.AppendFormat("&csf={0}", CustomSkinFolder);
            sb.AppendFormat("&cc={0}", ClassName);
            // The boolean appends as "True" or "False".
            sb.AppendFormat("&fcss={0}", isScriptModeDebug);
            // The value is appended through its ToString().
            sb.AppendFormat("&cssfile={0}", cssFileToRegister);

            return sb.ToString();
        }
#endregion

#region method System.Web.UI.WebControls.Render
        protected override void Render(HtmlTextWriter writer)
        {
            //dont render if we have a callback
            if (IsCallback)
            {
                // Callbacks produce no HTML, so the response carries only what OnUnload writes.
                return;
            }

            if (DesignMode)
            {
                // The designer builds children here because OnLoad's EnsureChildControls is not
                // relied on at design time.
                EnsureChildControls();
            }
            else
            {
                //Register script descriptors
                if (SM != null)
                {
                    // Descriptor registration is skipped when SM is null.
                    SM.RegisterScriptDescriptors(this);
                }
            }

            //render our control html
            base.Render(writer);
        }
#endregion

#region method System.Web.UI.WebControls.ResetCollectionsAndStyles
        /// <summary>
        /// Overrides with an empty body, so nothing is reset here.
        /// </summary>
        protected override void ResetCollectionsAndStyles()
        {
        }
#endregion

#region method SaveViewState
        protected override object SaveViewState()
        {

            // The single-element array must match what LoadViewState unpacks from element 0.
            return new object[] { base.SaveViewState() };
        }
#endregion

#region method TrackViewState
        protected override void TrackViewState()
        {
            // Adds nothing to the base behavior.
            base.TrackViewState();
        }
#endregion


#region method CreatePaneTemplate
        private void CreatePaneTemplate()
        {
            if (this.PaneTemplate != null)
            {
                SlidePaneItem container = new SlidePaneItem();
                // The template's controls go into a SlidePaneItem container.
                PaneTemplate.InstantiateIn(container);
                HtmlGenericControl template = new HtmlGenericControl("div");
                template.Attributes.Add("class", "template");
                _body.Controls.Add(template);
                // The wrapper div with class "template" goes into the body before the container is
                // added to it.
                template.Controls.Add(container);
            }
        }
#endregion

#region method CreateSlidePane
        private void CreateSlidePane()
        {
            // Lower-cased enum name, e.g. "vertical", which makes the body class "body vertical".
            string orientation = ToggleButtonOrientation.ToString().ToLower();
            
            _body = new HtmlGenericControl("div");
            _body.ID = "body";
            _body.Attributes.Add("class", string.Format("body {0}", orientation));
            // The body always floats left, whatever Float is.
            _body.Style["float"] = "left";
           
            string tbState = "expanded";
            
            if (!Expanded)
            {
                // A collapsed pane hides its body inline.
                _body.Style["display"] = "none";
            }

            // Expanded with a Left button keeps "expanded". A Right button or a collapsed pane
            // gives "collapsed".
            if (ToggleButtonFloat == ButtonDirection.Right || !Expanded)
            {
                tbState = "collapsed";
            }

            HtmlAnchor toggleButton = new HtmlAnchor();
            toggleButton.ID = "togglebutton";
            toggleButton.HRef = "javascript:void(0);";
            // For example, horizontal and collapsed give "togglebutton horizontal collapsed".
            toggleButton.Attributes.Add("class", string.Format("togglebutton {0} {1}", orientation, tbState));
           
           //Float the left
            if (ToggleButtonOrientation == Orientation.Horizontal)
            {
                // Horizontal layout stacks the body, a clearing div and then the button below it.
                Controls.Add(_body);
                HtmlGenericControl clear = new HtmlGenericControl("div");
                clear.Style["clear"] = "both";
                Controls.Add(clear);
                Controls.Add(toggleButton);
            }
            else
            {
                // Vertical layout floats the button beside the body. ToggleButtonFloat only
                // decides which of the two comes first.
                toggleButton.Style["float"] = "left";
                if (ToggleButtonFloat == ButtonDirection.Right)
                {
                    Controls.Add(_body);
                    Controls.Add(toggleButton);
                }
                else
                {
                    Controls.Add(toggleButton);
                    Controls.Add(_body);
                }
            }
        }
#endregion

#region method RaiseCallbackEvent
        private void RaiseCallbackEvent()
        {
            // An empty argument means this is not a callback for this control.
            if (CallbackArgument == string.Empty)
            {
                return;
            }

            switch (CallbackArgument)
            {
                // Only this exact argument is handled; any other value falls through and leaves
                // _webResponseData empty.
                case @"SlidePanelDataRequest":
                    OnSlidePaneDataRequest(new EventArgs());
                    break;
            }
        }
#endregion

    }
}
