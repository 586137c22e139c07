/*
 * Provides an ASP.NET server control that, through the page's ScriptManager, creates a client
 * component of type "SpryEffectsWrapper.Effects" configured from its own properties. OnPreRender
 * finds the ScriptManager, throwing if there is none, and registers the control. The ScriptManager
 * then calls back through IScriptControl for script references and descriptors. References point
 * to two embedded scripts, debug or minified as the ScriptManager's mode dictates. Descriptors
 * carry the effects collection as JSON plus handler names, target client ID, activation and run
 * mode. Scalar settings live in ViewState; the collection keeps its own state, stored as the
 * second slot of a two-element array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.Script.Serialization;
using System.Web.Script.Services;

namespace Daltevo
{
    [DefaultProperty("EffectsList"), ParseChildren(true), ToolboxData("<{0}:Effects runat=\"server\"></{0}:Effects>"), PersistChildren(false)]
    [ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.effects.bmp")]
    [Designer(typeof(EffectsControlDesigner))]
    public class Effects : Control, IScriptControl
    {
        private EffectsCollection  effectsValue;
        /// <summary>
        /// Embedded resource names, read once per instance in the constructor and passed to
        /// Helper.GetManifestResourceName to resolve each script name.
        /// </summary>
        private string[]     manifestResourceNamesCacheValue;
        private static readonly   JavaScriptSerializer json = new JavaScriptSerializer();
        /// <summary>
        /// Both managers are filled lazily by the Ensure methods and reused for the rest of the
        /// request; GetScriptReferences relies on sm having been set by OnPreRender.
        /// </summary>
        private                    ScriptManager       sm;
        private                    ClientScriptManager cs;

        public Effects()
        {
            manifestResourceNamesCacheValue = typeof(Effects).Assembly.GetManifestResourceNames();
        }

        #region Public Properties
        [Browsable(false)]
        public bool DesignMode
        {
            // A missing HTTP context is treated as design time, in which case GetScriptDescriptors
            // emits only the component ID.
            get { return (HttpContext.Current == null); }
        }

        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Behavior"), Description("A collection of effects"), Editor(typeof(EffectsCollectionEditor), typeof(UITypeEditor))]
        public EffectsCollection EffectsList
        {
            // Created on first access; if the control is already tracking view state, tracking
            // starts on the new collection too, so later edits are recorded and saved by
            // SaveViewState.
            get 
            {
                if (effectsValue == null)
                {
                    effectsValue = new EffectsCollection();
                }
                if (IsTrackingViewState)
                {
                    ((IStateManager)effectsValue).TrackViewState();
                }
                return effectsValue;
            }
        }

        /// <summary>
        /// Client handler names default to the empty string, and empty ones are skipped by
        /// SetClientSideHandlersDescriptor.
        /// </summary>
        [DefaultValue("")]
        public string OnClientCancel
        {
            get { return (string)(ViewState["OnClientCancel"] ?? string.Empty); }
            set { ViewState["OnClientCancel"] = value; }
        }

        [DefaultValue("")]
        public string OnClientObserver
        {
            get { return (string)(ViewState["OnClientObserver"] ?? string.Empty); }
            set { ViewState["OnClientObserver"] = value; }
        }

        [DefaultValue("")]
        public string OnClientPostEffect
        {
            get { return (string)(ViewState["OnClientPostEffect"] ?? string.Empty); }
            set { ViewState["OnClientPostEffect"] = value; }
        }

        [DefaultValue("")]
        public string OnClientPreEffect
        {
            get { return (string)(ViewState["OnClientPreEffect"] ?? string.Empty); }
            set { ViewState["OnClientPreEffect"] = value; }
        }

        [DefaultValue("")]
        public string OnClientStep
        {
            get { return (string)(ViewState["OnClientStep"] ?? string.Empty); }
            set { ViewState["OnClientStep"] = value; }
        }

        [DefaultValue("")]
        public string OnClientToggle
        {
            get { return (string)(ViewState["OnClientToggle"] ?? string.Empty); }
            set { ViewState["OnClientToggle"] = value; }
        }

        public EffectRunMode RunMode
        {
            // Falls back to UseDefault when never assigned.
            get { return (EffectRunMode)(ViewState["RunMode"] ?? EffectRunMode.UseDefault); }
            set { ViewState["RunMode"] = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint), NotifyParentProperty(true), DefaultValue(typeof(SpecialEffectActivation), "NotSet")]
        public SpecialEffectActivation SpecialEffectActivationOn
        {
            get
            {
                // NotSet when never assigned; the descriptor then sends null instead of a name.
                if (ViewState["SpecialEffectActivationOn"] != null)
                {
                    return (SpecialEffectActivation)ViewState["SpecialEffectActivationOn"];
                }
                return SpecialEffectActivation.NotSet;
            }
            set 
            { 
                ViewState["SpecialEffectActivationOn"] = value; 
            }
        }
        

        [Themeable(false), DefaultValue(""), Category("Behavior"), 
        IDReferenceProperty, Description("Target Control"), NotifyParentProperty(true),
        TypeConverter(typeof(AssociatedHyperLinkConverter)), RefreshProperties(RefreshProperties.Repaint)]
        public string TargetControl
        {
            // Holds the server ID; it is turned into a client ID only when the descriptor is
            // built.
            get
            {
                if (ViewState["TargetControl"] != null)
                {
                    return (string)ViewState["TargetControl"];
                }
                return string.Empty;
            }
            set 
            { 
                ViewState["TargetControl"] = value;
            }
        }
        #endregion Public Properties

        #region IScriptControl Members

        /// <summary>
        /// Explicit members forward to the protected virtual methods so subclasses can override
        /// them.
        /// </summary>
        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            return GetScriptReferences();
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            return GetScriptDescriptors();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a client event only for each non-empty handler name; for example, with only
        /// OnClientStep set to "stepDone", the descriptor gets the single event "onStep".
        /// </summary>
        public void SetClientSideHandlersDescriptor(ref ScriptComponentDescriptor descriptor)
        {
            if (!string.IsNullOrEmpty(OnClientPreEffect))
            {
                descriptor.AddEvent("onPreEffect", OnClientPreEffect);
            }

            if (!string.IsNullOrEmpty(OnClientPostEffect))
            {
                descriptor.AddEvent("onPostEffect", OnClientPostEffect);
            }

            if (!string.IsNullOrEmpty(OnClientStep))
            {
                descriptor.AddEvent("onStep", OnClientStep);
            }

            if (!string.IsNullOrEmpty(OnClientCancel))
            {
                descriptor.AddEvent("onCancel", OnClientCancel);
            }

            if (!string.IsNullOrEmpty(OnClientToggle))
            {
                descriptor.AddEvent("onToggle", OnClientToggle);
            }

            if (!string.IsNullOrEmpty(OnClientObserver))
            {
                descriptor.AddEvent("onObserver", OnClientObserver);
            }
        }

        public void SetEffectsDescriptor(ref ScriptComponentDescriptor descriptor)
        {
            // AddScriptProperty writes the JSON text as a script expression rather than a quoted
            // string, so the client receives the collection as a literal object.
            descriptor.AddScriptProperty("effectsList", Helper.ToJsonString<EffectsCollection>(EffectsList));
        }

        public void SetRunModeDescriptor(ref ScriptComponentDescriptor descriptor)
        {
            descriptor.AddProperty("runMode", (object)RunMode);
        }

        public void SetSpecialEffectActivationOnDescriptor(ref ScriptComponentDescriptor descriptor)
        {
            string specialEffectActivationOn = null;
            // NotSet maps to null so the client never sees "NotSet"; any other value is sent by
            // its enum name.
            if (SpecialEffectActivationOn != SpecialEffectActivation.NotSet)
            {
                specialEffectActivationOn = SpecialEffectActivationOn.ToString();
            }
            descriptor.AddProperty("specialEffectActivationOn", specialEffectActivationOn);
        }

        public void SetTargetControlIdDescriptor(ref ScriptComponentDescriptor descriptor)
        {
            string targetControlId = null;
            // An empty TargetControl yields a null targetControlId; otherwise the server ID is
            // resolved to the rendered client ID.
            if (!string.IsNullOrEmpty(TargetControl))
            {
                targetControlId = Helper.GetTargetClientId(this, TargetControl);
            }
            descriptor.AddProperty("targetControlId", targetControlId);
        }

        #endregion Public Methods
        #region Protected Methods

        protected virtual IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptComponentDescriptor descriptor = new ScriptComponentDescriptor("SpryEffectsWrapper.Effects");
            // Using ClientID ties the client component to the control's rendered id.
            descriptor.ID = ClientID;
            // At design time the runtime-only setters are skipped and the bare descriptor is
            // returned.
            if (DesignMode)
            {
                return new[] { descriptor };
            }
            SetEffectsDescriptor(ref descriptor);
            SetClientSideHandlersDescriptor(ref descriptor);
            SetTargetControlIdDescriptor(ref descriptor);
            SetSpecialEffectActivationOnDescriptor(ref descriptor);
            SetRunModeDescriptor(ref descriptor);
            return new[] { descriptor };
        }

        protected virtual IEnumerable<ScriptReference> GetScriptReferences()
        {
            EnsureClientScript();
            // With no Page there is no ClientScriptManager, so no references are returned.
            if (null == cs) return null;

            // Debug script mode selects the unminified files; the same flag goes to
            // GetManifestResourceName.
            bool debug = sm.ScriptMode == ScriptMode.Debug;
            string spryEffectsScriptName = debug ? "ClientScripts.spryeffects.js" : "ClientScripts.spryeffects.min.js";

            ScriptReference reference = new ScriptReference();
            // GetWebResourceUrl resolves the resource against the assembly that contains
            // ResourceDummy.
            reference.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(spryEffectsScriptName, manifestResourceNamesCacheValue, debug));

            string effectsScriptName = debug ? "ClientScripts.effects.js" : "ClientScripts.effects.min.js";

            ScriptReference reference2 = new ScriptReference();
            reference2.Path = cs.GetWebResourceUrl(typeof(ResourceDummy), Helper.GetManifestResourceName(effectsScriptName, manifestResourceNamesCacheValue, debug));

            // The spryeffects script is listed before the effects script.
            return new[] { reference, reference2 };
        }

        protected override void LoadViewState(object state)
        {
            if (state != null)
            {
                // The state is the two-element array built by SaveViewState: slot 0 for base
                // state, slot 1 for the collection, which is created here through EffectsList if
                // needed.
                object[] viewStates = (object[])state;
                base.LoadViewState(viewStates[0]);
                ((IStateManager)EffectsList).LoadViewState(viewStates[1]);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            EnsureScriptManager();
            // Without a ScriptManager the control cannot emit its scripts, so rendering stops with
            // an exception.
            if (sm == null) throw new HttpException("A ScriptManager control must exist on the current page.");
            if (sm != null)
            {
                // Registers the control for script references and its descriptors; both callbacks
                // come later in the page cycle.
                sm.RegisterScriptControl<Effects>(this);
                sm.RegisterScriptDescriptors(this);
            }
        }

        protected override object SaveViewState()
        {
            // The collection slot is null when the collection was never created; LoadViewState
            // then hands that null to a new collection.
            return new object[] { base.SaveViewState(), (effectsValue != null) ? ((IStateManager)effectsValue).SaveViewState() : null };
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            // Only an existing collection can start tracking here; one created later starts
            // tracking in the EffectsList getter.
            if (effectsValue != null)
            {
                ((IStateManager)effectsValue).TrackViewState();
            }
        }
        #endregion Protected Methods

        #region Private Methods
        private void EnsureClientScript()
        {
            if (cs == null)
            {
                if (Page != null)
                {
                    cs = Page.ClientScript;
                }
            }
        }

        private void EnsureScriptManager()
        {
            if (sm == null)
            {
                sm = ScriptManager.GetCurrent(Page);
            }
        }
        #endregion Private Methods
    }
}
