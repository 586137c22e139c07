/*
 * Event data that carries one color as an HTML color string, set in the constructor and
 * replaceable through HtmlColor.
 */
namespace Daltevo {
    using System;

    public class ColorSelectionEventArgs : EventArgs {
        private string htmlColorValue;
        public ColorSelectionEventArgs(string htmlColor) {
            this.htmlColorValue = htmlColor;
        }

        public string HtmlColor {
            get {
                return htmlColorValue;
            }
            set {
                htmlColorValue = value;
            }
        }
    }
}
