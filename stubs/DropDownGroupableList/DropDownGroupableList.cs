// Stands in for Koutny.Web.UI.WebControls.DropDownGroupableList: a drop-down list whose items
// stand in <optgroup> groups. The groups, the items and the selected value are kept in view
// state, and the value the browser posts back becomes the selection.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Koutny.Web.UI.WebControls
{
    public class DropDownGroupableList : WebControl, IPostBackDataHandler
    {
        private readonly OptionItemCollection items = new OptionItemCollection();

        public DropDownGroupableList() : base(HtmlTextWriterTag.Select)
        {
        }

        public OptionItemCollection Items
        {
            get { return items; }
        }

        /// <summary>The item with the selected value; without one, the first item, as the browser shows it.</summary>
        public OptionListItem SelectedItem
        {
            get
            {
                string value = (string)ViewState["SelectedValue"];
                OptionListItem item = items.Items.Find(i => i.Value == value);
                if (item == null && items.Items.Count != 0)
                {
                    item = items.Items[0];
                }
                return item;
            }
        }

        public string SelectedValue
        {
            get
            {
                OptionListItem item = SelectedItem;
                return item == null ? String.Empty : item.Value;
            }
            set { ViewState["SelectedValue"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            OptionListItem selected = SelectedItem;
            // Items whose group was never added stand first, outside any group.
            foreach (OptionListItem item in items.Items)
            {
                if (items.FindGroupByID(item.GroupID).Length == 0)
                {
                    RenderOption(writer, item, selected);
                }
            }
            foreach (OptionGroupItem group in items.Groups)
            {
                writer.AddAttribute("label", group.Text);
                writer.RenderBeginTag("optgroup");
                foreach (OptionListItem item in items.Items)
                {
                    if (item.GroupID == group.ID)
                    {
                        RenderOption(writer, item, selected);
                    }
                }
                writer.RenderEndTag();
            }
        }

        private static void RenderOption(HtmlTextWriter writer, OptionListItem item, OptionListItem selected)
        {
            writer.WriteBeginTag("option");
            writer.WriteAttribute("value", item.Value, true);
            if (item == selected)
            {
                writer.WriteAttribute("selected", "selected");
            }
            writer.Write(HtmlTextWriter.TagRightChar);
            writer.WriteEncodedText(item.Text);
            writer.WriteEndTag("option");
            writer.WriteLine();
        }

        protected override object SaveViewState()
        {
            List<string> groups = new List<string>();
            foreach (OptionGroupItem group in items.Groups)
            {
                groups.Add(group.Text);
                groups.Add(group.ID);
            }
            List<string> options = new List<string>();
            foreach (OptionListItem item in items.Items)
            {
                options.Add(item.Text);
                options.Add(item.Value);
                options.Add(item.GroupID);
            }
            return new object[] { base.SaveViewState(), groups.ToArray(), options.ToArray() };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            items.Groups.Clear();
            items.Items.Clear();
            string[] groups = (string[])state[1];
            for (int i = 0; i < groups.Length; i += 2)
            {
                items.AddGroup(groups[i], groups[i + 1]);
            }
            string[] options = (string[])state[2];
            for (int i = 0; i < options.Length; i += 3)
            {
                items.AddItem(options[i], options[i + 1], options[i + 2]);
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string value = postCollection[postDataKey];
            if (value != null)
            {
                SelectedValue = value;
            }
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
