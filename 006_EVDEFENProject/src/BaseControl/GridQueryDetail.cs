/*
 * Provides a query-and-pick control that adds a selection grid, with its own toolbar and splitter,
 * under the query sheet and data grid inherited from QueryDetail. A double-click or the Move In
 * button adds the current data row: the detail rows of SelectionTable whose RelateKey column
 * equals that row's ID are appended to the selection grid. Checking the whole data grid replaces
 * the selection with every detail row matching the current query condition, and unchecking it
 * clears the selection. Row checks in the data grid are copied to matching selection rows. The
 * checked selection rows are what the control returns.
 */
#region Using
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
#endregion

namespace EVDEFEN.Project.BaseControl
{
	///<summary>
	/// <name>GridQueryDetail</name>
	/// <version>1.0.0</version>
	/// <createTime>2005-12-08</createTime>
	/// <lastTime>2005-12-12</lastTime>
	/// <description>集数据查询、数据直接呈现与输出、选择等功能与一身的控件</description>
	///</summary>
	[System.Drawing.ToolboxBitmap(typeof(GridQueryDetail), "Control.Images.GridQueryDetail.ico")]
	public class GridQueryDetail : QueryDetail
	{
		#region 字段
		private System.Windows.Forms.ImageList imageList1;
		private CpDataGrid dgSelection;
		private System.Windows.Forms.ToolBarButton btnClear;
		private System.Windows.Forms.ToolBarButton btnMoveIn;
		private System.Windows.Forms.ToolBarButton btnMoveOut;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Splitter selectionSplitter;
		private GradientPanel selectionToolBarPanel;
		private CpToolBar selectionToolBar;

		/// <summary>
		/// 明细查询对应的引用
		/// </summary>
		private string m_relateKey = "";
		/// <summary>
		/// 明细数据对应的表
		/// </summary>
		private object m_selectionTable = null;
		#endregion

		#region 构造函数
		/// <summary>
		/// 初始化GridQueryDetail控件实例
		/// </summary>
		public GridQueryDetail()
		{
			// 调用Visual Designer必需
			InitializeComponent();

			// Handlers are attached after InitializeComponent, because the selection controls only
			// exist once it has run.
			this.selectionSplitter.Paint += new System.Windows.Forms.PaintEventHandler(this.selectionSplitter_Paint);
			this.dgSelection.DoubleClick += new System.EventHandler(this.dgSelection_DoubleClick);
			this.sheetData.DoubleClick += new System.EventHandler(this.sheetData_DoubleClick);
			this.sheetData.CheckedChanged += new System.EventHandler(this.sheetData_CheckedChanged);
			this.sheetData.RowCheckedChanged += new RowCheckedChangedHandler(this.sheetData_RowCheckedChanged);

			// Copies the inherited sheet toolbar's bottom border so the two toolbars look alike.
			selectionToolBar.BottomBorderStyle = Sheet.ToolBar.BottomBorderStyle;
			selectionToolBar.BottomBorderColor = Sheet.ToolBar.BottomBorderColor;
		}

