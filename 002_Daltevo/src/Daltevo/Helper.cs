using System;
using System.Web;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using System.CodeDom.Compiler;
using System.Net;
using System.Drawing;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Web.Configuration;
using System.IO;
using System.Xml.XPath;
using System.Web.Hosting;
using System.Drawing.Imaging;
using System.CodeDom;
using System.Web.UI;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Data;        

namespace Daltevo
{           
    internal static class Helper
    {
        public static string DecodeFrom64(string data)
        {
            var toDecodeAsByte = Convert.FromBase64String(data);
            // Uses ASCII, so non-ASCII characters do not round-trip through EncodeTo64 and
            // DecodeFrom64.
            return Encoding.ASCII.GetString(toDecodeAsByte);
        }

        public static string EncodeTo64(string data)
        {
            var toEncodeAsBytes = Encoding.ASCII.GetBytes(data);
            return Convert.ToBase64String(toEncodeAsBytes);            
        }
     
        public static UrlPair ExtractQueryString(string url)
        {
            UrlPair up = new UrlPair();
            // Splits at the first '?'. The query string excludes the '?' itself, and is left null
            // when there is none.
            int index = url.IndexOf('?');

            if (index != -1)
            {
                up.Url = url.Substring(0, index);

                index++;

                up.QueryString = url.Substring(index, url.Length - index);
            }
            else
            {
                up.Url = url;
            }

            return up;
        }        

        /// <summary>
        /// Finds the first item containing the specified match.
        /// </summary>
        /// <param name="match">The match filter.</param>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        public static string Find(string match, string[] items)
        {
            // Matches any substring, ignoring case. The first containing item wins, so "a.png"
            // also matches "ba.png". Returns null when nothing matches.
            return Array.Find(items, i => i.IndexOf(match, StringComparison.OrdinalIgnoreCase) != -1);
        }

        public static T FromJson<T>(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                // A null or empty input yields default(T) without reaching the serializer.
                return default(T);
            }

            T t = default(T);
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {

                t = (T)ser.ReadObject(ms);
            }

            return t;
        }

        /// <summary>
        /// Gets the background image URL.
        /// </summary>
        /// <param name="component">The AJAX control that implements the ITheming interface.</param>
        /// <param name="imgUrl">The image URL to retrieve.</param>
        /// <returns></returns>
        public static string GetBackgroundImageUrl(ITheming component, string imgUrl)
        {
            return GetBackgroundImageUrl(component, imgUrl, false, false);
        }

        /// <summary>
        /// Gets the background image URL.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="imgUrl">The URL.</param>
        /// <returns></returns>
        public static string GetBackgroundImageUrl(ITheming component, string imgUrl, bool forceRunTimeResourceUrl)
        {
            return GetBackgroundImageUrl(component, imgUrl, forceRunTimeResourceUrl, false);
        }

        /// <summary>
        /// Gets the background image URL.
        /// </summary>
        /// <param name="component">The AJAX control that implements the ITheming interface.</param>
        /// <param name="imgUrl">The image URL to retrieve.</param>
        /// <param name="useRuntimeUrl">If True then the run-time web resource URL is used in design mode.</param>
        /// <param name="encode">If True then the web resource URL is encoded.</param>
        /// <returns></returns>
        public static string GetBackgroundImageUrl(ITheming component, string imgUrl, bool useRuntimeUrl, bool encode)
        {
            if (string.IsNullOrEmpty(imgUrl))
            {
                return string.Empty;
            }
                        
            string _url = string.Empty;

            string namespaceName = GetManifestResourceName(imgUrl, component.ManifestResourceNamesCache);

            // No embedded resource matched, so the URL is treated as a path. In design mode it is
            // returned unchanged. Otherwise any "~" is resolved to an app-absolute path.
            if (string.IsNullOrEmpty(namespaceName) && imgUrl != string.Empty)
            {
                _url = component.IsDesignMode ? imgUrl : imgUrl.IndexOf('~') != -1 ? VirtualPathUtility.ToAbsolute(imgUrl) : imgUrl;
            }
            else if (!string.IsNullOrEmpty(namespaceName))
            {
                _url = GetValidWebResourceUrl(component, namespaceName, useRuntimeUrl, encode);
            }


            return _url;
        }

