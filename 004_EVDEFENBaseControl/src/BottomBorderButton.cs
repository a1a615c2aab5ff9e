/*
 * A WinForms button that draws its own one-pixel border to match the mouse state. The mouse
 * handlers set a private state flag and invalidate, and OnPaint lets the base button paint before
 * DrawBorder picks colours and style from that flag. While KeepState is true the handlers leave
 * the flag alone, so the border stays frozen. The tooltip and image transparency are applied
 * through property setters, and the tooltip is owned by the components container that Dispose
 * releases.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// BottomBorderButton 按鼠标状态绘制边框的按钮类
	/// </summary>
	public class BottomBorderButton : Button
	{
		private IContainer components;
		private ToolTip m_toolTip;
		private Color m_ImageTransparent;
		private string m_ToolTipText;

		#region 按纽属性字段
		/// <summary>
		/// Border states: None when idle, Press while the mouse is held down, and Hover after the
		/// mouse enters or is released.
		/// </summary>
		private enum ButtonFlags
		{
			None=0,
			Press=1,
			Hover=2
		}
		
		private ButtonFlags ButtonFlag=ButtonFlags.None;
		private Color m_moveOnborderColor = Color.GreenYellow;
		protected string m_id="";							// 按钮对应的编号
		protected bool m_borderVisible  = true;				// 边框是否可见
		protected bool m_keepState      = false;			// 按钮状态保持，如果为true,不作按钮的状态变换
		#endregion
		public BottomBorderButton()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.StandardDoubleClick | ControlStyles.Selectable,false);
			// UserPaint with double buffering lets the border be drawn over the base painting
			// without flicker, and ResizeRedraw repaints so the border follows the new client
			// rectangle.
			SetStyle(	ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,true);
			this.FlatStyle = FlatStyle.Popup;
			m_ImageTransparent = System.Drawing.Color.Empty;
			m_toolTip = null;
			components = new System.ComponentModel.Container();
		}
		protected override void Dispose( bool disposing )
		{	
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region 按纽属性
		/// <summary>
		/// 鼠标移到按纽上时，按纽呈现的边框的颜色
		/// </summary>
		[Category("背景"), 
			Description("鼠标移到按纽上时，按纽呈现的边框"),
			Browsable(true)]
		public Color MoveOnBorderColor
		{
			get{return m_moveOnborderColor;}
			set{m_moveOnborderColor=value;}
		}

		/// <summary>
		/// Copies the current Image into a new Bitmap, makes the given colour transparent and swaps
		/// it in. It does nothing when Image is null, so an image assigned later is not processed.
		/// </summary>
		private void MakeImageTransparent(Color transparentColor)
		{
			Image img = this.Image;
			if(img != null)
			{
				Bitmap bp = new Bitmap(img);
				bp.MakeTransparent(transparentColor);
				this.Image = bp;

			}
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(!m_keepState)
			{
				ButtonFlag = ButtonFlags.Press;
				base.Invalidate();
			}
			base.OnMouseDown (e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if( !m_keepState)
			{
				// The pointer is still over the button after release, so the state returns to
				// Hover, and it only repaints when the state actually changes.
				if(ButtonFlag != ButtonFlags.Hover)
				{
					ButtonFlag = ButtonFlags.Hover;
					base.Invalidate();
				}
			}
			base.OnMouseUp (e);
		}
		protected override void OnMouseLeave(System.EventArgs e)
		{
			if( !m_keepState)
			{
				if(ButtonFlag != ButtonFlags.None)
				{
					ButtonFlag = ButtonFlags.None;
					base.Invalidate();
				}
			}
			base.OnMouseLeave (e);
		}
		protected override void OnMouseEnter(System.EventArgs e)
		{
			if( !m_keepState)
			{
				ButtonFlag = ButtonFlags.Hover;
				base.Invalidate();
			}
			base.OnMouseEnter(e);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			DrawBorder(e.Graphics);
		}
		private void DrawBorder(System.Drawing.Graphics g)
		{
			ButtonBorderStyle style = ButtonBorderStyle.None;
			int size = 1;
			Color lineUpLeft = Color.Empty;
			Color lineDownRight = Color.Empty;
			// If the border is hidden in the None state, it is painted in BackColor and blends in.
			// Press uses Inset with BackColor, so ControlPaint shades it to look sunken.
			switch (ButtonFlag)
			{
				case ButtonFlags.None:
					style = ButtonBorderStyle.Solid;
					if(m_borderVisible)
					{
						lineUpLeft = System.Drawing.SystemColors.ControlDark;
						lineDownRight = System.Drawing.SystemColors.ControlDark;
					}
					else
					{
						lineUpLeft = this.BackColor;
						lineDownRight = this.BackColor;
					}
					break;
				case ButtonFlags.Hover:
					style = ButtonBorderStyle.Solid;
					lineUpLeft = m_moveOnborderColor;
					lineDownRight = m_moveOnborderColor;
					break;
				case ButtonFlags.Press:
					style = ButtonBorderStyle.Inset;
					lineUpLeft = this.BackColor;
					lineDownRight = this.BackColor;
					break;
				default:
					break;
			};
				
			// Inflating by 0,0 leaves the client rectangle unchanged, and each of the four sides
			// is drawn 1 pixel wide.
			ControlPaint.DrawBorder(g , System.Drawing.Rectangle.Inflate(this.ClientRectangle , 0 , 0),
				lineUpLeft ,size ,style, /*上的模样*/ lineUpLeft ,size ,style,
				lineDownRight ,size ,style, /*右的模样*/ lineDownRight,size ,style);

		}
		[Category("外观"),
			DefaultValue(typeof(Color),"Empty"),
			Description("使图象颜色与容器颜色一致的颜色"),
			Browsable(true)]
		public Color ImageTransparent
		{
			get{return m_ImageTransparent;}
			set
			{
				// Assigning the same colour again does not reprocess an image set after the first
				// assignment.
				if(m_ImageTransparent != value)
				{
					m_ImageTransparent = value;
					MakeImageTransparent(value);
				}
			}
		}

		/// <summary>
		/// 按钮对应的编号
		/// </summary>
		public string ID
		{
			get{return m_id;}
			set{m_id = value;}
		}
		[Category("行为"),
			DefaultValue(""),
			Description("提示信息"),
			Browsable(true)]
		public string ToolTipText
		{
			get
				{
					return m_ToolTipText;
				}
			set
				{
					if(m_ToolTipText != value)
					{
						// The ToolTip is created on the first text change and added to components,
						// so Dispose releases it together with the button.
						if(m_toolTip == null)
						{
							m_toolTip = new ToolTip(this.components);
						}
						m_ToolTipText = value;
						m_toolTip.SetToolTip(this,value);
					}
				}
		}
		/// <summary>
		/// 边框是否可见
		/// </summary>
		public bool BoderVisible
		{
			get{return m_borderVisible;}
			set{m_borderVisible = value;}
		}
		/// <summary>
		/// 按钮状态保持，如果为true,不作按钮的状态变换
		/// </summary>
		public bool KeepState
		{
			get{return m_keepState;}
			set
			{
				// Setting this to true freezes whatever state is current. Setting it to false
				// resets the state to None and repaints.
				m_keepState = value;
				if(!value)
				{
					ButtonFlag = ButtonFlags.None;
					base.Invalidate();
				}
			}
			
		}
		#endregion
		protected override Size DefaultSize
		{
			get
			{
				// Size a new button gets when none is set: 60 by 23 pixels.
				return new Size(60,23);
			}
		}
	}
}
