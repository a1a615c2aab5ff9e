/*
 * Bordered input control that hosts a borderless CpTextBox (WorkTB) inside itself and draws its
 * own frame. The constructor builds WorkTB through the virtual CreateComponent and sets one-pixel
 * padding. It also forwards WorkTB's mouse, click and double-click events to the host's own On
 * methods, so subclasses can override them. Text, Font and ReadOnly are routed to WorkTB, and each
 * text change runs the varchar length check before TextChanged is raised again. The first paint,
 * or any resize after creation, calls LayoutInit to reapply the border style. OnPaint then draws
 * either a full rectangle or only a bottom line in the border colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// BottomBorderTextBoxRoot 的摘要说明。
	/// </summary>
	public class BottomBorderTextBoxRoot : EVDEFEN.BaseControl.BottomBorderRoot
	{
		/// <summary>
		/// 工作的TextBox控件
		/// </summary>
		protected CpTextBox WorkTB;
		/// <summary>
		/// 设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		/// <summary>
		/// True until the first paint runs LayoutInit. A resize also clears it.
		/// </summary>
		protected internal bool m_paint=true;

		public override BodyBorderStyle BodyBorderStyle
		{
			get
			{
				return base.BodyBorderStyle;
			}
			set
			{
				// Writes the field directly rather than through the base setter. None gives a
				// fixed height of 16 with no padding. Normal keeps any height above 32 and
				// otherwise uses 18, so 40 stays 40 and 25 becomes 18. TransparentBottom gives a
				// height of 16, keeps only the bottom padding and uses a transparent background.
				m_bodyBorderStyle=value;
				switch(value)
				{
					case BodyBorderStyle.None:
						this.Height=16;
						this.DockPadding.All=0;
						break;
					case BodyBorderStyle.Normal:
						this.Height = (this.Height>32? this.Height : 18);
						if(m_defaultBorderColor)
						{
							m_boderColor=System.Drawing.Color.FromArgb(0,0,254);
						}
						break;
					case BodyBorderStyle.TransparentBottom:
						//下划线的式样
						this.Height = 16;
						this.DockPadding.Top = 0;
						this.DockPadding.Left = 0;
						this.DockPadding.Right = 0;
						this.BackColor=System.Drawing.Color.Transparent;
						if(m_defaultBorderColor)
						{
							m_boderColor=System.Drawing.SystemColors.InactiveCaption;
						}
						break;
				}
			}
		}


		[Browsable(true)]
		[Description("是否只读")]
		[Category("行为")]
		[DefaultValue(false)]
		public override bool ReadOnly
		{
			get{return WorkTB.ReadOnly;}
			set{WorkTB.ReadOnly=value;}
		}
		

		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font=value;
				WorkTB.Font=value;
			}
		}


		public override string Text
		{
			get
			{
				// Text lives in WorkTB, not in the base control, and is separate from Value.
				return WorkTB.Text;
			}
			set
			{
				this.WorkTB.Text=value;
			}
		}

		public System.Windows.Forms.TextBox TextBox
		{
			get
			{
				if(this.WorkTB != null)
				{
					return this.WorkTB;
				}
				return null;
			}
		}

		public BottomBorderTextBoxRoot()
		{
			// 该调用是 Windows.Forms 设计器所必需的。
			InitializeComponent();
			this.DockPadding.Top=1;
			this.DockPadding.Left=1;
			this.DockPadding.Bottom=1;
			this.DockPadding.Right=1;

			WorkTB.LostFocus+=new EventHandler(WorkTB_LostFocus);
			WorkTB.TextChanged+=new EventHandler(WorkTB_TextChanged);
			// Fill is the default docking; the auto-ID subclass re-docks WorkTB to the left after
			// construction.
			WorkTB.Dock=System.Windows.Forms.DockStyle.Fill;
			WorkTB.MouseDown+=new MouseEventHandler(WorkTB_MouseDown);
			WorkTB.MouseUp+=new MouseEventHandler(WorkTB_MouseUp);
			WorkTB.Click += new EventHandler(WorkTB_Click);
			WorkTB.DoubleClick+=new EventHandler(WorkTB_DoubleClick);
	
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
			this.CreateComponent();
		}
		#endregion

		protected virtual void CreateComponent()
		{
			// Virtual so a subclass can build the inner text box differently. It runs inside the
			// base constructor, before any subclass constructor body.
			this.WorkTB = new EVDEFEN.BaseControl.CpTextBox();

			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.WorkTB.Location = new System.Drawing.Point(0, 0);
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(406, 18);
			this.WorkTB.TabIndex = 0;
			this.WorkTB.Text = "";
			// 
			// BottomBorderRoot
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.WorkTB});
			this.Name = "BottomBorderRoot";
			this.Size = new System.Drawing.Size(408, 20);
			this.ResumeLayout(false);

		}
		
		protected virtual void CheckChangedText(EventArgs e)
		{
			if(this.DataType=="varchar")
			{
				int curTextLen=WorkTB.Text.Trim().Length;
				// Only the varchar type with a positive MaxTextLen is checked. The trimmed length
				// is compared but the untrimmed text is cut: with a limit of 5, "abcdefg" shows a
				// message and leaves "abcde" with the caret at the end. Assigning the cut text
				// raises TextChanged again, which then passes the check.
				if(curTextLen > 0 && curTextLen > maxTextLen && maxTextLen > 0)
				{
					MessageBox.Show("输入字符串超过数据容量！","提示！",MessageBoxButtons.OK,MessageBoxIcon.Information);
					WorkTB.Text=WorkTB.Text.Substring(0,maxTextLen);
					WorkTB.SelectionStart=WorkTB.Text.Length;
					WorkTB.Focus();
				}
			}
		}
		
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
			if(m_paint)
			{
				LayoutInit();
				m_paint=false;
			}
			using (System.Drawing.Pen pen=new System.Drawing.Pen(m_boderColor,1.0f))
			{
				switch(this.m_bodyBorderStyle)
				{
					case BodyBorderStyle.Normal:
						e.Graphics.DrawRectangle(pen,new Rectangle(0,0,this.Width-1,this.Height-1));
						break;
					case BodyBorderStyle.TransparentBottom:
						// The bottom line is drawn only when the control has room for it.
						if(this.Width > 2 && this.Height > 1)
						{
							e.Graphics.DrawLine(pen,0,this.Height-1,this.Width,this.Height-1);
						}
						break;
					default:
						break;
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Resizes before the control is created are skipped entirely, including the base
			// OnResize, so LayoutInit does not run during construction.
			if(Created==false) return;
			base.OnResize (e);
			LayoutInit();
			m_paint = false;
		}

		

		private void WorkTB_LostFocus(object sender, EventArgs e)
		{
			// Repaints at once so the border is redrawn when focus leaves the text box.
			this.Refresh();
			
		}

		private void WorkTB_TextChanged(object sender, EventArgs e)
		{
			// The length check runs before TextChanged is raised on the host, so subscribers see
			// the truncated text.
			CheckChangedText(e);
			//重新触发事件
			this.OnTextChanged (e);
		}

		private void WorkTB_MouseDown(object sender, MouseEventArgs e)
		{
			// Re-raised with the text box's coordinates, not translated into the host's.
			this.OnMouseDown(e);
		}

		private void WorkTB_MouseUp(object sender, MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}

		private void WorkTB_DoubleClick(object sender, EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		private void WorkTB_Click(object sender, EventArgs e)
		{
			this.OnClick(e);
		}


	}
}