        public static Bitmap GetBitmapFromUrl(string url)
        {
            try
            {

                using (WebClient client = new WebClient())
                {
                    // The image is downloaded in full, so the Bitmap reads from memory and no
                    // network stream stays open.
                    return new Bitmap(new MemoryStream(client.DownloadData(url)));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the property's boolean value.
        /// </summary>
        /// <param name="propertyTag">The property tag.</param>
        public static bool GetBooleanProperty(string propertyTag, DataRow dr)
        {                                    
            // Missing and DBNull values read as false. Any other text must be parsable by
            // bool.Parse, or it throws.
            return dr[propertyTag] != null && !dr[propertyTag].Equals(DBNull.Value) ? bool.Parse(dr[propertyTag].ToString()) : false;
        }

        /// <summary>
        /// Returns the current UI culture.
        /// </summary>
        /// <param name="defaultLanguageKnown">if set to <c>true</c> [default language known].</param>
        /// <returns></returns>
        public static CultureInfo GetCurrentUICulture(out bool defaultLanguageKnown)
        {
            defaultLanguageKnown = true;

            string[] languages = HttpContext.Current.Request.UserLanguages;

            if (languages != null && languages.Length > 0)
            {
                // Only the first Accept-Language entry is used, without its quality weight. An
                // unknown culture name falls back to the thread culture.
                try
                {
                    return new CultureInfo(languages[0].Split(';')[0].Trim());
                }
                catch (ArgumentException)
                {
                }
            }

            defaultLanguageKnown = false;
            
            return Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Gets the global resource object.
        /// </summary>
        /// <param name="rm">The resource manager to query.</param>
        /// <param name="key">The key to search for.</param>
        /// <returns></returns>
        public static string GetGlobalResourceObject(ResourceManager rm, string key)
        {
            return GetGlobalResourceObject(rm, key, null);
        }

        /// <summary>
        /// Gets the global resource object.
        /// </summary>
        /// <param name="rm">The resource manager to find the specified object.</param>
        /// <param name="key">The key to search for.</param>
        /// <param name="ci">The culture information of the resource.</param>
        /// <returns></returns>
        public static string GetGlobalResourceObject(ResourceManager rm,
                                                     string key,
                                                     CultureInfo ci)
        {
            if (ci == null)
            {
                // With no culture given, the thread's formatting culture is used, not the UI
                // culture.
                ci = Thread.CurrentThread.CurrentCulture;
            }

            string value = rm.GetString(key, ci);

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value;
        }       
       
        /// <summary>
        /// Gets the manifest resource name.
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <param name="manifestResourceNamesCache">The manifest resource names cache.</param>
        /// <returns></returns>
        public static string GetManifestResourceName(string name, string[] manifestResourceNamesCache)
        {
            return GetManifestResourceName(name, manifestResourceNamesCache, false);
        }

        public static string GetManifestResourceName(string name, string[] manifestResourceNamesCache, bool isDebugMode)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            else
            {                                
                return Find(name, manifestResourceNamesCache);
            }
        }

        /// <summary>
        /// Gets the resource by container directory.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="containerName">Name of the container.</param>
        /// <param name="manifestResourceNames">The manifest resource names.</param>
        /// <returns></returns>
        public static string GetResourceBySkinContainer(string resourceName, string containerName, string[] manifestResourceNames)
        {
            return Array.Find(manifestResourceNames, m => m.IndexOf(containerName, StringComparison.OrdinalIgnoreCase) != -1 && m.IndexOf(resourceName, StringComparison.OrdinalIgnoreCase) != -1);           
        }

        /// <summary>
        /// Creates a stream from the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>A stream of data.</returns>
        public static Stream GetStreamFromUrl(string url, UriKind kind, HttpServerUtility server)
        {
            try
            {
                if (kind == UriKind.Relative)
                {
                    return new FileStream(server.MapPath(url), FileMode.Open, FileAccess.Read);
                }
                else
                {
                    using (WebClient client = new WebClient())
                    {
                        // The client is disposed after OpenRead returns. The caller owns the
                        // returned stream and must close it.
                        return client.OpenRead(url);
                    }
                } 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets the property's string value.
        /// </summary>
        /// <param name="propertyTag">The property tag.</param>
        public static string GetStringProperty(string propertyTag, DataRow dr)
        {                        
            if (dr[propertyTag] != null && !dr[propertyTag].Equals(DBNull.Value))
            {
                return dr[propertyTag].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the style registration by script block.
        /// </summary>
        /// <param name="css">The CSS block.</param>
        /// <returns></returns>
        public static string GetStyleRegistrationByScriptBlock(string css)
        {
            // remove comments and line breaks
            css = TrimWhiteSpace(css);

            // Single quotes are escaped because the CSS is embedded in a single-quoted script
            // literal. Line breaks are stripped first, so the literal stays on one line.
            var script = string.Format(@"var head = document.getElementsByTagName('head')[0];
            var css = '{0}';
            var style = document.createElement('style');
            style.setAttribute('type','text/css');
            if (style.styleSheet)
            {{
              style.styleSheet.cssText = css;
            }}
            else
            {{
              var styleTextNode = document.createTextNode(css);
              style.appendChild(styleTextNode);
            }}
            head.appendChild(style);", css.Replace("'", @"\'"));

            return script;
        }

        public static string GetTemplateData(string templateName, bool replaceID, Type t, string[] manifestResourceNamesCache, ResourceManager rm, string className, string clientId)
        {            
            string resourceName = GetManifestResourceName(templateName, manifestResourceNamesCache);

            string contentData = string.Empty;

            if (!string.IsNullOrEmpty(resourceName))
            {
                // The embedded resource takes precedence. A template path is mapped on disk only
                // when no manifest name matches.
                using (StreamReader sr = new StreamReader(t.Assembly.GetManifestResourceStream(resourceName)))
                {
                    contentData = sr.ReadToEnd();
                }
            }
            else if (!string.IsNullOrEmpty(templateName))
            {
                using (StreamReader sr = new StreamReader(HostingEnvironment.MapPath(templateName)))
                {
                    contentData = sr.ReadToEnd();
                }
            }
            else
            {
                return string.Empty;
            }
           
            if (replaceID)
            {                
                // The order matters: "controlID" is replaced first, then "$ID$". Both replacements
                // happen only when replaceID is set.
                contentData = contentData.Replace("controlID", clientId);

                if (!string.IsNullOrEmpty(className))
                {
                    contentData = contentData.Replace("$ID$", className);
                }
            }
           
            // Every resource string replaces its "[key]" token. For example, key Close with value
            // "Close window" turns "[Close]" into "Close window". A non-string resource value
            // throws on the cast.
            ResourceSet resourceSet = rm.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true);
            
            foreach (DictionaryEntry entry in resourceSet)
            {
                string resourceKey = (string)entry.Key;                                
                string resourceValue = (string)entry.Value;

                string replaceKey = string.Format("[{0}]", resourceKey);
                
                contentData = contentData.Replace(replaceKey, resourceValue);                                                                
            }           

            return contentData;
        }

        public static string GetValidWebResourceUrl(ITheming component, string resourceName)
        {
            return GetValidWebResourceUrl(component, resourceName, false,true);
        }

        public static string GetValidWebResourceUrl(ITheming component, string resourceName, bool forceRunTimeResourceUrl, bool encoded)
        {
            if (component.ClientScript == null || resourceName == null)
            {
                return null;
            }

            // Outside design mode, or when the runtime URL is forced, the daltevo.axd handler URL
            // is used. Otherwise the ClientScript web resource URL is used.
            if (!component.IsDesignMode || (component.IsDesignMode && forceRunTimeResourceUrl != false))
            {
                return GetEmbeddedWebResourceUrl(component.ComponentType, resourceName, encoded);
            }
            else
            {                
                string _url = component.ClientScript.GetWebResourceUrl(component.ComponentType, resourceName);

                if (encoded)
                {
                    _url = _url.Replace("&", "&amp;");
                }

                return _url;
            }            
        }

        /// <summary>
        /// Hashes a query string.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string HashQueryString(string url)
        {
            UrlPair up = ExtractQueryString(url);

            string _url = up.Url;

            if (!string.IsNullOrEmpty(up.QueryString))
            {
                // The whole query string is replaced by one Base64 "h" parameter. For example,
                // "a.css?x=1" becomes "a.css?h=eD0x".
                _url = _url + string.Format("?h={0}", EncodeTo64(up.QueryString));
            }

            return _url;
        }

        public static bool HasUnitDefined(string unit)
        {
            // Only the last two characters are checked. A value of two characters or fewer, such
            // as "px", counts as having no unit. "%" is never recognised.
            int length = unit.Length;

            if (length <= 2)
            {
                return false;
            }

            string _unit = unit.Substring(unit.Length - 2,2);

            switch (_unit)
            {
                case "px":
                case "pt":
                case "pc":
                case "in":
                case "mm":
                case "cm":
                case "em":
                case "ex":
                    return true;
                default:
                    return false;
            }            
        }
       
        /// <summary>
        /// When viewed upon Windows Mobile 5 and above Devices and Using Opera, we receive a false positive.
        /// </summary>
        /// <returns></returns>
        public static bool HttpBrowserCapabilitiesIsUpLevel()
        {              
            bool _value = false;

            HttpBrowserCapabilities browsercap = HttpContext.Current.Request.Browser;

            string agent = browsercap.Browser.ToLower(CultureInfo.InvariantCulture);
            // Major and minor versions are added, not combined as a decimal. Version 7.5 gives 12.
            float version = (float)(browsercap.MajorVersion + browsercap.MinorVersion);

            // Any browser not listed counts as down-level.
            switch (agent)
            {
                case "ie":
                    _value = version >= 6;
                    break;
                case "firefox":
                    _value = version >= 2;
                    break;
                case "opera":
                    _value = version >= 9;
                    break;
                case "safari":
                    _value = version >= 3;
                    break;
                case "chrome":
                    _value = version >= 1;
                    break;
            }        

            return _value;
        }

        public static bool IsClientScriptBlockRegistered(string key, ScriptManager sm)
        {                             
            foreach (RegisteredScript rs in sm.GetRegisteredClientScriptBlocks())
            {
                if (rs.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }           
        
            return false;
        }

        public static bool IsUpLevel(bool useBrowserCaps)
        {
            if (useBrowserCaps)
            {
                return HttpBrowserCapabilitiesIsUpLevel();
            }
            else
            {                
                UserAgent agent = new UserAgent();
                return agent.IsUpLevel();
            }
        }        

        public static void RegisterSharedExternalStyleSheetReferences(Page p, string sharedCssQueryString)
        {
            RegisterSharedExternalStyleSheetReferences(p, sharedCssQueryString, null);
        }

        /// <summary>
        /// Registers the external style sheet references: the shared CSS query string first, then
        /// optionally the treeview CSS query string.
        /// </summary>
        public static void RegisterSharedExternalStyleSheetReferences(Page p, string[] cssQueryStrings)
        {
            RegisterSharedExternalStyleSheetReferences(p, cssQueryStrings[0], cssQueryStrings.Length > 1 ? cssQueryStrings[1] : null);
        }

        /// <summary>
        /// The ClientID of the server control named <paramref name="id"/> in the naming container
        /// of <paramref name="owner"/>, or <paramref name="id"/> itself when there is none (a plain
        /// HTML element).
        /// </summary>
        public static string GetTargetClientId(Control owner, string id)
        {
            Control target = owner.NamingContainer != null ? owner.NamingContainer.FindControl(id) : null;
            return target != null ? target.ClientID : id;
        }

        /// <summary>
        /// Registers the external style sheet reference.
        /// </summary>
        /// <param name="p">The page to register the links.</param>
        /// <param name="sharedCssQueryString">The shared CSS query string.</param>
        /// <param name="treeviewCssQueryString">The treeview CSS query string.</param>
        public static void RegisterSharedExternalStyleSheetReferences(Page p, string sharedCssQueryString, string treeviewCssQueryString)
        {
            string controlName = "Daltevo.Shared";

            string cssPath = string.Empty;

            Control c = p.Header.FindControl(controlName);

            string webResourceUrl = GetEmbeddedWebResourceUrl(typeof(ResourceDummy), "css", true);

            string linkText = "<link type=\"text/css\" rel=\"Stylesheet\" href=\"{0}\" />";

            // The header literal's ID guards against adding the same link twice on one page.
            if (c == null)
            {
                // The handler URL is made app-relative with "~/". The query string is then
                // appended and hashed into the "h" parameter.
                cssPath = p.ResolveUrl(string.Format("~/{0}{1}", webResourceUrl, sharedCssQueryString));

                Literal literal = new Literal();
                literal.EnableViewState = false;
                literal.ID = controlName;
                literal.Text = string.Format(linkText, HashQueryString(cssPath));

                p.Header.Controls.Add(literal);
            }

            if (string.IsNullOrEmpty(treeviewCssQueryString))
            {
                return;
            }

            controlName = "Daltevo.Treeview";

            Control c2 = p.Header.FindControl(controlName);

            if (c2 == null)
            {
                cssPath = p.ResolveUrl(string.Format("~/{0}{1}", webResourceUrl, treeviewCssQueryString));

                Literal literal = new Literal();
                literal.EnableViewState = false;
                literal.ID = controlName;
                literal.Text = string.Format(linkText, HashQueryString(cssPath));

                p.Header.Controls.Add(literal);
            }
        }        

        /// <summary>
        /// Resizes an Image and appends to the response OutputStream.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="outputStream">The output stream used to return the image.</param>
        /// <param name="url">The source to the image.</param>
        /// <param name="width">The width of the new resized image.</param>
        /// <param name="height">The height of the new resized image.</param>
        public static void ResizeImageAndAppendToResponseOutputStream(HttpContext context, Stream outputStream, string url, int width, int height)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);

            Uri requestUrl = context.Request.Url;

            if (!uri.IsAbsoluteUri)
            {
                // A relative URL is made absolute against the current request's scheme, host and
                // port before it is fetched.
                url = string.Format("{0}{1}", requestUrl.GetLeftPart(UriPartial.Authority), url);
            }

            using (Bitmap source = GetBitmapFromUrl(url))
            {
                if (source == null)
                {
                    return;
                }

                ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();

                ImageCodecInfo codecInfo = null;

                for (int i = 0; i < info.Length; i++)
                {
                    // If no encoder reports "JPEG", codecInfo stays null and the Save calls below
                    // fail.
                    if (info[i].FormatDescription.Equals("JPEG"))
                    {
                        codecInfo = info[i];
                        break;
                    }
                }

                System.Drawing.Imaging.Encoder qualityEncoder = System.Drawing.Imaging.Encoder.Quality;

                EncoderParameters parameters = new EncoderParameters(1);

                parameters.Param[0] = new EncoderParameter(qualityEncoder, 60L);

                if (source.Width > width || source.Height > height)
                {
                    // The height is scaled by width / source width. For a 1000x500 source and
                    // width 300, this gives height 150. A source narrower than width takes the
                    // requested height.
                    int _height = source.Width >= width ? (int)((long)source.Height * width / source.Width) : height;

                    // The result is capped at the requested height. A source shorter than the
                    // target also uses the requested height, so the aspect ratio is not kept then.
                    if (_height > height || source.Height < height)
                    {
                        _height = height;
                    }

                    using (Bitmap bitMap = new Bitmap(width, _height))
                    {
                        Rectangle rect = new Rectangle(0, 0, width, bitMap.Height);

                        using (Graphics picture = Graphics.FromImage(bitMap))
                        {
                            picture.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            picture.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            picture.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

                            picture.DrawImage(source, rect, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel);

                            bitMap.Save(outputStream, codecInfo, parameters);                            
                        }
                    }
                }
                else
                {
                    // An image that already fits is re-encoded at quality 60 without scaling.
                    source.Save(outputStream, codecInfo, parameters);                    
                }
            }
        }  

        /// <summary>
        /// Turns an object into its JSON representation.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="input">The object being serialized.</param>
        /// <returns>The JSON representation of the object.</returns>
        public static string ToJsonString<T>(T input)
        {            
            if (input == null)
            {
                return null;
            }

            string result = string.Empty;

            // Serialises through JsonSerializationSurrogate, so Unit and TransitionName values are
            // written as strings.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), new List<Type>(), Int32.MaxValue, true, new JsonSerializationSurrogate(), false);
            
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, input);

                var data = ms.ToArray();
                if (data.Length > 0)
                {
                    result = Encoding.UTF8.GetString(data, 0, data.Length);
                }
            }

            return result;
        }

        /// <summary>
        /// Removes comments and control whitespace characters.
        /// </summary>
        /// <param name="text">The text to trim.</param>
        /// <returns></returns>
        public static string TrimWhiteSpace(string text)
        {
            return Regex.Replace(text, @"\/\*([^*]|[\r\n]|(\*+([^*\/]|[\r\n])))*\*+\/|\f|\n|\r|\t|\v|", string.Empty);                        
        }

        #region Method Defs

        /// <summary>
        /// Converts to physical path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        internal static string ConvertToPhysicalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            // Fewer than three dot-separated parts are returned unchanged. Otherwise every dot but
            // the last becomes "/", so "a.b.c.css" becomes "a/b/c.css".
            string[] s = path.Split('.');

            if (s.Length < 3)
            {
                return path;
            }

            // The argument is only the initial capacity. It does not limit the length.
            var b = new StringBuilder(s.Length);

            for (int i = 0; i < s.Length; i++)
            {
                string chunk = s[i];

                b.Append(chunk);

                if (i == s.Length - 2)
                {
                    b.Append('.');
                }
                else if (i <= s.Length - 3)
                {
                    b.Append('/');
                }                
            }

            if (!string.IsNullOrEmpty(b.ToString()))
            {
                return b.ToString();
            }

            return path;
        }

        internal static string EnsurePhysicalPath(string path)
        {
            // Keeps the last two parts as "name.ext" after a "/". A path without a dot has one
            // part, so the count - 2 index throws.
            List<string> folders = new List<string>(path.Split('.'));

            int count = folders.Count;

            if (count > 0)
            {
                string end = string.Format("/{0}.{1}", folders[count - 2], folders[count - 1]);

                folders.RemoveAt(count - 1);
                folders.RemoveAt(count - 2);

                path = string.Join("/", folders.ToArray()) + end;
            }

            return path;
        }

        /// <summary>
        /// Gets the handler URL representing an embedded resource, stamped with the assembly's last write time.
        /// </summary>
        /// <param name="t">The controltype.</param>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="encoded">If True then the ampersand is HTML encoded.</param>
        /// <returns></returns>
        internal static string GetEmbeddedWebResourceUrl(Type t, string resourceName, bool encoded)
        {
            // The type's namespace prefix is removed, and the assembly's last write time is added.
            // A rebuilt assembly therefore gets a new URL, which defeats caching.
            resourceName = resourceName.Replace(t.Namespace + '.', "");

            var assembly = t.Assembly;
            var assemblyFilename = new Uri(assembly.CodeBase).LocalPath;
            var timestamp = File.GetLastWriteTime(assemblyFilename).Ticks;

            return FormatEmbeddedWebResourceUrl(resourceName, timestamp, encoded);
        }

        internal static string GetPhysicalPathByResourceNamespace(string path, ITheming component)
        {
            if (path.IndexOf('/') != -1)
            {
                return path;
            }

            // A path containing "{" is inline style. Every dot then becomes "/" and no "name.ext"
            // ending is kept.
            bool hasInlineStyle = path.IndexOf('{') != -1 ? true : false;

            string oldKey = string.Format(".{0}.", component.Skin.ToString());

            string newKey = string.Format(".{0}.", component.SelectedSkin);

            // The default skin segment is swapped for the selected skin first, then the skin
            // resource prefix is replaced with the custom folder.
            path = path.Replace(oldKey, newKey).Replace("Daltevo.Resources.Skins.", component.CustomSkinFolder);
                              
            List<string> folders = new List<string>(path.Split('.'));

            int count = folders.Count;

            if (count > 0)
            {
                string end = string.Empty;

                if (!hasInlineStyle)
                {
                    end = string.Format("/{0}.{1}", folders[count - 2], folders[count - 1]);

                    folders.RemoveAt(count - 1);
                    folders.RemoveAt(count - 2);
                }

                path = string.Join("/", folders.ToArray()) + end;
            }
                        
            return path;
        }

        /// <summary>
        /// Maps the path.
        /// </summary>
        /// <param name="service">The design time service.</param>
        /// <param name="path">The path.</param>
        /// <param name="p">The enum value if Absolute or Relative.</param>
        /// <returns></returns>
        internal static string MapPath(IDesignerHost service, string path, PathType p)
        {
            if (path.Length == 0)
            {
                return null;
            }

            if (IsAbsolutePhysicalPath(path))
            {
                return path;
            }

            if (service != null &&
                    service.RootComponent != null)
            {
                WebFormsRootDesigner designer = service.GetDesigner(service.RootComponent) as WebFormsRootDesigner;

                if (designer != null)
                {
                    string url = designer.ResolveUrl(path);

                    IWebApplication iWebApp = (IWebApplication)service.GetService(typeof(IWebApplication));

                    if (iWebApp != null)
                    {
                        IProjectItem pItem = iWebApp.GetProjectItemFromUrl(url);

                        if (pItem != null)
                        {
                            if (p == PathType.Absolute)
                            {                                
                                return pItem.PhysicalPath;
                            }
                            else
                            {
                                return pItem.AppRelativeUrl;
                            }
                        }
                    }
                }
            }

            return null;
        }        

        private static string FormatEmbeddedWebResourceUrl(string resourceName, long lastWrite, bool encoded)
        {
            if (encoded)
            {
                return string.Format("daltevo.axd?d={0}&amp;t={1}",
                    resourceName, lastWrite);
            }
            else
            {
                return string.Format("daltevo.axd?d={0}&t={1}",
                    resourceName, lastWrite);
            }
        }

        private static bool IsAbsolutePhysicalPath(string path)
        {
            if (path == null || path.Length < 3)
            {
                return false;
            }

            if (path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return true;
            }
            // Recognises UNC paths and drive paths like "C:\". A drive path must have at least
            // three characters.
            return char.IsLetter(path[0]) && path[1] == ':' && path[2] == @"\"[0];
        }

        #endregion        
    }
}       
