/*
 * Shows a category tree on the left whose selected node filters the data grid beside it. ShowTree
 * loads rows for a given data ID and binds them to the tree. Catalog trees use the grade rule text
 * for that ID; self-referencing trees use ID and parent columns. When no rows come back, the tree
 * is hidden. Selecting a node reloads m_queryTable with a filter that makes ReferenceCode equal to
 * the node's Tag.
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
	/*
	 * 该控件专门用于呈现具有树型关系的数据，树数据类型有两种，一种是继承树型，以数据编码文本定义分类关系；另外一种是具有
	 * 自反关系的表，以数据ID与父数据ID两者关系定义的分类关系。
	 */
	
	[ToolboxBitmap(typeof(TreeQueryDetail),"Control.Images.TreeQueryDetail.ico")]
	public class TreeQueryDetail: QueryDetail
	{
		#region 私有字段
		//树分类栏
		CpTree m_tree;
		//垂直拆分器
		Splitter mVerSplitter;

		//树数据类型
		TreeDataType m_treeDataType = TreeDataType.CatalogTree;
		//指示节点文本中是否显示主键编码
		bool m_codeVsible = true;

		//表的外键名称,用于树类型不同的数据获取方法中底部或右侧DataSet
		string m_referenceCode = "";
		//上级数据标识代码
		string m_parentCode = ""; 
		//主键标识文本代码字段名称
		string m_idCode="";
		//主键数据说明性文本字段名称
		string m_idName="";

		#endregion
		#region 控件属性

		/// <summary>
		/// 树分类类型
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置树数据类型"),
			DefaultValue(TreeDataType.CatalogTree)]
		public TreeDataType TreeType
		{
			get
			{
				return m_treeDataType;
			}
			set
			{
				// Only read by ShowTree, so a change takes effect on the next ShowTree call.
				m_treeDataType = value;
			}
		}

		/// <summary>
		/// 在分类栏的文本后是否显示括号与数据编码
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置指示节点文本中是否显示主键编码"),
			DefaultValue(true)]
		public bool CodeVisible
		{
			get
			{
				return m_codeVsible;
			}
			set
			{
				m_codeVsible = value;
			}
		}

		/// <summary>
		/// 表的外键名称,用于树类型不同的数据获取方法中底部或右侧DataSet
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置外键名称"),
			DefaultValue("")]
		public string ReferenceCode
		{
			get
			{
				return m_referenceCode;
			}
			set
			{
				// Used as the column name in the filter built by Tree_AfterSelect; an empty value
				// produces a filter with no column name.
				m_referenceCode = value;
			}
		}

		/// <summary>
		/// 主键标识文本代码字段名称
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置树数据标识代码"),
			DefaultValue("")]
		public string IDCode
		{
			get
			{
				return m_idCode;
			}
			set
			{
				m_idCode = value;
			}
		}

		/// <summary>
		/// 主键数据说明性文本字段名称
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置树数据标识说明性名称"),
			DefaultValue("")]
		public string IDName
		{
			get
			{
				return m_idName;
			}
			set
			{
				m_idName = value;
			}
		}

		/// <summary>
		/// 上级数据的标识代码
		/// </summary>
		[Category("数据"),Browsable(true),Description("获取或设置上级数据标识代码"),
			DefaultValue("")]
		public string ParentCode
		{
			get
			{
				return m_parentCode;
			}
			set
			{
				m_parentCode = value;
			}
		}

		/// <summary>
		/// 获取树分类栏
		/// </summary>
		[Category("分类栏"),Description("获取树分类栏"),Browsable(true)]
		public CpTree Tree
		{
			get
			{
				return m_tree;
			}
		}

		//获取垂直拆分器
		[Category("拆分器"),Description("获取垂直拆分器"),Browsable(true)]
		public Splitter VerSplitter
		{
			get
			{
				return mVerSplitter;
			}
		}

		#endregion

		#region TreeQueryDetail 构造函数

		//构造函数
		public TreeQueryDetail()
		{
			InitializeComponent();
		}
		#endregion

		#region 由组件设计器生成的代码
		
		//清理所有正在使用的资源
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//设计期初始化控件实例与属性
		private void InitializeComponent()
		{
            this.mVerSplitter = new System.Windows.Forms.Splitter();
            this.m_tree = new EVDEFEN.BaseControl.CpTree();
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
            this.SuspendLayout();
            // 
            // sheetQuery
            // 
            this.sheetQuery.Location = new System.Drawing.Point(163, 0);
            this.sheetQuery.Name = "sheetQuery";
            this.sheetQuery.Size = new System.Drawing.Size(701, 192);
            // 
            // sheetData
            // 
            this.sheetData.Location = new System.Drawing.Point(163, 192);
            this.sheetData.Name = "sheetData";
            this.sheetData.Size = new System.Drawing.Size(701, 328);
            // 
            // HSplitter
            // 
            this.HSplitter.Location = new System.Drawing.Point(163, 192);
            this.HSplitter.Name = "HSplitter";
            this.HSplitter.Size = new System.Drawing.Size(701, 3);
            // 
            // mVerSplitter
            // 
            this.mVerSplitter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.mVerSplitter.Location = new System.Drawing.Point(160, 0);
            this.mVerSplitter.Name = "mVerSplitter";
            this.mVerSplitter.Size = new System.Drawing.Size(3, 520);
            this.mVerSplitter.TabIndex = 5;
            this.mVerSplitter.TabStop = false;
            // 
            // m_tree
            // 
            this.m_tree.AutoCheck = true;
            this.m_tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_tree.ContextMenuVisible = true;
            this.m_tree.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_tree.ImageIndex = -1;
            this.m_tree.Location = new System.Drawing.Point(0, 0);
            this.m_tree.Name = "m_tree";
            this.m_tree.SelectedImageIndex = -1;
            this.m_tree.Size = new System.Drawing.Size(160, 520);
            this.m_tree.TabIndex = 6;
            this.m_tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Tree_AfterSelect);
            // 
            // TreeQueryDetail
            // 
            this.Controls.Add(this.mVerSplitter);
            this.Controls.Add(this.m_tree);
            this.Name = "TreeQueryDetail";
            this.Controls.SetChildIndex(this.m_tree, 0);
            this.Controls.SetChildIndex(this.mVerSplitter, 0);
            this.Controls.SetChildIndex(this.sheetQuery, 0);
            this.Controls.SetChildIndex(this.sheetData, 0);
            this.Controls.SetChildIndex(this.HSplitter, 0);
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

		#region 外部接口

		///<p>根据数据的类型(树类型不同)以及编码代码(对应pkID),得到顶部分类栏的树型数据结构</p>
		///<p><b>公共过程</b></p>
		///<param name="dataID" >数据ID值</param>
		public void ShowTree(object dataID)
		{
			DataTable dt = null;
			DBSchema ds = null;
			TComponentBase.BussinessBase bb = null;
			TComponentBase.BussinessObject bo = null;
			try
			{
				//声明用于处理业务数据的对象
				bo=new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
				bb = bo.NewObj(0);

				object missing = System.Type.Missing;
				// dataID selects what the tree is built from; no extra argument and an empty
				// filter are passed.
				dt=bb.LoadData(ref EVDEFEN.Data.CDataTable.NewObj.Table, dataID,ref missing,"") as DataTable;
				
				if(dt.Rows.Count>0)
				{
					// Blank field names are filled from column order and then kept for later
					// calls: column 0 for the code, 1 for the name and 2 for the parent in
					// self-referencing trees. This needs at least two columns, and three for the
					// self-referencing type.
					m_tree.Visible = true;
					//识别主键标识文本代码字段名称
					if(m_idCode.Trim()=="")
						m_idCode = dt.Columns[0].ColumnName;
			
					//识别主键数据说明性文本字段名称
					if(m_idName.Trim()=="")
						m_idName = dt.Columns[1].ColumnName;	

					//树数据类型为继承树类型
					if(m_treeDataType == TreeDataType.CatalogTree)
					{
						// Catalog trees take their levels from the grade rule text DBSchema gives
						// for dataID, so they need no parent column.
						ds = new DBSchemaClass();
						string idGradeText = ds.GetGradeRuleText(dataID);

						//根据数据,在轻量树中绑定数据
						m_tree.BindTreeCatalog(dt,idGradeText,m_idCode,m_idName,m_codeVsible); 
					}
					else//树数据类型为自反类型
					{
						//识别树中上级数据标识代码
						if(m_parentCode.Trim()=="")
							m_parentCode = dt.Columns[2].ColumnName;

						//根据数据,在轻量树中绑定数据
						m_tree.BindTreeCatalog(dt,m_idCode,m_idName,m_parentCode);
					}
				}
				else
				{
					// No rows hides the tree, and the field names stay as they were.
					m_tree.Visible = false;
				}
			}
			finally
			{
				bb=null;
				bo=null;
				ds=null;
				//归还数据集对象池资源
				if(dt != null)
				{
					// The table is disposed after binding; the tree's binding call has already run
					// by this point.
					dt.Dispose();
					dt = null;
				}
			}
		
		}

		#endregion
		#region 引入事件
		//系统事件,只有在轻量树的选定节点发生变化时发生,处理底部数据表格呈现的内容
		private void Tree_AfterSelect(object sender,System.Windows.Forms.TreeViewEventArgs e)
		{
			TComponentBase.BussinessBase bb = null;
			TComponentBase.BussinessObject bo = null;
			try
			{
				TreeView tree=sender as TreeView;

				//声明用于处理业务数据的对象
				bo=new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
				// The filter below doubles single quotes in the Tag. For example, a Tag of a'b
				// with ReferenceCode X gives X='a''b'.
				bb = bo.NewObj(0);
		
				//显示明细数据
				string strFilter = m_referenceCode+"='"+tree.SelectedNode.Tag.ToString().Replace("'","''")+"'";

				object missing = System.Type.Missing;
				DataTable dtSub = bb.LoadData(ref EVDEFEN.Data.CDataTable.NewObj.Table,
					m_queryTable,ref missing, strFilter) as DataTable;

				// The grid now holds only the rows for the selected node, replacing whatever
				// InitDataGrid or an earlier selection loaded.
				sheetData.DataSource = dtSub;
				sheetData.SetDataGridStyle();
			}
			finally
			{
				bb=null;
				bo=null;
			}
		}
		#endregion
	}
}
