/*
 * Builds the main window: a painted sky header with logo, title and search box, a toolbar of
 * category chips, and a scrolling list of prompt cards. The prompt list loaded from PromptStore at
 * construction is the one shared state. Every create, edit, delete or category change mutates that
 * list, saves all of it, then rebuilds the chips and the cards. RefreshList recreates the cards
 * from the list, filtered by the selected chip's category and the search text, while ResizeCards
 * only moves the existing cards. Header and toolbar positions are computed by hand, first on Load
 * and then on every resize. CategoryChip is the owner-drawn toggle used for each category filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PromptMaster
{
    public class MainForm : Form
    {
        /// <summary>
        /// Persists the whole prompt list; every mutating handler below calls Save with the full
        /// list right after changing it.
        /// </summary>
        readonly PromptStore _store;
        /// <summary>
        /// Display order is list order, so index 0 is shown first; AddButton_Click inserts there so
        /// new prompts appear at the top.
        /// </summary>
        List<Prompt> _prompts;

        Panel _header;
        PictureBox _logo;
        Label _titleLabel;
        TextBox _searchBox;
        Label _searchCue;

        Panel _toolbar;
        FlowLayoutPanel _categoryBar;
        NeonButton _manageCatsButton;
        NeonButton _addButton;

        Panel _listHost;
        Label _emptyLabel;

        /// <summary>
        /// Compared case-insensitively against normalized prompt categories; the empty string
        /// disables category filtering.
        /// </summary>
        string _selectedCategory;   // "" = All
        /// <summary>
        /// Holds the "All" chip plus one chip per category, in bar order. The manage button sits in
        /// the same FlowLayoutPanel but is never in this list, so selection loops skip it.
        /// </summary>
        List<CategoryChip> _chips;

        public MainForm()
        {
            _store = new PromptStore();
            _prompts = _store.Load();
            _selectedCategory = "";
            _chips = new List<CategoryChip>();

            Text = "Prompt Master";
            // A missing or failing icon is ignored and the default form icon stays.
            try { Icon ic = Theme.GetAppIcon(); if (ic != null) Icon = ic; } catch { }
            ClientSize = new Size(860, 760);
            MinimumSize = new Size(560, 480);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Theme.Bg;
            ForeColor = Theme.Text;
            Font = Theme.UiFont(10f);
            Theme.EnableDoubleBuffer(this);

            // Header (sky wave + robot logo + title + search)
            _header = new Panel();
            _header.Dock = DockStyle.Top;
            _header.Height = 96;
            _header.BackColor = Theme.Bg;
            Theme.EnableDoubleBuffer(_header);
            // Two Paint handlers are attached to the header; Header_Paint is subscribed first, so
            // the sky shape is drawn before Header_SearchPaint draws the white pill over it.
            _header.Paint += Header_Paint;

            _logo = new PictureBox();
            _logo.Size = new Size(56, 56);
            _logo.SizeMode = PictureBoxSizeMode.Zoom;
            _logo.BackColor = Color.Transparent;
            _logo.Location = new Point(20, 16);
            Image logo = Theme.GetRobotLogo();
            if (logo != null) _logo.Image = logo;

            _titleLabel = new Label();
            _titleLabel.Text = "Prompt Master";
            _titleLabel.Font = Theme.UiFont(18f, FontStyle.Bold);
            _titleLabel.ForeColor = Color.White;
            _titleLabel.BackColor = Color.Transparent;
            _titleLabel.AutoSize = true;
            _titleLabel.Location = new Point(88, 28);

            _searchBox = new TextBox();
            _searchBox.BorderStyle = BorderStyle.None;
            _searchBox.Font = Theme.UiFont(10.5f);
            _searchBox.ForeColor = Theme.Text;
            _searchBox.BackColor = Color.White;
            _searchBox.Height = 22;
            _searchBox.TextChanged += SearchBox_TextChanged;
            _searchBox.GotFocus += SearchBox_GotFocus;
            _searchBox.LostFocus += SearchBox_LostFocus;

            _searchCue = new Label();
            _searchCue.Text = "Search...";
            _searchCue.ForeColor = Theme.TextMuted;
            _searchCue.BackColor = Color.White;
            _searchCue.Font = Theme.UiFont(10.5f);
            _searchCue.AutoSize = false;
            _searchCue.Cursor = Cursors.IBeam;
            _searchCue.Click += SearchCue_Click;

            _header.Controls.Add(_logo);
            _header.Controls.Add(_titleLabel);
            // The cue is added before the box so it sits in front of it in the z-order.
            _header.Controls.Add(_searchCue);
            _header.Controls.Add(_searchBox);
            _header.Resize += Header_Resize;
            // The pill drawn here sits behind the borderless TextBox and gives it its rounded
            // look; it is positioned from the box's current bounds on each paint.
            _header.Paint += Header_SearchPaint;

            // Toolbar (category chips + manage button)
            _toolbar = new Panel();
            _toolbar.Dock = DockStyle.Top;
            _toolbar.Height = 64;
            _toolbar.BackColor = Theme.Bg;
            Theme.EnableDoubleBuffer(_toolbar);

            _categoryBar = new FlowLayoutPanel();
            _categoryBar.AutoSize = false;
            _categoryBar.WrapContents = true;
            _categoryBar.FlowDirection = FlowDirection.LeftToRight;
            _categoryBar.BackColor = Color.Transparent;
            _categoryBar.Padding = new Padding(0);
            _categoryBar.Margin = new Padding(0);
            Theme.EnableDoubleBuffer(_categoryBar);

            _manageCatsButton = new NeonButton();
            _manageCatsButton.Text = "+/-";
            _manageCatsButton.Size = new Size(40, 30);
            _manageCatsButton.Radius = 10;
            _manageCatsButton.Filled = false;
            _manageCatsButton.ForeColor = Theme.TextDim;
            _manageCatsButton.Font = Theme.UiFont(9f, FontStyle.Bold);
            _manageCatsButton.Margin = new Padding(6, 4, 4, 4);
            // The manage button is not added to the toolbar here; RebuildCategoryBar places it as
            // the last item inside the category bar, so it wraps along with the chips.
            _manageCatsButton.Click += ManageCatsButton_Click;

            _addButton = new NeonButton();
            _addButton.Text = "+ New Prompt";
            _addButton.Size = new Size(130, 34);
            _addButton.Radius = 10;
            _addButton.Filled = false;
            _addButton.ForeColor = Theme.Text;
            _addButton.Font = Theme.UiFont(9.5f, FontStyle.Bold);
            _addButton.Click += AddButton_Click;

            _toolbar.Controls.Add(_categoryBar);
            _toolbar.Controls.Add(_addButton);
            _toolbar.Resize += Toolbar_Resize;

            // List host
            _listHost = new Panel();
            _listHost.Dock = DockStyle.Fill;
            _listHost.AutoScroll = true;
            _listHost.AutoScrollMargin = new Size(0, 16);
            _listHost.BackColor = Theme.Bg;
            Theme.EnableDoubleBuffer(_listHost);

            _emptyLabel = new Label();
            _emptyLabel.Text = "No prompts match. Click \"+ New Prompt\" to create one.";
            _emptyLabel.ForeColor = Theme.TextMuted;
            _emptyLabel.Font = Theme.UiFont(10f);
            _emptyLabel.AutoSize = false;
            _emptyLabel.TextAlign = ContentAlignment.MiddleCenter;
            _emptyLabel.Dock = DockStyle.Fill;
            _emptyLabel.BackColor = Color.Transparent;
            _emptyLabel.Visible = false;
            // The empty label lives in the same panel as the cards; RefreshList removes only
            // PromptCard controls, so this label survives every rebuild.
            _listHost.Controls.Add(_emptyLabel);

            Controls.Add(_listHost);
            Controls.Add(_toolbar);
            Controls.Add(_header);

            Load += MainForm_Load;
            Resize += MainForm_Resize;
        }

        void Header_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush b = new SolidBrush(Theme.Bg))
                g.FillRectangle(b, _header.ClientRectangle);
            // The bottom 8 pixels are left in the plain background colour, so the rounded sky
            // panel ends just above the toolbar.
            Rectangle wavePanel = new Rectangle(0, 0, _header.Width, _header.Height - 8);
            using (GraphicsPath path = Theme.RoundBottomRect(wavePanel, 18))
            using (SolidBrush brush = new SolidBrush(Theme.Sky))
                g.FillPath(brush, path);
        }

        void Header_SearchPaint(object sender, PaintEventArgs e)
        {
            // Guards against a paint arriving before the search box field is assigned.
            if (_searchBox == null) return;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The pill extends 14 px left and right and 8 px above and below the text box; with a
            // 260x22 box it is 288x38.
            Rectangle pill = new Rectangle(_searchBox.Left - 14,
                                           _searchBox.Top - 8,
                                           _searchBox.Width + 28,
                                           _searchBox.Height + 16);
            Theme.FillRound(g, pill, 16, Color.White);
            Theme.DrawRoundBorder(g, pill, 16, Color.FromArgb(40, 255, 255, 255), 1f);
        }

        void MainForm_Load(object sender, EventArgs e)
        {
            // Layout runs on Load, once the form has its real size, before chips and cards are
            // built from the loaded prompts.
            LayoutHeader();
            LayoutToolbar();
            RebuildCategoryBar();
            RefreshList();
        }

        void MainForm_Resize(object sender, EventArgs e)
        {
            LayoutHeader();
            LayoutToolbar();
            ResizeCards();
        }

        void Header_Resize(object sender, EventArgs e) { LayoutHeader(); }
        void Toolbar_Resize(object sender, EventArgs e) { LayoutToolbar(); }

        /// <summary>
        /// Positions are recomputed from the header's current size, so this can run any number of
        /// times without drifting.
        /// </summary>
        void LayoutHeader()
        {
            int pad = 20;
            _logo.Location = new Point(pad, (_header.Height - _logo.Height) / 2);
            _titleLabel.Location = new Point(_logo.Right + 12,
                                             (_header.Height - _titleLabel.PreferredHeight) / 2);
            // Search width steps down with header width: 260 px normally, 200 below 700 px, 150
            // below 560 px.
            int searchWidth = 260;
            if (_header.ClientSize.Width < 700) searchWidth = 200;
            if (_header.ClientSize.Width < 560) searchWidth = 150;
            // Right-aligns the box with a 28 px right gap; at width 860 it starts at 860 - 20 -
            // 260 - 8 = 572, and searchY is (96 - 22) / 2 = 37.
            int searchX = _header.ClientSize.Width - pad - searchWidth - 8;
            // On narrow headers the box is pushed right so it never overlaps the title, and it can
            // then run past the right edge.
            if (searchX < _titleLabel.Right + 24) searchX = _titleLabel.Right + 24;
            int searchY = (_header.Height - 22) / 2;
            _searchBox.SetBounds(searchX, searchY, searchWidth, 22);
            // The cue label takes exactly the text box's bounds so it looks like placeholder text
            // inside it.
            _searchCue.SetBounds(searchX, searchY, searchWidth, 22);
            UpdateSearchCueVisibility();
            _header.Invalidate();
        }

        void LayoutToolbar()
        {
            int pad = 20;
            // Place Add button on the right; chips fill the rest.
            _addButton.Location = new Point(_toolbar.ClientSize.Width - pad - _addButton.Width, 14);
            int chipsWidth = _addButton.Left - pad - 12;
            if (chipsWidth < 200) chipsWidth = 200;
            _categoryBar.SetBounds(pad, 10, chipsWidth, 44);
            // The toolbar grows as chips wrap onto more rows: 10 px above and below the bar's
            // preferred height (at least 40), never below 64.
            int wanted = 10 + Math.Max(40, _categoryBar.PreferredSize.Height) + 10;
            if (wanted < 64) wanted = 64;
            // Changing the height raises Toolbar_Resize, which calls this method again; the inner
            // call finds the height already matching, so the recursion stops after one level.
            if (_toolbar.Height != wanted) _toolbar.Height = wanted;
            _categoryBar.Height = Math.Max(36, _categoryBar.PreferredSize.Height);
        }

        /// <summary>
        /// Called after any change to the prompt list, since the set of categories may have
        /// changed; the chips are then built afresh from the prompts.
        /// </summary>
        void RebuildCategoryBar()
        {
            _categoryBar.SuspendLayout();
            _categoryBar.Controls.Clear();
            // The old chips are disposed so their window handles do not pile up over rebuilds.
            for (int i = 0; i < _chips.Count; i++) _chips[i].Dispose();
            _chips.Clear();

            List<string> cats = GetDistinctCategories();
            // A filter on a category that no prompt holds any more falls back to All.
            bool filterKept = false;
            for (int i = 0; i < cats.Count; i++)
                if (string.Equals(_selectedCategory, cats[i], StringComparison.OrdinalIgnoreCase)) filterKept = true;
            if (!filterKept) _selectedCategory = "";

            CategoryChip allChip = new CategoryChip("All", "");
            // The All chip's key is the empty string, so it is selected exactly when no category
            // filter is active.
            allChip.Selected = (_selectedCategory == null || _selectedCategory.Length == 0);
            allChip.ChipClicked += Chip_Clicked;
            _chips.Add(allChip);
            _categoryBar.Controls.Add(allChip);

            for (int i = 0; i < cats.Count; i++)
            {
                CategoryChip chip = new CategoryChip(cats[i], cats[i]);
                // Selection is matched case-insensitively, so a filter stored as "code" still
                // highlights a chip shown as "Code".
                chip.Selected = string.Equals(_selectedCategory, cats[i], StringComparison.OrdinalIgnoreCase);
                chip.ChipClicked += Chip_Clicked;
                _chips.Add(chip);
                _categoryBar.Controls.Add(chip);
            }

            // Detaching the manage button first, wherever it currently is, lets it be re-added as
            // the final control so it always follows the last chip.
            if (_manageCatsButton.Parent != null)
                _manageCatsButton.Parent.Controls.Remove(_manageCatsButton);
            _categoryBar.Controls.Add(_manageCatsButton);

            _categoryBar.ResumeLayout(true);
            // Chip count may have changed the wrapped height, so the toolbar is laid out again.
            LayoutToolbar();
        }

        /// <summary>
        /// Deduplicates normalized categories case-insensitively and keeps the first spelling seen:
        /// prompts in "Code" then "code" give one entry, "Code". Returns an empty list when there
        /// are no prompts.
        /// </summary>
        List<string> GetDistinctCategories()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < _prompts.Count; i++)
            {
                string c = Prompt.NormalizeCategory(_prompts[i].Category);
                if (!dict.ContainsKey(c)) dict[c] = c;
            }
            List<string> list = new List<string>();
            foreach (KeyValuePair<string, string> kv in dict) list.Add(kv.Value);
            // Sorted case-insensitively so chip order does not depend on prompt order.
            list.Sort(StringComparer.OrdinalIgnoreCase);
            return list;
        }

        List<string> GetCategoryChoices()
        {
            return GetDistinctCategories();
        }

        void Chip_Clicked(object sender, EventArgs e)
        {
            CategoryChip chip = sender as CategoryChip;
            if (chip == null) return;
            // The All chip's key is "", so clicking it clears the filter.
            _selectedCategory = chip.CategoryKey != null ? chip.CategoryKey : "";
            // Selection is exclusive and decided by identity, so only the clicked chip ends up
            // selected even if two chips were to share a key.
            for (int i = 0; i < _chips.Count; i++) _chips[i].Selected = ReferenceEquals(_chips[i], chip);
            RefreshList();
        }

        /// <summary>
        /// Moves existing cards without recreating them, so a resize keeps the current list and
        /// scroll position.
        /// </summary>
        void ResizeCards()
        {
            int cardWidth = GetCardWidth();
            bool wide = IsWideLayout(cardWidth);
            // Wide cards are 108 px tall and stacked cards 148 px, with a 10 px gap between cards.
            int cardHeight = wide ? 108 : 148;
            int x = 20;
            // AutoScrollPosition.Y is zero or negative while scrolled, and adding it keeps the
            // cards at their place in the scrolled content instead of snapping back.
            int y = 8 + _listHost.AutoScrollPosition.Y;
            _listHost.SuspendLayout();
            foreach (Control c in _listHost.Controls)
            {
                PromptCard card = c as PromptCard;
                if (card != null)
                {
                    card.Wide = wide;
                    card.SetBounds(x, y, cardWidth, cardHeight);
                    y += cardHeight + 10;
                }
            }
            _listHost.ResumeLayout(true);
        }

        /// <summary>
        /// Wide needs both a landscape window and cards at least 560 px wide. At the default
        /// 860x760 it can be wide, while a 700x760 window never is, whatever the card width.
        /// </summary>
        bool IsWideLayout(int cardWidth)
        {
            if (ClientSize.Width <= ClientSize.Height) return false;
            if (cardWidth < 560) return false;
            return true;
        }

        int GetCardWidth()
        {
            // 20 px margin on each side; below 280 px the width is clamped and the panel's
            // auto-scroll provides horizontal scrolling.
            int width = _listHost.ClientSize.Width - 20 - 20;
            if (width < 280) width = 280;
            return width;
        }

        void SearchCue_Click(object sender, EventArgs e)
        {
            _searchBox.Focus();
        }

        void SearchBox_GotFocus(object sender, EventArgs e)
        {
            UpdateSearchCueVisibility();
        }

        void SearchBox_LostFocus(object sender, EventArgs e)
        {
            UpdateSearchCueVisibility();
        }

        void UpdateSearchCueVisibility()
        {
            // The cue is shown only while the box is both unfocused and empty, so it never covers
            // typed text or the caret.
            _searchCue.Visible = !_searchBox.Focused && string.IsNullOrEmpty(_searchBox.Text);
        }

        void SearchBox_TextChanged(object sender, EventArgs e)
        {
            UpdateSearchCueVisibility();
            // Every keystroke rebuilds the card list, so filtering is live.
            RefreshList();
        }

        void ManageCatsButton_Click(object sender, EventArgs e)
        {
            // The dialog receives the live prompt list and the current filter.
            using (CategoryManageForm dlg = new CategoryManageForm(_prompts, _selectedCategory))
            {
                dlg.ShowDialog(this);
                if (dlg.Changed)
                {
                    // After a change, the list it was given is saved as it now stands.
                    _store.Save(_prompts);
                    // A null hint keeps the current filter; otherwise the filter moves to the
                    // category the dialog suggests.
                    if (dlg.SelectionHint != null) _selectedCategory = dlg.SelectionHint;
                    RebuildCategoryBar();
                    RefreshList();
                }
            }
        }

        void AddButton_Click(object sender, EventArgs e)
        {
            // A new prompt defaults to the category being viewed, or "General" under All.
            string initialCategory = (_selectedCategory != null && _selectedCategory.Length > 0) ? _selectedCategory : "General";
            using (PromptEditForm form = new PromptEditForm("", "", initialCategory, GetCategoryChoices(), false))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    Prompt p = new Prompt(form.PromptTitle, form.PromptText, form.PromptCategory);
                    _prompts.Insert(0, p);
                    _store.Save(_prompts);
                    // Clearing the search ensures the new prompt is not hidden by an old filter.
                    // If the box had text, this raises TextChanged and one extra refresh happens
                    // before the rebuild below.
                    _searchBox.Text = "";
                    RebuildCategoryBar();
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// Rebuilds the card list from scratch, applying the category filter first and then the
        /// search filter, and stacking matches top to bottom.
        /// </summary>
        void RefreshList()
        {
            _listHost.SuspendLayout();
            List<Control> existing = new List<Control>();
            foreach (Control c in _listHost.Controls) if (c is PromptCard) existing.Add(c);
            // Only PromptCard controls are removed and disposed; the empty-state label stays in
            // the panel.
            foreach (Control c in existing) { _listHost.Controls.Remove(c); c.Dispose(); }
            // Scrolling to the top first makes the y coordinates below absolute, starting at 8 px
            // from the content's top.
            _listHost.AutoScrollPosition = new Point(0, 0);

            // Search is a trimmed, case-insensitive substring match, so "  SQL " becomes "sql" and
            // matches a title such as "Write SQL query".
            string filter = _searchBox.Text != null ? _searchBox.Text.Trim().ToLowerInvariant() : "";
            int cardWidth = GetCardWidth();
            bool wide = IsWideLayout(cardWidth);
            int cardHeight = wide ? 108 : 148;
            int x = 20, y = 8, count = 0;

            for (int i = 0; i < _prompts.Count; i++)
            {
                Prompt p = _prompts[i];
                string cat = Prompt.NormalizeCategory(p.Category);
                // Prompts outside the selected category are skipped before any text test; the
                // category is normalized first so it compares the same way as the chips.
                if (_selectedCategory != null && _selectedCategory.Length > 0 &&
                    !string.Equals(cat, _selectedCategory, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (filter.Length > 0)
                {
                    // A prompt matches when the term appears in its title, its text or its
                    // normalized category; null title or text simply do not match.
                    bool match = (p.Title != null && p.Title.ToLowerInvariant().IndexOf(filter) >= 0) ||
                                 (p.Text != null && p.Text.ToLowerInvariant().IndexOf(filter) >= 0) ||
                                 (cat.ToLowerInvariant().IndexOf(filter) >= 0);
                    if (!match) continue;
                }
                PromptCard card = new PromptCard(p);
                card.Wide = wide;
                card.SetBounds(x, y, cardWidth, cardHeight);
                // Cards report actions through events, and each handler reaches the prompt through
                // the sending card.
                card.CopyClicked += Card_CopyClicked;
                card.EditClicked += Card_EditClicked;
                card.DeleteClicked += Card_DeleteClicked;
                _listHost.Controls.Add(card);
                y += cardHeight + 10;
                count++;
            }
            _emptyLabel.Visible = (count == 0);
            // The label is docked to fill, and bringing it to front keeps it visible over the
            // panel's other contents.
            if (_emptyLabel.Visible) _emptyLabel.BringToFront();
            _listHost.ResumeLayout(true);
        }

        void Card_CopyClicked(object sender, EventArgs e)
        {
            PromptCard card = sender as PromptCard;
            if (card == null) return;
            try
            {
                // Clipboard.SetText rejects an empty string, so empty text clears the clipboard
                // instead.
                string text = card.Prompt.Text != null ? card.Prompt.Text : "";
                if (text.Length == 0)
                    Clipboard.Clear();
                else
                    Clipboard.SetText(text);
                // The copied feedback runs only when the clipboard call did not throw.
                card.ShowCopiedFeedback();
            }
            catch (Exception ex)
            {
                // The clipboard can be held by another process, and the failure is reported
                // instead of crashing the form.
                MessageBox.Show(this, "Could not copy to clipboard: " + ex.Message, "Prompt Master",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void Card_EditClicked(object sender, EventArgs e)
        {
            PromptCard card = sender as PromptCard;
            if (card == null) return;
            Prompt p = card.Prompt;
            // The dialog is seeded with the prompt's current values and the existing category
            // names.
            using (PromptEditForm form = new PromptEditForm(p.Title, p.Text, p.Category, GetCategoryChoices(), true))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The card's Prompt is the same object held in _prompts, so updating it in
                    // place and saving the list persists the edit without searching the list.
                    p.Title = form.PromptTitle;
                    p.Text = form.PromptText;
                    p.Category = form.PromptCategory;
                    _store.Save(_prompts);
                    // An edited category may add or remove a chip, so the bar is rebuilt before
                    // the list.
                    RebuildCategoryBar();
                    RefreshList();
                }
            }
        }

        void Card_DeleteClicked(object sender, EventArgs e)
        {
            PromptCard card = sender as PromptCard;
            if (card == null) return;
            Prompt p = card.Prompt;
            // The default button is No, so pressing Enter does not delete.
            DialogResult r = MessageBox.Show(this,
                                             "Delete \"" + p.Title + "\"?",
                                             "Confirm delete",
                                             MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Question,
                                             MessageBoxDefaultButton.Button2);
            if (r == DialogResult.Yes)
            {
                // Removes the first element equal to the card's prompt, then saves the shortened
                // list.
                _prompts.Remove(p);
                _store.Save(_prompts);
                RebuildCategoryBar();
                RefreshList();
            }
        }
    }

    // Small rounded category chip. Sky-filled when selected, surface-filled with a border otherwise.
    public class CategoryChip : Control
    {
        /// <summary>
        /// The selected state is set from outside by MainForm; a click only raises ChipClicked and
        /// never changes this field itself.
        /// </summary>
        bool _selected;
        bool _hover;
        /// <summary>
        /// Never null: the constructor turns null into "", the All chip's key.
        /// </summary>
        string _categoryKey;
        string _label;

        public event EventHandler ChipClicked;

        public string CategoryKey { get { return _categoryKey; } }
        public bool Selected
        {
            get { return _selected; }
            // Setting the value repaints the chip right away, so MainForm can change several chips
            // in one loop.
            set { _selected = value; Invalidate(); }
        }

        public CategoryChip(string label, string categoryKey)
        {
            _label = label;
            _categoryKey = categoryKey != null ? categoryKey : "";
            Cursor = Cursors.Hand;
            Font = Theme.UiFont(9f, FontStyle.Bold);
            ForeColor = Theme.Text;
            Height = 30;
            Margin = new Padding(0, 4, 8, 4);

            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;

            SizeF sz;
            // The constructor has no paint Graphics yet, so a 1x1 scratch bitmap gives one for
            // measuring the label.
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
                sz = g.MeasureString(_label, Font);
            // The chip is the label width plus 28 px of padding; a 40 px label gives a 68 px chip,
            // and the height stays 30.
            Width = (int)sz.Width + 28;
            Text = _label;
        }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnClick(EventArgs e)
        {
            // Listeners hear of the click before the base OnClick runs.
            if (ChipClicked != null) ChipClicked(this, EventArgs.Empty);
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Color parentBack = Theme.Bg;
            // The chip paints the background itself rather than relying on transparency. Inside
            // the category bar, whose BackColor is Transparent (alpha not 255), this falls back to
            // Theme.Bg.
            if (Parent != null && Parent.BackColor.A == 255) parentBack = Parent.BackColor;
            g.Clear(parentBack);

            // One pixel is taken off each dimension so the right and bottom border strokes stay
            // inside the control.
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            int radius = 10;

            Color fill;
            Color border;
            Color textCol;

            if (_selected)
            {
                fill = Theme.Sky;
                border = Theme.Sky;
                textCol = Color.White;
            }
            else
            {
                // Hover colours apply only to unselected chips; a selected chip looks the same
                // whether or not the mouse is over it.
                fill = _hover ? Theme.SkySoft : Theme.Surface;
                border = _hover ? Theme.Sky : Theme.Border;
                textCol = Theme.Text;
            }

            Theme.FillRound(g, rect, radius, fill);
            Theme.DrawRoundBorder(g, rect, radius, border, 1.2f);

            using (SolidBrush tb = new SolidBrush(textCol))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(_label, Font, tb, rect, sf);
            }
        }
    }
}
