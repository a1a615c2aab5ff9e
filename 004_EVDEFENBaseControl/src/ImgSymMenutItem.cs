/*
 * An owner-drawn menu item that paints its own background, an optional 16x16 icon or check glyph
 * in a 24-pixel left column, and its text. A text of "-" is drawn as a separator. Every
 * constructor sets OwnerDraw, either directly or by chaining, so Windows sizes and paints the item
 * through OnMeasureItem and OnDrawItem. Items whose parent is the main menu bar get no icon
 * column.
 */
namespace EVDEFEN.BaseControl
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 带图标的菜单项(自绘)
    /// </summary>
    public class ImgSymMenutItem : SymMenutItem
    {
        #region//Field;
        private Image m_icon;
        private int m_imageIndex = -1;
        private Color m_backColor = Color.White;
        private Color m_selectionColor = Color.AliceBlue;
        #endregion

        #region//Construction;
        /// <summary>
        /// 使用指定的文本构建构造函数
        /// </summary>
        public ImgSymMenutItem(string text) : base(text)
        {
            // Without OwnerDraw, neither override would be called.
            this.OwnerDraw = true;
        }
        /// <summary>
        /// 使用指定的文本和图标构建构造函数
        /// </summary>
        public ImgSymMenutItem(string text, Image icon) : this(text)
        {
            // The chained this(text) call has already set OwnerDraw.
            m_icon = icon;
        }
        /// <summary>
        /// 使用指定的文本，事件和快捷键构建构造函数
        /// </summary>
        public ImgSymMenutItem(string text, EventHandler handler, Shortcut shortcut) : base(text, handler, shortcut)
        {
            this.OwnerDraw = true;
        }
        /// <summary>
        /// 使用指定的文本，事件，快捷键和图标构建构造函数
        /// </summary>
        public ImgSymMenutItem(string text, EventHandler handler, Shortcut shortcut, Image icon) : this(text, handler, shortcut)
        {
            m_icon = icon;
        }
        #endregion

        #region    Props
        /// <summary>
        /// 获取或设置菜单项的图标
        /// </summary>
        public Image Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }
        /// <summary>
        /// 获取或设置图标在菜单图片列表中的索引, -1 为无图标
        /// </summary>
        public int ImageIndex
        {
            get { return m_imageIndex; }
            set { m_imageIndex = value; }
        }
        /// <summary>
        /// 获取或设置菜单项的背景色
        /// </summary>
        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }
        /// <summary>
        /// 获取或设置菜单项被选定时的颜色
        /// </summary>
        public Color SelectionColor
        {
            get { return m_selectionColor; }
            set { m_selectionColor = value; }
        }
        #endregion

        #region 自绘
        /// <summary>
        /// 是否为主菜单上的顶层菜单项
        /// </summary>
        private bool IsTopLevel
        {
            // True only when the direct parent is the MainMenu bar; items inside drop-downs have a
            // MenuItem parent.
            get { return this.Parent is MainMenu; }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            // A separator is sized 5 pixels high and 4 wide.
            if (this.Text == "-")
            {
                e.ItemHeight = 5;
                e.ItemWidth = 4;
                return;
            }
            SizeF size = e.Graphics.MeasureString(this.Text, SystemInformation.MenuFont);
            // The height is at least the system menu height. The width adds 4 for a bar item, or
            // the 24-pixel icon column plus 16 for a drop-down item. Text 60 pixels wide gives 64
            // on the bar and 100 in a drop-down.
            e.ItemHeight = Math.Max(SystemInformation.MenuHeight, (int)size.Height + 4);
            e.ItemWidth = (int)size.Width + (IsTopLevel ? 4 : 24 + 16);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            Graphics g = e.Graphics;
            Rectangle r = e.Bounds;
            // Selected here means highlighted by the mouse or keyboard.
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            // A disabled item keeps the normal background even when highlighted.
            using (Brush back = new SolidBrush(selected && this.Enabled ? m_selectionColor : m_backColor))
            {
                g.FillRectangle(back, r);
            }
            if (this.Text == "-")
            {
                // The separator line runs across the vertical middle, starting after the icon
                // column.
                int y = r.Top + r.Height / 2;
                g.DrawLine(SystemPens.ControlDark, r.Left + 24, y, r.Right, y);
                return;
            }
            int textLeft = r.Left + 2;
            if (!IsTopLevel)
            {
                // The icon takes priority over the check glyph, so a checked item with an icon
                // shows no check mark.
                if (m_icon != null)
                {
                    // The icon is scaled to 16x16 and centred vertically: a 22-pixel row places it
                    // 3 pixels down.
                    g.DrawImage(m_icon, r.Left + 3, r.Top + (r.Height - 16) / 2, 16, 16);
                }
                else if (this.Checked)
                {
                    // RadioCheck selects the bullet glyph instead of the checkmark.
                    ControlPaint.DrawMenuGlyph(g, new Rectangle(r.Left + 3, r.Top + (r.Height - 16) / 2, 16, 16), this.RadioCheck ? MenuGlyph.Bullet : MenuGlyph.Checkmark);
                }
                // Drop-down text starts after the 24-pixel column, while bar text starts 2 pixels
                // in.
                textLeft = r.Left + 24;
            }
            // Disabled items use the gray text colour.
            Color fore = this.Enabled ? SystemColors.MenuText : SystemColors.GrayText;
            using (Brush brush = new SolidBrush(fore))
            using (StringFormat sf = new StringFormat())
            {
                sf.LineAlignment = StringAlignment.Center;
                // Show draws the mnemonic underline: "&File" displays an underlined F with no
                // ampersand.
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                // The text is vertically centred in the row, from textLeft to the right edge.
                g.DrawString(this.Text, SystemInformation.MenuFont, brush, new RectangleF(textLeft, r.Top, r.Right - textLeft, r.Height), sf);
            }
        }
        #endregion
    }
}
