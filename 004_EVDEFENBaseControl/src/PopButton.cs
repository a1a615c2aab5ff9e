/*
 * A Label drawn as a flat toolbar-style button. Mouse overrides store the latest MouseState and
 * repaint, and OnPaint chooses a border look and offset from that state. ButtonState Pushed or
 * Checked overrides the mouse state with a pressed look. Images can be drawn through
 * ImageAttributes, and the Image setter can make the top-left pixel's color transparent. The
 * tooltip is created on first use and owned by the components container, so Dispose releases it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace EVDEFEN.BaseControl
{
	public class PopButton:Label
	{
		/// <summary>
		/// Container that owns the tooltip and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// When this is non-null, DrawImage uses the attribute overload, and OnPaint's fallback
		/// branch draws the image again over the Label's own painting.
		/// </summary>
		protected ImageAttributes m_imageAttr = null;
		public ImageAttributes ImageAttribute
		{
			set
			{
				m_imageAttr=value;
			}
			get
			{
				return m_imageAttr;
			}
		}
		/// <summary>
		/// Records the latest mouse event; MouseLeave and None both paint through the default
		/// branch.
		/// </summary>
		enum MouseState { None = 0, MouseEnter = 1, MouseDown = 2, MouseUp = 3, MouseLeave = 4 };
		MouseState m_state = MouseState.None;
		System.Windows.Forms.ButtonState m_buttonState = System.Windows.Forms.ButtonState.Flat;
		public PopButton()
		{
			components = new System.ComponentModel.Container();
			this.TextAlign = ContentAlignment.MiddleCenter;
		}
		protected	override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// 鼠标拖动
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool Dragable
		{
			get
			{
				return m_state == PopButton.MouseState.MouseDown;
			}
		}
		[System.ComponentModel.DefaultValue(System.Windows.Forms.ButtonState.Flat),
		System.ComponentModel.Category("外观"),
		System.ComponentModel.Description("用户定义的边框样式,如果用户未定义则有系统处理边框样式"),
		System.ComponentModel.Browsable(true)
		]
		public System.Windows.Forms.ButtonState ButtonState
		{
			get { return m_buttonState; }
			set 
			{
				if(m_buttonState != value)
				{
					m_buttonState = value;
					this.Invalidate();
				}
			}
		}
		bool m_transparentImg = true;
		/// <summary>
		/// 用图片中与左上角相同的颜色决定图片的那个颜色是透明的,
		/// 主要用于在设置Image属性的时候自动修改背景为透明
		/// </summary>
		public bool TransparentImg
		{
			set
			{
				this.m_transparentImg = value;
				if (this.m_transparentImg)
				{
					MakeImageTransparent(Color.Transparent);
				}
			}
			get
			{
				return this.m_transparentImg;
			}
		}
		/// <summary>
		/// 设置需要绘制的图像，自动根据设置修改透明属性
		/// </summary>
		public new Image Image
		{
			set
			{
				base.Image = value;
				if (this.m_transparentImg)
				{
					MakeImageTransparent(Color.Transparent);
				}
			}
			get
			{
				return base.Image;
			}
		}
		private void MakeImageTransparent(Color transparentColor)
		{
			Image img = base.Image;
			if (img != null)
			{
				Bitmap bfp = new Bitmap(img);
				// Color.Transparent is treated as "use the top-left pixel". The change is applied
				// to a Bitmap copy that replaces base.Image, so each call makes a new copy.
				bfp.MakeTransparent(transparentColor == Color.Transparent ? bfp.GetPixel(0, 0) : transparentColor);
				base.Image = bfp;
			}
		}
		private System.Windows.Forms.ToolTip m_toolTip;
		private string m_ToolTipText;
		/// <summary>
		/// 设置ToolTip显示的内容
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("提示信息")]
		[System.ComponentModel.Category("行为")]
		public string ToolTipText
		{
			set
			{
				if (m_ToolTipText != value)
				{
					if (m_toolTip == null)
					{
						// The tooltip is created on the first assignment of a different value and
						// added to components, so it is disposed with the control.
						m_toolTip = new ToolTip(this.components);
					}
					m_ToolTipText = value;
					m_toolTip.SetToolTip(this, value);
				}
			}
			get
			{
				return m_ToolTipText;
			}
		}
		/// <summary>
		/// dx and dy shift the image; OnPaint passes 1 for the mouse-down state so the image
		/// appears to sink.
		/// </summary>
		private void DrawImage(Graphics g, int dx, int dy)
		{
			if (this.Image == null)
				return;
			int xmargin = 0;
			int ymargin = 0;
			Size imgSize = this.Image.Size;
			//finding x/y to draw to
			switch (this.ImageAlign)
			{
				case ContentAlignment.TopLeft:
					xmargin = 1 + dx;
					ymargin = 1 + dy;
					break;
				case ContentAlignment.TopCenter:
					xmargin = dx + this.Width / 2 - imgSize.Width / 2;
					ymargin = 1 + dy;
					break;
				case ContentAlignment.TopRight:
					xmargin = dx + this.Width - imgSize.Width;
					ymargin = 1 + dy;
					break;
				case ContentAlignment.MiddleLeft:
					xmargin = 1 + dx;
					ymargin = dy + this.Height / 2 - imgSize.Height / 2;
					break;
				// Example: Width 40, Height 24, a 16 by 16 image, dx 0: x is 20 - 8 = 12 and y is
				// 12 - 8 = 4.
				case ContentAlignment.MiddleCenter:
					xmargin = dx + this.Width / 2 - imgSize.Width / 2;
					ymargin = dy + this.Height / 2 - imgSize.Height / 2;
					break;
				case ContentAlignment.MiddleRight:
					xmargin = dx + this.Width - imgSize.Width;
					ymargin = dy + this.Height / 2 - imgSize.Height / 2;
					break;
				case ContentAlignment.BottomLeft:
					xmargin = 1 + dx;
					ymargin = dy + this.Height - imgSize.Height;
					break;
				case ContentAlignment.BottomCenter:
					xmargin = dx + this.Width / 2 - imgSize.Width / 2;
					ymargin = dy + this.Height - imgSize.Height;
					break;
				case ContentAlignment.BottomRight:
					xmargin = dx + this.Width - imgSize.Width;
					ymargin = dy + this.Height - imgSize.Height;
					break;
			}
			if (m_imageAttr == null)
			{
				g.DrawImage(Image, new Rectangle(xmargin, ymargin, imgSize.Width, imgSize.Height));
			}
			else
			{
				// The three points give the upper-left, upper-right and lower-left corners of the
				// destination. They are offset by a further 1 pixel, or 2 when shifted.
				Point[] points = new Point[3];
				points[0].X = xmargin + ( (dx > 0) ? 2 : 1);
				points[0].Y = ymargin + ( (dy > 0) ? 2 : 1);
				points[1].X = points[0].X + Image.Width;
				points[1].Y = points[0].Y;
				points[2].X = points[0].X;
				points[2].Y = points[1].Y + Image.Height;
				g.DrawImage(Image, points, new Rectangle(0, 0, imgSize.Width, imgSize.Height),
					GraphicsUnit.Pixel, m_imageAttr);
			}
		}
		private void DrawText(Graphics g, int dx, int dy)
		{
			if (this.Text.Trim() == "")
				return;
			using (StringFormat sf = new StringFormat())
			{
				using (SolidBrush sb = new SolidBrush(this.ForeColor))
				{
					int xmargin = 0;
					int ymargin = 0;
					// The 3 added to dx gives the text left padding.
					dx = dx + 3;
					// Measures Text with one extra character, limited to the control width, so the
					// box is a little wider than the text itself.
					Size txtSize = (g.MeasureString(this.Text + "1", this.Font, this.Width)).ToSize();
					sf.Trimming = StringTrimming.EllipsisCharacter;
					switch (this.TextAlign)
					{
						case ContentAlignment.TopLeft:
							xmargin = dx;
							ymargin = 2 + dy;
							break;
						case ContentAlignment.TopCenter:
							xmargin = dx + this.Width / 2 - txtSize.Width / 2;
							ymargin = dy;
							break;
						case ContentAlignment.TopRight:
							xmargin = dx + this.Width - txtSize.Width;
							ymargin = dy;
							break;
						case ContentAlignment.MiddleLeft:
							xmargin = dx;
							ymargin = dy + this.Height / 2 - txtSize.Height / 2;
							break;
						// Example: Width 80, Height 24, measured 30 by 14, dx 0 (3 after padding):
						// x is 3 + 40 - 15 = 28 and y is 12 - 7 = 5.
						case ContentAlignment.MiddleCenter:
							xmargin = dx + this.Width / 2 - txtSize.Width / 2;
							ymargin = dy + this.Height / 2 - txtSize.Height / 2;
							break;
						case ContentAlignment.MiddleRight:
							xmargin = dx + this.Width - txtSize.Width;
							ymargin = dy + this.Height / 2 - txtSize.Height / 2;
							break;
						case ContentAlignment.BottomLeft:
							xmargin = dx;
							ymargin = dy + this.Height - txtSize.Height;
							break;
						case ContentAlignment.BottomCenter:
							xmargin = dx + this.Width / 2 - txtSize.Width / 2;
							ymargin = dy + this.Height - txtSize.Height;
							break;
						case ContentAlignment.BottomRight:
							xmargin = dx + this.Width - txtSize.Width;
							ymargin = dy + this.Height - txtSize.Height;
							break;
					}
					Point pt = new Point(xmargin, ymargin);
					Rectangle strRect = new Rectangle(pt, txtSize);
					// Near alignment is used because the position was already computed by hand;
					// text that overflows the box ends with an ellipsis.
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					g.DrawString(this.Text, this.Font, sb, strRect, sf);
				}
			}
		}

		/// <summary>
		/// Draws the pressed look with no offset: dark left and top edges and white right and
		/// bottom edges, which gives a sunken border.
		/// </summary>
		private void DrawPushedState(Graphics g)
		{
			int lineStyle = 1;
			Color darkcolor = Color.Empty;
			Color lightcolor = Color.Empty;
			ButtonBorderStyle style = ButtonBorderStyle.None;
			style = ButtonBorderStyle.Inset;
			darkcolor = SystemColors.ControlDark;
			lightcolor =Color.White ;
			//绘制选中时的样式
			Clear(g);
			DrawImage(g,0,0);
			DrawText(g,0,0);
			// DrawBorder takes its colors in left, top, right, bottom order.
			ControlPaint.DrawBorder(g,this.ClientRectangle,darkcolor,lineStyle,style,darkcolor,lineStyle,style,lightcolor,lineStyle,style,lightcolor,lineStyle,style);
		}
		private void Clear(Graphics g)
		{
			// ResizeRedraw is set on every clear, so a resize repaints the whole control.
			this.SetStyle(ControlStyles.ResizeRedraw, true);//重绘
			using (SolidBrush tempBush = new SolidBrush(this.BackColor))
			{
				//清除光标留下的痕迹
				g.FillRectangle(tempBush,this.DisplayRectangle);
			}
		}
		protected override void OnMouseEnter( EventArgs e )
		{
			if( !IsDisposed )
			{
				base.OnMouseEnter( e );
				m_state = MouseState.MouseEnter;
				this.Invalidate();
			}
		}

		protected override void OnMouseDown( MouseEventArgs e )
		{
			if( !IsDisposed )
			{
				base.OnMouseDown( e );				
				m_state = MouseState.MouseDown;
				this.Invalidate	();
			}
		}
		protected override void OnMouseUp( MouseEventArgs e )
		{
			if( !IsDisposed )
			{
				base.OnMouseUp( e );
				// If the control still has mouse capture, the raised MouseUp look is kept;
				// otherwise the state returns to None.
				if (Capture)
				{
					m_state = MouseState.MouseUp;
					this.Invalidate	();
				}
				else
				{
					m_state = MouseState.None;					
					this.Invalidate	();
				}
			}
		}
		protected override void OnMouseLeave( EventArgs e )
		{
			if( !IsDisposed )
			{
				base.OnMouseLeave( e );
				m_state = MouseState.MouseLeave;
				this.BorderStyle=BorderStyle.None;
				// Refresh paints at once instead of waiting for the queued paint that Invalidate
				// would cause.
				this.Refresh();
				
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{			
			Graphics g = e.Graphics;
			int lineStyle ;
			Color darkcolor = Color.Empty;
			Color lightcolor = Color.Empty;
			ButtonBorderStyle style = ButtonBorderStyle.None;

			// Pushed and Checked return early, so the mouse state has no effect on them.
			if ((m_buttonState == ButtonState.Pushed) || (m_buttonState == ButtonState.Checked))
			{
				this.DrawPushedState(g);
				return;
			}
			lineStyle =1;			
			darkcolor = Color.Empty;
			lightcolor = Color.Empty;
			style = ButtonBorderStyle.None;
			switch (m_state)
			{
				case MouseState.MouseEnter:
					style = ButtonBorderStyle.Inset;
					lightcolor = Color.White ;
					darkcolor = SystemColors.ControlDark;
					Clear(g);
					DrawImage(g,0,0);
					DrawText(g,0,0);
					// White left and top edges with dark right and bottom edges make the border
					// look raised.
					ControlPaint.DrawBorder(g,this.ClientRectangle,lightcolor,lineStyle,style,lightcolor,lineStyle,style ,
						darkcolor,lineStyle,style ,darkcolor,lineStyle,style );
	
					break;
				case MouseState.MouseDown:
					style = ButtonBorderStyle.Inset;
					darkcolor = SystemColors.ControlDark;
					lightcolor = Color.White ;
					Clear(g);
					// The 1-pixel shift and the reversed colors make the button look sunken while
					// the mouse is down.
					DrawImage(g,1,1);
					DrawText(g,1,1);
					ControlPaint.DrawBorder(g,this.ClientRectangle,darkcolor,lineStyle,style,darkcolor,lineStyle,style ,
						lightcolor,lineStyle,style ,lightcolor,lineStyle,style );
					break;
				case MouseState.MouseUp:
					style = ButtonBorderStyle.Inset;
					lightcolor = Color.White ;
					darkcolor = SystemColors.ControlDark;
					Clear(g);
					DrawImage(g,0,0);
					DrawText(g,0,0);
					ControlPaint.DrawBorder(g,this.ClientRectangle,lightcolor,lineStyle,style,lightcolor,lineStyle,style ,
						darkcolor,lineStyle,style ,darkcolor,lineStyle,style );
					break;
				case MouseState.MouseLeave:
				default:
					// When the mouse is away, Normal still draws a raised border. Flat and other
					// values fall back to the Label's painting, and the image is drawn again when
					// attributes are set.
					switch (this.m_buttonState)
					{
						case ButtonState.Normal:
							style = ButtonBorderStyle.Inset;
							lightcolor = Color.White;
							darkcolor = SystemColors.ControlDark;
							Clear(g);
							DrawImage(g, 0, 0);
							DrawText(g, 0, 0);
							ControlPaint.DrawBorder(g, this.ClientRectangle, lightcolor, lineStyle, style, lightcolor, lineStyle, style,
								darkcolor, lineStyle, style, darkcolor, lineStyle, style);
							break;
						default:
							base.OnPaint(e);
							if (m_imageAttr != null)
							{
								DrawImage(g, 0, 0);
							}
							break;
					}
					break;
			}
		}
		
	}
}
