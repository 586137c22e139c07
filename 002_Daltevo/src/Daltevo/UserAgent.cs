using System;
using System.Linq;
using System.Web;
using System.Globalization;

namespace Daltevo
{
    /// <summary>
    /// User Agent Class.
    /// </summary>
    public class UserAgent
    {

        private BrowserIdentifier browserNameValue;
        private double browserVersionValue;

        /// <summary>
        /// Constructor
        /// </summary>
        public UserAgent()
        {
            Initialize();
        }

        public BrowserIdentifier BrowserName
        {
            get { return browserNameValue; }
            set { browserNameValue = value; }
        }

        public double BrowserVersion
        {
            get { return browserVersionValue; }
            set { browserVersionValue = value; }
        }

        /// <summary>
        /// Converts the version as a string to double.
        /// </summary>
        /// <param name="versionNumber">version string</param>
        /// <returns>version double</returns>
        public double ConvertVersionToDouble(string versionNumber)
        {
            NumberFormatInfo dotNumberFormat = null;
            double returnValue;

            // create a NumberFormatInfo object for unilingual use to convert current version to double
            CultureInfo currentCulture = CultureInfo.InstalledUICulture;
            // Cloned because the culture's NumberFormat is read-only; forcing "." as decimal
            // separator makes "3.6" parse the same on any installed culture.
            dotNumberFormat = (NumberFormatInfo)currentCulture.NumberFormat.Clone();
            dotNumberFormat.NumberDecimalSeparator = ".";
            dotNumberFormat.NumberGroupSeparator = ",";

            if (versionNumber.IndexOf('.') != -1)
            {
                string[] majorMinor = versionNumber.Split('.');
                versionNumber = majorMinor[0].ToString() + '.' + majorMinor[1].ToString();
            }

            bool success = double.TryParse(versionNumber, NumberStyles.Any, dotNumberFormat, out returnValue);

            // Unparsable versions become 0, which fails every up-level threshold below.
            if (!success) return 0;

            return returnValue;
        }


        /// <summary>
        /// Sets the browser name and version based on HttpRequest.
        /// </summary>
        public void Initialize()
        {
            // Outside a request, or without a User-Agent header, BrowserName and BrowserVersion
            // stay at their defaults.
            if (HttpContext.Current == null || HttpContext.Current.Request.UserAgent == null) return;

            // Retrieve the HttpRequest UserAgent.
            string stringRequest = HttpContext.Current.Request.UserAgent.ToLower(CultureInfo.InvariantCulture);

            // Collect browser name and browser version information from the user agent string.
            // Firefox
            if (stringRequest.IndexOf("firefox/") != -1)
            {
                this.BrowserName = BrowserIdentifier.Firefox;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.EndSlash, "firefox/");
            }
            // Microsoft Internet Explorer
            else if (stringRequest.IndexOf("msie") != -1 && stringRequest.IndexOf("opera") == -1)
            {
                this.BrowserName = BrowserIdentifier.InternetExplorer;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.MiddleSpaceAndColon, "msie ");
            }
            // Opera 7.x and higher.
            else if (stringRequest.IndexOf("opera/") != -1)
            {
                this.BrowserName = BrowserIdentifier.Opera;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.MiddleSlash, "opera/");
            }
            // Opera 5.x and higher.
            else if (stringRequest.IndexOf("opera") != -1)
            {
                this.BrowserName = BrowserIdentifier.Opera;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.EndSlash, "opera ");
            }
                // Chrome
            else if (stringRequest.IndexOf("chrome") != -1)
            {
                this.BrowserName = BrowserIdentifier.Chrome;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.MiddleSlash, "chrome/");
            }
                // Safari
            else if (stringRequest.IndexOf("safari") != -1)
            {
                this.BrowserName = BrowserIdentifier.Safari;
                this.BrowserVersion = ExtractVersion(stringRequest, VersionLocation.MiddleSlash, "version/");
            }
            else if (stringRequest.IndexOf("applewebkit/") != -1)
            {
                this.BrowserName = BrowserIdentifier.AppleWebKit;
                // "+" characters are removed before the WebKit version is parsed, e.g. "420+"
                // becomes "420".
                this.BrowserVersion = ExtractVersion(stringRequest.Replace("+", ""), 
                    VersionLocation.MiddleSlash, "applewebkit/");
            }
        }

        /// <summary>
        /// Determines if the browser is up-level.
        /// </summary>
        public virtual bool IsUpLevel()
        {
            // Any browser not listed, including the default identifier, is never up-level.
            bool returnValue = false;

            switch (this.BrowserName)
            {
                case BrowserIdentifier.InternetExplorer:
                    // Internet Explorer v6 and greater would be true
                    returnValue = this.BrowserVersion >= 6;
                    break;
                case BrowserIdentifier.Firefox:
                    // Firefox v2 and greater would be true
                    returnValue = this.BrowserVersion >= 2;
                    break;
                case BrowserIdentifier.Opera:
                    // Opera v9 and greater would be true
                    returnValue = this.BrowserVersion >= 9;
                    break;
                case BrowserIdentifier.Chrome:
                    // Chrome v1 and greater would be true
                    returnValue = this.BrowserVersion >= 1;
                    break;
                case BrowserIdentifier.Safari:
                    // Safari v3 and greater would be true
                    returnValue = this.BrowserVersion >= 3;
                    break;
                case BrowserIdentifier.AppleWebKit:
                    // AppleWebKit v125 and greater would be true
                    returnValue = this.BrowserVersion >= 125;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Extracts the version from the user agent string.
        /// </summary>
        /// <param name="userAgent">The user agent string.</param>
        /// <param name="location">The location of the version.  EndSlash, MiddleSlash, or MiddleSpaceAndColon are valid.</param>
        /// <param name="browserName">Specifies the string of the browser name.</param>
        private double ExtractVersion(string userAgent, VersionLocation location, string browserName)
        {
            string stringVersion = "0";
            if (location == VersionLocation.MiddleSlash)
            {
                int versionStart = userAgent.IndexOf(browserName) + browserName.Length;
                int versionEnd = userAgent.IndexOf(' ', versionStart);
                if (versionEnd == -1) versionEnd = userAgent.Length;
                stringVersion = userAgent.Substring(versionStart, versionEnd - versionStart);
            }
            else if (location == VersionLocation.MiddleSpaceAndColon)
            {
                // Drops one extra character to cut the trailing semicolon: "msie 8.0; windows"
                // yields "8.0". Also throws when no space follows.
                stringVersion = userAgent.Substring(userAgent.IndexOf(browserName) + browserName.Length, userAgent.IndexOf(' ', userAgent.IndexOf(browserName) + browserName.Length) - (userAgent.IndexOf(browserName) + browserName.Length + 1));
            }
            else if (location == VersionLocation.EndSlash)
            {
                // Takes everything to the end of the string; the space split below then keeps only
                // the first token.
                stringVersion = userAgent.Substring(userAgent.IndexOf(browserName) + browserName.Length, (userAgent.Length - (userAgent.IndexOf(browserName) + browserName.Length)));
            }
            else if (location == VersionLocation.Unknown)
            {
                // Reads the version from the first token, e.g. "name/1.2 rest" yields "1.2"; a
                // first token without a slash makes the index access throw.
                string[] appName = userAgent.Split(' ');
                string[] versionString = appName[0].Split('/');
                stringVersion = versionString[1];
            }
            stringVersion = stringVersion.Trim();
            if (stringVersion.IndexOf(' ') != -1)
            {
                stringVersion = stringVersion.Split(' ')[0];
            }
            return ConvertVersionToDouble(stringVersion);
        }

    }

}
