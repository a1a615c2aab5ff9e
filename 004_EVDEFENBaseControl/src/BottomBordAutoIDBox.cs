/*
 * Extends the bottom-border text box with a check box and caption painted at its right edge,
 * switching the field between an automatic value and manual entry. OnLoad measures the caption and
 * places the check-box rectangle. OnSizeChanged keeps that rectangle and the text box width pinned
 * to the right edge, and OnPaint draws the caption and box into it. A mouse press inside the
 * rectangle flips the checked flag and runs CheckedChanged, which locks or unlocks the inner text
 * box, shows the kept value when checked, and raises AutoChecked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// BottomBordAutoIDBox 的摘要说明。
	/// </summary>
	public class BottomBordAutoIDBox : EVDEFEN.BaseControl.BottomBorderTextBoxRoot
	{

		/// <summary>
		/// 设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool m_checked=true;
		private bool m_checkBoxVisible=true;
		/// <summary>
		/// Hit-test and paint area for the caption plus check box. It stays empty until OnLoad
		/// sizes it, so clicks before load hit nothing.
		/// </summary>
		private Rectangle m_checkBoxRectangle = Rectangle.Empty;

		public override BodyBorderStyle BodyBorderStyle
		{
			get
			{
				return base.BodyBorderStyle;
			}
			set
			{
				base.BodyBorderStyle=value;
				base.Invalidate();
				// Re-centres the box vertically for the new style. For example, with a Height of
				// 18 under Normal, Y becomes 18/2-7 = 2. None leaves Y unchanged.
				switch(value)
				{
					case BodyBorderStyle.Normal:
						m_checkBoxRectangle.Y=this.Height/2-7;
						break;
					case BodyBorderStyle.TransparentBottom:
						m_checkBoxRectangle.Y=this.Height/2-8;
						break;
					case BodyBorderStyle.None:
						break;
				}
			}
		}

		public override string Value
		{
			get
			{
				// Reads straight from the inner text box, so typed text is returned even when the
				// base stored value was never updated.
				return WorkTB.Text;
			}
			set
			{
				// Setting the base first stores the value and raises ValueChanged if it differs.
				// The text box is then synced to show it.
				base.Value=value;
				WorkTB.Text=value;
			}
		}


		public bool CheckAutoBox
		{
			get
			{
				return m_checked;
			}
			set
			{
				// This setter changes ReadOnly but leaves Enabled untouched and raises no
				// AutoChecked event, so it behaves differently from a click on the painted box.
				// When unchecking, it copies the kept value in.
				m_checked = value;
				if(value)
				{
					this.WorkTB.ReadOnly=true;
				}
				else
				{
					this.WorkTB.ReadOnly=false;
					if(m_keptValue != null)
					{
						Value=m_keptValue.ToString();
					}
				}
			}
		}

		public bool CheckBoxVisible
		{
			get
			{
				return m_checkBoxVisible;
			}
			set
			{
				m_checkBoxVisible = value;
				if(value == false)
				{
					this.WorkTB.Dock=DockStyle.Fill;
				}
				else
				{
					this.WorkTB.Dock = DockStyle.Left;
					// Reserves room on the right for the check-box area, whose width stays zero
					// until OnLoad measures it.
					this.WorkTB.Width = this.Width - m_checkBoxRectangle.Width;
				}
			}
		}

		public event EventHandler AutoChecked;

		public BottomBordAutoIDBox()
		{
			// 该调用是 Windows.Forms 设计器所必需的。
			InitializeComponent();

			// Docking left instead of the base Fill leaves space at the right edge for the painted
			// check box.
			this.WorkTB.Dock=DockStyle.Left;
		
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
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
		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(374, 16);
			// 
			// BottomBordAutoIDBox
			// 
			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			this.Name = "BottomBordAutoIDBox";
			this.Size = new System.Drawing.Size(376, 18);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Applies the current m_checked state. Unchecked unlocks the text box for typing. Checked
		/// disables it and shows the kept value, or an empty string when none is kept. AutoChecked
		/// subscribers are notified afterwards in both cases.
		/// </summary>
		private void CheckedChanged()
		{
			if(m_checked == false)
			{
				this.WorkTB.ReadOnly=false;
				this.WorkTB.Enabled=true;
			}
			else
			{
				this.WorkTB.ReadOnly=true;
				this.WorkTB.Enabled=false;
				if(m_keptValue != null)
				{
					Value=m_keptValue.ToString();
				}
				else
				{
					Value="";
				}
			}
			if(this.AutoChecked != null)
			{
				this.AutoChecked(this,new EventArgs());
			}
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// Only presses inside the painted area toggle the state. The inner text box also
			// forwards its mouse downs here, in its own coordinates.
			if(m_checkBoxRectangle.Contains(new Point(e.X,e.Y)))
			{
				m_checked = !m_checked;
				Invalidate();
				CheckedChanged();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			Graphics g = CreateGraphics();
			Size fontSize = g.MeasureString("自动编号1",this.Font).ToSize();
			// Width is the measured sample text plus 14 pixels, matching the 14-pixel box OnPaint
			// draws. X then right-aligns the area: a 376-wide control with a 70-pixel area gives X
			// = 306.
			m_checkBoxRectangle.Width = fontSize.Width + 14; ;
			m_checkBoxRectangle.Height = 16 ;
			m_checkBoxRectangle.X = this.Width - m_checkBoxRectangle.Width;
			switch(m_bodyBorderStyle)
			{
				case BodyBorderStyle.Normal:
					m_checkBoxRectangle.Y=this.Height/2-7;
					break;
				case BodyBorderStyle.TransparentBottom:
					m_checkBoxRectangle.Y=this.Height/2-8;
					break;
				default:
					break;
			}
			// The text box ends where the check-box area starts.
			this.WorkTB.Width = m_checkBoxRectangle.Left;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Layout is skipped while the check box is hidden, since the text box is then docked
			// to fill.
			if(this.WorkTB != null &&  this.m_checkBoxVisible)
			{
				m_checkBoxRectangle.X = this.Width - m_checkBoxRectangle.Width;
				this.WorkTB.Width = this.Width - m_checkBoxRectangle.Width;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if(m_checkBoxVisible)
			{
				Graphics g = e.Graphics;

				using(StringFormat strFormat=new StringFormat(StringFormatFlags.NoWrap))
				{
					strFormat.Alignment = StringAlignment.Near;
					strFormat.LineAlignment = StringAlignment.Center;
					strFormat.Trimming=StringTrimming.EllipsisCharacter;
					using(SolidBrush brush=new SolidBrush(this.ForeColor))
					{
						g.DrawString("自动编号",this.Font,brush,m_checkBoxRectangle,strFormat);
					}
					// The 14-pixel box is placed 15 pixels in from the area's right edge and at
					// its top. The caption is drawn left-aligned into the same rectangle.
					ControlPaint.DrawCheckBox(g,m_checkBoxRectangle.Right-15,m_checkBoxRectangle.Y,14,14,(m_checked? ButtonState.Checked : ButtonState.Normal));
				}
			}
		}
	}
}
