/*
 * Reports which kind of asynchronous callback the current request is by checking for a marker
 * field in the posted form.
 */
using System;
using System.Web;
using System.ComponentModel;

namespace Daltevo
{
    public class Globals {
        [Browsable(false)]
        public static bool IsAsyncCallBack {
            get
            {
                // A property is true only when its form field is present with a non-empty value;
                // HttpContext.Current is dereferenced, so these must be read while a request is
                // being handled.
                string ACBInput = "iscallback$Daltevo";
                string value = HttpContext.Current.Request.Form[ACBInput];
                return !String.IsNullOrEmpty(value);
            }
        }
        [Browsable(false)]
        public static bool IsCallBackForHtmlView
        {
            get
            {
                string ACBInput = "iscallback$htmlview$Daltevo";
                string value = HttpContext.Current.Request.Form[ACBInput];
                return !String.IsNullOrEmpty(value);
            }
        }
        [Browsable(false)]
        public static bool IsCallBackForSave
        {
            get
            {
                string ACBInput = "iscallback$save$Daltevo";
                string value = HttpContext.Current.Request.Form[ACBInput];
                return !String.IsNullOrEmpty(value);
            }
        }
    }
}
