/*
 * Stacks a query/edit sheet (RichQueryEdit) above a data grid (CpDataGrid) and keeps the two in
 * step. The sheet collects conditions, and QueryData or an item change turns them into a
 * DataGet.Load call whose result becomes the grid's data source. Row changes in the grid push the
 * row ID or row data back into the sheet. Deletes run through a business object with one
 * transaction per row and raise QueryDataDeleted. The m_inited flag makes the sheet get built from
 * EditTable at most once, and m_freezeFill stops row-to-sheet syncing while the grid is being
 * refilled.
 */
using System;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TSchema;
using TComponentBase;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;

namespace EVDEFEN.Project.BaseControl
{
	[ToolboxBitmap(typeof(EditDetail), "Control.Images.EditDetail.ico")]
	public class EditDetail : System.Windows.Forms.UserControl,EVDEFEN.BaseControl.IFereshData
	{

		#region 私有成员变量

		private RichQueryEdit editQuery;
	    private EVDEFEN.Project.BaseControl.CpDataGrid sheetDg;
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backing delegate for QueryDataDeleted; it stays null until a handler is added, and
		/// OnQueryDataDeleted checks for that.
		/// </summary>
		private DataChangedEventHandler m_queryDataDeleted = null;
		public event DataChangedEventHandler QueryDataDeleted
		{
			// Synchronized on an instance accessor locks the control instance, so concurrent add
			// and remove calls do not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				m_queryDataDeleted += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_queryDataDeleted -= value;
			}
		}

		/// <summary>
		/// True while a query replaces the grid's data source, so OnCurrentRowChanged does not copy
		/// transient row IDs into the sheet.
		/// </summary>
		private bool m_freezeFill = false;
		/// <summary>
		/// Set once the sheet has been built from m_editTable; ShowSheet, QueryData and the
		/// item-change handler all check it before building.
		/// </summary>
		private bool m_inited = false;
		private bool m_initGridData = true;
		private bool m_itemQuery = true;

		#endregion

		#region 控件属性

		[Browsable(false)]
		public object EditTable
		{
			set
			{
				// Both this setter and QueryViewEnum write sheetDg.DataID, so whichever is set
				// last decides the grid's DataID.
				m_editTable = value;
				sheetDg.DataID = value;
				editQuery.SetSheetTable(value);
			}
			get
			{
				return m_editTable;
			}
		}
		private object m_editTable = null;

		[Browsable(false)]
		[Description("获取或设置要查询的数据的脚本的枚举值")]
		public object QueryViewEnum
		{
			set
			{
				m_queryViewEnum = value;
				sheetDg.DataID = value;
			}
			get
			{
				return m_queryViewEnum;
			}
		}
		private object m_queryViewEnum = null;

		[Browsable(true)]
		[Category("填写栏")]
		[Description("获取填写栏")]
		public RichQueryEdit Sheet
		{
			get
			{
				return editQuery;
			}
		}

		[Browsable(true)]
		[Category("数据呈现")]
		[Description("获取数据呈现控件")]
		public EVDEFEN.Project.BaseControl.CpDataGrid DataGrid
		{
			get
			{
				return sheetDg;
			}
		}

		[Browsable(true)]
		[Category("行为")]
		[DefaultValue(true)]
		[Description("获取或设置加载时是否初始化表格里的数据")]
		public bool InitGridData
		{
			set
			{
				m_initGridData = value;
			}
			get
			{
				return m_initGridData;
			}
		}

		[Browsable(true)]
		[Category("行为")]
		[DefaultValue(true)]
		[Description("获取或设置是否由单个编辑项的值的改变触发查询操作,而不是点击工具栏上的按纽触发")]
		public bool ItemQuery
		{
			set
			{
				m_itemQuery = value;
			}
			get
			{
				return m_itemQuery;
			}
		}

