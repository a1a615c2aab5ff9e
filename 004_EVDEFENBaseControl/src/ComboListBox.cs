/*
 * A text box with a pop-up picker: a category combo chooses what a detail list shows, and picking
 * a detail item copies its text and value into this control. Both lists are moved into an owned
 * top-most form that opens just below the control on mouse down or the Down key. It closes on
 * Enter or Escape, on a double click on an item, on a click on the parent, when the owner form
 * moves, or when the control is hidden. Subclasses fill the lists by overriding LoadCatagory,
 * called once from OnLoad, and LoadDetails, called on every category change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EVDEFEN.Collection;

namespace EVDEFEN.BaseControl
{
	public class ComboListBox : BottomBorderTextBox
	{
		#region 设计器生成变量
		private System.Windows.Forms.Panel mCatalogPanel;
		private System.Windows.Forms.ListBox mDetailBox;
		private EVDEFEN.BaseControl.BottomBorderComboBox mCatagoryBox;
		private PopButton lbCatagory;
		#endregion
		#region ----------公共属性成员--------
		/// <summary>
		/// 参数名称标签控件引用
		/// </summary>
		public System.Windows.Forms.Label CatagoryLabel
		{
			get{ return lbCatagory; }
		}
		/// <summary>
		/// 参数类别ComboBox控件引用
		/// </summary>
		public BottomBorderComboBox CatagoryBox
		{
			get{ return mCatagoryBox; }
		}
		/// <summary>
		/// 参数详细信息ListBox控件引用
		/// </summary>
		public System.Windows.Forms.ListBox DetailBox
		{
			get{ return mDetailBox; }
		}
		#endregion

		/// <summary>
		/// Null until the pop-up is first shown and again after DestroyHandle; while it exists,
		/// size and category changes resize it.
		/// </summary>
		Form m_listFrm = null;
		private System.ComponentModel.Container components = null;

		public ComboListBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			this.WorkTB.MouseDown += new MouseEventHandler(WorkTB_MouseDown);
			this.ValueTextDiff = true;
			this.mCatagoryBox.IconVisible = true;
			this.Height = 18;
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.lbCatagory = new PopButton();
			this.mDetailBox = new System.Windows.Forms.ListBox();
			this.mCatalogPanel = new System.Windows.Forms.Panel();
			this.mCatagoryBox = new EVDEFEN.BaseControl.BottomBorderComboBox();
			this.mCatalogPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Dock = System.Windows.Forms.DockStyle.Top;
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(374, 16);
			this.WorkTB.TabIndex = 1;
			this.WorkTB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.WorkTB_KeyUp);
			// 
			// lbCatagory
			// 
			this.lbCatagory.AutoSize = true;
			this.lbCatagory.Dock = System.Windows.Forms.DockStyle.Left;
			this.lbCatagory.Enabled = false;
			this.lbCatagory.Image = null;
			this.lbCatagory.ImageAttribute = null;
			this.lbCatagory.Location = new System.Drawing.Point(0, 0);
			this.lbCatagory.Name = "lbCatagory";
			this.lbCatagory.Size = new System.Drawing.Size(17, 17);
			this.lbCatagory.TabIndex = 110;
			this.lbCatagory.Text = "表";
			this.lbCatagory.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lbCatagory.ToolTipText = null;
			this.lbCatagory.TransparentImg = true;
			// 
			// mDetailBox
			// 
			this.mDetailBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.mDetailBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mDetailBox.IntegralHeight = false;
			this.mDetailBox.ItemHeight = 12;
			this.mDetailBox.Location = new System.Drawing.Point(0, 88);
			this.mDetailBox.Name = "mDetailBox";
			this.mDetailBox.Size = new System.Drawing.Size(376, 168);
			this.mDetailBox.TabIndex = 3;
			this.mDetailBox.DoubleClick += new System.EventHandler(this.mDetailBox_DoubleClick);
			this.mDetailBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mDetailBox_KeyUp);
			this.mDetailBox.SelectedIndexChanged += new System.EventHandler(this.DetailBox_SelectedIndexChanged);
			// 
			// mCatalogPanel
			// 
			this.mCatalogPanel.BackColor = System.Drawing.SystemColors.Menu;
			this.mCatalogPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.mCatagoryBox,
																						this.lbCatagory});
			this.mCatalogPanel.DockPadding.Bottom = 1;
			this.mCatalogPanel.Location = new System.Drawing.Point(48, 32);
			this.mCatalogPanel.Name = "mCatalogPanel";
			this.mCatalogPanel.Size = new System.Drawing.Size(112, 18);
			this.mCatalogPanel.TabIndex = 0;
			this.mCatalogPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.mCatalogPanel_Paint);
			// 
			// mCatagoryBox
			// 
			this.mCatagoryBox.BackColor = System.Drawing.Color.Transparent;
			this.mCatagoryBox.BoderColor = System.Drawing.SystemColors.InactiveCaption;
			this.mCatagoryBox.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.None;
			this.mCatagoryBox.DataInfo = null;
			this.mCatagoryBox.DataSource = null;
			this.mCatagoryBox.DataStr = null;
			this.mCatagoryBox.DataType = "varchar";
			this.mCatagoryBox.DefaultBorderStyle = true;
			this.mCatagoryBox.DefaultValue = "";
			this.mCatagoryBox.DisplayMember = "";
			this.mCatagoryBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mCatagoryBox.DockPadding.All = 1;
			this.mCatagoryBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mCatagoryBox.DroppedDown = false;
			this.mCatagoryBox.EditKind = 0;
			this.mCatagoryBox.FieldName = "";
			this.mCatagoryBox.IconVisible = true;
			this.mCatagoryBox.ID = -1;
			this.mCatagoryBox.IsCheckPoint = false;
			this.mCatagoryBox.IsSender = false;
			this.mCatagoryBox.ItemHeight = 12;
			this.mCatagoryBox.KeptValue = null;
			this.mCatagoryBox.KeyKind = 0;
			this.mCatagoryBox.ListenerType = EVDEFEN.BaseControl.ListenerType.NONE;
			this.mCatagoryBox.ListenSenders = "";
			this.mCatagoryBox.Location = new System.Drawing.Point(17, 0);
			this.mCatagoryBox.LowerSymbol = false;
			this.mCatagoryBox.MaxTextLen = 0;
			this.mCatagoryBox.Name = "mCatagoryBox";
			this.mCatagoryBox.NameCode = "";
			this.mCatagoryBox.NameID = "";
			this.mCatagoryBox.NameTable = "";
			this.mCatagoryBox.Nullable = true;
			this.mCatagoryBox.ReadOnly = false;
			this.mCatagoryBox.SelectedItem = null;
			this.mCatagoryBox.SelectIndex = -1;
			this.mCatagoryBox.ShowFullText = false;
			this.mCatagoryBox.Size = new System.Drawing.Size(95, 16);
			this.mCatagoryBox.TabIndex = 2;
			this.mCatagoryBox.Value = "";
			this.mCatagoryBox.ValueMember = "";
			this.mCatagoryBox.ValueTextDiff = false;
			this.mCatagoryBox.ValueChanged += new EVDEFEN.BaseControl.BottomBorderEventHandler(this.CatagoryBox_ValueChanged);
			// 
			// ComboListBox
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mCatalogPanel,
																		  this.mDetailBox});
			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			this.Name = "ComboListBox";
			this.Size = new System.Drawing.Size(376, 248);
			this.Controls.SetChildIndex(this.mDetailBox, 0);
			this.Controls.SetChildIndex(this.WorkTB, 0);
			this.Controls.SetChildIndex(this.mCatalogPanel, 0);
			this.mCatalogPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		//隐藏ListBox
		public void HideList()
		{
			ShowList = false;
		}
		/// <summary>
		/// Skips the base layout reset while the detail list is visible; the close handlers call
		/// base.LayoutInit themselves after hiding the list.
		/// </summary>
		protected internal override void LayoutInit()
		{
			if(!this.DetailBox.Visible)
				base.LayoutInit ();
		}
		//是否显示详细列表的方法
		private bool ShowList
		{
			get
			{
				// Reads false before the first show, since the form does not exist yet.
				return m_listFrm != null && m_listFrm.Visible;
			}
			set
			{
				Form curFrm = FindForm();
				if(value)
				{
					// The pop-up is built only once: the category panel and detail box are moved
					// from this control into it, docked top and fill, and later shows reuse it.
					if(m_listFrm == null)
					{
						m_listFrm = new Form();
						m_listFrm.ControlBox = false;
						m_listFrm.Text = "";
						m_listFrm.Owner = curFrm;
						m_listFrm.TopMost = true;
						m_listFrm.ShowInTaskbar = false;
						m_listFrm.StartPosition = FormStartPosition.Manual;
						this.mCatalogPanel.Parent = m_listFrm;
						this.mDetailBox.Parent = m_listFrm;
						this.mCatalogPanel.SendToBack();
						this.mDetailBox.BringToFront();
						this.mCatalogPanel.Dock = DockStyle.Top;
						this.mDetailBox.Dock	= DockStyle.Fill;
						m_listFrm.Width = this.Width;
					}
					// Screen point of the control's bottom-left corner, so the pop-up sits
					// directly under the text box.
					Point p = PointToScreen(new Point(0,this.Height));
					m_listFrm.Location = p;
					m_listFrm.Height = MaxHeight(p);
					// A click on the parent or a move of the owner form closes the pop-up; the
					// hide branch removes these handlers.
					this.Parent.Click += new EventHandler(OnHideList);
					curFrm.LocationChanged +=new EventHandler(OnHideList);
					// Focus stays in the text box so Enter, Escape and Down still reach
					// WorkTB_KeyUp while the list is open.
					this.WorkTB.Focus();
					m_listFrm.Show();
				}
				else
				{
					if(m_listFrm != null)
					{
						// Hidden rather than closed, so the same form and its reparented lists are
						// reused on the next show.
						m_listFrm.Visible = false;
						if(this.Parent != null)
						{
							this.Parent.Click -= new EventHandler(OnHideList);
						}
						if(curFrm != null)
						{
							curFrm.LocationChanged -= new EventHandler(OnHideList);
						}
					}
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.LoadCatagory();
			this.mCatagoryBox.Focus();
			// Adds the trailing colon only once, so reloading leaves "表:" as it is instead of
			// making "表::".
			if(!this.lbCatagory.Text.Trim().EndsWith(":"))
				this.lbCatagory.Text += ":";
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			if(!this.Visible)
				ShowList = false;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			if(m_listFrm != null)
			{
				m_listFrm.Width = this.Width;
			}
		}

		protected override void DestroyHandle()
		{
			if(m_listFrm != null)
			{
				// Detaches the panel and list first so closing the form does not dispose them
				// along with it.
				m_listFrm.Controls.Clear();
				m_listFrm.Close();
				m_listFrm = null;
			}
			base.DestroyHandle ();
		}

		//重载此方法使下拉框弹出至屏幕的最大可见高度
		protected virtual int MaxHeight(Point showPoint)
		{
			int h = showPoint.Y;
			// Example: 10 items of height 12 with a frame border height of 4 gives (10+2)*12+8 =
			// 152; shown at Y 700 on a 768-high working area, 852 exceeds it, so the height
			// becomes 68.
			int maxH = (mDetailBox.Items.Count + 2) * mDetailBox.ItemHeight + SystemInformation.FrameBorderSize.Height*2;
			if(maxH + h > Screen.PrimaryScreen.WorkingArea.Height)
				maxH = Math.Abs(Screen.PrimaryScreen.WorkingArea.Height - h);
			return maxH;
		}
		
		/// <summary>
		/// Hook for subclasses to fill the category combo; it is called once from OnLoad and is
		/// empty here.
		/// </summary>
		protected virtual void LoadCatagory()
		{
			
		}
		/// <summary>
		/// Hook for subclasses to refill the detail list; it runs on every category value change
		/// and is empty here.
		/// </summary>
		protected virtual void LoadDetails()
		{
		}

		protected virtual void OnSelectedDetailIndexChanged()
		{
			// No selection, or an item that is not an ArrayItem, leaves Text and Value unchanged.
			ArrayItem item = mDetailBox.SelectedItem as ArrayItem;
			if(item == null)
				return;
			base.Text = item.Text;
			base.Value  = item.Value;
		}
		
		
		private void DetailBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnSelectedDetailIndexChanged();
		}

		private void CatagoryBox_ValueChanged(BottomBorderRoot sender)
		{
			LoadDetails();
			// Only an existing pop-up is resized, to fit the reloaded item count; otherwise the
			// height is computed on the next show.
			if(m_listFrm != null)
			{
				Point p = PointToScreen(new Point(0,this.Height));
				m_listFrm.Height = MaxHeight(p);
			}
		}

		private void WorkTB_MouseDown(object sender, MouseEventArgs e)
		{
			ShowList = true;
		}

		private void mCatalogPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			using(Pen p = new Pen(SystemColors.ControlDark,1))
			{
				e.Graphics.DrawLine(p,0,this.mCatalogPanel.Height-1,this.mCatalogPanel.Width,this.mCatalogPanel.Height-1);
			}
		}

		private void mDetailBox_DoubleClick(object sender, System.EventArgs e)
		{
			// A double click with nothing selected keeps the list open.
			if(this.mDetailBox.SelectedIndex != -1)
			{
				this.ShowList = false;
				base.LayoutInit();
			}
		}

		private void mDetailBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Enter:
				case Keys.Escape:
					this.ShowList = false;
					base.LayoutInit();
					// Strips the newline the key left at the end and puts the caret at the new
					// end, e.g. "abc\r\n" (length 5) becomes "abc" with the caret at 3.
					int n = this.WorkTB.Text.Length;
					if(this.WorkTB.Text.EndsWith("\r\n"))
					{
						this.WorkTB.Text = this.WorkTB.Text.Remove(n-2,2);
						this.WorkTB.SelectionStart = n-2;
					}
					else if(this.WorkTB.Text.EndsWith("\n"))
					{
						this.WorkTB.Text = this.WorkTB.Text.Remove(n-1,1);
						this.WorkTB.SelectionStart = n-1;
					}
					break;
			}
		}

		private void WorkTB_KeyUp(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Enter:
				case Keys.Escape:
					ShowList = false;
					base.LayoutInit();
					int n = this.WorkTB.Text.Length;
					if(this.WorkTB.Text.EndsWith("\r\n"))
					{
						this.WorkTB.Text = this.WorkTB.Text.Remove(n-2,2);
						this.WorkTB.SelectionStart = n-2;
					}
					else if(this.WorkTB.Text.EndsWith("\n"))
					{
						this.WorkTB.Text = this.WorkTB.Text.Remove(n-1,1);
						this.WorkTB.SelectionStart = n-1;
					}
					break;
				// Down arrow opens the list without closing anything.
				case Keys.Down:
					ShowList = true;
					break;
			}
		}

		private void OnHideList(object sender, EventArgs e)
		{
			ShowList = false;
		}

	}
}
