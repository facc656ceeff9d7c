/*
 * Owner-drawn rounded button. Filled: sky fill with white text. Otherwise: a surface fill with a
 * border and the button's ForeColor. Hovering adds a soft sky glow. It is still a Button, so Click,
 * PerformClick, DialogResult and the form's Accept and Cancel buttons work as usual.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PromptMaster
{
    public class NeonButton : Button
    {
        int _radius = 8;
        bool _filled;
        bool _hover;

        public int Radius
        {
            get { return _radius; }
            set { _radius = value; Invalidate(); }
        }

        public bool Filled
        {
            get { return _filled; }
            set { _filled = value; Invalidate(); }
        }

        public NeonButton()
        {
            Cursor = Cursors.Hand;
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // As with CategoryChip, the parent's colour is painted behind the rounded shape unless
            // the parent is transparent.
            g.Clear(Parent != null && Parent.BackColor.A == 255 ? Parent.BackColor : Theme.Bg);

            Rectangle rect = new Rectangle(1, 1, Width - 3, Height - 3);
            if (_hover)
                Theme.DrawRoundBorder(g, new Rectangle(0, 0, Width - 1, Height - 1), _radius + 1, Color.FromArgb(110, Theme.Sky), 2f);
            Theme.FillRound(g, rect, _radius, _filled ? Theme.Sky : (_hover ? Theme.SkySoft : Theme.Surface));
            if (!_filled) Theme.DrawRoundBorder(g, rect, _radius, _hover ? Theme.Sky : Theme.Border, 1.2f);

            using (SolidBrush tb = new SolidBrush(_filled ? Color.White : ForeColor))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(Text, Font, tb, rect, sf);
            }
        }
    }
}
