/*
 * The "+/-" dialog: lists the categories as the chips do, renames one (moving all its prompts to
 * the typed name) or deletes one (moving its prompts to "General"). It changes the list it was
 * given in place; MainForm saves it when Changed is set and moves its filter to SelectionHint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PromptMaster
{
    public class CategoryManageForm : Form
    {
        readonly List<Prompt> _prompts;
        string _selectedCategory;
        bool _changed;
        string _selectionHint;

        ListBox _list;
        TextBox _nameBox;

        /// <summary>
        /// True once a rename or delete has changed any prompt's category.
        /// </summary>
        public bool Changed { get { return _changed; } }
        /// <summary>
        /// Null keeps MainForm's filter; otherwise the category to show, "" being All.
        /// </summary>
        public string SelectionHint { get { return _selectionHint; } }

        public CategoryManageForm(List<Prompt> prompts, string selectedCategory)
        {
            _prompts = prompts;
            _selectedCategory = selectedCategory != null ? selectedCategory : "";

            Text = "Manage Categories";
            ClientSize = new Size(420, 340);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Theme.Bg;
            ForeColor = Theme.Text;
            Font = Theme.UiFont(10f);

            _list = new ListBox();
            _list.SetBounds(20, 20, 240, 300);
            _list.BorderStyle = BorderStyle.FixedSingle;
            _list.SelectedIndexChanged += List_SelectedIndexChanged;
            Controls.Add(_list);

            Label nameLabel = new Label();
            nameLabel.Text = "New name";
            nameLabel.ForeColor = Theme.TextDim;
            nameLabel.Font = Theme.UiFont(9f, FontStyle.Bold);
            nameLabel.AutoSize = true;
            nameLabel.Location = new Point(276, 20);
            Controls.Add(nameLabel);

            _nameBox = new TextBox();
            _nameBox.SetBounds(276, 44, 124, 26);
            Controls.Add(_nameBox);

            AddButton("Rename", 80, true).Click += RenameButton_Click;
            AddButton("Delete", 122, false).Click += DeleteButton_Click;
            NeonButton closeButton = AddButton("Close", 286, false);
            closeButton.DialogResult = DialogResult.Cancel;
            CancelButton = closeButton;

            FillList();
        }

        NeonButton AddButton(string text, int y, bool filled)
        {
            NeonButton b = new NeonButton();
            b.Text = text;
            b.Filled = filled;
            b.Radius = 10;
            b.ForeColor = Theme.Text;
            b.Font = Theme.UiFont(9.5f, FontStyle.Bold);
            b.SetBounds(276, y, 124, 34);
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Normalized categories, one per case-insensitive spelling (the first seen), sorted as the
        /// chips are.
        /// </summary>
        void FillList()
        {
            List<string> cats = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < _prompts.Count; i++)
            {
                string c = Prompt.NormalizeCategory(_prompts[i].Category);
                if (seen.Add(c)) cats.Add(c);
            }
            cats.Sort(StringComparer.OrdinalIgnoreCase);
            _list.Items.Clear();
            foreach (string c in cats) _list.Items.Add(c);
        }

        void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_list.SelectedItem != null) _nameBox.Text = (string)_list.SelectedItem;
        }

        /// <summary>
        /// Moves every prompt of the chosen category to newName, and the hint along with it when
        /// it is the category being viewed.
        /// </summary>
        void MoveCategory(string newName, string hintIfViewed)
        {
            string old = _list.SelectedItem as string;
            if (old == null) return;
            for (int i = 0; i < _prompts.Count; i++)
                if (string.Equals(Prompt.NormalizeCategory(_prompts[i].Category), old, StringComparison.OrdinalIgnoreCase))
                    _prompts[i].Category = newName;
            if (string.Equals(_selectedCategory, old, StringComparison.OrdinalIgnoreCase))
            {
                _selectedCategory = hintIfViewed;
                _selectionHint = hintIfViewed;
            }
            _changed = true;
            FillList();
        }

        void RenameButton_Click(object sender, EventArgs e)
        {
            // A blank name changes nothing.
            string name = _nameBox.Text.Trim();
            if (name.Length > 0) MoveCategory(name, name);
        }

        void DeleteButton_Click(object sender, EventArgs e)
        {
            MoveCategory("General", "");
        }
    }
}
