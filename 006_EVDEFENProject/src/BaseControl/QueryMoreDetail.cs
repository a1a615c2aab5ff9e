/*
 * Extends QueryDetail with a second grid and toolbar under the top grid, so detail rows follow the
 * top grid's current row. Each change of that row calls QueryAssociateData, which loads detail
 * rows by the foreign key AssociateReference and the top row's ID. Deletion comes from the
 * toolbar's DELETE button or the Delete key and goes through DeleteSelectedAssociateData. That
 * method removes rows in the database inside transactions, raises AssociateDataDeleted and then
 * removes them from the grid. AssociateTable names the detail table used for deletes and for
 * matching refresh notices in Feresh.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using EVDEFEN.Data;
using EVDEFEN.BaseControl;
using TSchema;
using TComponentBase;

namespace EVDEFEN.Project.BaseControl
{
	#region 辅助类


	#endregion

	#region QueryMoreDetail 控件类型说明

	/*
	 * QueryMoreDetail通过从QueryDetail中继承,用于处理业务应用中双对象数据显示的情况(过去的作法为在另外的窗体中显示明细数据,现在
	 * 将它们集成到同一个界面中.)以充分利用显示区,并观察明细表数据随主表数据移动的动态情况.为了更好在一个界面中呈现数据此控件只能设计为嵌入
	 * 式,而不同时提供多窗口和单窗口界面.
	 * 提供用于关联数据呈现的底部工具栏,以允许对相关数据进行各种操作.
	 */
	[ToolboxBitmap(typeof(QueryMoreDetail),"Control.Images.QueryMoreDetail.ico")]
	public class QueryMoreDetail : QueryDetail,IAssociationView
	{
		#region 私有字段

		/// <summary>
		/// The bottom grid fills the remaining space, and the gradient panel above it hosts the
		/// bottom toolbar.
		/// </summary>
		private CpDataGrid dgAssociate;
		private GradientPanel associateToolBarPanel;
		private CpToolBar associateToolBar;

		//外键对象,用于定位相关联的内外键,外键名称代码
		object m_associateReference = null;
		//相关联的数据表
		object m_associateTable = null;

		/// <summary>
		/// Backing delegate for AssociateDataDeleted; it stays null until a handler is added, and
		/// OnAssociateDataDeleted checks for that.
		/// </summary>
		DataChangedEventHandler dcd = null;

		#endregion

		#region QueryMoreDetail 的构造函数

		public QueryMoreDetail()
		{
			// This must run first, since it creates associateToolBar, which the next two lines
			// style from the top sheet's toolbar.
			InitializeComponent();

			//传递QueryDetail的工具栏属性,以给associateToolBar赋边框样式
			associateToolBar.BottomBorderStyle = this.Sheet.ToolBar.BottomBorderStyle;
			associateToolBar.BottomBorderColor = this.Sheet.ToolBar.BottomBorderColor;
		}

		#endregion

		#region 组件设计器生成的代码
		/// <summary>
		/// Besides layout, this hooks sheetData.CurrentRowChanged to reload the bottom grid and
		/// hooks the bottom toolbar's ButtonClick to the delete handler. The SetChildIndex calls
		/// set the z-order that docking follows.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryMoreDetail));
            this.dgAssociate = new CpDataGrid();
            this.associateToolBarPanel = new EVDEFEN.BaseControl.GradientPanel();
            this.associateToolBar = new EVDEFEN.BaseControl.CpToolBar();
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAssociate)).BeginInit();
            this.associateToolBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // sheetQuery
            // 
            this.sheetQuery.DockPadding.Bottom = 1;
            this.sheetQuery.Name = "sheetQuery";
            // 
            // sheetData
            // 
            this.sheetData.Dock = System.Windows.Forms.DockStyle.Top;
            this.sheetData.Name = "sheetData";
            this.sheetData.Size = new System.Drawing.Size(200, 120);
            this.sheetData.CurrentRowChanged += new System.EventHandler(this.TopGridCurrentRowChanged);
            // 
            // mHSplitter
            // 
            this.mHSplitter.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.mHSplitter.Enabled = true;
            this.mHSplitter.Location = new System.Drawing.Point(0, 216);
            this.mHSplitter.Name = "mHSplitter";
            this.mHSplitter.Visible = true;
            this.mHSplitter.Paint += new System.Windows.Forms.PaintEventHandler(this.mHSplitter_Paint);
            // 
            // dgAssociate
            // 
            this.dgAssociate.AppendRowBackColor = System.Drawing.Color.Yellow;
            this.dgAssociate.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.dgAssociate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgAssociate.CaptionBackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.dgAssociate.CaptionForeColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
            this.dgAssociate.Checked = false;
            this.dgAssociate.DataID = null;
            this.dgAssociate.DataMember = "";
            this.dgAssociate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgAssociate.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgAssociate.Location = new System.Drawing.Point(0, 243);
            this.dgAssociate.Name = "dgAssociate";
            this.dgAssociate.Size = new System.Drawing.Size(200, 125);
            this.dgAssociate.TabIndex = 4;
            this.dgAssociate.TotalCpCount = 0;
            // 
            // associateToolBarPanel
            // 
            this.associateToolBarPanel.Angle = 90F;
            this.associateToolBarPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.associateToolBarPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("associateToolBarPanel.BackgroundImage")));
            this.associateToolBarPanel.Controls.Add(this.associateToolBar);
            this.associateToolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.associateToolBarPanel.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.associateToolBarPanel.GradientTop = true;
            this.associateToolBarPanel.GradientTopHeight = 2;
            this.associateToolBarPanel.Location = new System.Drawing.Point(0, 219);
            this.associateToolBarPanel.Name = "associateToolBarPanel";
            this.associateToolBarPanel.Size = new System.Drawing.Size(200, 24);
            this.associateToolBarPanel.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.associateToolBarPanel.TabIndex = 12;
            this.associateToolBarPanel.TopStartColor = System.Drawing.SystemColors.ControlDarkDark;
            // 
            // associateToolBar
            // 
            this.associateToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.associateToolBar.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.associateToolBar.BottomBorderColor = System.Drawing.Color.Empty;
            this.associateToolBar.Divider = false;
            this.associateToolBar.DropDownArrows = true;
            this.associateToolBar.Location = new System.Drawing.Point(0, 0);
            this.associateToolBar.Name = "associateToolBar";
            this.associateToolBar.OutButtonClickEvent = false;
            this.associateToolBar.ShowToolTips = true;
            this.associateToolBar.Size = new System.Drawing.Size(200, 40);
            this.associateToolBar.TabIndex = 5;
            this.associateToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.AssociateButtonClick);
            // 
            // QueryMoreDetail
            // 
            this.Controls.Add(this.dgAssociate);
            this.Controls.Add(this.associateToolBarPanel);
            this.Name = "QueryMoreDetail";
            this.Size = new System.Drawing.Size(200, 368);
            this.Controls.SetChildIndex(this.sheetQuery, 0);
            this.Controls.SetChildIndex(this.sheetData, 0);
            this.Controls.SetChildIndex(this.mHSplitter, 0);
            this.Controls.SetChildIndex(this.associateToolBarPanel, 0);
            this.Controls.SetChildIndex(this.dgAssociate, 0);
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAssociate)).EndInit();
            this.associateToolBarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region 私有过程

		//设计期用于创建工具按钮的函数
		private void CreateAssociateToolBarButtons()
		{
			//假如工具栏已经存在按钮则控件成员已经存在,则不做任何操作
			if(associateToolBar.Buttons.Count == 0)
			{
				// Buttons are identified by Tag. In this class only the "DELETE" tag has a handler
				// (AssociateButtonClick), so Add and Modify do nothing here unless handled
				// elsewhere.
				System.Windows.Forms.ToolBarButton tbbAppend = new ToolBarButton();
				System.Windows.Forms.ToolBarButton tbbModify = new ToolBarButton();
				System.Windows.Forms.ToolBarButton tbbDelete = new ToolBarButton();

				tbbAppend.Tag="ADD";
				tbbAppend.Text = "添加";
				tbbModify.Tag="EDIT";
				tbbModify.Text = "修改";
				tbbDelete.Tag="DELETE";
				tbbDelete.Text = "删除";
				//操作状态栏
				associateToolBar.Buttons.AddRange(
					new System.Windows.Forms.ToolBarButton[] 
					{
						tbbAppend,
						tbbModify,
						tbbDelete
					});
			}
		}

		#endregion
        
		#region 公共属性

		/*
		 * 如果从数据库设计器中把数据绑定到该控件上,对于该控件的数据绑定来说,等同于顶部呈现控件的数据绑定.
		 * 控件通过查询顶部数据呈现区中当前行的数据编码来确定底部呈现区的数据呈现内容,对于底部行数据呈现
		 * 区的数据绑定,一般是通过给这个控件的成员赋字符串类型的关联数据表和外键关系的方法来解决呢.
		 */ 

		/// 获取或设置关联数据的标识
		[Browsable(false),Description("获取或设置关联数据的标识")]
		public object AssociateTable
		{
			get
			{
				return m_associateTable;
			}

			set
			{
				// The same value also becomes dgAssociate.DataID, so setting this property updates
				// the grid as well.
				m_associateTable = value;

				//给底部表格的DataID属性赋值
				dgAssociate.DataID = value;
			}
		}

		/// 获取或设置底部表格数据ID,外键数据标识，而不是表数据标识,底部表格的DataGrid保存表数据标识
		[Browsable(false),Description("获取或设置底部表格数据ID,外键数据标识，而不是表数据标识,底部表格的DataGrid保存表数据标识")]
		public object AssociateReference
		{
			get
			{
				return m_associateReference;
			}
			
			set
			{
				// Only stored here. QueryAssociateData and InitDataGrid pass it to LoadDataByValue
				// as the key field.
				m_associateReference = value;
			}

		}

		/// 获取关联数据呈现控件
		[Category("数据呈现"),Browsable(true),Description("获取关联数据呈现控件")]
		public CpDataGrid AssociateDataGrid
		{
			get
			{
				return dgAssociate;
			}
		}

		/// 获取关联数据呈现区工具栏
		[Category("工具栏"),Browsable(true),Description("获取关联数据呈现区工具栏")]
		public CpToolBar AssociateToolBar
		{
			get 
			{
				return associateToolBar;
			}
		}

		//获取工具栏区域控制控件
		[Category("工具栏"),Browsable(true),Description("获取关联数据呈现区工具栏区域控制控件")]
		public GradientPanel AssociateToolBarPanel
		{
			get
			{
				return associateToolBarPanel;
			}
		}
		#endregion

		#region 外部接口
        /// 根据从顶部数据呈现区选择的当前行的数据编码显示从表数据,
        /// 前提:(1)顶部网格控件不为空.(2)关联数据表和关联键连接字段有效.
        public void QueryAssociateData()
		{
			// With no current row in the top grid there is no key to load by, so the bottom grid
			// keeps its previous contents.
			if( this.sheetData.RowID == null )
				return;

			System.Data.DataTable dtData = null;
            TComponentBase.BussinessBase bb = null;
			TComponentBase.BussinessObject bo = null;
			try
			{
                //获取数据
				bo = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
				bb = bo.NewObj(0);

				// Loads detail rows by the foreign key field and the top grid's current RowID,
				// then binds and styles the bottom grid.
				dtData = bb.LoadDataByValue(ref CDataTable.NewObj.Table, m_associateReference, 
					this.sheetData.RowID, "") as System.Data.DataTable;

				dgAssociate.DataSource = dtData;
				dgAssociate.SetDataGridStyle();
			}
			finally
			{
				if(dtData != null)
				{
					dtData.Dispose();
					dtData = null;
				}
				if(bb!=null)
				{
					//归还对象池资源
					bb.Dispose();
					bb=null;
				}
				bo=null;
			}
		}

		//从对象集bo中删除当前关联数据
		//使用此过程删除底部数据呈现区当前数据
		public virtual void DeleteSelectedAssociateData()
		{
			TComponentBase.BussinessObject bo = null;
            TComponentBase.BussinessBase bb = null;
			
			// There are two paths. With ProjectInfo.AllowDataGridMultiDelete set, every selected
			// row is deleted; otherwise only the current row is deleted, and only if it is
			// selected.
			try
			{
				//判断是否允许一次删除多行
                if (ProjectInfo.AllowDataGridMultiDelete)
				{
					//获取待删除数据标识
					DataRow[] rows = this.dgAssociate.SelectedRows;

					//假如没有数据被选中,终止此过程
					if( rows == null)
						return;

                    // Confirmation is asked only when ProjectInfo.AlertBeforeDelete is set. Any
                    // answer but Yes stops before anything is deleted.
                    if (ProjectInfo.AlertBeforeDelete &&
						MessageBox.Show("你要删除选中的数据吗？","提示！",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)!=DialogResult.Yes)
						return;

					// Row keys come from the table's single primary-key column. A table with no
					// primary key or a composite key throws before any row is deleted.
					DataTable table = this.dgAssociate.Table;

					//判断行标识是否唯一存在
					if(table.PrimaryKey.Length != 1)
						throw new Exception("数据源中未定义行标识或行标识不唯一！");

					//声明用于处理业务数据的对象
					bo=new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;

					//用于处理特定数据的对象
					bb = bo.NewObj(0);

					string idName = table.PrimaryKey[0].ColumnName;

					// Each row gets its own transaction: database delete, then the
					// AssociateDataDeleted event, then commit, then removal from the grid. If a
					// later row fails, rows already committed stay deleted and only the open
					// transaction is rolled back.
					foreach(DataRow dr in rows)
					{
						object val = dr[idName];
						
						bb.Base.BeginTrans();
						bb.Delete(m_associateTable,val);
						OnAssociateDataDeleted(val);
						bb.Base.EndTrans();

						//删除本地记录
						dgAssociate.Remove(val);
					}
				}
				else
				{
					//此处使用CurrentRowIndex这个属性
					//有问题。在dgAssociate中没有选中行的情况下，
					//得到的值会是错误
					if (this.dgAssociate.IsSelected(this.dgAssociate.CurrentRowIndex) == false)
					{
						return;
					}

					if(ProjectInfo.AlertBeforeDelete && MessageBox.Show
					   ("你要删除选中的数据吗？","提示！",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)
						!=DialogResult.Yes)
						return;

					// The single-row path uses the grid's RowID as the key to delete.
					object val = this.dgAssociate.RowID;

					//声明用于处理业务数据的对象
					bo=new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;

					//用于处理特定数据的对象
					bb = bo.NewObj(0);

					//删除记录
					bb.Base.BeginTrans();
					bb.Delete(m_associateTable,val);
					// The event is raised inside the transaction, so a handler that throws causes
					// the delete to be rolled back.
					OnAssociateDataDeleted(val);
					bb.Base.EndTrans();

					//删除本地记录
					dgAssociate.Remove(val);
				}
			}
			catch
			{
				// Rolls back only if a business object was created, then rethrows; the finally
				// block still disposes the object.
				if(bb!=null)
					bb.Base.RollBack();

				throw;
			}
			finally
			{
				if(bb!=null)
				{
					//归还对象池资源
					bb.Dispose();
					bb = null;
				}

				bo=null;
			}
		}

        ///覆盖基类的显示过程,用于显示从表数据
        public override void ShowSheet()
        {
            //仅在设计期执行一次，后面处于活动状态的窗体显示调用将直接转到基类
            if (m_inited == false)
            {
                // The Add, Modify and Delete buttons are added only before the control is inited;
                // CreateAssociateToolBarButtons also skips the work if buttons already exist.
                this.CreateAssociateToolBarButtons();
            }

            base.ShowSheet();
        }

		/*
         * 文档已经作出修改，与Info发生交互。
         * 
         * 作用:刷新底部表格的DataGrid的数据数据显示. ID为双表关系的关键
         */ 

        /// 刷新显示作用:刷新底部表格的DataGrid的数据显示.ID为双表关系的关键
        /// <param name="sender"></param>
        /// <param name="e"></param>
		override public void Feresh(Object sender,IFereshArgs e)
		{
			//传入的childTable值是添加或修改记录在数据库中对应的表的ID号.
			if((int)e.ID == (int)this.AssociateTable)
			{
				//删除本地记录
				dgAssociate.Remove(e.Deleted);
				//增加本地记录
				dgAssociate.Append(e.Data);
			}
			else
			{
				// Notices whose ID equals AssociateTable update the bottom grid in place by
				// removing e.Deleted and appending e.Data, with no reload. Any other ID goes to
				// QueryDetail.
				base.Feresh(sender,e);
			}
		}

		#endregion

		#region 重写基类的共享过程

		//Load事件的实现部分,用于完成窗体整体的初始化功能
		protected override void OnLoad(EventArgs e)
		{
			//显式调用基类重写的OnLoad方法
			base.OnLoad(e);

			//令底部工具栏与顶部工具栏的图标列表一致,以方便菜单项中对new图标显示的处理.
			associateToolBar.ImageList = sheetQuery.ToolBar.ImageList;
		}

		//用窗体运行时的初始化
		protected override void InitDataGrid(LoadDataAction dataLoadAction)
		{
			TComponentBase.BussinessObject bo = null;
            TComponentBase.BussinessBase bb = null;
            System.Data.DataTable dtData = null;

			try
			{
				bo = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
				bb = bo.NewObj(0);

				// LoadData fills the top grid with m_queryTable's rows, while LoadColumns gives it
				// only the schema. Any other action leaves the top grid unchanged.
				switch(dataLoadAction)
				{
					case LoadDataAction.LoadData: 
						object missing = System.Type.Missing;
						dtData = bb.LoadData(ref EVDEFEN.Data.CDataTable.NewObj.Table, 
							m_queryTable,ref missing,"") as System.Data.DataTable;
						
						sheetData.DataSource = dtData;
						sheetData.SetDataGridStyle();
						break;
						case LoadDataAction.LoadColumns:
						dtData = bb.LoadSchema(ref EVDEFEN.Data.CDataTable.NewObj.Table, 
							m_queryTable) as System.Data.DataTable;
						sheetData.DataSource = dtData;
						sheetData.SetDataGridStyle();
						break;
				}

				// Whatever the action, the bottom grid is then loaded by the foreign key with the
				// value "-1" and styled.
				dtData= bb.LoadDataByValue(ref EVDEFEN.Data.CDataTable.NewObj.Table, m_associateReference,"-1","") as System.Data.DataTable;

				dgAssociate.DataSource = dtData;
				dgAssociate.SetDataGridStyle();
			}
			finally
			{
				dtData=null;
				bb=null;
				bo=null;
			}
		}

		//响应delete快捷键功能，删除底部数据呈现区当前数据
		protected override bool ProcessCmdKey(ref Message msg,Keys keyData)
		{
			Keys keyCode = keyData;
			Control ctrl;
			switch( keyCode )
			{
				// Delete is handled here only when the bottom grid has focus and the message's
				// window is the grid itself. Returning true marks the key as handled; every other
				// case falls through to the base.
				case Keys.Delete:
					if(this.dgAssociate.Focused)
					{
						ctrl=Control.FromHandle(msg.HWnd);
						
						if(this.dgAssociate.Equals(ctrl))
						{
							DeleteSelectedAssociateData();
							return true;
						}
					}

					break;
			}
			return base.ProcessCmdKey(ref msg,keyData);
		}

		//触发关联数据被删除的事件
		protected virtual void OnAssociateDataDeleted(object idValue)
		{
			if(dcd!=null)
			{
                // TableID carries the associate table, and DataIdenty carries the deleted row's
                // key.
                dcd(this, new DataChangedArgs(this.m_associateTable, DataChangedType.DELETE, idValue));
			}
		}

        public event DataChangedEventHandler AssociateDataDeleted
        {
            add
            {
                dcd += value;
            }
            remove
            {
                dcd -= value;
            }
        }

		#endregion

		#region 引用的系统事件
		//顶部表格当前行被改变时发生的事件
		private void TopGridCurrentRowChanged(object sender, EventArgs e)
		{
			// Every move of the top grid's current row reloads the bottom grid for that row.
			QueryAssociateData();
		}

		//单击底部工具栏按钮发生的事件
		private void AssociateButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Ignored when OutButtonClickEvent is set. The Tag is trimmed before the
			// case-sensitive comparison with "DELETE".
			if(!associateToolBar.OutButtonClickEvent
				&& e.Button.Tag != null 
				&& e.Button.Tag.ToString().Trim()=="DELETE")
				DeleteSelectedAssociateData(); 
		}
		#endregion

		#region 外观显示专用
		private void mHSplitter_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws an etched 3D line along the splitter's bottom edge only.
			ControlPaint.DrawBorder3D( e.Graphics,0,0,mHSplitter.Width, mHSplitter.Height,Border3DStyle.Etched, 
				Border3DSide.Bottom);
		}

		#endregion

		/// <summary>
		/// The explicit IAssociationView members map the view's text, selected item and currency
		/// manager onto the bottom grid's caption, current row and currency manager.
		/// </summary>
		string IAssociationView.Text
		{
			get
			{
				return this.dgAssociate.CaptionText;
			}
			set
			{
				this.dgAssociate.CaptionText = value;
			}
		}

		System.Data.DataRow IAssociationView.SelectedItem
		{
			get
			{
				return this.dgAssociate.CurrentRow;
			}
		}

		CurrencyManager IAssociationView.CurrencyManager
		{
			get
			{
				return this.dgAssociate.CurrencyManager;
			}
		}

	}
	#endregion
}
