using System.Web.UI;

// The client scripts that the controls put on a page through ClientScriptManager.GetWebResourceUrl
// (debug script mode asks for X.js, release mode for X.min.js). WebResource.axd serves only the
// resources that are declared here.
[assembly: WebResource("Daltevo.Resources.ClientScripts.startup.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.startup.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.modalpopup.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.modalpopup.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.spryeffects.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.spryeffects.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.effects.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.effects.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.editor.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.editor.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.colorpicker.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.colorpicker.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.imagepicker.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.imagepicker.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.mediaframe.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.mediaframe.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.slidepane.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.slidepane.min.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.updatepanelprogress.js", "text/javascript")]
[assembly: WebResource("Daltevo.Resources.ClientScripts.updatepanelprogress.min.js", "text/javascript")]
