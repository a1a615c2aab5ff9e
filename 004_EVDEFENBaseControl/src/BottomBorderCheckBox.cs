/*
 * Draws a flat check box with a caption inside the bottom-border control and toggles it on mouse
 * clicks. OnPaint draws both parts and records the clickable area in m_rect. OnMouseUp uses that
 * area to decide whether a release toggles the box, and Caption resets it so it is measured again
 * on the next paint. Checked and the string Value ("1" or "0") read and write the same m_checked
 * flag, and they repaint only when the flag really changes.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public class BottomBorderCheckBox : EVDEFEN.BaseControl.BottomBorderRoot
	{
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Side of the square box in pixels; the caption is drawn two pixels to its right.
        /// </summary>
        private const int CHECKBOX_SIZE=14;
		
		/// <summary>
		/// Clickable area from the last paint. It is Empty before the first paint and after each
		/// caption change, and since its Right is then 0, no click toggles the box until the next
		/// paint.
		/// </summary>
		private Rectangle	m_rect=Rectangle.Empty;
		private bool		m_checked=false;

		public bool Checked
		{
			get{return m_checked;}
			set
			{
                if (m_checked!=value)
                {
                    m_checked=value;
                    Invalidate();
                }
			}
		}

        public override BodyBorderStyle BodyBorderStyle
        {
            get { return m_bodyBorderStyle; }
            set
            {
                m_bodyBorderStyle = value;
                // Styles without a case here are only stored and leave size and colours unchanged.
                switch (value)
                {
                    case BodyBorderStyle.Normal:
                        // A control taller than 32 keeps its height and any other becomes 18: 40
                        // stays 40, 24 becomes 18. The border colour is replaced only while
                        // m_defaultBorderColor is set, so a colour chosen elsewhere is kept.
                        Height = Height > 32 ? Height : 18;
                        BackColor = Color.Transparent;
                        if (m_defaultBorderColor)
                        {
                            m_boderColor = Color.FromArgb(0, 0, 254);
                        }
                        break;
                    case BodyBorderStyle.TransparentBottom:
                        Height = 16;
                        DockPadding.Top = 0;
                        DockPadding.Left = 0;
                        DockPadding.Right = 0;
                        BackColor = Color.Transparent;
                        if (m_defaultBorderColor)
                        {
                            m_boderColor = SystemColors.InactiveCaption;
                        }
                        break;
                }
            }
        }

        public BottomBorderCheckBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
		}
		public BottomBorderCheckBox(string strCaption):this()
		{
			Caption=strCaption;
		}

		// 清理所有正在使用的资源。
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        public string Caption
        {
            get { return base.Text; }
            set
            {
                // Caption writes base.Text directly because the Text override below discards
                // assigned values; clearing m_rect makes the next OnPaint measure the new caption.
                if (base.Text != value)
                {
                    base.Text = value;
                    m_rect = Rectangle.Empty;
                }
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                
            }
        }

        public override string Value
        {
            get
            {
                if (m_checked) return "1";
                return "0";
            }
            set
            {
                // Only "True" and "1" check the box; "0", "False", an empty string or null all
                // uncheck it.
                if (value == "True" || value == "1")
                {
                    if (!m_checked)
                    {
                        m_checked = true;
                        Invalidate();
                    }
                }
                else
                {
                    if(m_checked)
                    {
                        m_checked = false;
                        Invalidate();
                    }
                }
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // 绘制复选框和标题, 并记下可单击的区域
            int left = DockPadding.Left + 1;
            SizeF size = e.Graphics.MeasureString(Caption, Font);
            // The box is centred vertically: with Height 18 it starts at y = (18 - 14) / 2 = 2.
            // ButtonState.Flat is always used, and Checked is added only while the box is checked.
            ControlPaint.DrawCheckBox(e.Graphics, left, (Height - CHECKBOX_SIZE) / 2, CHECKBOX_SIZE, CHECKBOX_SIZE, m_checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Caption, Font, brush, left + CHECKBOX_SIZE + 2, (Height - size.Height) / 2);
            }
            // The clickable width covers the box, the gap and the measured caption: a caption 40.6
            // pixels wide gives 14 + 2 + 40 = 56 pixels, starting at left.
            m_rect = new Rectangle(left, 0, CHECKBOX_SIZE + 2 + (int)size.Width, Height);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only X is tested, so a release at any height between the left padding and the
            // caption's end toggles the box; this path sets m_checked directly instead of going
            // through Checked.
            if (e.X > base.DockPadding.Left && e.X < m_rect.Right)
            {
                m_checked = !m_checked;
                Invalidate();
            }
        }
	}
}
