/*
 * Loads the example page under daltevo as a desktop browser and checks that each control rendered
 * its markup and start-up script. It then posts the page back the way the controls' scripts would
 * and checks that the server-side events fired and changed the output.
 */
using System.Collections.Generic;
using System.Net;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class DaltevoExampleTests
    {
        [TestMethod]
        public void ExamplePage_RendersTheControls_AndTheirServerEventsReachIt()
        {
            // Without this header the controls leave out the parts asserted below.
            var browser = new Browser { UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36" };
            WebPage page = browser.Get("daltevo/Default.aspx");

            Assert.AreEqual(HttpStatusCode.OK, page.Status, page.Html);
            foreach (string part in new[] { "id=\"colour_properties\"", "id=\"pane_togglebutton\"", "<div class=\"htreeview\"><ul id=\"tree\">",
                "id=\"media_frame\"", "id=\"progress_messagecontainer\"", "$create(SpryEffectsWrapper.Effects" })
            {
                StringAssert.Contains(page.Html, part);
            }

            // What the client scripts write when a colour is picked and the pane is slid in.
            WebPage answer = browser.Submit(page, "slow", new Dictionary<string, string> { { "colour$properties", "#ff0000" }, { "pane$expanded", "false" } });

            // The answer must echo both events' messages.
            Assert.AreEqual(HttpStatusCode.OK, answer.Status, answer.Html);
            StringAssert.Contains(answer.Html, "ColorPicker.ColorSelectionChanged: #ff0000");
            StringAssert.Contains(answer.Html, "SlidePane.Toggled: expanded False");
            // With expanded set to false, the pane body comes back collapsed, hidden by
            // display:none.
            StringAssert.Contains(answer.Html, "id=\"pane_body\" class=\"body horizontal\" style=\"float:left;display:none;\"");
        }
    }
}