		protected override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size(200,150);
			}
		}

		#endregion


		#region 构造

		public EditDetail()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			this.editQuery.IsEditMode = false;

			// Points the sheet's refresh callbacks at this control's Feresh method, and sets the
			// sheet's own delete and navigation flags off.
			this.editQuery.FereshDataObject = this;
			this.editQuery.DealDeleteCommand = false;
			this.editQuery.EnableDataNavigate = false;
			this.editQuery.FereshDataImmediatly = true;
			this.editQuery.ToolBar.BottomBorderStyle = BorderStyle.FixedSingle;
			this.editQuery.ToolBar.BottomBorderColor = Color.FromArgb(177,201,249);

			// Grid mouse and data-source handlers are hooked here, outside the designer-generated
			// InitializeComponent.
			this.sheetDg.MouseUp +=new MouseEventHandler(sheetDg_MouseUp);
			this.sheetDg.DataSourceChanged +=new EventHandler(sheetDg_DataSourceChanged);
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


		#region Component Designer generated code
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		protected void InitializeComponent()
		{
			this.editQuery = new RichQueryEdit();
			this.sheetDg = new EVDEFEN.Project.BaseControl.CpDataGrid();
			((System.ComponentModel.ISupportInitialize)(this.sheetDg)).BeginInit();
			this.SuspendLayout();
			// 
			// editQuery
			// 
			this.editQuery.BackColor = Color.FromArgb(242, 249, 255);
			this.editQuery.BottomMargin = 8;
			this.editQuery.DataControls = null;
			this.editQuery.DataIdenty = null;
			this.editQuery.DataStr = "";
			this.editQuery.Dock = System.Windows.Forms.DockStyle.Top;
			this.editQuery.DockPadding.Bottom = 1;
			this.editQuery.FereshDataObject = null;
			this.editQuery.HorEntityControlSpace = 0;
			this.editQuery.InputVarable = "";
			this.editQuery.IsEditMode = false;
			this.editQuery.IsNewData = true;
			this.editQuery.ItemBodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.FixedSingle;
			this.editQuery.Lab = null;
			this.editQuery.LeftMargin = -2;
			this.editQuery.Location = new System.Drawing.Point(0, 0);
			this.editQuery.MinState = false;
			this.editQuery.Name = "editQuery";
			this.editQuery.OutButtonClickEvent = false;
			this.editQuery.ParentID = "";
			this.editQuery.RightMargin = 5;
			this.editQuery.SheetBorderColor = Color.Empty;
			this.editQuery.SheetColorAngle = 90F;
			this.editQuery.SheetEndColor = Color.FromArgb(242, 249, 255);
			this.editQuery.SheetStartColor = Color.FromArgb(242, 249, 255);
			this.editQuery.Size = new System.Drawing.Size(200, 144);
			this.editQuery.TabIndex = 0;
			this.editQuery.ToolBarBackColor = Color.FromArgb(203, 221, 239);
			this.editQuery.ToolBarColorAngle = 90F;
			this.editQuery.ToolBarEndColor = Color.FromArgb(203, 221, 239);
			this.editQuery.ToolBarStartColor = Color.FromArgb(203, 221, 239);
			this.editQuery.TopMargin = 5;
			this.editQuery.VerControlSpace = 1;
			this.editQuery.ItemValueChanged += new EVDEFEN.Project.BaseControl.ItemValueChangedHandler(this.editSheet_ItemValueChanged);
			this.editQuery.ToolBarButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.editSheet_ToolBarButtonClick);
			// 
			// sheetDg
			// 
			this.sheetDg.AllowDelete = false;
			this.sheetDg.AppendRowBackColor = Color.Yellow;
			this.sheetDg.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.sheetDg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.sheetDg.CaptionBackColor = Color.FromArgb(203, 221, 239);
			this.sheetDg.CaptionForeColor = Color.FromArgb(64, 64, 64);
			this.sheetDg.Checked = false;
			this.sheetDg.DataID = null;
			this.sheetDg.DataMember = "";
			this.sheetDg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sheetDg.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.sheetDg.Location = new System.Drawing.Point(0, 144);
			this.sheetDg.Name = "sheetDg";
			this.sheetDg.Size = new System.Drawing.Size(200, 6);
			this.sheetDg.TabIndex = 4;
			this.sheetDg.TotalCpCount = 0;
			this.sheetDg.CurrentRowChanged += new EventHandler(OnCurrentRowChanged);
			// 
			// EditDetail
			// 
			this.Controls.Add(this.sheetDg);
			this.Controls.Add(this.editQuery);
			this.Name = "EditDetail";
			this.Size = new System.Drawing.Size(200, 150);
			((System.ComponentModel.ISupportInitialize)(this.sheetDg)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		#endregion

		#region 公共方法

		/// <summary>
		/// Only the first call builds the sheet and, if InitGridData is true, loads every row of
		/// EditTable; later calls do nothing. LoadGridData has no catch, so its errors reach the
		/// caller.
		/// </summary>
		public virtual void ShowSheet()
		{
			if (!m_inited) 
			{
				this.editQuery.ShowSheet(this.m_editTable);
				if (m_initGridData) 
				{
					this.LoadGridData();
				}
			}
			m_inited = true;
		}

		/// <summary>
		/// 静态查询接口
		/// </summary>
		public virtual void QueryData()
		{
			try
			{
				m_freezeFill = true;
				if (!m_inited) 
				{
					this.editQuery.ShowSheet(this.m_editTable);
					m_inited = true;
				}
				string sqlCondition = "";
				object inputParams = editQuery.CollectCondition(ref sqlCondition);
				// A QueryViewEnum of null, "" or 0 falls back to EditTable; for example, leaving
				// it null queries EditTable itself.
				object viewTable = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0))  ? m_editTable : m_queryViewEnum;
				sheetDg.DataSource = EVDEFEN.Data.DataGet.Load(viewTable, inputParams, sqlCondition);

				// 设置Grid样式
				sheetDg.SetDataGridStyle();
				inputParams = null;

			}
			catch (Exception e)
			{
				// Errors are reported through the sheet and not rethrown; the finally block still
				// clears m_freezeFill.
				this.editQuery.OutPutDataOperateExcetion(e);				
			}
			finally
			{
				m_freezeFill = false;
			}
		}
		
		/// <summary>
		/// 删除表格中选中的行
		/// </summary>
		public virtual void DeleteSelectedQueryData()
		{
			TComponentBase.BussinessBase bb = null;
			TComponentBase.BussinessObject bo = null;
			try
			{
				// Multi-delete path: every selected row gets its own transaction, so if row three
				// fails, rows one and two stay deleted and the catch rolls back only the open one.
				if (ProjectInfo.AllowDataGridMultiDelete) 
				{
					DataRow[] rows = sheetDg.SelectedRows;
					if (rows == null)
					{
						return;
					}
					if (ProjectInfo.AlertBeforeDelete) 
					{
						if(MessageBox.Show("你要删除选中的数据吗？","提示！",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)!=DialogResult.Yes)
						{
							return ;
						}
					}

					DataTable dt;
					dt = sheetDg.Table;

					// The row ID is read from one primary-key column; a table with no key or a
					// two-column key throws here, and the catch reports it.
					if(dt.PrimaryKey.Length != 1)
					{
						throw new Exception("数据源中未定义行标识或行标识不唯一！");
					}			
					bo = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
					bb = bo.NewObj(0) as TComponentBase.BussinessBase;			
					string pri = dt.PrimaryKey[0].ColumnName;

					foreach (DataRow row in rows) 
					{
						object idValue = row[pri];
						bb.Base.BeginTrans();
						bb.Delete(m_editTable, idValue);
						// The event fires before EndTrans, so an exception from a handler rolls
						// back that row's delete and leaves it in the grid.
						this.OnQueryDataDeleted(idValue);
						bb.Base.EndTrans();
						sheetDg.Remove(idValue);
					}

				}
				else 
				{
					// Single-delete path: it acts only when the current row is also selected, and
					// it uses the grid's RowID as the key.
					int row = sheetDg.CurrentRowIndex;
					bool isSelected = sheetDg.IsSelected(row);
					if ( isSelected == true ) 
					{
						if (ProjectInfo.AlertBeforeDelete) 
						{
							if(MessageBox.Show("你要删除选中的数据吗？","提示！",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)!=DialogResult.Yes)
							{
								return ;
							}
						}

						object idValue = sheetDg.RowID;
						if (idValue != null) 
						{
							bo = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
							bb = bo.NewObj(0) as TComponentBase.BussinessBase;
							bb.Base.BeginTrans();
							bb.Delete(m_editTable, idValue);
							this.OnQueryDataDeleted(idValue);
							bb.Base.EndTrans();
							sheetDg.Remove(idValue);
						}
					}
				}
			}
			catch (Exception e) 
			{
				// bb is null if the failure came before the business object was created, so
				// rollback is skipped then.
				if (bb != null) 
				{
					bb.Base.RollBack();
				}
				this.editQuery.OutPutDataOperateExcetion(e);
			}
			finally 
			{
				if (bb !=null) 
				{
					bb.Dispose();
					bb=null;
				}
				bo = null;
			}
		}
		
		//键盘
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Enter is always consumed. In Edit mode it sends a Tab keystroke; in Query or
			// Both mode it runs the query.
			switch(keyData)
			{
				case Keys.Enter :
					switch (this.editQuery.SheetMode)
					{
						case SheetMode.Edit:	
							SendKeys.Send("{TAB}");
							break;
						case SheetMode.Query:
						case SheetMode.Both:
							this.QueryData();
							break;
					}
					return true;
				case Keys.Delete:
					// Delete is taken over only when the grid has focus and the key message was
					// sent to the grid's own handle; otherwise default processing runs.
					if (this.sheetDg.Focused == true) 
					{
						Control c = Control.FromHandle(msg.HWnd);
						if (this.sheetDg.Equals(c)) 
						{
							this.DeleteSelectedQueryData();
							return true;
						}
					}
					break;

			}	
			return base.ProcessCmdKey(ref msg, keyData);
		}
		
		//首次显示
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// If ShowSheet already ran before the control loaded, the grid style set then is
			// adjusted once the control is shown.
			if (this.m_inited == true) 
			{
				this.sheetDg.ModifyDataGridStyle();
			}
		}

		#endregion
		
 	
		#region 受保护的事件

		protected virtual void OnQueryDataDeleted(object idValue) 
		{
			if (m_queryDataDeleted != null) 
			{
				// Handlers receive EditTable as the table, the DELETE change type and the deleted
				// row's ID.
				m_queryDataDeleted(this, new DataChangedArgs(m_editTable, DataChangedType.DELETE, idValue));
			}
		}
		protected virtual void OnToolBarButtonClick(ToolBarButtonClickEventArgs e) 
		{
			// Dispatch goes by the button's Tag string, so every toolbar button needs a non-null
			// Tag; unknown tags do nothing.
			switch (e.Button.Tag.ToString())
			{
				case "DELETE":
					this.DeleteSelectedQueryData();
					break;
				case "QUERY":
				case "REFERESH":
					this.QueryData();
					break;
				case "CANCEL":
					// CANCEL closes the form that hosts this control, if there is one.
					if (FindForm() != null)
					{
						FindForm().Close();
					}
					break;
				case "CLEAR":
					this.editQuery.Clear();
					break;
				default:
					break;
			}
		}

		protected virtual void LoadGridData()
		{
			DataTable dt = null;
			TComponentBase.BussinessBase bb = null;
			TComponentBase.BussinessObject bo = null;
			try
			{
				bo = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
				bb = bo.NewObj(0) as TComponentBase.BussinessBase;
				object missing = Type.Missing;
				// Loads EditTable with no condition, using Type.Missing for the parameters and an
				// empty filter string.
				dt = bb.LoadData(ref CDataTable.NewObj.Table, m_editTable, ref missing, "") as System.Data.DataTable;
				sheetDg.DataSource = dt;
				sheetDg.SetDataGridStyle();
			}
			finally 
			{
				bb = null;
				bo = null;
				if (dt != null) 
				{
					dt.Dispose();
					dt = null;
				}
			}
		}

		/// <summary>
		/// Grid选取行发生改变后触发的事件
		/// </summary>
		protected virtual void OnCurrentRowChanged(object sender, System.EventArgs e)
		{
			// In edit mode the whole current row is copied into the sheet, even while m_freezeFill
			// is set. Otherwise only the row ID is passed, as a string, and only when no query is
			// refilling the grid.
			if (editQuery.IsEditMode || editQuery.SheetMode == SheetMode.Edit) 
			{
				//发布新数据
				editQuery.FillData(sheetDg.CurrentRow);
				return;
			}

			if (!m_freezeFill)
			{
				if (sheetDg.RowID != null)
				{
					editQuery.DataIdenty = sheetDg.RowID.ToString();
				}
			}
		}

		#endregion


		#region 私有函数

		private void editSheet_ItemValueChanged(object sender, BottomBorderRoot e)
		{			
			// Item changes trigger a query only in Query mode. ItemEffect and ItemClearEffect
			// build conditions for the changed item e.ID, ItemsEffect builds them for all items,
			// and any other action runs no query.
			if (this.editQuery.SheetMode == SheetMode.Query) 
			{
				try
				{
					m_freezeFill = true;
					string sqlWhere = "";
					object inputParams = null;
					switch (editQuery.QueryAction)
					{
						case QueryAction.ItemEffect:
							inputParams = editQuery.CollectCondition(ref sqlWhere, e.ID);
							break;
						case QueryAction.ItemClearEffect:
							inputParams = editQuery.CollectCondition(ref sqlWhere, e.ID);
							break;
						case QueryAction.ItemsEffect:
							inputParams = editQuery.CollectCondition(ref sqlWhere);
							break;
						default:
							return;
					}

					if (!m_inited) 
					{
						this.editQuery.ShowSheet(this.m_editTable);
						m_inited = true;
					}
					object viewTable = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0))  ? m_editTable : m_queryViewEnum;
					sheetDg.DataSource = EVDEFEN.Data.DataGet.Load(viewTable, inputParams, sqlWhere);

					sheetDg.SetDataGridStyle();
					inputParams = null;
				}
				catch (Exception ex)
				{
					this.editQuery.OutPutDataOperateExcetion(ex);			
				}
				finally
				{
					m_freezeFill = false;
				}
			}
		}

		private void editSheet_ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// When the toolbar's OutButtonClickEvent is set, button clicks are left to outside
			// handlers and this control ignores them.
			if (!editQuery.ToolBar.OutButtonClickEvent) 
			{
				this.OnToolBarButtonClick(e);
			}
		}

		private void sheetDg_MouseUp(object sender, MouseEventArgs e)
		{
			// Appending "" turns a null DataIdenty into an empty string. Once the sheet already
			// holds an identity, mouse clicks no longer change it.
			if ((this.editQuery.DataIdenty + "").Trim() != "")
			{
				return;
			}
			if (editQuery.IsEditMode || editQuery.SheetMode == SheetMode.Edit)
			{
				//发布新数据
				editQuery.FillData(sheetDg.CurrentRow);
				return;
			}
			if (sheetDg.RowID != null) 
			{
				editQuery.DataIdenty = sheetDg.RowID.ToString();
			}		
		}

		private void sheetDg_DataSourceChanged(object sender, System.EventArgs e)
		{
			// A new data source makes the sheet's changed and deleted key lists stale, so both are
			// cleared.
			if (this.editQuery.ChangedDataPrimaries != null)
			{
				editQuery.ChangedDataPrimaries.Clear();
			}
			if (this.editQuery.DeletedDataPrimaries != null) 
			{
				editQuery.DeletedDataPrimaries.Clear();
			}
		}

		#endregion
		
		#region IFereshData 成员

		/// <summary>
		/// 刷新数据的方法。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Feresh(object sender, IFereshArgs e)
		{
			// Only change notices whose ID matches EditTable are applied. Both values are cast to
			// int, so EditTable must hold a boxed int. Deleted rows are removed first, then the
			// changed rows loaded for EditTable are appended.
			if (e.DataChanged)
			{
				int tableID = (int)e.ID;
				if (tableID == (int)this.EditTable)
				{
					this.DataGrid.Remove(e.Deleted);
					this.DataGrid.Append(e.LoadChangedData(EditTable));
				}
			}
		}

		#endregion
	}
}
