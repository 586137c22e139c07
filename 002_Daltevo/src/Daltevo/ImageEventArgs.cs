using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Daltevo
{
    /// <summary>
    /// Carries the image the client posted in the picker's hidden "properties" field. The field
    /// holds the image's attributes as a JSON object, e.g. {"src":"/img/a.png","alt":"A"}.
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        private string _src;

        public ImageEventArgs(string postedProperties)
        {
            Dictionary<string, object> properties = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(postedProperties);
            object src;
            if (properties != null && properties.TryGetValue("src", out src))
            {
                _src = src as string;
            }
        }

        public string Src
        {
            get { return _src; }
        }
    }
}
