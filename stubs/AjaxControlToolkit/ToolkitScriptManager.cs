// Stands in for AjaxControlToolkit's ToolkitScriptManager: the script manager that the
// administration pages put on the page for their UpdatePanels. It is the framework's
// ScriptManager under the toolkit's name (IsInAsyncPostBack and the rest come from it).
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }
}
