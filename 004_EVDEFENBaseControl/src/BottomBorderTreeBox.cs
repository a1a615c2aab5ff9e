/*
 * A read-only text field with an icon that drops down a CpTree. Choosing a node writes the node's
 * text and ID into Text and Value. The tree starts as a hidden child of the control. On the first
 * drop-down it is moved into a borderless, top-most popup Form that is owned by the host form;
 * this popup is created once and then reused. The popup opens on an icon press or a click on the
 * control. It closes on Escape, on a selection, on a click on the parent, when the owner form
 * moves, or when focus leaves the set of parts. The keys Down, Up and Enter move focus between the
 * text box and the tree and make the selection.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using System.Data;

	/// <summary>
	/// BottomBorderTreeBox 的摘要说明。
	/// </summary>
	[Designer(typeof(EVDEFEN.BaseControl.Designer.BottomInputDataBoxDesigner),typeof(EVDEFEN.BaseControl.Designer.InterfaceDataSourceDesigner))] 
	public class BottomBorderTreeBox : BottomBorderTextBoxRoot
	{
		/// <summary>
		/// 组件设计器变量
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Only stored. SetSelectedValue checks it to block selection, while the constructor has
		/// already made WorkTB read-only.
		/// </summary>
		private bool m_readOnly = false;

		/// <summary>
		/// 是否显示编码
		/// </summary>
		[Category("数据"),DefaultValue(true),Description("获取或设置编码是否显示在文本名称的后面"),Browsable(true)]
		public bool CodeVisible
		{
			get
			{
				return this.m_codeVsible;
			}
			// Used only when DataSource is next assigned a two-column table; changing it later
			// does not rebuild the tree.
			set
			{
				this.m_codeVsible = value;
			}
		}
		/// <summary>
		/// 编码规则
		/// </summary>
		[Category("数据"),DefaultValue(""),Description("获取或设置生成树的编码规则"),Browsable(true)]
		public string RuleText
		{
			get
			{
				return this.m_ruleText;
			}
			// Passed as the code rule to BindTreeCatalog for two-column tables; it does not
			// rebuild an existing tree.
			set
			{
				this.m_ruleText = value;
			}
		}
		/// <summary>
		/// 设置或显示标签可见
		/// </summary>
		[Category("外观"),DefaultValue(true),Description("获取或设置按纽是否可见"),Browsable(true)]
		public bool IconVisible
		{
			get
			{
				return this.TSLB.Visible;
			}
			set
			{
				this.TSLB.Visible = value;
				// A visible icon is forced to 16x16 and docked right. SendToBack puts it last in
				// the z-order, so it is docked before the text box takes the remaining space. A
				// hidden icon gets width 0 and takes no room.
				if (value)
				{
					this.TSLB.Height = 16;
					this.TSLB.Width = 16;
					this.TSLB.Dock = DockStyle.Right;
					this.TSLB.SendToBack();
				}
				else
				{
					this.TSLB.Width = 0;
				}
			}
		}
		private bool m_codeVsible = true;
		private string m_ruleText = "";

		/// <summary>
		/// 设置是否只读.如果设置为只读将不能编辑并且将关闭打开树结构的功能.
		/// </summary>
		[Category("行为"),DefaultValue(false),Description("是否只读"),Browsable(true)]
		public override bool ReadOnly
		{
			get
			{
				return this.m_readOnly;
			}
			set
			{
				this.m_readOnly = value;
			}
		}
		/// <summary>
		/// 获取或设置数据源
		/// </summary>
		[Browsable(false),DefaultValue(null),Description("获取或设置数据源")]
		public virtual object DataSource
		{
			// Always returns null: the assigned table is turned into tree nodes and not kept.
			get
			{
				return null;
			}
			set
			{
				// Values other than a DataTable are ignored.
				if (value is DataTable)
				{
					DataTable dt = (DataTable)value;
					// A two-column table is bound as code and text, using RuleText and
					// CodeVisible. Any other column count passes the first three column names to
					// the other overload, so such a table needs at least three columns.
					if (dt.Columns.Count == 2)
					{
						this.m_tree.BindTreeCatalog(dt,this.m_ruleText,dt.Columns[0].ColumnName,dt.Columns[1].ColumnName,this.m_codeVsible);
					}
					else
					{
						this.m_tree.BindTreeCatalog(dt,dt.Columns[0].ColumnName,dt.Columns[1].ColumnName,dt.Columns[2].ColumnName);
					}
				}
			}
		}

		/// <summary>
		/// 树对象,用于提供树结构
		/// </summary>
		public CpTree Tree
		{
			get
			{
				return this.m_tree;
			}
		}

		private CpTree m_tree = null;
		protected internal Form m_treeFrm = null;
		protected Label TSLB;

		/// <summary>
		/// 构造函数
		/// </summary>
		public BottomBorderTreeBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			// Focus loss in either the tree or the text box goes to Tree_LostFocus, which closes
			// the popup only when focus has left all the parts.
			this.TSLB.MouseDown +=new MouseEventHandler(TSLB_MouseDown);
			this.TSLB.MouseUp +=new MouseEventHandler(TSLB_MouseUp);
			this.m_tree.KeyDown +=new KeyEventHandler(m_tree_KeyDown);
			this.m_tree.KeyUp +=new KeyEventHandler(m_tree_KeyUp);
			this.m_tree.LostFocus +=new EventHandler(Tree_LostFocus);
			this.WorkTB.LostFocus +=new EventHandler(Tree_LostFocus);
			this.WorkTB.KeyUp += new KeyEventHandler(WorkTB_KeyUp);
			// The user cannot type; the text changes only through a node selection or through
			// code.
			this.WorkTB.ReadOnly = true;
		}
		#region auto add
		/// <summary>
		/// Chains to the default constructor, then subscribes the handler to ButtonClicked.
		/// </summary>
		public BottomBorderTreeBox(EventHandler treeButtonClickedHandler) : this()
		{
			ButtonClicked+=treeButtonClickedHandler;
		}
		#endregion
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BottomBorderTreeBox));
			this.TSLB = new System.Windows.Forms.Label();
			this.m_tree = new EVDEFEN.BaseControl.CpTree();
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(406, 16);
			// 
			// TSLB
			// 
			this.TSLB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.TSLB.Image = ((System.Drawing.Image)(resources.GetObject("TSLB.Image")));
			this.TSLB.Location = new System.Drawing.Point(368, 0);
			this.TSLB.Name = "TSLB";
			this.TSLB.Size = new System.Drawing.Size(16, 16);
			this.TSLB.TabIndex = 12;
			this.TSLB.Click += new System.EventHandler(this.TSLB_Click);
			// 
			// m_tree
			// 
			this.m_tree.AutoCheck = true;
			this.m_tree.ContextMenuVisible = false;
			this.m_tree.ImageIndex = -1;
			this.m_tree.Location = new System.Drawing.Point(0, 0);
			this.m_tree.Name = "m_tree";
			this.m_tree.SelectedImageIndex = -1;
			this.m_tree.TabIndex = 1;
			this.m_tree.Visible = false;
			this.m_tree.DoubleClick += new System.EventHandler(this.TreeDoubleClick);
			// 
			// BottomBorderTreeBox
			// 
			this.Controls.Add(this.m_tree);
			this.Controls.Add(this.TSLB);
			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			this.Name = "BottomBorderTreeBox";
			this.Size = new System.Drawing.Size(408, 18);
			this.Controls.SetChildIndex(this.TSLB, 0);
			this.Controls.SetChildIndex(this.m_tree, 0);
			this.Controls.SetChildIndex(this.WorkTB, 0);
			this.ResumeLayout(false);

		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Makes the tree visible but only 1x1 and off the left edge, so it does not show
			// inside the control until ShowTree moves it into the popup.
			this.Tree.Width = 1;
			this.Tree.Height = 1;
			this.Tree.Left = -10;
			this.Tree.Visible = true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// A mouse-down anywhere on the control's own surface acts like clicking the icon: it
			// raises ButtonClicked and opens the tree.
			this.TSLB_Click(this,e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			// Hiding the control also hides the popup. Showing it again reapplies the icon layout
			// through the IconVisible setter.
			if (!this.Visible)
			{
				this.ShowTree = false;
			}
			else if (this.Created && this.Width > 0)
			{
				this.IconVisible = this.TSLB.Visible;
			}
		}

		protected override void DestroyHandle()
		{
			// The popup is a separate top-level window, so it is emptied and closed together with
			// this control's handle. Clearing its controls first detaches the tree.
			if (this.m_treeFrm != null)
			{
				this.m_treeFrm.Controls.Clear();
				this.m_treeFrm.Close();
				this.m_treeFrm = null;
			}
			base.DestroyHandle ();
		}
		/// <summary>
		/// 计算树的显示高度
		/// </summary>
		/// <param name="showPoint"></param>
		/// <returns></returns>
		protected virtual int MaxHeight(Point showPoint)
		{
			int posTop = showPoint.Y;
			// The height is (top-level node count + 2) rows plus two frame borders, cut off at the
			// bottom of the primary screen's working area. Example: 10 nodes with ItemHeight 16
			// and a border of 4 give 12*16+8 = 200. At posTop 900 with a working height of 1040,
			// 1100 > 1040, so the height becomes 140.
			int height = (this.m_tree.Nodes.Count + 2) * this.m_tree.ItemHeight + 
				SystemInformation.FrameBorderSize.Height*2;
			if (height + posTop > Screen.PrimaryScreen.WorkingArea.Height)
			{
				height = Math.Abs(Screen.PrimaryScreen.WorkingArea.Height - posTop);
			}
			return height;
		}
		/// <summary>
		/// 是否显示树
		/// </summary>
		protected virtual bool ShowTree
		{
			get
			{
				return this.m_tree.Visible;
			}
			set
			{
				Form frm = this.FindForm();
				if (value)
				{
					// Screen coordinates of the control's bottom-left corner; the popup's top-left
					// corner is placed there.
					Point point = base.PointToScreen(new Point(0,base.Height));
					if (this.m_treeFrm == null)
					{
						// Built only on the first open. The tree is moved from this control into
						// the form and stays there, and the width and height are fixed at that
						// moment; later opens only move the form.
						this.m_treeFrm = new Form();
						this.m_treeFrm.Text = "";
						this.m_treeFrm.ControlBox = false;
						this.m_treeFrm.Owner = frm;
						this.m_treeFrm.ShowInTaskbar = false;
						this.m_treeFrm.Width = this.Width;
						this.Controls.Remove(this.m_tree);
						this.m_treeFrm.Controls.Add(this.m_tree);
						this.m_tree.Dock = DockStyle.Fill;
						this.m_tree.Visible = true;
						this.m_treeFrm.StartPosition = FormStartPosition.Manual;
						this.m_treeFrm.TopMost = true;   
						this.m_treeFrm.Height = MaxHeight(point);        
					}
					this.m_treeFrm.Location = point;
					// Clicks on the parent and moves of the owner form close the popup; these
					// subscriptions are removed when ShowTree is set to false.
					this.Parent.Click +=new EventHandler(OnHideTree);
					frm.LocationChanged +=new EventHandler(OnHideTree);
					// Focus returns to the text box so its KeyUp handler sees Down, which then
					// moves focus into the tree.
					this.WorkTB.Focus();
					this.m_treeFrm.Show();
				}
				else
				{
					if (this.m_treeFrm != null)
					{
						// The popup is hidden rather than closed, so the tree stays in it for the
						// next open.
						this.m_treeFrm.Visible = false;
						if (this.Parent != null)
						{
							this.Parent.Click -= new EventHandler(OnHideTree);
						}
						if (frm != null)
						{
							frm.LocationChanged -= new EventHandler(OnHideTree);
						}
					}
				}		
				frm = null;	
			}
		}
		#endregion
		/// <summary>
		/// 根据当前的焦点节点。设置文本和编码的值并关闭树
		/// </summary>
		protected virtual void SetSelectedValue()
		{
			// In read-only mode it returns before ShowTree is reset, so the popup stays open.
			if (this.ReadOnly)
			{
				return;
			}
			if (this.m_tree.SelectedNode == null)
			{
				return;
			}
			// A DataTreeNode supplies Text and ID. A plain node supplies Text and Tag, and a null
			// Tag gives "".
			if (this.m_tree.SelectedNode is DataTreeNode)
			{
				DataTreeNode node = (DataTreeNode)this.m_tree.SelectedNode;
				this.Text = node.Text;
				this.Value = node.ID;
				this.ShowTree = false;
			}
			else
			{
				this.Text = this.m_tree.SelectedNode.Text;
				this.Value = this.m_tree.SelectedNode.Tag == null?"":this.m_tree.SelectedNode.Tag.ToString();
				this.ShowTree = false;
			}
		}

		private void TSLB_MouseDown(object sender, MouseEventArgs e)
		{
			// Opens on mouse-down; the Click that follows calls ShowTree again, which only
			// repositions and shows the popup.
			base.OnMouseDown(e);
			this.ShowTree = true;
			// Mono 改变 Label 的边框时重建窗口, 随后的 MouseUp 和 Click 都会丢失
			if (!Win32.IsMono) this.TSLB.BorderStyle = BorderStyle.Fixed3D;
		}



		private void TSLB_MouseUp(object sender, MouseEventArgs e)
		{
			this.TSLB.BorderStyle = BorderStyle.None;
		}

		private EventHandler m_buttonClicked = null;
		/// <summary>
		/// 按纽按下的时发生
		/// </summary>
		public event EventHandler ButtonClicked
		{
			add
			{
				this.m_buttonClicked+=value;
			}
			remove
			{
				this.m_buttonClicked-=value;
			}
		}

		private void TSLB_Click(object sender, EventArgs e)
		{
			// ButtonClicked handlers run with this control as sender before the popup appears.
			if (this.m_buttonClicked != null)
			{
				m_buttonClicked.Invoke(this,e);
			}
			this.ShowTree = true;
		}

		private void TreeDoubleClick(object sender, EventArgs e)
		{
			this.SetSelectedValue();
		}

		private void Tree_LostFocus(object sender, EventArgs e)
		{
			// Mono 在焦点移到新的控件之前就引发 LostFocus: 等焦点移完 (sender 为 null) 再判断
			if (sender != null && this.IsHandleCreated) { this.BeginInvoke(new EventHandler(Tree_LostFocus), null, e); return; }
			// After the deferred call, a tree with no parent has no popup to check focus against,
			// so it is simply closed.
			if (this.m_tree.Parent == null)
			{
				this.ShowTree = false;
				return;
			}	

			// Closes only when none of the tree, the popup form, the icon, the text box or this
			// control holds focus, so moving focus among them keeps the popup open.
			if (!this.m_tree.Focused && !this.m_tree.Parent.Focused && 
				!this.TSLB.Focused && !this.WorkTB.Focused && !this.Focused)
			{
				this.ShowTree = false;
			}
		}


		private void OnHideTree(object sender, EventArgs e)
		{
				this.ShowTree = false;
		}

		private void m_tree_KeyDown(object sender, KeyEventArgs e)
		{
			// Index is the position among siblings, so Up on the first child of any node also
			// sends focus back to the text box.
			if (e.KeyCode == Keys.Up && 
				this.Tree.SelectedNode != null && this.Tree.SelectedNode.Index == 0)
			{
				this.WorkTB.Focus();
			}
		}


		private void m_tree_KeyUp(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:
					this.ShowTree = false;
					break;
				// Enter selects here on KeyUp; the text box's own Enter is swallowed by
				// ProcessCmdKey.
				case Keys.Enter:
					this.SetSelectedValue();
					break;
				case Keys.Up:
					if (this.Tree.SelectedNode == null)
					{
						this.WorkTB.Focus();
					}
					break;
			}
		}

		private void WorkTB_KeyUp(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:
					this.ShowTree = false;
					break;
				case Keys.Down:
					this.m_tree.Focus();
					break;
			}
		}
		/// <summary>
		/// 处理快捷键
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch(keyData)
			{
				// Reporting Enter as handled stops it from going further up the key chain, for
				// example to a form's default button.
				case Keys.Enter:
					return true;
				default:
					return base.ProcessCmdKey (ref msg,keyData);
			}
		}		
	}
}
