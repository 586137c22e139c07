/*
 * Repackages bubbled command events as SlidePaneItemCommandEventArgs naming this item and sends
 * them upward in place of the original, while other events continue unchanged.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Daltevo
{
  [ToolboxItem(false)]
  public class SlidePaneItem : Control, INamingContainer
  {
    protected override bool OnBubbleEvent(object source, EventArgs e)
    {
      if (e is CommandEventArgs)
      {
        SlidePaneItemCommandEventArgs args = new SlidePaneItemCommandEventArgs(this, source, (CommandEventArgs)e);
        this.RaiseBubbleEvent(this, args);
        return true;
      }
      return false;
    }
  }
}
