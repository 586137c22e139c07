/*
 * Wraps a ProfileBase so that callers read and write the FirstName and LastName profile values as
 * strings. Current wraps the running request's profile, and GetProfile wraps one created for a
 * given user name. The setters only change the wrapped profile; Save is what writes it.
 */
using System.Web;
using System.Web.Profile;

namespace JalsaTor
{
    /// <summary>
    /// Typed access to the profile properties FirstName and LastName that web.config declares.
    /// </summary>
    public class WebProfile
    {
        private readonly ProfileBase _profileBase;

        public WebProfile(ProfileBase profileBase)
        {
            _profileBase = profileBase;
        }

        /// <summary>The profile of the current request's user.</summary>
        public static WebProfile Current
        {
            get { return new WebProfile(HttpContext.Current.Profile); }
        }

        public static WebProfile GetProfile(string username)
        {
            return new WebProfile(ProfileBase.Create(username));
        }

        public string FirstName
        {
            // The cast accepts a stored string or null; a value of any other type throws
            // InvalidCastException.
            get { return (string)_profileBase.GetPropertyValue("FirstName"); }
            set { _profileBase.SetPropertyValue("FirstName", value); }
        }

        public string LastName
        {
            get { return (string)_profileBase.GetPropertyValue("LastName"); }
            set { _profileBase.SetPropertyValue("LastName", value); }
        }

        public void Save()
        {
            _profileBase.Save();
        }
    }
}
