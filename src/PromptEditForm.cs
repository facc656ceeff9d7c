/*
 * The dialog that creates or edits a prompt: a title box, an editable category combo box holding
 * the existing categories (a new name can be typed), and a multi-line text box. OK closes it only
 * once a title has been entered; Cancel or closing the window returns Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PromptMaster
{
    public class PromptEditForm : Form
    {
        TextBox _titleBox;
        ComboBox _categoryBox;
        TextBox _textBox;
        Label _errorLabel;

        public string PromptTitle { get { return _titleBox.Text.Trim(); } }
        public string PromptText { get { return _textBox.Text; } }
        public string PromptCategory { get { return Prompt.NormalizeCategory(_categoryBox.Text); } }

        public PromptEditForm(string title, string text, string category, List<string> categoryChoices, bool isEdit)
        {
            Text = isEdit ? "Edit Prompt" : "New Prompt";
            ClientSize = new Size(520, 440);
            MinimumSize = new Size(420, 360);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = Theme.Bg;
            ForeColor = Theme.Text;
            Font = Theme.UiFont(10f);

            AddLabel("Title", 16);
            _titleBox = new TextBox();
            _titleBox.Text = title != null ? title : "";
            _titleBox.SetBounds(20, 40, 480, 26);
            _titleBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(_titleBox);

            AddLabel("Category", 76);
            _categoryBox = new ComboBox();
            _categoryBox.DropDownStyle = ComboBoxStyle.DropDown;
            if (categoryChoices != null)
                foreach (string c in categoryChoices) _categoryBox.Items.Add(c);
            _categoryBox.Text = Prompt.NormalizeCategory(category);
            _categoryBox.SetBounds(20, 100, 480, 26);
            _categoryBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(_categoryBox);

            AddLabel("Prompt text", 136);
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.AcceptsReturn = true;
            _textBox.ScrollBars = ScrollBars.Vertical;
            _textBox.Text = text != null ? text : "";
            _textBox.SetBounds(20, 160, 480, 210);
            _textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(_textBox);

            _errorLabel = new Label();
            _errorLabel.Text = "A title is needed.";
            _errorLabel.ForeColor = Color.Firebrick;
            _errorLabel.AutoSize = true;
            _errorLabel.Location = new Point(20, 394);
            _errorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _errorLabel.Visible = false;
            Controls.Add(_errorLabel);

            NeonButton cancelButton = new NeonButton();
            cancelButton.Text = "Cancel";
            cancelButton.ForeColor = Theme.Text;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(310, 388, 90, 34);

            NeonButton okButton = new NeonButton();
            okButton.Text = "OK";
            okButton.Filled = true;
            okButton.SetBounds(410, 388, 90, 34);
            okButton.Click += OkButton_Click;

            foreach (NeonButton b in new NeonButton[] { cancelButton, okButton })
            {
                b.Radius = 10;
                b.Font = Theme.UiFont(9.5f, FontStyle.Bold);
                b.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                Controls.Add(b);
            }
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        void AddLabel(string text, int y)
        {
            Label l = new Label();
            l.Text = text;
            l.ForeColor = Theme.TextDim;
            l.Font = Theme.UiFont(9f, FontStyle.Bold);
            l.AutoSize = true;
            l.Location = new Point(20, y);
            Controls.Add(l);
        }

        void OkButton_Click(object sender, EventArgs e)
        {
            // Without a title the dialog stays open and says what is missing.
            if (PromptTitle.Length == 0)
            {
                _errorLabel.Visible = true;
                _titleBox.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