		/// <summary>
		/// 释放已被使用的资源
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is released here; base.Dispose handles the child
			// controls.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each SetChildIndex(x, 0) moves a control to the front, so dgSelection ends up at index 0
		/// and sheetQuery at index 5. Docking works from the highest index down: the query sheet,
		/// splitter, data grid, selection splitter and toolbar panel stack at the top, and
		/// dgSelection fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GridQueryDetail));
			this.selectionToolBarPanel = new EVDEFEN.BaseControl.GradientPanel();
			this.selectionToolBar = new EVDEFEN.BaseControl.CpToolBar();
			this.btnClear = new System.Windows.Forms.ToolBarButton();
			this.btnMoveIn = new System.Windows.Forms.ToolBarButton();
			this.btnMoveOut = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.dgSelection = new EVDEFEN.Project.BaseControl.CpDataGrid();
			this.selectionSplitter = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
			this.selectionToolBarPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgSelection)).BeginInit();
			this.SuspendLayout();
			this.sheetQuery.DockPadding.Bottom = 1;
			this.sheetQuery.Name = "sheetQuery";
			this.sheetQuery.Size = new System.Drawing.Size(272, 64);
			this.sheetData.AllowDelete = false;
			this.sheetData.CheckBox = true;
			this.sheetData.Dock = System.Windows.Forms.DockStyle.Top;
			this.sheetData.Location = new System.Drawing.Point(0, 67);
			this.sheetData.Name = "sheetData";
			this.sheetData.Size = new System.Drawing.Size(272, 53);
			this.mHSplitter.Location = new System.Drawing.Point(0, 64);
			this.mHSplitter.Name = "mHSplitter";
			this.mHSplitter.Size = new System.Drawing.Size(272, 3);
			this.selectionToolBarPanel.Angle = 90F;
			this.selectionToolBarPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.selectionToolBarPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("selectionToolBarPanel.BackgroundImage")));
			this.selectionToolBarPanel.Controls.Add(this.selectionToolBar);
			this.selectionToolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectionToolBarPanel.DockPadding.Top = 1;
			this.selectionToolBarPanel.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.selectionToolBarPanel.Location = new System.Drawing.Point(0, 123);
			this.selectionToolBarPanel.Name = "selectionToolBarPanel";
			this.selectionToolBarPanel.Size = new System.Drawing.Size(272, 26);
			this.selectionToolBarPanel.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.selectionToolBarPanel.TabIndex = 4;
			this.selectionToolBarPanel.TopStartColor = System.Drawing.Color.Empty;
			this.selectionToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.selectionToolBar.AutoSize = false;
			this.selectionToolBar.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.selectionToolBar.BottomBorderColor = System.Drawing.Color.Empty;
			this.selectionToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								 this.btnClear,
																								 this.btnMoveIn,
																								 this.btnMoveOut});
			this.selectionToolBar.Divider = false;
			this.selectionToolBar.DropDownArrows = true;
			this.selectionToolBar.ImageList = this.imageList1;
			this.selectionToolBar.Location = new System.Drawing.Point(0, 1);
			this.selectionToolBar.Name = "selectionToolBar";
			this.selectionToolBar.OutButtonClickEvent = false;
			this.selectionToolBar.ShowToolTips = true;
			this.selectionToolBar.Size = new System.Drawing.Size(272, 24);
			this.selectionToolBar.TabIndex = 1;
			this.selectionToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.selectionToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.selectionToolBar_ButtonClick);
			this.btnClear.ImageIndex = 0;
			this.btnClear.Tag = "CLEAR";
			this.btnClear.Text = "清空";
			this.btnMoveIn.ImageIndex = 2;
			this.btnMoveIn.Tag = "MOVE_IN";
			this.btnMoveIn.Text = "加入";
			this.btnMoveOut.ImageIndex = 1;
			this.btnMoveOut.Tag = "MOVE_OUT";
			this.btnMoveOut.Text = "移出";
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.dgSelection.AllowDelete = false;
			this.dgSelection.AppendRowBackColor = System.Drawing.Color.Yellow;
			this.dgSelection.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.dgSelection.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgSelection.CaptionBackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.dgSelection.CaptionForeColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.dgSelection.CheckBox = true;
			this.dgSelection.Checked = false;
			this.dgSelection.DataID = null;
			this.dgSelection.DataMember = "";
			this.dgSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgSelection.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgSelection.Location = new System.Drawing.Point(0, 149);
			this.dgSelection.Name = "dgSelection";
			this.dgSelection.Size = new System.Drawing.Size(272, 67);
			this.dgSelection.TabIndex = 5;
			this.dgSelection.TotalCpCount = 0;
			this.selectionSplitter.BackColor = System.Drawing.Color.White;
			this.selectionSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectionSplitter.Location = new System.Drawing.Point(0, 120);
			this.selectionSplitter.Name = "selectionSplitter";
			this.selectionSplitter.Size = new System.Drawing.Size(272, 3);
			this.selectionSplitter.TabIndex = 6;
			this.selectionSplitter.TabStop = false;
			this.Controls.Add(this.dgSelection);
			this.Controls.Add(this.selectionToolBarPanel);
			this.Controls.Add(this.selectionSplitter);
			this.Name = "GridQueryDetail";
			this.Size = new System.Drawing.Size(272, 216);
			this.Controls.SetChildIndex(this.sheetQuery, 0);
			this.Controls.SetChildIndex(this.mHSplitter, 0);
			this.Controls.SetChildIndex(this.sheetData, 0);
			this.Controls.SetChildIndex(this.selectionSplitter, 0);
			this.Controls.SetChildIndex(this.selectionToolBarPanel, 0);
			this.Controls.SetChildIndex(this.dgSelection, 0);
			((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
			this.selectionToolBarPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgSelection)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region 属性
		/// <summary>
		/// 明细数据对应的表
		/// </summary>
        [Browsable(false)]
        [Description("获取或设置通过父数据的查询条件查询子数据的枚举")]
		public object SelectionTable
		{
			get{ return this.m_selectionTable; }
			set
			{
				this.m_selectionTable = value;
				// The selection grid also gets the table as its DataID.
				this.dgSelection.DataID = value;
			}
		}

		/// <summary>
		/// 明细查询对应的引用
		/// </summary>
		[Browsable(true), DefaultValue(""), Category("数据")]
        [Description("获取或设置选择列表中的数据引用查询列表中的数据的外键名称")]
		public string RelateKey
		{
			get{ return this.m_relateKey; }
			// Column name used in every filter that links selection rows to data-grid row IDs.
			set{ this.m_relateKey = value; }
		}		

		/// <summary>
		/// 获取明细数据呈现数据表格
		/// </summary>
		[Browsable(true), Category("数据呈现")]
        [Description("获取明细数据呈现")]
		public CpDataGrid SelectionGrid
		{
			get{ return this.dgSelection; }
		}

		/// <summary>
		/// 获取明细数据呈现区的工具栏
		/// </summary>
		[Browsable(true), Category("工具栏")]
        [Description("获取明细数据呈现区的工具栏")]
		public CpToolBar SelectionToolBar
		{
			get{ return this.selectionToolBar; }
		}

		/// <summary>
		/// 获取明细数据呈现区的工具栏区域控制控件
		/// </summary>
		[Browsable(true), Category("工具栏")]
        [Description("获取明细数据呈现区的工具栏区域控制控件")]
		public GradientPanel SelectionToolBarPanel
		{
			get{ return this.selectionToolBarPanel; }
		}
		#endregion

		#region 继承自QueryDetail
		/// <summary>
		/// 初始化数据表格
		/// </summary>
		/// <param name="dataLoadAction">数据读取方式</param>
		protected override void InitDataGrid(LoadDataAction dataLoadAction)
		{
			base.InitDataGrid(dataLoadAction);

			// The selection is only loaded the first time, so later reloads keep the rows the user
			// has already picked.
			if(this.dgSelection.DataSource == null)
			{
				//取得被选择列表的数据源并显示在表格中
				this.dgSelection.DataSource = EVDEFEN.Data.DataGet.Load(this.m_selectionTable, true);
				this.dgSelection.SetDataGridStyle();
			}
		}

		/// <summary>
		/// 向窗口传递数据
		/// </summary>
		/// <param name="returnData">要传递的数据</param>
		protected override void OnReturnData(object returnData)
		{
			// The argument is replaced by the selection grid's checked rows.
			base.OnReturnData(this.dgSelection.CheckedRows);
		}


		/// <summary>
		/// Left empty so a double-click on the data grid does not run the base behaviour;
		/// dgSelection_DoubleClick runs it instead.
		/// </summary>
		protected override void OnDataGridDoubleClick()
		{
		}
		#endregion

		#region 自定义方法
		/// <summary>
		/// 清空被选择列表的数据
		/// </summary>
		protected void ClearSelection()
		{
			// Empties the rows but keeps the table and its columns, so later adds can append to
			// it.
			this.dgSelection.Table.Clear();
			this.dgSelection.Refresh();
			this.dgSelection.Checked = false;
		}

		/// <summary>
		/// 移入选择列表
		/// </summary>
		protected void MoveInSelection()
		{
			DataTable dt = this.dgSelection.Table;

			//当前选择ID
			object id = sheetData.RowID;
			if (id == null)
			{
				return;
			}

			//已经在选择列表中已经添加完毕
			DataRow[] rows = dt == null ? new DataRow[0] : dt.Select(this.m_relateKey+"='"+id.ToString().Replace("'", "''")+"'");
			if (rows.Length>0)
			{
				return;
			}

			DataTable tempTable = EVDEFEN.Data.DataGet.Load(this.m_selectionTable, this.m_relateKey+"='"+id.ToString().Replace("'", "''")+"'");
			if (this.dgSelection.Table==null)
			{
				this.dgSelection.DataSource = tempTable;
				this.dgSelection.SetDataGridStyle();
			}
			else
			{
				// Worked out before appending: with 10 rows and 5 visible, the grid scrolls to row
				// 15 so the new rows come into view. ItemArray is copied because one DataRow
				// cannot belong to two tables. This relies on both tables having the same columns.
				int scrollRow = dt.Rows.Count+this.dgSelection.VisibleRowCount;
				for (int i=0;i<tempTable.Rows.Count;i++)
				{
					DataRow r = dt.NewRow();
					r.ItemArray = tempTable.Rows[i].ItemArray;
					dt.Rows.Add(r);
				}
				// Marks the appended rows as unchanged.
				dt.AcceptChanges();
				this.dgSelection.ScrollToRow(scrollRow);
			}
		}

		/// <summary>
		/// 删除选择列表中选择行
		/// </summary>
		protected void MoveOutSelection()
		{
			DataTable dt = this.dgSelection.Table;
			if (dt == null)
			{
				return;
			}
			// CheckedRows can be null when nothing is checked.
			DataRow[] rows = this.dgSelection.CheckedRows;
			if (rows == null)
			{
				return;
			}
			for (int i=0;i<rows.Length;i++)
			{
				dt.Rows.Remove(rows[i]);
			}
			dt.AcceptChanges();
		}

		/// <summary>
		/// 装载进入被选择列表
		/// </summary>
		protected void LoadSelection()
		{
			// Checked on the data grid means all of its rows are checked. Checked on the selection
			// grid marks a selection loaded in full, which is dropped before reloading.
			if (this.sheetData.Checked)
			{
				if (this.dgSelection.Checked)
				{
					this.dgSelection.DataSource = null;
					this.dgSelection.Checked = false;
				}
				//获取查询条件并添加到选择列表类容中
				string sheetName = "";
				object condition = this.sheetQuery.CollectCondition(ref sheetName);
				//将scrollBar复原至初始位置并显示新数据
				this.dgSelection.DataSource = EVDEFEN.Data.DataGet.LoadByOther(this.m_selectionTable, new object[]{new object[]{this.m_relateKey,"in",this.m_queryTable,condition}});

				this.dgSelection.SetDataGridStyle();
				this.dgSelection.Checked = true;
			}
			else
			{
				this.ClearSelection();
			}
		}
		#endregion

		#region 事件响应
		private void selectionToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Tags are set in InitializeComponent, and any other tag is ignored.
			switch(e.Button.Tag.ToString())
			{
				case "CLEAR":
					this.ClearSelection();
					break;
				case "MOVE_IN":
					this.MoveInSelection();
					break;
				case "MOVE_OUT":
					this.MoveOutSelection();
					break;
				default:
					break;
			}
		}
		private void sheetData_CheckedChanged(object sender, System.EventArgs e)
		{
			this.LoadSelection();
		}

		private void sheetData_RowCheckedChanged (object sender, RowCheckedChangedArgs e)
		{
			//改变被选列表的值
			this.dgSelection.ChangeCheckState (e.RowID.ToString(), this.m_relateKey, e.Checked);
		}

		private void sheetData_DoubleClick (object sender, EventArgs e)
		{
			this.MoveInSelection ();
		}

		#endregion

		#region DataGrid事件响应
		private void dgSelection_DoubleClick (object sender, EventArgs e)
		{
			// Gives the selection grid the double-click behaviour that the data grid suppresses.
			base.OnDataGridDoubleClick ();
		}
		#endregion

		private void selectionSplitter_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rt = this.selectionSplitter.DisplayRectangle;
			// A 90-degree gradient from the grid colour to the toolbar panel colour blends the
			// splitter into both.
			using (LinearGradientBrush brs = new LinearGradientBrush(rt, this.DataGrid.BackColor, this.selectionToolBarPanel.StartColor  , 90))
			{
				e.Graphics.FillRectangle(brs, rt);
			}
		}
	}
}
