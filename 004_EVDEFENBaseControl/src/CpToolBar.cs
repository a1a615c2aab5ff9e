/*
 * A Windows Forms toolbar that can draw a single or 3D line along its bottom edge and lets code
 * find buttons by their Tag or click them itself. The line is drawn in WndProc, after the base
 * control has handled the message with code 0xF, using the two border properties. SelectButton,
 * IndexOf and OfButton each scan Buttons in order and take the first button whose trimmed Tag text
 * matches. On Mono the control is not made opaque and its buttons are laid out again once the
 * handle is created.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 工具栏单类
    /// </summary>
    public class CpToolBar : ToolBar
    {
        public const int PREFER_HEIGHT = 24;

        /// <summary>
        /// 色彩
        /// </summary>
        [Browsable(true),
         Description("获取或设置底边框的颜色"),
         Category("边框")]
        public Color BottomBorderColor
        {
            // Setting this does not repaint the control, so a new color shows up on the next paint
            // message.
            get { return m_bottomBorderColor; }
            set { m_bottomBorderColor = value; }
        }

        /// <summary>
        /// 边宿
        /// </summary>
        [Browsable(true),
         Description("获取或设置底边框样式"),
         Category("边框"),
         DefaultValue(BorderStyle.None)]
        public BorderStyle BottomBorderStyle
        {
            get { return m_bottomBorderStyle; }
            set { m_bottomBorderStyle = value; }
        }
        [Browsable(true)]
        private Color m_bottomBorderColor = Color.Empty;
        private BorderStyle m_bottomBorderStyle = BorderStyle.None;
        /// <summary>
        /// Only stored and returned by OutButtonClickEvent; nothing else in this class reads it.
        /// </summary>
        private bool m_outButtonClickEvent = false;

        /// <summary>
        /// 构造方法
        /// </summary>
        public CpToolBar()
        {
            // With Opaque set, the control does not erase its background before painting.
            // Mono 的平面工具栏不画背景 (靠擦除背景), 不擦除时按钮处为黑色, 故 Mono 上不设
            SetStyle(ControlStyles.Opaque, !Win32.IsMono);
        }

        /// <summary>
        /// 声明:该控件是否可以被继承和创建预制
        /// </summary>
        public bool OutButtonClickEvent
        {
            get { return m_outButtonClickEvent; }
            set { m_outButtonClickEvent = value; }
        }

        /// <summary>
        /// 返回当前客户区域
        /// </summary>
        public Rectangle ToolBarButtonsCleint
        {
            get
            {
                // With no buttons the whole client area is returned.
                if (this.Buttons.Count == 0)
                    return this.ClientRectangle;
                else
                {
                    // The last button's right edge gives the width; e.g. if it ends at x=200 and
                    // is 22 high, the result is 200×22 placed at this control's Location, which is
                    // in the parent's coordinates.
                    ToolBarButton currToolButton = this.Buttons[this.Buttons.Count - 1];
                    return new Rectangle(this.Location, new Size(currToolButton.Rectangle.Right, currToolButton.Rectangle.Height));
                }
            }
        }

        /// <summary>
        ///  显式地调用按钮的单击事件
        /// </summary>
        /// <param name="selectedIndex">参数,按钮索引</param>
        public void SelectButton(int selectedIndex)
        {
            ToolBarButtonClickEventArgs e;
            // An out-of-range index is ignored silently.
            if (selectedIndex < 0 || selectedIndex >= this.Buttons.Count) return;

            e = new ToolBarButtonClickEventArgs(this.Buttons[selectedIndex]);
            // OnButtonClick raises ButtonClick, so handlers run just as they would for a user
            // click.
            OnButtonClick(e);
        }

        /// <summary>
        /// 显式调用按钮的单击事件
        /// </summary>
        /// <param name="strTag">参数,按钮标识</param>
        public void SelectButton(string strTag)
        {
            ToolBarButtonClickEventArgs e;
            int index = -1;
            for (int i = 0; i < this.Buttons.Count; i++)
            {
                // Only the button's Tag is trimmed and the comparison is case-sensitive, so strTag
                // must not carry spaces of its own.
                if (this.Buttons[i].Tag != null && this.Buttons[i].Tag.ToString().Trim() == strTag)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1) return;
            e = new ToolBarButtonClickEventArgs(this.Buttons[index]);
            OnButtonClick(e);
        }

        /// <summary>
        /// 返回按钮索引
        /// </summary>
        /// <param name="strTag">参数, 按钮标识</param>
        /// <returns>返回，按钮索引</returns>
        public int IndexOf(string strTag)
        {
            for (int i = 0; i < this.Buttons.Count; i++)
                if (this.Buttons[i].Tag != null && this.Buttons[i].Tag.ToString().Trim() == strTag)
                    return i;
            return -1;
        }
        /// <summary>
        /// 返回按钮
        /// </summary>
        /// <param name="strTag">参数,按钮标识</param>
        /// <returns>返回,按钮</returns>
        public ToolBarButton OfButton(string strTag)
        {
            for (int i = 0; i < this.Buttons.Count; i++)
                if (this.Buttons[i].Tag != null && this.Buttons[i].Tag.ToString().Trim() == strTag)
                    return this.Buttons[i];
            // A miss returns a new button that is not on the toolbar, so callers never get null
            // but must check membership themselves.
            return new ToolBarButton();
        }

        /// <summary>
        /// 父类方法的重写
        /// </summary>
        /// <param name="m">参数,Windows消息</param>
        protected override void WndProc(ref Message m)
        {
            // The base paints first so that the border lines drawn below end up on top of its
            // output.
            base.WndProc(ref m);

            if (m.Msg == 0xF)
            {
                switch (m_bottomBorderStyle)
                {
                    case BorderStyle.None:
                        break;

                    case BorderStyle.FixedSingle:
                        using (var g = this.CreateGraphics())  // 防止图像资源报错
                        using (var pen = new Pen(m_bottomBorderColor))
                        {
                            // Draws on the last pixel row; e.g. for Height 24 the line runs along
                            // y=23.
                            g.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
                        }
                        break;

                    case BorderStyle.Fixed3D:
                        using (var g = this.CreateGraphics())
                        using (var pen = new Pen(m_bottomBorderColor))
                        {
                            // The 3D style puts the chosen color one row up and a white line on
                            // the last row, e.g. y=22 and y=23 for Height 24.
                            g.DrawLine(pen, 0, this.Height - 2, this.Width, this.Height - 2);
                            pen.Color = Color.White;
                            g.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Mono 按按钮加入时的图像大小排布按钮, 之后改了图像列表的大小 (设计器代码在后面设置) 不再重排: 建立句柄时重排一次
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Calling the base OnResize makes Mono lay the buttons out again with the image sizes
            // now in effect.
            if (Win32.IsMono) base.OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// 尺寸改变事件
        /// </summary>
        /// <param name="e">参数,事件参数</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
    }
}
