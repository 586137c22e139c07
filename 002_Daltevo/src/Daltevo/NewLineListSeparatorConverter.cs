/*
 * Reuses FontNamesConverter's string-to-array conversion without adding or overriding any member.
 */
using System.Web.UI.WebControls;

namespace Daltevo
{
  public class NewLineListSeparatorConverter : FontNamesConverter
  {
  }
}
