using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestWebResourceHandler
    {
        /// <summary>
        /// Keeps the bytes the response sends, so an image can be read back.
        /// </summary>
        private class WorkerRequest : SimpleWorkerRequest
        {
            public readonly MemoryStream Body = new MemoryStream();

            public WorkerRequest(string query)
                : base("daltevo.axd", query, TextWriter.Null)
            {
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }
        }

        /// <summary>
        /// Runs the handler in an ASP.NET application domain, as
        /// one request for daltevo.axd with the given query, and returns the response body.
        /// </summary>
        public class Host : MarshalByRefObject
        {
            public byte[] Request(string query)
            {
                var request = new WorkerRequest(query);
                var context = new HttpContext(request);
                HttpContext.Current = context;
                new WebResourceHandler().ProcessRequest(context);
                context.Response.Flush();
                return request.Body.ToArray();
            }
        }

        private static string site;
        private static Host host;

        /// <summary>
        /// The application loads its assemblies from the bin folder of an empty site.
        /// </summary>
        [ClassInitialize]
        public static void CreateHost(TestContext testContext)
        {
            site = Path.Combine(Path.GetTempPath(), "daltevo-handler-" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(site, "bin");
            Directory.CreateDirectory(bin);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)));
            }

            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
        }

        [ClassCleanup]
        public static void DeleteSite()
        {
            Directory.Delete(site, true);
        }

        /// <summary>
        /// The query packed into "h" the way the controls pack it (Base64 of the ASCII text).
        /// </summary>
        private static string Packed(string query)
        {
            return "h=" + Convert.ToBase64String(Encoding.ASCII.GetBytes(query));
        }

        [TestMethod]
        public void ProcessRequest_EditorStyleSheet_ImagesPointAtTheHandler()
        {
            // The '~' of the skin folder packs into a Base64 '+', which must reach the decoder as is.
            byte[] body = host.Request(Packed("d=css&amp;t=123&ctl=0&s=0&cs=None&csf=~/skins/&im=0&dir=0&cc=ed1 editor&tbm=0&fcss=False&cssfile=Auto"));

            string css = Encoding.UTF8.GetString(body);
            StringAssert.Contains(css, ".editor-designarea");
            StringAssert.Contains(css, "url(daltevo.axd?d=Resources.Skins.Classic.Images.Editor.toolBar-divider.gif&t=");

            // A custom skin named without its folder keeps the embedded skin.
            css = Encoding.UTF8.GetString(host.Request(Packed("d=css&t=123&ctl=0&s=0&cs=Mine&im=0&dir=0&cc=ed1 editor&tbm=0&fcss=False&cssfile=Auto")));
            StringAssert.Contains(css, ".editor-designarea");
        }

        [TestMethod]
        public void ProcessRequest_Thumbnail_IsTheImageScaledToTheWidth()
        {
            string file = Path.Combine(Path.GetTempPath(), "daltevo-thumbnail-source.png");
            using (var source = new Bitmap(400, 200))
            {
                source.Save(file, ImageFormat.Png);
            }

            try
            {
                byte[] body = host.Request(Packed("d=tg&t=1&width=100&cq=Default&im=Default") + "&imgurl=" + HttpUtility.UrlEncode(new Uri(file).AbsoluteUri));

                using (var thumbnail = new Bitmap(new MemoryStream(body)))
                {
                    Assert.AreEqual(ImageFormat.Jpeg.Guid, thumbnail.RawFormat.Guid);
                    Assert.AreEqual(new System.Drawing.Size(100, 50), thumbnail.Size);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
