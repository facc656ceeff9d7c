/*
 * One prompt in the list: a rounded card showing the title, the normalized category and a preview
 * of the text, with Copy, Edit and Delete buttons. Wide cards put the buttons beside the text,
 * stacked cards put them in a row under it. The buttons only raise events; MainForm does the work.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PromptMaster
{
    public class PromptCard : Control
    {
        readonly Prompt _prompt;
        bool _wide;
        NeonButton _copyButton;
        NeonButton _editButton;
        NeonButton _deleteButton;
        Timer _copiedTimer;

        public event EventHandler CopyClicked;
        public event EventHandler EditClicked;
        public event EventHandler DeleteClicked;

        public Prompt Prompt { get { return _prompt; } }

        public bool Wide
        {
            get { return _wide; }
            set { _wide = value; LayoutButtons(); Invalidate(); }
        }

        public PromptCard(Prompt prompt)
        {
            _prompt = prompt;
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Theme.Bg;

            _copyButton = AddButton("Copy", true);
            _editButton = AddButton("Edit", false);
            _deleteButton = AddButton("Delete", false);
            _copyButton.Click += CopyButton_Click;
            _editButton.Click += EditButton_Click;
            _deleteButton.Click += DeleteButton_Click;

            // Shows "Copied!" for a second after a copy, then puts "Copy" back.
            _copiedTimer = new Timer();
            _copiedTimer.Interval = 1000;
            _copiedTimer.Tick += CopiedTimer_Tick;
        }

        NeonButton AddButton(string text, bool filled)
        {
            NeonButton b = new NeonButton();
            b.Text = text;
            b.Filled = filled;
            b.Size = new Size(76, 30);
            b.ForeColor = Theme.Text;
            b.Font = Theme.UiFont(9f, FontStyle.Bold);
            Controls.Add(b);
            return b;
        }

        public void ShowCopiedFeedback()
        {
            _copyButton.Text = "Copied!";
            _copiedTimer.Stop();
            _copiedTimer.Start();
        }

        void CopiedTimer_Tick(object sender, EventArgs e)
        {
            _copiedTimer.Stop();
            _copyButton.Text = "Copy";
        }

        void CopyButton_Click(object sender, EventArgs e) { if (CopyClicked != null) CopyClicked(this, EventArgs.Empty); }
        void EditButton_Click(object sender, EventArgs e) { if (EditClicked != null) EditClicked(this, EventArgs.Empty); }
        void DeleteButton_Click(object sender, EventArgs e) { if (DeleteClicked != null) DeleteClicked(this, EventArgs.Empty); }

        protected override void OnResize(EventArgs e) { LayoutButtons(); base.OnResize(e); }

        /// <summary>
        /// Wide: the three buttons in a row at the right, centred in height. Stacked: the same row
        /// at the bottom left, under the text.
        /// </summary>
        void LayoutButtons()
        {
            int rowWidth = 3 * _copyButton.Width + 2 * 8;
            int x = _wide ? Width - 18 - rowWidth : 18;
            int y = _wide ? (Height - _copyButton.Height) / 2 : Height - 14 - _copyButton.Height;
            _copyButton.Location = new Point(x, y);
            _editButton.Location = new Point(x + _copyButton.Width + 8, y);
            _deleteButton.Location = new Point(x + 2 * (_copyButton.Width + 8), y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColor);
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            Theme.FillRound(g, rect, 14, Theme.Surface);
            Theme.DrawRoundBorder(g, rect, 14, Theme.Border, 1f);

            // Text runs up to the buttons in a wide card, and across the card in a stacked one.
            int textRight = _wide ? _copyButton.Left - 16 : Width - 18;
            int textBottom = _wide ? Height - 12 : _copyButton.Top - 6;
            using (Font titleFont = Theme.UiFont(11f, FontStyle.Bold))
            using (Font catFont = Theme.UiFont(8.5f, FontStyle.Bold))
            using (Font textFont = Theme.UiFont(9.5f))
            using (SolidBrush titleBrush = new SolidBrush(Theme.Text))
            using (SolidBrush catBrush = new SolidBrush(Theme.Sky))
            using (SolidBrush textBrush = new SolidBrush(Theme.TextMuted))
            using (StringFormat sf = new StringFormat())
            {
                sf.Trimming = StringTrimming.EllipsisCharacter;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                g.DrawString(_prompt.Title != null ? _prompt.Title : "", titleFont, titleBrush,
                             new RectangleF(18, 12, textRight - 18, 22), sf);
                g.DrawString(Prompt.NormalizeCategory(_prompt.Category), catFont, catBrush,
                             new RectangleF(18, 35, textRight - 18, 18), sf);
                // The preview is the text on as many lines as fit, newlines shown as spaces.
                string preview = _prompt.Text != null ? _prompt.Text.Replace("\r", "").Replace('\n', ' ') : "";
                sf.Trimming = StringTrimming.EllipsisWord;
                sf.FormatFlags = 0;
                g.DrawString(preview, textFont, textBrush,
                             new RectangleF(18, 56, textRight - 18, Math.Max(0, textBottom - 56)), sf);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _copiedTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
