/*
 * Shows a small dialog in which the CSS for one chosen CssSelection can be viewed, copied or
 * dismissed. The form builds no CSS text itself: it raises CssSelectedIndexChanged when the combo
 * box selection changes and WhiteSpaceCheckedChanged when the whitespace check box toggles. A
 * subscriber pushes text back through SetCss and can read the check box through
 * IsWhiteSpaceRemovalChecked. Both events are stored in the inherited Component event list under
 * private static keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Text;
using System.Resources;
using System.ComponentModel;

namespace Daltevo {
    public class FormCss : Form {
        private IContainer components = null;
        private ComboBox comboBoxCss;
        private TextBox textBoxCss;
        private Button buttonCancel;
        private Button buttonCopy;
        private TextBox textBox1;
        private CheckBox checkBox1;

        /// <summary>
        /// The combo box receives only the entry matching css; a CssSelection value outside the six
        /// cases leaves it empty, and then nothing is selected.
        /// </summary>
        public FormCss(CssSelection css) {
            InitializeComponent();

            switch (css) {
                case CssSelection.HtmlEditor:
                    comboBoxCss.Items.AddRange(new object[] { "HtmlEditor" });
                    break;
                case CssSelection.ImagePicker:
                    comboBoxCss.Items.AddRange(new object[] { "ImagePicker" });
                    break;
                case CssSelection.MediaFrame:
                    comboBoxCss.Items.AddRange(new object[] { "MediaFrame" });
                    break;
                case CssSelection.ColorPicker:
                    comboBoxCss.Items.AddRange(new object[] { "ColorPicker" });
                    break;
                case CssSelection.UpdatePanelProgress:
                    comboBoxCss.Items.AddRange(new object[] { "UpdatePanelProgress" });
                    break;
                case CssSelection.SlidePane:
                    comboBoxCss.Items.AddRange(new object[] { "SlidePane" });
                    break;
            }

            // Selecting index 0 here already fires comboBoxCss_SelectedIndexChanged, but no caller
            // can have subscribed inside the constructor, so the CssSelectedIndexChanged raised
            // now reaches no handler.
            if (comboBoxCss.Items.Count > 0)
                comboBoxCss.SelectedIndex = 0;
        }

        #region Event handling

        /// <summary>
        /// Method called when an item is selected in the combobox list
        /// Used to update the FormCss form textBoxCss with the selection
        /// asked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxCss_SelectedIndexChanged(object sender, EventArgs e) {
            //  selection of css class name in comboBox list 
            CssSelection evt = (CssSelection)Enum.Parse(typeof(CssSelection), this.comboBoxCss.SelectedItem.ToString());
            // Enum.Parse turns the item text back into the enum, so every entry added in the
            // constructor must spell a CssSelection member name exactly; the current textbox text
            // travels with it.
            this.OnCssSelectedIndexChanged(new CssSelectedIndexChangedEventArgs(evt, this.textBoxCss.Text));
        }

        /// <summary>
        /// Method called to copy the textBoxCss text to the clipboard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCopy_Click(object sender, EventArgs e) {
            // Copies whatever a subscriber last put in the box through SetCss; Enter also triggers
            // this because buttonCopy is the form's AcceptButton.
            Clipboard.SetDataObject(this.textBoxCss.Text);
        }

        /// <summary>
        /// Method called to clear form css content and close the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e) {
            // Escape also reaches this handler because buttonCancel is the form's CancelButton.
            textBoxCss.Clear();
            base.Close();
        }

        /// <summary>
        /// Export Css Selection Event.
        /// </summary>
        [Description("CssSelectedIndexChanged Event"), Category("Action")]
        public event CssSelectedIndexChangedEventHandler CssSelectedIndexChanged {
            // Handlers live in the inherited Events list under a private key object, so the form
            // keeps no delegate field per event.
            add {
                Events.AddHandler(cssSelectedIndexChangedEventHandlerValue, value);
            }
            remove {
                Events.RemoveHandler(cssSelectedIndexChangedEventHandlerValue, value);
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e) {
            // Sends the new checked state together with the selection parsed from the combo box
            // text, so, like the selection handler, it needs a selected item whose text is a
            // CssSelection name.
            CssSelection evt = (CssSelection)Enum.Parse(typeof(CssSelection), this.comboBoxCss.SelectedItem.ToString());
            this.OnWhiteSpaceCheckedChanged(new WhiteSpaceCheckedChangedEventArgs(checkBox1.Checked, evt));
        }

        [Description("CheckedChanged Event"), Category("Action")]
        public event WhiteSpaceCheckedChangedEventHandler WhiteSpaceCheckedChanged {
            add {
                Events.AddHandler(whiteSpaceCheckedChangedEventHandlerValue, value);
            }
            remove {
                Events.RemoveHandler(whiteSpaceCheckedChangedEventHandlerValue, value);
            }
        }
        #endregion
        /// <summary>
        /// Method called to make an update in form textBoxCss
        /// </summary>
        /// <param name="css"></param>
        internal void SetCss(string css) {
            this.textBoxCss.Text = css;
        }


        internal bool IsWhiteSpaceRemovalChecked() {
            return checkBox1.Checked;
        }

        /// <summary>
        /// Only its identity matters: the Events list compares keys by reference, and the static
        /// key is shared by every FormCss instance.
        /// </summary>
        private static readonly Object cssSelectedIndexChangedEventHandlerValue = new Object();

        /// <summary>
        /// Method called when a Css class name is selected in the list box.
        /// Used to update FormCss form textBoxCss.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCssSelectedIndexChanged(CssSelectedIndexChangedEventArgs e) {
            // The lookup by key yields null until some handler has been added, hence the check
            // before invoking.
            CssSelectedIndexChangedEventHandler handler = (CssSelectedIndexChangedEventHandler)Events[cssSelectedIndexChangedEventHandlerValue];
            if (handler != null) {
                handler(this, e);
            }
        }

        private static readonly Object whiteSpaceCheckedChangedEventHandlerValue = new Object();
        protected virtual void OnWhiteSpaceCheckedChanged(WhiteSpaceCheckedChangedEventArgs e) {
            WhiteSpaceCheckedChangedEventHandler handler = (WhiteSpaceCheckedChangedEventHandler)Events[whiteSpaceCheckedChangedEventHandlerValue];
            if (handler != null) {
                handler(this, e);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code; the description text and the window icon are loaded from the
        /// FormCss resources.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCss));
            this.comboBoxCss = new ComboBox();
            this.textBoxCss = new TextBox();
            this.buttonCancel = new Button();
            this.buttonCopy = new Button();
            this.textBox1 = new TextBox();
            this.checkBox1 = new CheckBox();
            this.SuspendLayout();
            // 
            // comboBoxCss
            // 
            this.comboBoxCss.FormattingEnabled = true;
            this.comboBoxCss.Location = new Point(12, 138);
            this.comboBoxCss.Name = "comboBoxCss";
            this.comboBoxCss.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCss.TabIndex = 0;
            this.comboBoxCss.SelectedIndexChanged += new EventHandler(this.comboBoxCss_SelectedIndexChanged);
            // 
            // textBoxCss
            // 
            this.textBoxCss.Location = new Point(9, 175);
            this.textBoxCss.Multiline = true;
            this.textBoxCss.Name = "textBoxCss";
            this.textBoxCss.ScrollBars = ScrollBars.Both;
            this.textBoxCss.Size = new System.Drawing.Size(366, 184);
            this.textBoxCss.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(300, 375);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonCopy
            // 
            this.buttonCopy.Location = new Point(161, 375);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(114, 23);
            this.buttonCopy.TabIndex = 3;
            this.buttonCopy.Text = "Copy to clipboard";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new EventHandler(this.buttonCopy_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = SystemColors.Control;
            this.textBox1.BorderStyle = BorderStyle.None;
            this.textBox1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new Point(12, 12);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(363, 99);
            this.textBox1.TabIndex = 5;
            this.textBox1.Text = resources.GetString("textBox1.Text");
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(152, 138);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(195, 17);
            this.checkBox1.TabIndex = 6;
            this.checkBox1.Text = "Remove whitespace and comments";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            // 
            // FormCss
            // 
            this.AcceptButton = this.buttonCopy;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(391, 410);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxCss);
            this.Controls.Add(this.comboBoxCss);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormCss";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Retrieve Css";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
