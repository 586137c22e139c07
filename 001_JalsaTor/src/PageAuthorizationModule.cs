using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Configuration;

namespace JalsaTor
{
    /// <summary>
    /// Applies the authorization rules that web.config gives a single page (&lt;location
    /// path="Administrace/MojeClanky.aspx"&gt;). Mono's UrlAuthorizationModule looks a request's rules
    /// up by its folder, so there only the folder's rules would hold. As in ASP.NET, a page with rules
    /// of its own is decided by them (the first rule that fits the user); every other request is left
    /// to UrlAuthorizationModule. A refused user gets 401, which forms authentication turns into the
    /// redirect to the log-in page.
    /// </summary>
    public class PageAuthorizationModule : IHttpModule
    {
        private static Dictionary<string, AuthorizationSection> pages;

        public void Init(HttpApplication app)
        {
            if (pages == null)
            {
                var rules = new Dictionary<string, AuthorizationSection>(StringComparer.OrdinalIgnoreCase);
                foreach (ConfigurationLocation location in WebConfigurationManager.OpenWebConfiguration("~").Locations)
                {
                    if (location.Path.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                        rules[location.Path] = (AuthorizationSection)location.OpenConfiguration().GetSection("system.web/authorization");
                }
                pages = rules;
            }
            // After the role manager has given the user its roles, before UrlAuthorizationModule.
            app.PostAuthenticateRequest += (sender, e) => Authorize(app.Context);
        }

        private static void Authorize(HttpContext context)
        {
            AuthorizationSection rules;
            if (!pages.TryGetValue(context.Request.AppRelativeCurrentExecutionFilePath.TrimStart('~', '/'), out rules))
                return;
            if (IsAllowed(rules, context.User, context.Request.HttpMethod))
            {
                context.SkipAuthorization = true;
                return;
            }
            context.Response.StatusCode = 401;
            context.ApplicationInstance.CompleteRequest();
        }

        private static bool IsAllowed(AuthorizationSection section, IPrincipal user, string verb)
        {
            bool signedIn = user != null && user.Identity.IsAuthenticated;
            foreach (AuthorizationRule rule in section.Rules)
            {
                bool fits = rule.Users.Cast<string>().Any(u => u == "*" || (u == "?" ? !signedIn
                        : signedIn && string.Equals(u, user.Identity.Name, StringComparison.OrdinalIgnoreCase)))
                    || (signedIn && rule.Roles.Cast<string>().Any(user.IsInRole));
                if (fits && (rule.Verbs.Count == 0 || rule.Verbs.Contains(verb)))
                    return rule.Action == AuthorizationRuleAction.Allow;
            }
            return true;
        }

        public void Dispose()
        {
        }
    }
}
