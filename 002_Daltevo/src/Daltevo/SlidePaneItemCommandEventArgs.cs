/*
 * Carries a command that was raised inside a SlidePaneItem, along with the item and the control
 * that raised it.
 */
namespace Daltevo
{
    using System.Web.UI.WebControls;

    public class SlidePaneItemCommandEventArgs : CommandEventArgs
    {
        private object commandSourceValue;
        private SlidePaneItem templatedItemValue;

        /// <summary>
        /// base(originalArgs) copies the command name and argument, so handlers see the same values
        /// that the inner control sent.
        /// </summary>
        public SlidePaneItemCommandEventArgs(SlidePaneItem templatedItem, object commandSource, CommandEventArgs originalArgs)
            : base(originalArgs)
        {
            this.templatedItemValue = templatedItem;
            this.commandSourceValue = commandSource;
        }

        public object CommandSource
        {
            get
            {
                return this.commandSourceValue;
            }
        }

        public SlidePaneItem TemplatedItem
        {
            get
            {
                return this.templatedItemValue;
            }
            set
            {
                this.templatedItemValue = value;
            }
        }
    }
}
