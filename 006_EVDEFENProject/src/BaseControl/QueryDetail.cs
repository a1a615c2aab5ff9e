/*
 * A query panel: a QuerySheet form at the top collects search conditions, and a CpDataGrid below
 * shows the rows loaded for them. A splitter sits between the two but starts hidden and disabled.
 * Setting QueryTable or QueryViewEnum points the children at a data source. The first ShowSheet or
 * QueryData call builds the form once and sets m_inited. Queries start from the Enter key, the
 * QUERY or REFERESH toolbar buttons, or a value change in a sheet item, and each result replaces
 * the grid's DataSource. Rows can be deleted in transactions, returned to a listener by
 * double-click or RETURN, and merged back through Feresh.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using EVDEFEN.BaseControl;
using EVDEFEN.Project;
using EVDEFEN.Data;
     
namespace EVDEFEN.Project.BaseControl
{
    /// <summary>
    /// 信息查询表
    /// </summary>
    [ToolboxBitmap(typeof(QueryDetail),"Control.Images.QueryDetail.ico")]
	public class QueryDetail : UserControl ,IQueryView ,IFereshData
	{
        #region 事件定义
        /// <summary>
        /// 返回数据事件
        /// </summary>
        public event ReturnDataHandler ReturnData
        {
            // Wraps a private delegate field so that OnReturnData and OnDataGridDoubleClick can
            // test it for subscribers directly.
            add { ReturnDataEvent += value; }
            remove { ReturnDataEvent -= value; }
        }
        /// <summary>
        /// 删除数据事件
        /// </summary>
        public event DataChangedEventHandler QueryDataDeleted
        {
            add { QueryDataDeletedEvent += value; }
            remove { QueryDataDeletedEvent -= value; }
        }
        #endregion

        #region 控件成员
        /// <summary>
        /// 组件设计类
        /// </summary>
        protected internal System.ComponentModel.IContainer components;
        /// <summary>
        /// 表单查询信息表
        /// </summary>
        protected internal QuerySheet sheetQuery;
        /// <summary>
        /// 查询数据的列表
        /// </summary>
        protected internal CpDataGrid sheetData;
        /// <summary>
        /// 上下拆分器
        /// </summary>
        protected internal Splitter mHSplitter;
        #endregion

        #region 控件属性
        /// <summary>
        /// 获取水平拆分器
        /// </summary>
        [Browsable(true)]
        [DescriptionAttribute("获取水平拆分器")]
        [CategoryAttribute("Splitter")]
        public Splitter HSplitter
        {
            // Read-only. InitializeComponent creates the splitter disabled and invisible, so a
            // caller must enable and show it before users can resize the two halves.
            get { return mHSplitter; }
        }
        #endregion

        #region 成员定义
        private ReturnDataHandler ReturnDataEvent = null;
        private DataChangedEventHandler QueryDataDeletedEvent = null;

        /// <summary>
        /// QueryDetail是否已经完成初始化
        /// </summary>
        protected internal bool m_inited = false;
        /// <summary>
        /// 是否显示控件页的标题(在控件页标题不为空的条件下有效)
        /// </summary>
        protected internal bool m_showPageTabs = true;
        /// <summary>
        /// 查询条件脚本,其中可能包含变量符
        /// </summary>
        protected internal string m_dataStr = "";
        /// <summary>
        /// 查询的表的枚举值,取得或设置Data.Dictionary表或相关表达式的枚举值
        /// </summary>
        protected internal object m_queryTable = null;
        /// <summary>
        /// 查询的表的枚举值或视图或查询的枚举值,如果不为空,使用此值
        /// </summary>
        protected internal object m_queryViewEnum = null;
        /// <summary>
        /// 上半部分表单与列表之间的拆分线颜色
        /// </summary>
        protected internal Color m_hSheetSplitColor = SystemColors.Control;
        #endregion

        #region 控件属性
        /// <summary>
        /// 获取或设置如果表单页的标题不为空,是否显示表单页的标题
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [DescriptionAttribute("获取或设置如果表单页的标题不为空,是否显示表单页的标题")]
        [CategoryAttribute("外观")]
        public bool ShowPageTabs
        {
            get{return m_showPageTabs;}
            set{m_showPageTabs = value;}
        }
        /// <summary>
        /// 获取填写栏
        /// </summary>
        [Browsable(true)]
        [DescriptionAttribute("获取填写栏")]
        [CategoryAttribute("填写栏")]
        public QuerySheet Sheet
        {
            get {return sheetQuery;}
        }
        /// <summary>
        /// 获取数据呈现控件
        /// </summary>
        [Browsable(true)]
        [DescriptionAttribute("获取数据呈现控件")]
        [CategoryAttribute("数据呈现")]
        public CpDataGrid DataGrid
        {
            get{return sheetData;}
        }
        /// <summary>
        /// 获取或设置查询数据的外来条件
        /// </summary>
        [Browsable(false)]
        [DescriptionAttribute("获取或设置查询数据的外来条件")]
        public string DataStr
        {
            get
            {
                return m_dataStr;
            }
            set
            {
                // m_dataStr is read only by the LoadData branch of InitDataGrid, so changing it
                // after initialization does not reload anything.
                if (m_dataStr == value)
                {
                   return;
                }
                m_dataStr = value;
            }
        }
        /// <summary>
        /// 获取或设置要查询的数据的表的枚举值
        /// </summary>
        [Browsable(false)]
        [DescriptionAttribute("获取或设置要查询的数据的表的枚举值")]
        public object QueryTable
        {
            get{return m_queryTable;}
            set
            {
                // The sheet builds its fields from the new table and the grid's DataID follows it.
                // A later QueryViewEnum value replaces only the grid's DataID.
                m_queryTable = value;
                sheetQuery.SetSheetTable(value);
                sheetData.DataID = value;
            }
        }
        /// <summary>
        /// 获取或设置要查询的数据的脚本的枚举值
        /// </summary>
        [Browsable(false)]
        [DescriptionAttribute("获取或设置要查询的数据的脚本的枚举值")]
        public object QueryViewEnum
        {
            get{return m_queryViewEnum;}
            set
            {
                m_queryViewEnum = value;
                // The form keeps the layout of QueryTable. The query paths load from this value
                // instead of m_queryTable whenever it is not null, "" or 0.
                sheetData.DataID = value;
            }
        }
        /// <summary>
        /// 获取或设置控件的文本
        /// </summary>
        public override string Text 
        {
            get
            {
                // Text is kept in the grid caption and is not stored by this control.
                return sheetData.CaptionText;
            }
            set
            {
                sheetData.CaptionText = value;
            }
        }
        /// <summary>
        /// 获取缺省尺寸
        /// </summary>
        protected override Size DefaultSize 
        {
            get 
            { 
                // Matches the designer layout: a 96-pixel sheet above a 54-pixel grid.
                return new Size(200, 150);
            } 
        }
        #endregion

        #region 构造方法
        /// <summary>
		/// 初始化查询界面
		/// </summary>
        public QueryDetail()
		{
			InitializeComponent();
            // The 1-pixel bottom padding leaves room for the line that sheetQueryDrawHSplitLine
            // paints at Height - 1.
            sheetQuery.DockPadding.Bottom = 1;
            // Deletion is done here through DeleteSeletedQueryData, from the DELETE button and the
            // Delete key.
            sheetQuery.DealDeleteCommand = false;
			// Before the sheet shows, ShowPageIndexList adds page radio buttons to the grid
			// caption.
			sheetQuery.BeforShow += new EVDEFEN.Project.BaseControl.BeforeShowHandler(sheetQueryBeforShow);
            sheetQuery.Paint += new System.Windows.Forms.PaintEventHandler(sheetQueryDrawHSplitLine);
			sheetQuery.ToolBar.BottomBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			sheetQuery.ToolBar.BottomBorderColor = Color.FromArgb(177,201,249);
			// Registers this control as the sheet's IFereshData target, whose Feresh merges
			// changed rows into the grid.
			sheetQuery.FereshDataObject = this;

            sheetData.DoubleClick += new System.EventHandler(sheetDataDoubleClick);
            // Each time the grid gets a new source, the sheet's pending changed and deleted key
            // lists are cleared.
            sheetData.DataSourceChanged += new System.EventHandler(sheetDataSourceChanged);
        }
		#endregion

		#region 释放
		/// <summary>
		/// 释放所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region 组件设计器生成的代码
		/// <summary>
		/// Designer layout: the grid is wrapped in BeginInit/EndInit and layout stays suspended
		/// until all three children are added.
		/// </summary>
		private void InitializeComponent()
		{
            this.sheetQuery = new QuerySheet();
            this.sheetData = new CpDataGrid();
            this.mHSplitter = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
            this.SuspendLayout();
            //
            // sheetQuery
            //
            this.sheetQuery.BackColor = System.Drawing.Color.FromArgb(((byte)(242)), ((byte)(249)), ((byte)(255)));
            this.sheetQuery.BottomMargin = 8;
            this.sheetQuery.DataControls = null;
            this.sheetQuery.DataIdenty = null;
            this.sheetQuery.DataStr = "";
            this.sheetQuery.Dock = System.Windows.Forms.DockStyle.Top;
            this.sheetQuery.DockPadding.Bottom = 1;
            this.sheetQuery.FereshDataObject = null;
            this.sheetQuery.HorEntityControlSpace = 0;
            this.sheetQuery.InputVarable = "";
            this.sheetQuery.IsEditMode = false;
            this.sheetQuery.ItemBodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.Bottom;
            this.sheetQuery.Lab = null;
            this.sheetQuery.LeftMargin = -2;
            this.sheetQuery.Location = new System.Drawing.Point(0, 0);
            this.sheetQuery.MinState = false;
            this.sheetQuery.Name = "sheetQuery";
            this.sheetQuery.OutButtonClickEvent = false;
            this.sheetQuery.ParentID = "";
            this.sheetQuery.RightMargin = 5;
            this.sheetQuery.SheetBorderColor = System.Drawing.Color.Empty;
            this.sheetQuery.SheetColorAngle = 90F;
            this.sheetQuery.SheetEndColor = System.Drawing.Color.FromArgb(((byte)(242)), ((byte)(249)), ((byte)(255)));
            this.sheetQuery.SheetStartColor = System.Drawing.Color.FromArgb(((byte)(242)), ((byte)(249)), ((byte)(255)));
            this.sheetQuery.Size = new System.Drawing.Size(200, 96);
            this.sheetQuery.TabIndex = 2;
            this.sheetQuery.ToolBarBackColor = System.Drawing.Color.FromArgb(((byte)(203)), ((byte)(221)), ((byte)(239)));
            this.sheetQuery.ToolBarColorAngle = 90F;
            this.sheetQuery.ToolBarEndColor = System.Drawing.Color.FromArgb(((byte)(203)), ((byte)(221)), ((byte)(239)));
            this.sheetQuery.ToolBarStartColor = System.Drawing.Color.FromArgb(((byte)(203)), ((byte)(221)), ((byte)(239)));
            this.sheetQuery.TopMargin = 5;
            this.sheetQuery.VerControlSpace = 1;
            this.sheetQuery.ToolBarButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarButtonClick);
            this.sheetQuery.ItemValueChanged += new EVDEFEN.Project.BaseControl.ItemValueChangedHandler(this.sheetQueryItemValueChanged);
            //
            // sheetData
            //
            this.sheetData.AlternatingBackColor = System.Drawing.SystemColors.WindowFrame;
            this.sheetData.AppendRowBackColor = System.Drawing.Color.Yellow;
            this.sheetData.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.sheetData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sheetData.CaptionBackColor = System.Drawing.Color.FromArgb(((byte)(203)), ((byte)(221)), ((byte)(239)));
            this.sheetData.CaptionForeColor = System.Drawing.Color.FromArgb(((byte)(64)), ((byte)(64)), ((byte)(64)));
            this.sheetData.Checked = false;
            this.sheetData.DataID = null;
            this.sheetData.DataMember = "";
            this.sheetData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sheetData.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.sheetData.Location = new System.Drawing.Point(0, 96);
            this.sheetData.Name = "sheetData";
            this.sheetData.Size = new System.Drawing.Size(200, 54);
            this.sheetData.TabIndex = 3;
            this.sheetData.TotalCpCount = 0;
            this.sheetData.CurrentRowChanged += new System.EventHandler(this.sheetDataCurrentRowChanged);
            //
            // mHSplitter
            //
            this.mHSplitter.BackColor = System.Drawing.Color.FromArgb(((byte)(203)), ((byte)(221)), ((byte)(239)));
            this.mHSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.mHSplitter.Enabled = false;
            this.mHSplitter.Location = new System.Drawing.Point(0, 96);
            this.mHSplitter.Name = "mHSplitter";
            this.mHSplitter.Size = new System.Drawing.Size(200, 3);
            this.mHSplitter.TabIndex = 0;
            this.mHSplitter.TabStop = false;
            this.mHSplitter.Visible = false;
            //
            // QueryDetail
            //
            this.Controls.Add(this.mHSplitter);
            this.Controls.Add(this.sheetData);
            this.Controls.Add(this.sheetQuery);
            this.Name = "QueryDetail";
            this.Size = new System.Drawing.Size(200, 150);
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 系统方法
        protected override void OnLoad(EventArgs e)
        {
	        base.OnLoad (e);
            // The grid style is refreshed on load only if ShowSheet or a query has already
            // initialized the control.
            if (m_inited)
            {
                sheetData.ModifyDataGridStyle();
            }
        }
        /// <summary>
        /// 处理快捷键命令
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Control c;
            switch(keyData)
            {
                // Enter anywhere inside the control runs a conditioned query and is consumed, so
                // the focused field or grid never receives it.
                case Keys.Enter:
                    QueryData(true);
                    return true;
                case Keys.Delete:
                    // Rows are deleted only when the grid has focus and the message came from the
                    // grid's own window. Otherwise Delete goes through as a normal key, for
                    // example while editing a cell.
                    if(sheetData.Focused)
                    {
                        c = Control.FromHandle(msg.HWnd);
                        if(sheetData.Equals(c))
                        {
                            DeleteSeletedQueryData();
                            // Mono 在删除的提问框关闭后不把焦点还给列表
                            sheetData.Focus();
                            return true;
                        }
                    }
                    return base.ProcessCmdKey(ref msg , keyData);
                default:
                    return base.ProcessCmdKey(ref msg , keyData);
            }
        }
        #endregion
 
        #region 内部方法
        /// <summary>
		/// 显示标签页
		/// </summary>
		protected void ShowPageIndexList()
		{
            RadioButton r;
            if (m_showPageTabs)
            {
                // Pages with a blank name get no button. Tag stores the page's PageIndex for
                // sheetQueryPageChanged.
                for (int i = 0; i < sheetQuery.Pages.Count; i ++)
                {
                    if (sheetQuery.Pages[i].Name.Trim() != "")
                    {
                        r = new RadioButton();
                        r.TextAlign = ContentAlignment.TopLeft;
                        r.Text = sheetQuery.Pages[i].Name;
                        r.Tag = sheetQuery.Pages[i].PageIndex;
                        r.BackColor = sheetData.CaptionBackColor;
                        // Checked compares the sheet's current PageIndex with the loop position i,
                        // while Tag carries the page's own PageIndex.
                        r.Checked = sheetQuery.PageIndex == i;
                        r.Height = 17;
                        // 16 pixels are added to the measured text for the radio glyph.
                        r.Width = this.MeasureWidth(r.Text) + 16;
                        r.CheckedChanged += new System.EventHandler(this.sheetQueryPageChanged);
                        sheetData.AddCaptionControls(r);
                    }
                }
            }
            // Cleared whether or not any buttons were added, so later BeforShow events add none
            // unless ShowPageTabs is set true again.
            m_showPageTabs = false;
		}
        /// <summary>
        /// 测量字符串的宽度
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        protected int MeasureWidth(string strText)
        {
            int width = 0;
            using (System.Drawing.Graphics g = this.CreateGraphics())
            {
                // Measures in the grid's CaptionFont with one extra "1" appended, which leaves a
                // character of slack after the text.
                width = g.MeasureString(strText + "1", sheetData.CaptionFont).ToSize().Width;
            }
            return width;
        }
        /// <summary>
        /// 按条件查询数据
        /// </summary>
        /// <param name="bCondition">false只显示表头,true表头和数据</param>
        public virtual void QueryData(bool bCondition)
		{
			try
			{
				// The form is built once, on the first query.
				if (!m_inited)
				{
					sheetQuery.ShowSheet(m_queryTable);
					m_inited = true;
				}

				string msg = "";
				object searchValue = null;
				// The view wins unless it is null, "" or 0. With QueryViewEnum = 0 (an int) and
				// QueryTable = 5, table 5 is loaded.
				object loadedTable = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0))? m_queryTable : m_queryViewEnum;
				// When bCondition is false, Load receives a null condition and an empty msg.
				if(bCondition)
				{
					searchValue = sheetQuery.CollectCondition(ref msg);
				}
                // msg, filled by CollectCondition through ref, goes to Load with the condition.
                sheetData.DataSource = EVDEFEN.Data.DataGet.Load(loadedTable, searchValue, msg);
				sheetData.SetDataGridStyle();
                searchValue = null;
			}
			catch(Exception e)
			{
				// Exceptions are shown by the sheet instead of thrown. If Load fails, the grid
				// keeps its previous source.
				sheetQuery.OutPutDataOperateExcetion(e);
			}
		}
        /// <summary>
        /// 按条件查询数据
        /// </summary>
        /// <param name="dataID">表ID</param>
        /// <param name="idValue">表ID对应的值</param>
        public virtual void QueryData(object dataID, object idValue)
		{
            // A null key is normalized to "" before it reaches LoadDataByValue.
            if (idValue == null)
            {
                idValue = "";
            }
            DataTable dt = null;
            TComponentBase.BussinessBase objBusiness = null;
            TComponentBase.BussinessObject objBusinessObject = null;
            try
			{
				if (!m_inited)
				{
					sheetQuery.ShowSheet(m_queryTable);
					m_inited = true;
				}
				object loadedTable;
                // The same view test as the other paths, but here the view and dataID are packed
                // into a two-element array.
                if (m_queryViewEnum != null && !m_queryViewEnum.Equals("") && !m_queryViewEnum.Equals(0))
                {
                    loadedTable = new object[] { m_queryViewEnum, dataID };
                }
                else
                {
                    loadedTable = dataID;
                }
                // A new business object is created on every call.
                objBusinessObject = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                objBusiness = objBusinessObject.NewObj(0);
                // The result is cast with as, so a non-DataTable result leaves the grid with a
                // null DataSource.
                dt = objBusiness.LoadDataByValue(ref CDataTable.NewObj.Table, loadedTable, idValue, "") as DataTable;
				sheetData.DataSource = dt;
				sheetData.SetDataGridStyle();
			}
			catch(Exception e)
			{
				sheetQuery.OutPutDataOperateExcetion(e);
			}
            finally
            {
                dt = null;
                objBusiness = null;
                objBusinessObject = null;
            }
        }
		/// <summary>
		/// 删除选中的数据
		/// </summary>
		public virtual void DeleteSeletedQueryData()
		{
            TComponentBase.BussinessBase objBusiness = null;
            TComponentBase.BussinessObject objBusinessObject = null;

            try
			{
				object queryValue;

				// ProjectInfo.AllowDataGridMultiDelete chooses between deleting all selected rows
				// and deleting only the current row.
				if (ProjectInfo.AllowDataGridMultiDelete)
				{
					DataRow[] selectedData = sheetData.SelectedRows;
					// With no selection, the method returns silently without prompting.
					if(selectedData == null)
					{
						return;
					}
					if (ProjectInfo.AlertBeforeDelete)
					{
						if (MessageBox.Show("你要删除选中的数据吗？", "提示！",MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						{
							return;
						}					
					}
					DataTable dt = sheetData.Table;
					// The key value of each row is read from the single primary key column. A
					// missing or composite key throws into the catch below and is reported.
					if (dt.PrimaryKey.Length != 1)
					{
						throw new Exception("数据源中未定义行标识或行标识不唯一！");
					}
                    objBusinessObject = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                    objBusiness = objBusinessObject.NewObj(0);
                    
                    string fieldName = dt.PrimaryKey[0].ColumnName;
                    foreach(DataRow r in selectedData)
					{
						queryValue = r[fieldName];
						// Each row gets its own transaction. The deleted event fires before
						// EndTrans, so an exception from a handler rolls back that row, while rows
						// committed earlier stay deleted. A row leaves the grid only after its
						// commit.
						objBusiness.Base.BeginTrans();
						objBusiness.Delete(m_queryTable, queryValue);
						OnQueryDataDeleted(queryValue);
                        objBusiness.Base.EndTrans();
						sheetData.Remove(queryValue);
					}
				}
				else if(sheetData.IsSelected(sheetData.CurrentRowIndex))
				{
					if (ProjectInfo.AlertBeforeDelete)
					{
						if (MessageBox.Show("你要删除选中的数据吗？", "提示！",MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						{
							return;
						}					
					}
					// Single mode uses the current row's RowID. A null id skips the delete
					// silently.
					queryValue = sheetData.RowID;
					if (queryValue != null)
					{						
                        objBusinessObject = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                        objBusiness = objBusinessObject.NewObj(0);
						objBusiness.Base.BeginTrans();
						objBusiness.Delete(m_queryTable, queryValue);
						OnQueryDataDeleted(queryValue);
                        objBusiness.Base.EndTrans();
						sheetData.Remove(queryValue);
					}
				}
			}
			catch(Exception e)
			{
                // Rolls back only if the business object was created. Errors raised earlier, such
                // as the key check, are just reported.
                if (objBusiness != null)
                {
                    objBusiness.Base.RollBack();
                }
				sheetQuery.OutPutDataOperateExcetion(e);
			}
            finally
            {
                if (objBusiness != null)
                {
                    // Disposed on every path that created it, whether the delete succeeded or
                    // failed.
                    objBusiness.Dispose();
                    objBusiness = null;
                }
                objBusinessObject = null;
            }
		}
		/// <summary>
		/// 载入数据
		/// </summary>
		public virtual void ShowSheet()
		{
			ShowSheet(LoadDataAction.LoadData);
		}
		/// <summary>
		/// 载入数据
		/// </summary>
		public virtual void ShowSheet(LoadDataAction dataLoadAction)
		{
			// m_inited is never cleared in this control, so after the first call later calls do
			// nothing.
			if (!m_inited)
			{
				sheetQuery.ShowSheet(m_queryTable);
				InitDataGrid(dataLoadAction);
				m_inited = true;
			}
		}
        /// <summary>
		/// 初始化查询界面的DataGrid对象
		/// </summary>
		protected virtual void InitDataGrid(LoadDataAction dataLoadAction)
		{
			// LoadData applies the m_dataStr condition, and LoadColumns passes true in its place.
			// Any other value leaves the grid's source unchanged.
			switch(dataLoadAction)
			{
				case LoadDataAction.LoadData:
                    sheetData.DataSource = EVDEFEN.Data.DataGet.Load(m_queryTable, m_dataStr);
					sheetData.SetDataGridStyle();
					break;
				case LoadDataAction.LoadColumns:
                    sheetData.DataSource = EVDEFEN.Data.DataGet.Load(m_queryTable, true);
					sheetData.SetDataGridStyle();
					break;
			}
		}
        /// <summary>
        /// 返回数据事件
        /// </summary>
        /// <param name="returnData"></param>
        protected virtual void OnReturnData(object returnData)
        {
            if (this.ReturnDataEvent != null)
            {
                // The sender argument is m_queryTable, not this control.
                ReturnDataEvent(m_queryTable, returnData);
            }
        }
        /// <summary>
		/// 删除查询数据事件
		/// </summary>
		/// <param name="idValue">数据的主键</param>
        protected virtual void OnQueryDataDeleted(object idValue)
        {
            if(QueryDataDeletedEvent != null)
            {
                // Listeners receive the table, a DELETE change type and the deleted key value.
                QueryDataDeletedEvent(this ,new DataChangedArgs(m_queryTable ,DataChangedType.DELETE, idValue));
            }
        }
		/// <summary>
		/// 查询表单工具条按钮事件
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnToolBarButtonClick(ToolBarButtonClickEventArgs e)
		{
			
			#region 模型关键代码片
			
            // Dispatches on the button's Tag text. QUERY and REFERESH share the query path, and
            // unknown tags are ignored.
            switch (e.Button.Tag.ToString())
            {
				case "DELETE":
					DeleteSeletedQueryData();
					break;
			    case "QUERY":
			    case "REFERESH":
				    QueryData(true);
				    break;
			    case "RETURN":
				    OnReturnData(sheetData.CurrentRow);
				    // Raises ReturnData with the current row and then closes the hosting form.
				    FindForm().Close();
				    break;
			    case "CANCEL":
				    if(FindForm() != null)
					{
						FindForm().Close();
                    }
				    break;
				case "CLEAR":
					sheetQuery.Clear();
					break;
            }
             
            #endregion
        }
		/// <summary>
		/// 数据列表双击事件
		/// </summary>
		protected virtual void OnDataGridDoubleClick()
		{
			//添加双击返回数据
			if(ReturnDataEvent != null)
			{
				// Double-click returns the current row and closes the form only when something
				// listens to ReturnData. Otherwise it does nothing.
				OnReturnData(sheetData.CurrentRow);
                FindForm().Close();
			}
		}
        #endregion

        #region 事件处理
        /// <summary>
		/// 工具条上的按钮按下的事件
		/// </summary>
		private void toolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// When the toolbar's OutButtonClickEvent is set, the default handling is skipped and
			// the buttons are left to outside handlers.
			if(!sheetQuery.ToolBar.OutButtonClickEvent)
			{
				OnToolBarButtonClick(e);
			}
		}
		private void sheetDataDoubleClick(object sender, System.EventArgs e)
		{
			OnDataGridDoubleClick();
		}
		/// <summary>
		/// 数据表格当前行发生变化
		/// </summary>
		private void sheetDataCurrentRowChanged(object sender, System.EventArgs e)
		{
			// The current row's id is copied as a string to the sheet. A null id leaves the
			// previous DataIdenty.
			object v = sheetData.RowID;
			if (v != null)
			{
				sheetQuery.DataIdenty = v.ToString();
			}
		}
        private void sheetDataSourceChanged(object sender, System.EventArgs e)
        {
            // Either list may be unset, hence the null checks before clearing.
            if (sheetQuery.ChangedDataPrimaries != null)
            {
                sheetQuery.ChangedDataPrimaries.Clear();
            }
            if (sheetQuery.DeletedDataPrimaries != null)
            {
                sheetQuery.DeletedDataPrimaries.Clear();
            }
        }
		private void sheetQueryBeforShow(object sender)
		{
			ShowPageIndexList();
		}
		/// <summary>
		/// 处理切换查询表单页
		/// </summary>
		private void sheetQueryPageChanged(object sender, EventArgs e)
		{
			// Fires on both checking and unchecking. Only the newly checked button acts, so one
			// switch reloads the form once.
			RadioButton c = (RadioButton)sender;

			if (c.Checked)
			{
				// Tag holds the int PageIndex stored by ShowPageIndexList.
				sheetQuery.PageIndex = (int)c.Tag;
				sheetQuery.ShowSheet(m_queryTable);
			}
		}
		private void sheetQueryItemValueChanged(object sender, EVDEFEN.BaseControl.BottomBorderRoot e)
		{
			try
			{
				string msg = "";
				object searchValue = null;
				object loadedTable;
				// ItemEffect and ItemClearEffect collect the condition for the changed item e.ID
				// only, and ItemsEffect collects all items. Any other action returns without
				// querying.
				switch (sheetQuery.QueryAction)
				{
					case QueryAction.ItemEffect:					
						searchValue = sheetQuery.CollectCondition(ref msg,e.ID);
						break;
					case QueryAction.ItemClearEffect:
						searchValue = sheetQuery.CollectCondition(ref msg,e.ID);
						break;
					case QueryAction.ItemsEffect:
						searchValue = sheetQuery.CollectCondition(ref msg);
						break;
					default:
						return;
				}
				// Unlike QueryData, here the condition is collected before the one-time ShowSheet.
				if (!m_inited)
				{
					sheetQuery.ShowSheet(m_queryTable);
					m_inited = true;
				}

                loadedTable = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0))? m_queryTable : m_queryViewEnum;
                sheetData.DataSource = EVDEFEN.Data.DataGet.Load(loadedTable, searchValue, msg);
				sheetData.SetDataGridStyle();
                searchValue = null;
			}
			catch(Exception ex)
			{
				sheetQuery.OutPutDataOperateExcetion(ex);
			}
		}
		/// <summary>
		/// 绘制分隔上表单与下方列表间的分隔线
		/// </summary>
		private void sheetQueryDrawHSplitLine(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            using (System.Drawing.Pen pe = new System.Drawing.Pen(m_hSheetSplitColor, 1))
            {
                // Draws a one-pixel line on the sheet's bottom row, inside its padding, in
                // m_hSheetSplitColor (SystemColors.Control by default).
                e.Graphics.DrawLine(pe, 0, this.sheetQuery.Height - 1, this.sheetQuery.Width, this.sheetQuery.Height - 1);
            }
		}
		#endregion

		#region IQueryView 接口实现
		object IQueryView.SelectedItem
		{
			// Exposes the grid's current row as the view's selected item.
			get { return sheetData.CurrentRow; }
		}
		CurrencyManager IQueryView.CurrencyManager
		{
			get { return sheetData.CurrencyManager; }
		}
		#endregion

        #region IFereshData 接口实现
        public virtual void Feresh(object sender , IFereshArgs e)
        {
            if(e.DataChanged)
            {
                // e.ID and QueryTable are both unboxed to int, so only change notices for this
                // table refresh the grid.
                int qTable = (int)e.ID;
                if(qTable == (int)this.QueryTable)
                {
                    object loadedTable = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0))? m_queryTable : m_queryViewEnum;
                    
                    // Deleted rows are removed first, then the changed rows are reloaded from the
                    // view or table and appended.
                    this.DataGrid.Remove(e.Deleted);
                    this.DataGrid.Append(e.LoadChangedData(loadedTable));
                }
            }
        }
        #endregion
  }
}
