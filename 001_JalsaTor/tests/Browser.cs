/*
 * Emulates enough of a browser to drive WebForms pages in tests. Get and Submit both go through
 * Send, which keeps cookies in one container per Browser, does not follow redirects, and returns
 * error answers as pages instead of throwing. Submit and Upload rebuild the form from the last
 * answer's HTML with regular expressions: FormFields collects what a browser would post, FullName
 * turns name ends into full control names, and FormAction finds where to post. The caller's
 * changes are then laid on top. LogIn and Admin build on Submit, and UploadPicture builds on
 * Upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    /// <summary>One page as the site answered it (redirects are not followed).</summary>
    public class WebPage
    {
        /// <summary>
        /// The address that was requested; FormAction resolves the form's relative action against
        /// it.
        /// </summary>
        public Uri Url;
        public HttpStatusCode Status;
        /// <summary>
        /// The Location header, null when the answer has none.
        /// </summary>
        public string Location;
        public string Html;
    }

    /// <summary>
    /// A client with its own cookies (so the forms-authentication cookie is kept) that requests
    /// pages and posts their forms back, hidden fields (__VIEWSTATE, __EVENTVALIDATION, …) included.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// One container per instance, so two Browser objects are two separate sessions. LogIn
        /// looks in it for the .JALSATOR cookie.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();

        /// <summary>Sent as User-Agent when set (the Daltevo controls render their parts only for an up-level browser).</summary>
        public string UserAgent;

        public WebPage Get(string path)
        {
            // The path is resolved like a link against Site.BaseUrl, so a base without a trailing
            // slash loses its last segment.
            return Send(new Uri(new Uri(Site.BaseUrl), path), null, null);
        }

        /// <summary>
        /// Posts the form of <paramref name="page"/> as a browser would after clicking the submit
        /// or image button <paramref name="button"/> (a name or the end of one, e.g. "$LoginButton"), with
        /// the given fields changed. Field names may also be given by their end ("$UserName").
        /// </summary>
        public WebPage Submit(WebPage page, string button, IDictionary<string, string> changes)
        {
            // Starts from every field the page would post, hidden state included, so the server
            // gets back its own view state and event validation.
            List<KeyValuePair<string, string>> fields = FormFields(page.Html);
            if (button != null)
            {
                string name = FullName(page.Html, button);
                // ButtonType returns null when no input has exactly this name, and such a button
                // is then sent with a value.
                if (ButtonType(page.Html, name) == "image")
                {
                    // An image button sends the point clicked on it instead of a value.
                    fields.Add(new KeyValuePair<string, string>(name + ".x", "1"));
                    fields.Add(new KeyValuePair<string, string>(name + ".y", "1"));
                }
                else
                {
                    // ButtonValue looks the button up again by the short name and gives "" when
                    // nothing matches.
                    fields.Add(new KeyValuePair<string, string>(name, ButtonValue(page.Html, button)));
                }
            }
            // A null changes dictionary is treated as no changes.
            foreach (var change in changes ?? new Dictionary<string, string>())
            {
                string name = FullName(page.Html, change.Key);
                // Every field of that full name is removed, so the change replaces the old value
                // instead of being sent beside it.
                fields.RemoveAll(f => f.Key == name);
                fields.Add(new KeyValuePair<string, string>(name, change.Value));
            }
            // Keys and values are URL-encoded as UTF-8 and joined in the order gathered, so the
            // changed fields come last.
            string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Send(FormAction(page), "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body));
        }

        /// <summary>
        /// Sends a file as AsyncFileUpload does: the whole form, multipart, to the form's address
        /// with "AsyncFileUploadID=&lt;the control's name&gt;".
        /// </summary>
        public WebPage Upload(WebPage page, string uploadControl, string fileName, string contentType, byte[] content, IDictionary<string, string> changes)
        {
            // Same merge as in Submit, but no button is added.
            List<KeyValuePair<string, string>> fields = FormFields(page.Html);
            foreach (var change in changes ?? new Dictionary<string, string>())
            {
                string name = FullName(page.Html, change.Key);
                fields.RemoveAll(f => f.Key == name);
                fields.Add(new KeyValuePair<string, string>(name, change.Value));
            }
            // In UploadPicture this resolves to __EVENTARGUMENT, so the file part and the query
            // string name that field.
            string control = FullName(page.Html, uploadControl);
            // A new GUID makes it all but sure that the boundary does not occur inside a field
            // value or in the file.
            string boundary = "----JalsaTorTests" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
            foreach (var f in fields)
            {
                // Each field becomes one form-data part, its value written raw as UTF-8.
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            }
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + control + "\"; filename=\"" + fileName +
                "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
            // The file's bytes go in unchanged after the part header's blank line.
            body.Write(content, 0, content.Length);
            // The closing delimiter is the boundary with a trailing "--".
            write("\r\n--" + boundary + "--\r\n");
            Uri action = FormAction(page);
            // Adds AsyncFileUploadID to any query the action already has, or starts a query: for
            // example "Edit.aspx?id=5" becomes "Edit.aspx?id=5&AsyncFileUploadID=…".
            var url = new Uri(action + (action.Query.Length == 0 ? "?" : "&") + "AsyncFileUploadID=" + HttpUtility.UrlEncode(control));
            return Send(url, "multipart/form-data; boundary=" + boundary, body.ToArray());
        }

        /// <summary>A 2×2 PNG.</summary>
        public static readonly byte[] Picture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4IScHRAwQCgAfJgQRoo8irwAAAABJRU5ErkJggg==");

        /// <summary>
        /// Sends <see cref="Picture"/> as the image picker of the editor whose id ends with
        /// <paramref name="editor"/> does; its script names the file's form field in __EVENTARGUMENT.
        /// Returns the address the page answers, or "".
        /// </summary>
        public string UploadPicture(WebPage form, string editor, string fileName)
        {
            // Finds the element id that ends in "_" + editor and adds "_imagepicker". If nothing
            // matches, the picker name is just "_imagepicker".
            string picker = Regex.Match(form.Html, "id=\"([^\"]*_" + editor + ")\"").Groups[1].Value + "_imagepicker";
            // The file travels in the field named __EVENTARGUMENT, while that field's value is
            // JSON naming the field and the client-side file name; __EVENTTARGET names the
            // picker's upload control.
            WebPage answer = Upload(form, "__EVENTARGUMENT", fileName, "image/png", Picture, new Dictionary<string, string>
            {
                { "__EVENTTARGET", picker + "_fileupload" },
                { "__EVENTARGUMENT", "{\"clientSidePath\":\"" + fileName + "\",\"id\":\"__EVENTARGUMENT\"}" }
            });
            Assert.AreEqual(HttpStatusCode.OK, answer.Status, answer.Html);
            // The server's JSON holds the address in messageFromServer with slashes escaped as \/;
            // unescaping gives, for example, "../GalerieProClanky/x.png". No match yields "",
            // which the refused-upload test expects.
            return Regex.Match(answer.Html, "\"messageFromServer\":\"([^\"]*)\"").Groups[1].Value.Replace("\\/", "/");
        }

        /// <summary>A new browser logged in as the account "administrator".</summary>
        public static Browser Admin()
        {
            var browser = new Browser();
            browser.LogIn(Site.AdminName, Site.AdminPassword);
            return browser;
        }

        /// <summary>Logs in through Prihlaseni.aspx; fails the test when no session cookie comes back.</summary>
        public void LogIn(string userName, string password)
        {
            WebPage login = Get("Prihlaseni.aspx");
            WebPage answer = Submit(login, "$LoginButton", new Dictionary<string, string>
            {
                { "$UserName", userName },
                { "$Password", password }
            });
            // Success is judged only by the .JALSATOR cookie for the site's base address, not by
            // the page. The redirect is not followed, so the cookie set on the 302 answer is
            // enough.
            if (cookies.GetCookies(new Uri(Site.BaseUrl))[".JALSATOR"] == null)
            {
                Assert.Fail("Login of " + userName + " failed: " + answer.Status + "\n" + answer.Html);
            }
        }

        private WebPage Send(Uri url, string contentType, byte[] body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            // Redirects come back as pages with Location set, so tests can assert on 302 and its
            // target.
            request.AllowAutoRedirect = false;
            request.UserAgent = UserAgent;
            // Two minutes, in milliseconds.
            request.Timeout = 120000;
            // No body means a GET; otherwise a POST, with its length set before the bytes are
            // written.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // GetResponse throws for 4xx and 5xx answers. When the exception carries a
                // response, that response is read like any other, so tests can assert on 401, 404
                // or 500. Failures with no response, such as a timeout, still propagate.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new WebPage
                {
                    Url = url,
                    Status = response.StatusCode,
                    Location = response.Headers["Location"],
                    Html = reader.ReadToEnd()
                };
            }
        }

        private static Uri FormAction(WebPage page)
        {
            // Takes the first form tag that has an action. The action is HTML-decoded (&amp;
            // becomes &) and resolved against the page's address; without a match it resolves to
            // the page's own address.
            Match form = Regex.Match(page.Html, "<form[^>]*\\saction=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return new Uri(page.Url, HttpUtility.HtmlDecode(form.Groups[1].Value));
        }

        /// <summary>The fields a browser would send: inputs (checked boxes only), selects, text areas.</summary>
        private static List<KeyValuePair<string, string>> FormFields(string html)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (Match input in Regex.Matches(html, "<input\\s[^>]*>", RegexOptions.IgnoreCase))
            {
                string type = (Attribute(input.Value, "type") ?? "text").ToLowerInvariant();
                string name = Attribute(input.Value, "name");
                // Buttons are left out because Submit adds only the clicked one, and file inputs
                // because files go through Upload.
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file") continue;
                // Unchecked boxes and radios are not sent, as in a browser.
                if ((type == "checkbox" || type == "radio") && Attribute(input.Value, "checked") == null) continue;
                // A checked checkbox with no value posts "on"; any other input with no value posts
                // "".
                fields.Add(new KeyValuePair<string, string>(name, Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "")));
            }
            foreach (Match select in Regex.Matches(html, "<select\\s([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                MatchCollection options = Regex.Matches(select.Groups[2].Value, "<option\\s[^>]*>", RegexOptions.IgnoreCase);
                // The selected option wins, otherwise the first one; a select with no options
                // posts nothing.
                Match chosen = options.Cast<Match>().FirstOrDefault(o => Attribute(o.Value, "selected") != null) ?? options.Cast<Match>().FirstOrDefault();
                // The "< " prefix gives Attribute the whitespace it needs before name when the
                // attribute list starts with it.
                if (chosen != null) fields.Add(new KeyValuePair<string, string>(Attribute("< " + select.Groups[1].Value, "name"), Attribute(chosen.Value, "value")));
            }
            foreach (Match area in Regex.Matches(html, "<textarea\\s([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                // The textarea content is HTML-decoded, so the editor's encoded text goes back as
                // raw HTML.
                fields.Add(new KeyValuePair<string, string>(Attribute("< " + area.Groups[1].Value, "name"), HttpUtility.HtmlDecode(area.Groups[2].Value)));
            }
            return fields;
        }

        private static string FullName(string html, string name)
        {
            // Scans every name="…" in the page, in any tag, in page order.
            foreach (Match m in Regex.Matches(html, "\\sname=\"([^\"]*)\"", RegexOptions.IgnoreCase))
            {
                string candidate = HttpUtility.HtmlDecode(m.Groups[1].Value);
                // The first exact or suffix match wins. "$Password" does not match
                // "x$ConfirmPassword", because the dollar sign must come right before the short
                // name.
                if (candidate == name || candidate.EndsWith(name, StringComparison.Ordinal)) return candidate;
            }
            // Assert.Fail throws, so the return below is never reached.
            Assert.Fail("The page has no field " + name);
            return null;
        }

        private static string ButtonValue(string html, string name)
        {
            foreach (Match input in Regex.Matches(html, "<input\\s[^>]*>", RegexOptions.IgnoreCase))
            {
                string n = Attribute(input.Value, "name");
                if (n != null && (n == name || n.EndsWith(name, StringComparison.Ordinal))) return Attribute(input.Value, "value") ?? "";
            }
            return "";
        }

        private static string ButtonType(string html, string fullName)
        {
            foreach (Match input in Regex.Matches(html, "<input\\s[^>]*>", RegexOptions.IgnoreCase))
            {
                // Exact name match only; a missing type counts as text, and no match gives null.
                if (Attribute(input.Value, "name") == fullName) return (Attribute(input.Value, "type") ?? "text").ToLowerInvariant();
            }
            return null;
        }

        private static string Attribute(string tag, string name)
        {
            // Matches name="…", name='…', or a bare attribute followed by whitespace, / or >. The
            // name is matched case-insensitively and must be preceded by whitespace, so data-name
            // does not count as name.
            Match m = Regex.Match(tag, "\\s" + name + "(?:=\"([^\"]*)\"|='([^']*)'|(?=[\\s/>]))", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            // For a bare attribute such as checked neither group succeeds, and Groups[2].Value is
            // "", so the result is "" and not null; callers test for null to see whether the
            // attribute is present.
            return HttpUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
        }
    }
}
