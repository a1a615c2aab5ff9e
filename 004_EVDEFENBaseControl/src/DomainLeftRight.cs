/*
 * Shows one item of a list at a time inside a sunken border and steps through the list with left
 * and right arrow buttons. The selection is kept as an index plus the cached text of that item.
 * Every path that moves it (the SelectedIndex and Text setters and both button clicks) updates
 * both values, repaints, and raises SelectedIndexChanged. Callers fill the list through Items.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 用于显示实体属性值的领域选择控件
	/// </summary>
	public class DomainLeftRight : System.Windows.Forms.UserControl
	{
		#region 事件定义

		public event EventHandler SelectedIndexChanged;

		#endregion

		#region 属性方法
		public int SelectedIndex
		{
			get{return m_selectedIndex;}
			set
			{
				// Out-of-range values, including -1, are ignored without an event, so this setter
				// cannot clear the selection. Setting the current index again still raises the
				// event.
				if(value>=0 && value<m_data.Count)
				{
					m_selectedIndex = value;
					m_text = m_data[m_selectedIndex].ToString();
					this.Invalidate();
					OnSelectedIndexChanged();
				}
			}
		}

		public string Text
		{
			get{return m_text;}
			set
			{
				// Items are matched by their ToString text and the first equal item wins. A value
				// that matches no item leaves the index and text unchanged.
				for(int i=0;i<m_data.Count;i++)
				{
					if(m_data[i].ToString() == value)
					{
						m_text = value;
						m_selectedIndex = i;
						this.Invalidate();
						OnSelectedIndexChanged();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the list field itself, so callers add items directly. Changing it does not
		/// repaint or adjust m_selectedIndex.
		/// </summary>
		public ArrayList Items
		{
			get{return m_data;}
		}

		#endregion
		ArrayList m_data;
		int m_selectedIndex;
		string m_text;
		private PopButton LeftButton;
		private PopButton RightButton;

		private System.ComponentModel.Container components;

		public DomainLeftRight()
		{
			//
			// 必需的设计器支持
			//

			m_data=null;
			// -1 means nothing is selected. From here the left button does nothing, and the first
			// right click selects item 0 if the list has items.
			m_selectedIndex = -1;
			m_text="";
			InitializeComponent();

			// ResizeRedraw is set because the text is centred and must move on resize.
			// DoubleBuffer avoids flicker.
			this.SetStyle(ControlStyles.ResizeRedraw|ControlStyles.UserPaint|ControlStyles.DoubleBuffer, true);
			// Until the first selection, the control shows the current year rather than an item.
			m_text = System.DateTime.Now.Year.ToString();
			m_data = new ArrayList();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DomainLeftRight));
			this.LeftButton = new PopButton();
			this.RightButton = new PopButton();
			this.SuspendLayout();
			// 
			// LeftButton
			// 
			this.LeftButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("LeftButton.Image")));
			this.LeftButton.Location = new System.Drawing.Point(1, 1);
			this.LeftButton.Name = "LeftButton";
			this.LeftButton.Size = new System.Drawing.Size(10, 14);
			this.LeftButton.TabIndex = 0;
			this.LeftButton.ToolTipText = null;
			this.LeftButton.TransparentImg = true;
			this.LeftButton.Click += new System.EventHandler(this.LeftButton_Click);
			// 
			// RightButton
			// 
			this.RightButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.RightButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("RightButton.Image")));
			this.RightButton.Location = new System.Drawing.Point(45, 1);
			this.RightButton.Name = "RightButton";
			this.RightButton.Size = new System.Drawing.Size(10, 14);
			this.RightButton.TabIndex = 1;
			this.RightButton.ToolTipText = null;
			this.RightButton.TransparentImg = true;
			this.RightButton.Click += new System.EventHandler(this.RightButton_Click);
			// 
			// DomainLeftRight
			// 
			this.Controls.Add(this.RightButton);
			this.Controls.Add(this.LeftButton);
			this.DockPadding.All = 1;
			this.Name = "DomainLeftRight";
			this.Size = new System.Drawing.Size(56, 16);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 触发当前选项改变事件
		/// </summary>
		protected void OnSelectedIndexChanged()
		{
			if (this.SelectedIndexChanged != null)
			{
				this.SelectedIndexChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// 绘制控件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics gh = e.Graphics;
			//画边框线
			ControlPaint.DrawBorder3D(gh,this.ClientRectangle,Border3DStyle.SunkenOuter);

			//绘制文本
      StringFormat strFormat = new StringFormat();
      strFormat.Alignment = StringAlignment.Center;
      strFormat.LineAlignment = StringAlignment.Center;
			using(SolidBrush BrushGrid = new SolidBrush(this.ForeColor))
			{
				//计算单元格宽度
				Size strSize = gh.MeasureString(this.Text+"1",this.Font).ToSize();
				//字符串写入位置坐标
				Point pos = new Point((this.Width/2)-(strSize.Width/2),(this.Height/2)-(strSize.Height/2));
				//写入字符
				gh.DrawString(this.Text,this.Font,BrushGrid,new Rectangle(pos,strSize),strFormat);
			}
		}

		/// <summary>
		/// 左箭头点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LeftButton_Click(object sender, EventArgs e)
		{
			// At index 0, or -1 with nothing selected, the click is ignored.
			if(m_selectedIndex>0)
			{
				m_selectedIndex--;
				m_text = m_data[m_selectedIndex].ToString();
				this.Invalidate();
				OnSelectedIndexChanged();
			}
		}

		/// <summary>
		/// 右箭头点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RightButton_Click(object sender, EventArgs e)
		{
			// With an empty list Count-1 is -1, so no click can move the index.
			if(m_selectedIndex<m_data.Count-1)
			{
				m_selectedIndex++;
				m_text = m_data[m_selectedIndex].ToString();
				this.Invalidate();
				OnSelectedIndexChanged();
			}
		}

	}
}
