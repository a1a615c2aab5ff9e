/*
 * Extends the Windows Forms TreeView to build nodes from a DataTable, to spread check-box state
 * between parents and children, to look nodes up, and to offer a right-click menu. Trees are built
 * in one of two ways: by a parent-ID column (BindTreeCatalog with four column names, then AddNode
 * recursing through DataTable.Select), or by a code rule whose digits give how many characters a
 * code grows per level (the AddNode overloads that partition rows by code length). Several
 * builders add a LOOP_USED boolean column to the caller's table to mark rows already placed, then
 * remove it and call AcceptChanges. When AutoCheck is on, OnAfterCheck links user check clicks to
 * ChangeStateAfterCheck.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Data;



namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 树型目录
	/// </summary>
	public class CpTree : System.Windows.Forms.TreeView
	{		
		/// <summary>
		/// 标识树型结构节点是否已加入树型视图中
		/// </summary>
		private const string LOOP_USED = "loop_used";

		/// <summary>
		/// OnAfterCheck reads this flag; when true, a user check or uncheck spreads to descendants
		/// and ancestors. It defaults to true.
		/// </summary>
		private bool m_autoCheck=true;
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public CpTree()
		{			
            
		}
        /// <summary>
        /// 获得或设置父列选中的状态是否受子列选中状态的影响
        /// </summary>
        public bool AutoCheck
        {
            get
            {
                return m_autoCheck;
            }
            set
            {
                // The new value takes effect on the next user check event; checks that have
                // already spread are not undone.
                m_autoCheck=value;
            }
        }
        /// <summary>
        /// 获得或设置树型视图的右键菜单是否可见
        /// </summary>
        public bool ContextMenuVisible
        {
            // Visibility means any ContextMenu is assigned, including one set from outside this
            // class, not only the menu LoadTreeMenus builds.
            get
            {
                if (this.ContextMenu != null)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                {
                    // The menu is built only when none is assigned, so an existing menu is kept
                    // rather than replaced by the standard one.
                    if (this.ContextMenu == null)
                        LoadTreeMenus();
                }
                else
                    this.ContextMenu = null;                
            }
        }
		/// <summary>
		/// 树型视图右键菜单
		/// </summary>
		protected void LoadTreeMenus()
		{
			// Each item is a SymMenutItem carrying an ID string, and all items share
			// MenuItemClick, which switches on that ID. The IDs set here must therefore match the
			// case labels there exactly.
			ContextMenu treeContextMenu=new ContextMenu();
			MenuItem mnuSplit=null;
			SymMenutItem mnu=null;

			mnu=new SymMenutItem("展开子节点");mnu.ID="EXPAND_SUB";
			mnu.Click += new EventHandler(MenuItemClick);			
			treeContextMenu.MenuItems.Add(mnu);

			mnu=new SymMenutItem("折叠子节点");mnu.ID="UNEXPAND_SUB";
			mnu.Click += new EventHandler(MenuItemClick);
			treeContextMenu.MenuItems.Add(mnu);

            // The four check-related items are added only if CheckBoxes is on when the menu is
            // built. Turning CheckBoxes on later does not add them, because ContextMenuVisible
            // rebuilds only when no menu is present.
            if (this.CheckBoxes)
            {
                // Windows Forms renders a MenuItem captioned "-" as a separator line.
                mnuSplit = new MenuItem("-");
                treeContextMenu.MenuItems.Add(mnuSplit);

                mnu = new SymMenutItem("全选子节点"); mnu.ID = "CHECK_ALL_SUB";
                mnu.Click += new EventHandler(MenuItemClick);
                treeContextMenu.MenuItems.Add(mnu);

                mnu = new SymMenutItem("反选子节点"); mnu.ID = "UNCHECK_ALL_SUB";
                mnu.Click += new EventHandler(MenuItemClick);
                treeContextMenu.MenuItems.Add(mnu);

                mnuSplit = new MenuItem("-");
                treeContextMenu.MenuItems.Add(mnuSplit);

                mnu = new SymMenutItem("全选"); mnu.ID = "CHECK_ALL";
                mnu.Click += new EventHandler(MenuItemClick);
                treeContextMenu.MenuItems.Add(mnu);

                mnu = new SymMenutItem("全部反选"); mnu.ID = "UNCHECK_ALL";
                mnu.Click += new EventHandler(MenuItemClick);
                treeContextMenu.MenuItems.Add(mnu);
            }

            mnuSplit = new MenuItem("-");
			treeContextMenu.MenuItems.Add(mnuSplit);

			mnu=new SymMenutItem("全部展开");mnu.ID="EXPAND_ALL";
			mnu.Click += new EventHandler(MenuItemClick);
			treeContextMenu.MenuItems.Add(mnu);

			mnu=new SymMenutItem("全部折叠");mnu.ID="UNEXPAND_ALL";
			mnu.Click += new EventHandler(MenuItemClick);
			treeContextMenu.MenuItems.Add(mnu);		

			// This replaces any previous menu, and it is what makes ContextMenuVisible read true.
			this.ContextMenu=treeContextMenu;
		}
		/// <summary>
		/// 依树形结构表的指定列绑定树形目录
		/// </summary>
		/// <param name="dt">树形结构表</param>
		/// <param name="rowIDCode">树节当出编码列</param>
		/// <param name="rowNameCode">树节目录名称列</param>
		/// <param name="parentIDCode">父节点编码列</param>
		public void BindTreeCatalog(DataTable dt,string rowIDCode,string rowNameCode,string parentIDCode)
		{		
			// A null table leaves the tree unchanged. Existing nodes are never cleared, so calling
			// this twice adds a second set of roots beside the first.
			if (dt==null)
				return;
			//添加记录是否已加载到树型视图中的列
			DataColumn dc=new DataColumn(LOOP_USED,Type.GetType("System.Boolean"));
			// Rows already in the table take the default false when the column is added, so every
			// row starts unplaced.
			dc.DefaultValue=false;
			// The column goes into the caller's own table. Adding it throws if a column with the
			// same name already exists.
			dt.Columns.Add(dc);

			DataRow[] rows=null;
			DataTreeNode tn=null;
			for (int i=0;i<dt.Rows.Count;i++)
			{
				// Rows already placed as descendants of an earlier root are skipped, so each row
				// appears in the tree at most once.
				if ((bool)dt.Rows[i][LOOP_USED]==false)
				{
					// Only rows whose parent column is DBNull or an empty string become roots. A
					// row whose parent ID matches no row in the table is neither a root nor a
					// child, so it never appears.
					if (dt.Rows[i][parentIDCode].Equals(DBNull.Value) || dt.Rows[i][parentIDCode].Equals(""))
					{
						//创建当前节点
						tn=new DataTreeNode();
						tn.Text=dt.Rows[i][rowNameCode].ToString();
						// A DBNull ID becomes an empty string, so ID and Tag always hold strings.
						tn.ID=dt.Rows[i][rowIDCode]==DBNull.Value ? "":dt.Rows[i][rowIDCode].ToString();
						tn.Tag=tn.ID;
						dt.Rows[i][LOOP_USED]=true;

						//创建当前节点的子节点
						rows=dt.Select(parentIDCode+"='"+dt.Rows[i][rowIDCode].ToString().Replace("'","''")+"'");							
						// The children passed here were selected by comparing the parent column
						// with this row's ID as a quoted literal. Single quotes are doubled so the
						// filter stays valid: an ID O'K gives Parent='O''K'.
						AddNode(tn,dt,rowIDCode,rowNameCode,parentIDCode,rows);

						// The root is added only after its whole subtree is built, so the view
						// receives a finished branch.
						this.Nodes.Add(tn);
					}
				}
			}
			// Removing the helper column restores the table's schema. AcceptChanges then commits
			// every pending added, modified or deleted row state in the caller's table, not just
			// the flag writes.
			dt.Columns.Remove(LOOP_USED);
			dt.AcceptChanges();
		}
		/// <summary>
		/// 添加子节点
		/// </summary>
		/// <param name="node">父节点</param>
		/// <param name="dt">目标表</param>
		/// <param name="rowIDCode">节点编式列</param>
		/// <param name="rowNameCode">节点名称列</param>
		/// <param name="parentIDCode">父节点编式列</param>
		/// <param name="rows">数据集</param>
		protected void AddNode(TreeNode node,DataTable dt,string rowIDCode,string rowNameCode,string parentIDCode,DataRow[] rows)
		{
			// Builds depth-first. Each row becomes a child of node and is flagged so the outer
			// loop in BindTreeCatalog will not also make it a root. Its own children are then
			// selected by the parent column before the recursion.
			DataTreeNode tn=null;
			DataRow[] subRows=null;
			for (int i=0;i<rows.Length;i++)
			{
				tn=new DataTreeNode();
				tn.Text=rows[i][rowNameCode].ToString();
				// Unlike the root case, DBNull is not special-cased here, because
				// DBNull.ToString() already yields an empty string.
				tn.ID=rows[i][rowIDCode].ToString();
				tn.Tag=tn.ID;
				// Setting this flag is what lets the caller's loop over dt.Rows skip this row
				// later.
				rows[i][LOOP_USED]=true;

				//创建当前节点的子节点
				subRows=dt.Select(parentIDCode+"='"+rows[i][rowIDCode].ToString().Replace("'","''")+"'");
				AddNode(tn,dt,rowIDCode,rowNameCode,parentIDCode,subRows);

				node.Nodes.Add(tn);
			}
		}
		/// <summary>
		/// 在已有的树形视图基础上根据新的数据表追加子节点
		/// </summary>
		/// <param name="dt">树型结构表</param>
		/// <param name="rowIDCode">标识列</param>
		/// <param name="rowNameCode">名称列</param>
		/// <param name="parentIDCode">父节点标识列</param>
		public void AppendTreeCatalog(DataTable dt,string rowIDCode,string rowNameCode,string parentIDCode)
		{
			// Passes -1 as the image index for every node it adds.
			AppendTreeCatalog(dt,rowIDCode,rowNameCode,parentIDCode,-1);
		}
		/// <summary>
		/// 在已有的树形视图基础上根据新的数据表追加子节点
		/// </summary>
		/// <param name="dt">树型结构表</param>
		/// <param name="rowIDCode">标识列</param>
		/// <param name="rowNameCode">名称列</param>
		/// <param name="parentIDCode">父节点标识列</param>
		/// <param name="imgIndex">图片索引</param>
		public void AppendTreeCatalog(DataTable dt,string rowIDCode,string rowNameCode,string parentIDCode,int imgIndex)
		{
			// Nothing is appended when the table is null or the tree has no roots, since new rows
			// can only attach under existing nodes.
			if (dt==null || this.Nodes.Count<=0)
				return;
			
			DataRow[] rows=null;
			DataTreeNode tn=null;

            // For each root, rows whose parent column equals the root's Tag string become new
            // children. The Tag must be non-null; the parent-ID builders store the ID string
            // there.
            foreach (TreeNode pNode in this.Nodes)
			{
				// Quotes are doubled as in BindTreeCatalog, so IDs containing apostrophes still
				// form a valid filter.
				rows=dt.Select(parentIDCode+"='"+pNode.Tag.ToString().Replace("'","''")+"'");
				for (int i=0;i<rows.Length;i++)
				{
					//创建当前节点
					tn=new DataTreeNode();
					tn.Text=rows[i][rowNameCode].ToString();
					tn.ID=rows[i][rowIDCode].ToString();
					tn.Tag=tn.ID;
					// The same index is used for the selected state, so the icon does not change
					// when the node is selected.
					tn.ImageIndex=imgIndex;
					tn.SelectedImageIndex=imgIndex;

					pNode.Nodes.Add(tn);
				}
				//创建当前节点的子节点
				AppendNode(pNode,dt,rowIDCode,rowNameCode,parentIDCode,imgIndex);
			}
		}
		/// <summary>
		/// 添加子节点
		/// </summary>
		/// <param name="node">父节点</param>
		/// <param name="dt">目标表</param>
		/// <param name="rowIDCode">节点编式列</param>
		/// <param name="rowNameCode">节点名称列</param>
		/// <param name="parentIDCode">父节点编式列</param>
		protected void AppendNode(TreeNode node,DataTable dt,string rowIDCode,string rowNameCode,string parentIDCode,int imgIndex)
		{
			// Visits every existing child of node, including those the caller just appended. It
			// appends rows whose parent column matches each child's Tag, then recurses into that
			// child. Because new nodes are visited as well, rows can chain several levels in one
			// call: under root R, a new child C and a row whose parent is C are both placed.
			DataRow[] rows=null;
			
            foreach (TreeNode pNode in node.Nodes)
			{
				// Only the string form of the Tag is compared, so a Tag holding a DataRow would
				// not match ordinary ID values.
				rows=dt.Select(parentIDCode+"='"+pNode.Tag.ToString().Replace("'","''")+"'");
				for (int i=0;i<rows.Length;i++)
				{
					//创建当前节点的子节点
					DataTreeNode tn=new DataTreeNode();
					tn.Text=rows[i][rowNameCode].ToString();
					tn.ID=rows[i][rowIDCode].ToString();
					tn.Tag=tn.ID;
					tn.ImageIndex=imgIndex;
					tn.SelectedImageIndex=imgIndex;

					pNode.Nodes.Add(tn);
				}
				//创建当前节点的子节点
				AppendNode(pNode,dt,rowIDCode,rowNameCode,parentIDCode,imgIndex);
			}
		}

		/// <summary>
		/// 依树形结构表的指定列根据用户指定的编码规则绑定树形目录
		/// </summary>
		/// <param name="dt">树形结构表</param>
		/// <param name="strCodeRule">编码规则（如2133，表明树节点的根节点长2，第一层节点长度为2，第二层长度为3）</param>
		/// <param name="strCatalogCode">编码列</param>
		/// <param name="strCatalogName">名称列</param>
		/// <param name="strCodeColumn">用户的编码列</param>
		/// <param name="strCodeNameColumn">用户的名称列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strCatalogCode,string strCatalogName,string strCodeColumn,string strCodeNameColumn,bool bCodeVisible)
		{		
			// A null table is ignored. Each distinct catalog code becomes one top-level node, and
			// the rows of that catalog are laid out under it by the code rule.
			if (dt == null)
				return;

			//添加记录是否已加载到树型视图中的列
			DataColumn dc=new DataColumn(LOOP_USED,typeof(bool));
			// Existing rows get false when the column is added, so no row counts as placed yet.
			dc.DefaultValue=false;
			dt.Columns.Add(dc);

			DataRow[] rows=null;
			DataTreeNode tn=null;
            for (int i = 0; i < dt.Rows.Count; i++)
			{
				// Rows already flagged as members of an earlier catalog are skipped, so each
				// catalog is built once.
				if ((bool)dt.Rows[i][LOOP_USED]==false)
				{
					string filter = "";
					//创建当前节点
					tn=new DataTreeNode();

					// DBNull and empty codes both give an empty ID, but the "is null" filter
					// matches DBNull values only, not empty strings.
					if (dt.Rows[i][strCatalogCode].Equals(DBNull.Value) || dt.Rows[i][strCatalogCode].Equals(""))
					{
						tn.ID = "";
						filter = strCatalogCode + " is null";
					}
					else
					{
						tn.ID = dt.Rows[i][strCatalogCode].ToString();      
						// Single quotes in the code are doubled so the Select filter stays a valid
						// literal.
						filter = strCatalogCode + "='" + dt.Rows[i][strCatalogCode].ToString().Replace("'", "''") + "'";
					}

                    tn.Text = dt.Rows[i][strCatalogName].Equals(DBNull.Value) || dt.Rows[i][strCatalogName].Equals("") ? "" : dt.Rows[i][strCatalogName].ToString();
					// The Tag holds the raw catalog value, which may be DBNull, not the string ID.
					tn.Tag = dt.Rows[i][strCatalogCode];
					dt.Rows[i][LOOP_USED]=true;

					//创建当前节点的子节点
					rows = dt.Select(filter); 				
					
                    // Every row of the catalog goes to the code-rule AddNode with an empty parent
                    // code, so the first rule digit sets the length of the first level. For
                    // example, rule "23" puts two-character codes under the catalog node and
                    // five-character codes beneath the two-character code they start with.
                    AddNode(tn, strCodeRule, strCodeColumn, strCodeNameColumn, ""/*parentCode*/, rows, bCodeVisible);
                    // Flagging all of the catalog's rows makes later rows with the same code skip
                    // node creation.
                    foreach (DataRow row in rows)
                        row[LOOP_USED] = true;

					this.Nodes.Add(tn);
				}
			}
			// The helper column is removed and AcceptChanges commits all pending row states in the
			// caller's table.
			dt.Columns.Remove(LOOP_USED);
			dt.AcceptChanges();
		}
		/// <summary>
		/// 依树形结构表的指定列根据用户指定的编码规则绑定树形目录
		/// </summary>
		/// <param name="dt">树形结构表</param>
		/// <param name="strCodeRule">编码规则（如2133，表明树节点的根节点长2，第一层节点长度为2，第二层长度为3）</param>
		/// <param name="strCatalogCode">编码列</param>
		/// <param name="strCatalogName">名称列</param>
		/// <param name="strCodeColumn">用户的编码列</param>
		/// <param name="strCodeNameColumn">用户的名称列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt, string strCodeRule, string strCatalogCode, string strCatalogName, string strCodeColumn, string strCodeNameColumn, bool bCodeVisible, bool bindNodeView)
		{
			// A null table is ignored. Unlike the overload above, this one adds no helper column
			// and does not call AcceptChanges; the only change it leaves on the table is the
			// DefaultView sort.
			if (dt == null)
				return;

			string code = "";
			DataRow[] rows = null;
			DataTreeNode tn = null;
			// Holds the string form of each catalog code already built. DBNull and empty codes
			// both become an empty string, so they share one catalog node.
			System.Collections.ArrayList builtCodes = new System.Collections.ArrayList();
			// The sort stays set on the caller's DefaultView after the method returns.
			dt.DefaultView.Sort = strCatalogCode;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Rows with the same catalog code are built into a single catalog node; codes
                // already built are remembered, since the loop walks the table and not the
                // sorted DefaultView.
                if (!builtCodes.Contains(dt.Rows[i][strCatalogCode].ToString()))
				{
					string filter = "";
					//创建当前节点
					tn=new DataTreeNode();

					if (dt.Rows[i][strCatalogCode].Equals(DBNull.Value) || dt.Rows[i][strCatalogCode].Equals(""))
					{
						tn.ID = "";
						filter = strCatalogCode + " is null";
					}
					else
					{
						tn.ID = dt.Rows[i][strCatalogCode].ToString();
						filter = strCatalogCode + "='" + dt.Rows[i][strCatalogCode].ToString().Replace("'", "''") + "'";
					}

                    // A DBNull or empty name gives empty text; any other value is converted with
                    // ToString.
                    tn.Text = dt.Rows[i][strCatalogName].Equals(DBNull.Value) || dt.Rows[i][strCatalogName].Equals("") ? "" : dt.Rows[i][strCatalogName].ToString();
					// With bindNodeView, the catalog node's Tag is the first row met for that
					// catalog. Without it, the Tag stays null.
					if (bindNodeView)
					{
						
						tn.Tag = dt.Rows[i];
					}
					// Remembered so later rows with the same catalog code are skipped.
					code = tn.ID;
					builtCodes.Add(code);
					//创建当前节点的子节点
					rows = dt.Select(filter);           

					// The bindNodeView overload is used, so child nodes carry their DataRow only
					// when the flag is set.
					AddNode(tn, strCodeRule, strCodeColumn, strCodeNameColumn, ""/*parentCode*/, rows, bCodeVisible, bindNodeView);

					this.Nodes.Add(tn);
				}
			}
		}

		/// <summary>
		/// 依树形结构表的指定列根据用户指定的编码规则绑定树形目录
		/// </summary>
		/// <param name="dt">树形结构表</param>
		/// <param name="strCodeRule">编码规则（如2133，表明树节点的根节点长2，第一层节点长度为2，第二层长度为3）</param>
		/// <param name="strCatalogCode">编码列</param>
		/// <param name="strCatalogName">名称列</param>
		/// <param name="strIDColumn">用户的编码列</param>
		/// <param name="strCodeColumn">用户的编码列</param>
		/// <param name="strCodeNameColumn">用户的名称列</param>
		/// <param name="bIDVisible">是否显示id编码</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt, string strCodeRule, string strCatalogCode, string strCatalogName, string strIDColumn, string strCodeColumn, string strCodeNameColumn, bool bIDVisible, bool bCodeVisible, bool bindNodeView)
		{
			// A null table is ignored. This overload combines the helper-column marking with a
			// separate ID column, so nodes are keyed by ID and carry their code separately.
			if (dt == null)
				return;

			string code = "";
			DataRow[] rows = null;
			DataTreeNode tn = null;
            //添加记录是否已加载到树型视图中的列
            DataColumn dc = new DataColumn(LOOP_USED, typeof(bool));
            dc.DefaultValue = false;
            // Existing rows start with the default false, so none counts as placed yet.
            dt.Columns.Add(dc);

			// The sort persists on the caller's DefaultView. The loop still reads dt.Rows in table
			// order.
			dt.DefaultView.Sort = strCatalogCode;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The cast to bool happens only when the flag holds a value.
                if (dt.Rows[i][LOOP_USED] != DBNull.Value && (bool)dt.Rows[i][LOOP_USED] == false)
                {
                    // Compares against the ID of the last catalog built. This test and the
                    // LOOP_USED flag both keep a catalog from being built twice.
                    if (!dt.Rows[i][strCatalogCode].Equals(code))
                    {
                        string filter = "";
                        //创建当前节点
                        tn = new DataTreeNode();

                        if (dt.Rows[i][strCatalogCode].Equals(DBNull.Value) || dt.Rows[i][strCatalogCode].Equals(""))
                        {
                            tn.ID = "";
                            filter = strCatalogCode + " is null";
                        }
                        else
                        {
                            tn.ID = dt.Rows[i][strCatalogCode].ToString();
                            filter = strCatalogCode + "='" + dt.Rows[i][strCatalogCode].ToString().Replace("'", "''") + "'";
                        }
                        tn.Text = dt.Rows[i][strCatalogName].Equals(DBNull.Value) || dt.Rows[i][strCatalogName].Equals("") ? "" : dt.Rows[i][strCatalogName].ToString();
                        if (bindNodeView)
                        {

                            tn.Tag = dt.Rows[i];
                        }
                        code = tn.ID;
                        //创建当前节点的子节点
                        rows = dt.Select(filter);


                        // Passes the ID column as well, so each node is constructed with its ID,
                        // stores its code in Code, and can show both in its text.
                        AddNode(tn, strCodeRule, strIDColumn, strCodeColumn, strCodeNameColumn, ""/*parentCode*/, rows, bIDVisible, bCodeVisible, bindNodeView);
                        foreach (DataRow row in rows)
                            row[LOOP_USED] = true;
                        // Catalog nodes here are expanded, unlike those of the other code-rule
                        // builders.
                        tn.Expand();
                        this.Nodes.Add(tn);
                    }
                }
            }
            // The helper column is removed and AcceptChanges commits every pending row state in
            // the table.
            dt.Columns.Remove(LOOP_USED);
            dt.AcceptChanges();
		}
		
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strCodeColumn,string strCodeNameColumn,bool bCodeVisible)
		{		
			//读取父节点为空的所有数据
			AddNode(null,strCodeRule,strCodeColumn,strCodeNameColumn,""/*parentCode*/,dt.Select(),bCodeVisible);
		}
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strCodeColumn,string strCodeNameColumn,bool bCodeVisible,bool bindNodeView)
		{		
			//读取父节点为空的所有数据
			if (bindNodeView)
				this.Tag=dt;
			// With bindNodeView, the whole table goes into the control's Tag and each node's Tag
			// gets its own row. A null node makes AddNode place the first level in this.Nodes, and
			// dt.Select() with no filter returns every row.
			AddNode(null,strCodeRule,strCodeColumn,strCodeNameColumn,""/*parentCode*/,dt.Select(),bCodeVisible,bindNodeView);
		}
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="strParentCode">根节点编码</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strCodeColumn,string strCodeNameColumn,string strParentCode,bool bCodeVisible,bool bindNodeView)
		{		
			//读取父节点为空的所有数据
			if (bindNodeView)
				this.Tag=dt;
			// strParentCode narrows the first level: codes must start with it and be its length
			// plus the first rule digit. For example, parent "01" with rule "23" gives first-level
			// codes of length 4 that begin with "01".
			AddNode(null,strCodeRule,strCodeColumn,strCodeNameColumn,strParentCode,dt.Select(),bCodeVisible,bindNodeView);
		}
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strIDColumn">编码列</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strIDColumn,string strCodeColumn,string strCodeNameColumn,bool bCodeVisible)
		{		
			//读取父节点为空的所有数据
			AddNode(null,strCodeRule,strIDColumn,strCodeColumn,strCodeNameColumn,""/*parentCode*/,dt.Select(),false,bCodeVisible,false);
		}
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strIDColumn">编码列</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="bIDVisible">是否显示标识列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strIDColumn,string strCodeColumn,string strCodeNameColumn,bool bIDVisiblae,bool bCodeVisible,bool bindNodeView)
		{		
			//读取父节点为空的所有数据
			if (bindNodeView)
				this.Tag=dt;
			// The bIDVisiblae flag is passed straight through; the ten-argument AddNode prefixes
			// the ID to the text when it is set.
			AddNode(null,strCodeRule,strIDColumn,strCodeColumn,strCodeNameColumn,""/*parentCode*/,dt.Select(),bIDVisiblae,bCodeVisible,bindNodeView);
		}
		/// <summary>
		/// 依基础代码的编码规则绑定树形目录（根节点的父节点为空）
		/// </summary>
		/// <param name="dt">基础代码表</param>
		/// <param name="strCodeRule">设备长度编码规则</param>
		/// <param name="strIDColumn">编码列</param>
		/// <param name="strCodeColumn">编码列</param>
		/// <param name="strCodeNameColumn">名称列</param>
		/// <param name="strParentCode">根节点编码</param>
		/// <param name="bIDVisible">是否显示标识列</param>
		/// <param name="bCodeVisible">是否显示编码</param>
		/// <param name="bindNodeView">是否绑定数据到树节点的Tag属性中</param>
		public void BindTreeCatalog(DataTable dt,string strCodeRule,string strIDColumn,string strCodeColumn,string strCodeNameColumn,string strParentCode,
			bool bIDVisiblae,bool bCodeVisible,bool bindNodeView)
		{		
			//读取父节点为空的所有数据
			if (bindNodeView)
				this.Tag=dt;
			// With a parent code, first-level codes must extend it by the first rule digit, as in
			// the seven-argument overload with a root code.
			AddNode(null,strCodeRule,strIDColumn,strCodeColumn,strCodeNameColumn,strParentCode,dt.Select(),bIDVisiblae,bCodeVisible,bindNodeView);
		}
		/// <summary>
		/// 添加树形子节点（不绑定节点数据）
		/// </summary>
		/// <param name="node"></param>
		/// <param name="strCodeRule"></param>
		/// <param name="strCodeColumn"></param>
		/// <param name="strCodeNameColumn"></param>
		/// <param name="strParentCode"></param>
		/// <param name="rows"></param>
		/// <param name="bCodeVisible"></param>
		protected void AddNode(TreeNode node,string strCodeRule,string strCodeColumn,string strCodeNameColumn,string strParentCode,DataRow[] rows,bool bCodeVisible)
		{
			//读取树节点父节点
			if (strCodeRule=="" || rows==null || rows.Length==0 || rows[0]==null)
				return;
				
			// Rule digits are used up one per level: the target length is the parent code's length
			// plus the first digit, and the rest of the rule goes down. Example with rule "223":
			// the first level has length 2; under "01" the rule is "23", giving length 4; under
			// "0102" the rule is "3", giving length 7; below that the rule is empty and recursion
			// stops.
			int codeLength=0;
			string strCode="";
			string strName="";

			if (strParentCode!="")
				codeLength=strParentCode.Length;
			// Only one character is parsed, so each level adds 0 to 9 characters. A non-digit
			// character throws FormatException.
			codeLength+=Int32.Parse(strCodeRule[0].ToString());
			strCodeRule=strCodeRule.Remove(0,1);

			//创建树形视图的根节点
			DataRow[] rootRows=new DataRow[rows.Length];
			// Both buffers have the input's size; unused tail slots stay null. The entry check on
			// rows[0] and the loop check on rows[i] treat the first null as the end of the real
			// rows when subRows is passed down.
			DataRow[] subRows=new DataRow[rows.Length];
			int i=0,p=0,r=0;
			bool bp=true;

			// Partitions the rows. Rows at exactly this level's length and under the parent become
			// nodes here; every other row, deeper ones and those under other parents included,
			// goes to each child, which filters again by prefix.
			for (;i<rows.Length;i++)
			{
				if (rows[i]==null)
					break;

				strCode=rows[i][strCodeColumn].ToString();
                // With an empty or blank parent code, any code of the right length qualifies.
                if (strParentCode.Trim() != "")
                    bp = strCode.StartsWith(strParentCode);
                else
                    bp = true;
                if (strCode.Length == codeLength && bp != false)
				{
					rootRows[r]=rows[i];
					r++;
				}
				else
				{
					subRows[p]=rows[i];
					p++;
				}
			}
			//创建树形视图的根节点
			i=0;
			for (;i<r;i++)
			{
				strCode=rootRows[i][strCodeColumn].ToString();
				strName=rootRows[i][strCodeNameColumn].ToString();
				// Example: code 01 with name Plant shows "01 Plant". CheckNodes(DataTable, string)
				// and CheckSubNodesByText depend on the code being the first space-separated word
				// of the text.
				if (bCodeVisible)
                    strName = strCode +  " " + strName;

				DataTreeNode tn=new DataTreeNode(strCode);
				tn.Text=strName;
				// The Tag holds the code string, which is what ChangeCheckState compares against.
				tn.Tag=strCode;

                // The child's code becomes the prefix and base length for the next level. The same
                // subRows buffer is shared by all siblings and only read.
                AddNode(tn, strCodeRule, strCodeColumn, strCodeNameColumn, strCode, subRows, bCodeVisible);

				// Nodes go into this.Nodes at the top call and under the given node in recursive
				// calls.
				if (node==null)
					this.Nodes.Add(tn);
				else
					node.Nodes.Add(tn);
			}
		}
		/// <summary>
		/// 添加树形子节点（绑定节点数据）
		/// </summary>
		/// <param name="node"></param>
		/// <param name="strCodeRule"></param>
		/// <param name="strCodeColumn"></param>
		/// <param name="strCodeNameColumn"></param>
		/// <param name="strParentCode"></param>
		/// <param name="rows"></param>
		/// <param name="bCodeVisible"></param>
		/// <param name="bindNodeView"></param>
		protected void AddNode(TreeNode node,string strCodeRule,string strCodeColumn,string strCodeNameColumn,string strParentCode,DataRow[] rows,bool bCodeVisible,bool bindNodeView)
		{
			//读取树节点父节点
			if (strCodeRule=="" || rows==null || rows.Length==0 || rows[0]==null)
				return;
				
			// Uses the same level partitioning as the overload without bindNodeView; only the Tag
			// handling differs.
			int codeLength=0;
			string strCode="";
			string strName="";

			if (strParentCode!="")
				codeLength=strParentCode.Length;
			codeLength+=Int32.Parse(strCodeRule[0].ToString());
			strCodeRule=strCodeRule.Remove(0,1);

			//创建树形视图的根节点
			DataRow[] rootRows=new DataRow[rows.Length];
			DataRow[] subRows=new DataRow[rows.Length];
			int i=0,p=0,r=0;
			bool bp=true;

			for (;i<rows.Length;i++)
			{
				if (rows[i]==null)
					break;

				strCode=rows[i][strCodeColumn].ToString();
                // As above, only a non-blank parent code restricts rows by prefix; otherwise the
                // length alone decides.
                if (strParentCode.Trim() != "")
                    bp = strCode.StartsWith(strParentCode);
                else
                    bp = true;
                if (strCode.Length == codeLength && bp != false)
				{
					rootRows[r]=rows[i];
					r++;
				}
				else
				{
					subRows[p]=rows[i];
					p++;
				}
			}
			//创建树形视图的根节点
            i = 0;
			for (;i<r;i++)
			{
				strCode=rootRows[i][strCodeColumn].ToString();
				strName=rootRows[i][strCodeNameColumn].ToString();
				if (bCodeVisible)
                    strName = strCode + " " + strName;

				DataTreeNode tn=new DataTreeNode(strCode);
				tn.Text=strName;
				// With bindNodeView, the Tag is the DataRow, which ChangeNodeText needs. Without
				// it, the Tag stays null, unlike the plain overload, which stores the code string.
				if (bindNodeView)
					tn.Tag=rootRows[i];

 				// The code becomes the next level's prefix. The shortened rule and the shared
 				// subRows go down unchanged.
 				AddNode(tn,strCodeRule,strCodeColumn,strCodeNameColumn,strCode,subRows,bCodeVisible,bindNodeView);

				if (node==null)
					this.Nodes.Add(tn);
				else
					node.Nodes.Add(tn);
			}
		}
		/// <summary>
		/// 添加树形子节点（绑定节点数据）
		/// </summary>
		/// <param name="node"></param>
		/// <param name="strCodeRule"></param>
		/// <param name="strIDColumn"></param>
		/// <param name="strCodeColumn"></param>
		/// <param name="strCodeNameColumn"></param>
		/// <param name="strParentCode"></param>
		/// <param name="rows"></param>
		/// <param name="bIDVisiblae"></param>
		/// <param name="bCodeVisible"></param>
		/// <param name="bindNodeView"></param>
		protected void AddNode(TreeNode node,string strCodeRule,string strIDColumn,string strCodeColumn,string strCodeNameColumn,string strParentCode,DataRow[] rows,
			bool bIDVisiblae,bool bCodeVisible,bool bindNodeView)
		{
			//读取树节点父节点
			if (strCodeRule=="" || rows==null || rows.Length==0 || rows[0]==null)
				return;
				
			// Partitions by code length and prefix like the other code-rule overloads, but keys
			// each node by a separate ID column.
			int codeLength=0;
			string strID="";
			string strCode="";
			string strName="";

			if (strParentCode!="")
				codeLength=strParentCode.Length;
			codeLength+=Int32.Parse(strCodeRule[0].ToString());
			strCodeRule=strCodeRule.Remove(0,1);

			//创建树形视图的根节点
			DataRow[] rootRows=new DataRow[rows.Length];
			DataRow[] subRows=new DataRow[rows.Length];
			int i=0,p=0,r=0;
			bool bp=true;

			for (;i<rows.Length;i++)
			{
				if (rows[i]==null)
					break;

				strCode=rows[i][strCodeColumn].ToString();
                if (strParentCode.Trim() != "")
                    bp = strCode.StartsWith(strParentCode);
                else
                    bp = true;
                if (strCode.Length == codeLength && bp != false)
				{
					rootRows[r]=rows[i];
					r++;
				}
				else
				{
					subRows[p]=rows[i];
					p++;
				}
			}

			//创建树形视图的根节点
            i = 0;
			for (;i<r;i++)
			{
				// The ID is trimmed but the code is not, and only the code drives level lengths
				// and prefixes.
				strID=rootRows[i][strIDColumn].ToString().Trim();
				strCode=rootRows[i][strCodeColumn].ToString();
				strName=rootRows[i][strCodeNameColumn].ToString();
				if (bCodeVisible)
                    strName = strCode + " " + strName;
				// The ID is prefixed after the code, so with both flags the text reads ID, code,
				// name. For example, ID 7, code 01 and name Plant give "7 01 Plant".
				if (bIDVisiblae)
                    strName = strID + " " + strName;
				// The node is keyed by ID and the code goes to Code. GetNodeOf with compareByID
				// and CheckNodes(string[]) match on this ID.
				DataTreeNode tn=new DataTreeNode(strID);
				tn.Code=strCode;
				tn.Text=strName;
				if (bindNodeView)
					tn.Tag=rootRows[i];

				// The code, not the ID, is passed as the parent, so the rule keeps working on code
				// lengths.
				AddNode(tn,strCodeRule,strIDColumn,strCodeColumn,strCodeNameColumn,strCode,subRows,bIDVisiblae,bCodeVisible,bindNodeView);

				if (node==null)
					this.Nodes.Add(tn);
				else
					node.Nodes.Add(tn);
			}

		}
		#region 修改树节点显示名称
		/// <summary>
		/// 绑定修改节点文本的列
		/// </summary>
		/// <param name="textViewName">文本显示在节点上的名称</param>
		public void ChangeNodeText(params string[] textViewName)
		{
			// An empty argument list leaves all node text unchanged.
			if (textViewName.Length==0)
				return;
			// Only nodes whose Tag is a DataRow are meant for this. The builders store rows there
			// when called with bindNodeView.
			foreach (TreeNode pNode in this.Nodes)
			{
				if (pNode.Tag!=null)
				{
					string text="";
					DataRow dr=pNode.Tag as DataRow;
					for (int i=0;i<textViewName.Length;i++)
					{
						
						// Each listed column adds a leading space. For example, columns with the
						// values 01 and Plant give " 01 Plant".
						text=text+" "+dr[textViewName[i]].ToString();
					}
					// A node keeps its old text when every listed column is empty or whitespace.
					if (text.Trim() != "")
						pNode.Text=text;
				}
				// Descendants are handled by the recursive overload after the root, whether or not
				// the root had a Tag.
				ChangeNodeText(pNode,textViewName);
				
			}

		}
		/// <summary>
		/// Applies the same text rule to every descendant of pNode, depth-first.
		/// </summary>
		protected void ChangeNodeText(TreeNode pNode, string[] textViewName)
		{
			foreach (TreeNode node in pNode.Nodes)
			{
				if (node.Tag!=null)
				{
					string text="";
					DataRow dr=node.Tag as DataRow;
					for (int i=0;i<textViewName.Length;i++)
					{
						
						text=text+" "+dr[textViewName[i]].ToString();
					}
					if (text.Trim() != "")
						node.Text=text;
				}
				ChangeNodeText(node,textViewName);
			}
		}
		#endregion
		#region 修改树节点并绑定右键菜单事件

		/// <summary>
		/// 树菜单点击方法
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuItemClick(object sender, EventArgs e) 
		{
			// LoadTreeMenus attaches this handler only to SymMenutItem instances, so the ID switch
			// covers every item it creates.
			SymMenutItem mnuCurrentItem=sender as SymMenutItem;
			switch (mnuCurrentItem.ID)
			{
				case "EXPAND_SUB":
					// OnMouseDown selects the right-clicked node, so these actions apply to the
					// node under the mouse.
					if (this.SelectedNode!=null)
					{
						// Only the selected node opens, not its descendants; EXPAND_ALL uses
						// ExpandAll for the whole tree.
						this.SelectedNode.Expand();
					}
					break;
				case "UNEXPAND_SUB":
					if (this.SelectedNode!=null)
					{
						this.SelectedNode.Collapse();
					}
					break;
				case "EXPAND_ALL":
					this.ExpandAll();
					break;
				case "UNEXPAND_ALL":
					this.CollapseAll();
					break;
				case "CHECK_ALL_SUB":
					if (this.SelectedNode!=null)
					{
						// Setting Checked from code raises AfterCheck with Action Unknown, which
						// OnAfterCheck ignores, so the subtree change does not also propagate to
						// ancestors.
						ChangeSelectedSubNodeState(this.SelectedNode,true);
					}
					break;
				case "UNCHECK_ALL_SUB":
					if (this.SelectedNode!=null)
					{
						ChangeSelectedSubNodeState(this.SelectedNode,false);
					}
					break;
				case "CHECK_ALL":
					// Checks every node in the tree without going through the AutoCheck
					// propagation.
					CheckNodes();
					break;
				case "UNCHECK_ALL":
					UnCheckNodes();
					break;
			}
		}

		/// <summary>
		///改变指定节点及下属节点的选中状态
		/// </summary>
		/// <param name="node"></param>
		/// <param name="bState"></param>
		protected void ChangeSelectedSubNodeState(TreeNode node,bool bState)
		{
			// Only the node and its descendants change; ancestors keep their state.
			if (bState)
				CheckSubNodes(node);
			else
				UnCheckSubNodes(node);
		}
		#endregion
		#region 整棵树的选中状态
		/// <summary>
		/// 全部节点选中
		/// </summary>
		public void CheckNodes()
		{
            // CheckSubNodes also checks the node it is given, so each root is set twice with the
            // same value.
            foreach (TreeNode pNode in this.Nodes)
            {
                pNode.Checked = true;
                CheckSubNodes(pNode);
            }
		}
        /// <summary>
        /// 设置指定节点ID的节点选中
        /// </summary>
        /// <param name="nodesid"></param>
        public void CheckNodes(string[] nodesid)
        {
            // A null array is ignored.
            if (nodesid == null)
                return;
            // For each ID, roots are scanned in order. A matching root is checked and the scan for
            // that ID stops; otherwise CheckSubNodesByID searches the root's subtree and checks
            // the path to any match. A match below does not stop the scan, so a later root with
            // the same ID is still checked.
            for (int i = 0; i < nodesid.Length; i++)
            {
                //先查找第一层节点
                foreach (TreeNode node in this.Nodes)
                {
                    //第一层符合则标认选中
                    if (node is DataTreeNode && ((DataTreeNode)node).ID == nodesid[i])
                    {
                        node.Checked = true;
                        break;
                    }
                    //不符合则查找子节点中符合的节点
                    CheckSubNodesByID(node,nodesid[i]);
                }
            }
        }
        /// <summary>
        /// 设置指定节点ID的节点选中
        /// </summary>
        /// <param name="nodesid"></param>
        /// <param name="parent"></param>
        public void CheckNodes(string[] nodesid, TreeNode parent)
        {
            // Works like the overload above, but starts at the children of parent. The parent
            // itself is never checked by this call.
            if (nodesid == null || parent == null)
                return;
            for (int i = 0; i < nodesid.Length; i++)
            {
                //先查找第一层节点
                foreach (TreeNode node in parent.Nodes)
                {
                    //第一层符合则标认选中
                    if (node is DataTreeNode && ((DataTreeNode)node).ID == nodesid[i])
                    {
                        node.Checked = true;
                        break;
                    }
                    //不符合则查找子节点中符合的节点
                    CheckSubNodesByID(node, nodesid[i]);
                }
            }
        }

        /// <summary>
        /// 设置指定节点ID的节点选中
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strCompareDataCol"></param>
        public void CheckNodes(DataTable dt, string strCompareDataCol)
        {
            if (dt == null)
                return;
            // Each row's value is compared with the first space-separated word of each node's
            // text, which is the code when the tree was built with bCodeVisible. For example, the
            // text "01 Plant" matches the value "01".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string statCode = dt.Rows[i][strCompareDataCol].ToString();
                //先查找第一层节点
                foreach (TreeNode node in this.Nodes)
                {
                    string text = node.Text.Trim();
                    // Splitting empty text yields one empty element, so the indexer never goes out
                    // of range.
                    string code = text.Split(new char[]{' '})[0];
                    if (code.Trim() == statCode)
                    {
                        node.Checked = true;
                        break;
                    }
                    //不符合则查找子节点中符合的节点
                    CheckSubNodesByText(node, statCode);
                }
            }
        }

		/// <summary>
		/// 选中节点并更新相关节点状态
		/// </summary>
		/// <param name="currNode"></param>
		public void CheckNodes(TreeNode currNode)
		{
			// Checks the ancestors first, then the node and its whole subtree.
			CheckParentNodes(currNode);
			CheckSubNodes(currNode);
		}
        /// <summary>
        /// 选择树中的子节点,以节点的ID作为选择值
        /// </summary>
        /// <param name="currNode">当前节点</param>
        /// <param name="strCheckValue">选中值</param>
        /// <returns></returns>
        public bool CheckSubNodesByID(TreeNode currNode, string strCheckValue)
        {
            //指定的节点为空，则返回没有找到
            if (currNode == null)
                return false;
            
            //循环当前节点的叶节点，并比较节点的ID
            foreach (TreeNode node in currNode.Nodes)
            {
                // Children that are not DataTreeNode are neither matched nor searched.
                if (node is DataTreeNode)
                {
                    // The matching child and currNode are both checked, and the remaining siblings
                    // are not examined.
                    if (((DataTreeNode)node).ID == strCheckValue)
                    {
                        node.Checked = true;
                        currNode.Checked = true;
                        break;
                    }
                    // Once currNode is checked, deeper matches are still checked but their result
                    // is ignored. Before that, a match anywhere below a child checks currNode, so
                    // each ancestor up to the starting node is checked on the way back.
                    if (currNode.Checked)
                        CheckSubNodesByID(node, strCheckValue);
                    else
                        currNode.Checked = CheckSubNodesByID(node, strCheckValue);
                }
            }
            // Returns currNode's state, which is also true when currNode was already checked
            // before the call, even without a match.
            return currNode.Checked;
        }
        /// <summary>
        /// 选择树中的子节点；以节点的标题的编码作为选择值
        /// </summary>
        /// <param name="currNode">当前节点</param>
        /// <param name="strCheckValue">选中值</param>
        /// <returns></returns>
        public bool CheckSubNodesByText(TreeNode currNode, string strCheckValue)
        {
            //指定的节点为空，则返回没有找到
            if (currNode == null)
                return false;
            
            //循环当前节点的叶节点，并比较Text的值(Text一般为编码：名称）
            foreach (TreeNode node in currNode.Nodes)
            {
                // Compares the first space-separated word of the trimmed text, as
                // CheckNodes(DataTable, string) does at the root level.
                string text = node.Text.Trim();
                string code = text.Split(new char[] { ' ' })[0];
                if (code.Trim() == strCheckValue)
                {
                    node.Checked = true;
                    currNode.Checked = true;
                    break;
                }
                else
                {
                    // Deeper searches run as in CheckSubNodesByID; a match below any child checks
                    // currNode.
                    if (currNode.Checked)
                        CheckSubNodesByText(node, strCheckValue);
                    else
                        currNode.Checked = CheckSubNodesByText(node, strCheckValue);
                }
            }
            // As in CheckSubNodesByID, the result counts a check that currNode already had.
            return currNode.Checked;
        }
        /// <summary>
        /// 更新父节点，使节点为全选状态
        /// </summary>
        /// <param name="currNode"></param>
        public void CheckParentNodes(TreeNode currNode)
        {
            if (currNode == null)
                return;
            // Each level checks its node, and recursion climbs until the root's null parent ends
            // it, so every ancestor ends checked.
            currNode.Checked = true;

            TreeNode parentNode = currNode.Parent;
            if (parentNode != null)
                parentNode.Checked = true;
            CheckParentNodes(parentNode);
        }
        /// <summary>
        /// 更新下级节点，使节点为全选状态
        /// </summary>
        /// <param name="currNode"></param>
        public void CheckSubNodes(TreeNode currNode)
        {
            if (currNode == null)
                return;
            // The node itself is set too, and then each descendant is set depth-first.
            currNode.Checked = true;
            foreach (TreeNode pNode in currNode.Nodes)
            {
                pNode.Checked = true;
                CheckSubNodes(pNode);
            }
        }

		/// <summary>
		/// 全部节点取消选中
		/// </summary>
		public void UnCheckNodes()
		{
            // Clears every root and its subtree without going through the AutoCheck propagation.
            foreach (TreeNode pNode in this.Nodes)
			{
                pNode.Checked = false;
                UnCheckSubNodes(pNode);
			}
		}
		/// <summary>
		/// 取消选中节点并更新相关节点状态
		/// </summary>
		/// <param name="currNode"></param>
		public void UnCheckNodes(TreeNode currNode)
		{
			// Updates the ancestors first, then clears the node and its subtree.
			UnCheckParentNodes(currNode);
			UnCheckSubNodes(currNode);
		}
		/// <summary>
		/// 更新上级节点，使节点为未选中状态
		/// </summary>
		/// <param name="currNode"></param>
		public void UnCheckParentNodes(TreeNode currNode)
		{
			if (currNode==null)
				return;

			TreeNode parentNode=currNode.Parent;
			if (parentNode!=null)
			{
				// A parent is cleared only when none of its children, currNode included, is
				// checked. For example, unchecking one of two checked siblings leaves the parent
				// checked; unchecking the last one clears it.
				bool bNodeIsChecked=true;
				foreach (TreeNode node in parentNode.Nodes)
				{
                    if (node.Checked)
					{
						bNodeIsChecked=false;
					}
				}
				if (bNodeIsChecked)
				{
					parentNode.Checked=false;
				}
			}
			// Recursion goes on to the root even when this parent stayed checked, and each higher
			// ancestor is tested against its own children.
			UnCheckParentNodes(parentNode);
		}
		/// <summary>
		/// 更新下级节点，使节点为未选中状态
		/// </summary>
		/// <param name="currNode"></param>
		public void UnCheckSubNodes(TreeNode currNode)
		{
			if (currNode==null)
				return;
            // The node and every descendant are cleared depth-first.
            currNode.Checked = false;
            foreach (TreeNode pNode in currNode.Nodes)
			{
                pNode.Checked = false;
                UnCheckSubNodes(pNode);
			}
		}
		/// <summary>
		/// 选中节点并更新相关节点状态
		/// </summary>
		/// <param name="currNode"></param>
		public void ChangeStateAfterCheck(TreeNode currNode)
		{
			if (currNode==null)
				return;
			
			// A checked node checks all ancestors and descendants. An unchecked node clears its
			// subtree, then clears each ancestor left with no checked child.
			if (currNode.Checked)
			{
				CheckParentNodes(currNode);
				CheckSubNodes(currNode);
			}
			else
			{
				UnCheckSubNodes(currNode);
				UnCheckParentNodes(currNode);
			}
		}
		#endregion
		#region 根据数据选中树型节点
		/// <summary>
		/// 将数据集中指定列的值的树节点状态改为已处理
		/// </summary>
		/// <param name="checkColumn"></param>
		/// <param name="checkData"></param>
		/// <param name="bState"></param>
		public void ChangeCheckState(string checkColumn,DataTable checkData,bool bState)
		{
			// With loopEntire false, each data value sets only the first matching node it finds.
			ChangeCheckState(checkColumn,checkData,bState,false);
		}
		/// <summary>
		/// 将数据集中指定列的值的树节点状态改为已处理
		/// </summary>
		/// <param name="checkColumn"></param>
		/// <param name="checkData"></param>
		/// <param name="bState"></param>
		/// <param name="loopEntire"></param>
		public void ChangeCheckState(string checkColumn,DataTable checkData,bool bState,bool loopEntire)
		{
			// checkData must not be null. bFound is reset for each data row, so one row's match
			// does not cut short the next row's search.
			bool bFound=false;	
			int i=0;
			//查找数据集
			for (;i<checkData.Rows.Count;i++)
			{
				bFound=false;
				// Rows with DBNull in checkColumn are skipped.
				if (!checkData.Rows[i][checkColumn].Equals(DBNull.Value))
				{
					// Matching ignores case and surrounding whitespace and uses each node's
					// Tag.ToString(). Trees whose Tag holds the code or ID string are the ones
					// that can match.
					string columnData=checkData.Rows[i][checkColumn].ToString().ToLower().Trim();
                    //查找根节点数据和此字段值是否一致
                    foreach (TreeNode rootNode in this.Nodes) 
					{
						if (rootNode.Tag!=null && rootNode.Tag.ToString().ToLower().Trim()==columnData)
						{
							bFound=true;
							rootNode.Checked=bState;
							rootNode.Expand();
							// With loopEntire false, a root match ends the search for this data
							// row; with true, every matching node in the tree is set.
							if (!loopEntire)
							{
								if (bFound)
									break;
							}
						}
						// Searches below the root when the root did not match, and also after a
						// root match when loopEntire is true.
						ChangeCheckState(rootNode,columnData,bState,loopEntire,ref bFound);

						// When a descendant matched, the root is also set to bState and expanded,
						// so the path to the match is open.
						if (!loopEntire)
						{
							if (bFound)
							{
								rootNode.Checked=bState;
								rootNode.Expand();
								break;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// 遍历节点查找相应的数据
		/// </summary>
		/// <param name="node"></param>
		/// <param name="columnData"></param>
		/// <param name="bState"></param>
		/// <param name="loopEntire"></param>
		/// <param name="isFound"></param>
		protected void ChangeCheckState(TreeNode node,string columnData,bool bState,bool loopEntire,ref bool isFound)
		{
			// Searches depth-first and reports a match through the ref flag. With loopEntire
			// false, each node on the way back from a match is expanded and set to bState, so the
			// nodes between the root and the match share its state. With loopEntire true, only
			// matching nodes change.
			foreach (TreeNode trNode in node.Nodes)
			{
				if (trNode.Tag!=null && trNode.Tag.ToString().ToLower().Trim()==columnData)
				{
					isFound=true;
					trNode.Checked=bState;
					trNode.Expand();
					if (!loopEntire)
					{
						if (isFound)
							return;
					}
				}
				ChangeCheckState(trNode,columnData,bState,loopEntire,ref isFound);

				if (!loopEntire)
				{
					if (isFound)
					{
						trNode.Expand();
						trNode.Checked=bState;
						return;
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// 逐级展开指定节点的上级节点
		/// </summary>
		/// <param name="node">节点</param>
		public void Expand(TreeNode node)
		{
			// Walks up while the parent is collapsed and expands it. The walk stops at the first
			// ancestor already expanded, so collapsed ancestors above that stay collapsed. The
			// node itself is not expanded, and node must not be null.
			if (node.Parent!=null && !node.Parent.IsExpanded)
			{
				node.Parent.Expand();
				Expand(node.Parent);
			}
		}
		#region 根据节点名称获取节点
		/// <summary>
		/// 查找指定属性值的树型节点
		/// </summary>
		/// <param name="strAttributeValue"></param>
		/// <param name="compareByID"></param>
		/// <returns></returns>
		public TreeNode GetNodeOf(string strAttributeValue,bool compareByID)
		{
			// Searches depth-first, testing each root before its subtree and finishing a root's
			// subtree before the next root; the first hit is returned, or null when nothing
			// matches.
			TreeNode node=null;
			
			if (compareByID)
			{
				// The foreach loop casts each root to DataTreeNode, so with compareByID every root
				// must be a DataTreeNode or an InvalidCastException is thrown.
				foreach (DataTreeNode dtn in this.Nodes)
				{
					// Root IDs are trimmed before the comparison, while nested IDs in the
					// recursive overload are compared as they are.
					if (dtn.ID.Trim()==strAttributeValue)
						return dtn;
					if ((node=GetNodeOf(dtn,strAttributeValue,compareByID))!=null)
						return node;
				}
			}
			else
			{
				foreach (TreeNode dtn in this.Nodes)
				{
					// This is a prefix match on the trimmed text, so "01" also finds "0102 Line"
					// if that node comes first.
					if (dtn.Text.Trim().StartsWith(strAttributeValue))
						return dtn;
					if ((node=GetNodeOf(dtn,strAttributeValue,compareByID))!=null)
						return node;
				}
			}			
			return null;
		}
		/// <summary>
		/// 获取指定父节点下指定属性值的子节点
		/// </summary>
		/// <param name="parent">父节点</param>
		/// <param name="strAttributeValue">子节点的文本属性或编码属性</param>
		/// <param name="compareByID">true则比较节点的编码，false则比较子节点的文本属性</param>
		/// <returns></returns>
		public TreeNode GetNodeOf(TreeNode parent,string strAttributeValue,bool compareByID)
		{
			// A null parent gives null, which also ends the recursion at the bottom of each
			// branch.
			if (parent==null)
				return null;
			TreeNode node=null;
			if (compareByID)
			{
                // Each child is cast to DataTreeNode here as well, so an ID search needs every
                // node in the subtree to be of that type.
                foreach (DataTreeNode dtn in parent.Nodes)
				{
					// Exact, untrimmed ID comparison, unlike the trimmed check on roots.
					if (dtn.ID==strAttributeValue)
						return dtn;
					if ((node=GetNodeOf(dtn,strAttributeValue,compareByID))!=null)
						return node;
				}
			}
			else
			{
                foreach (TreeNode tn in parent.Nodes)
				{
                    // Prefix match on the trimmed text, as at the root level.
                    if (tn.Text.Trim().StartsWith(strAttributeValue))
						return tn;
					if ((node=GetNodeOf(tn,strAttributeValue,compareByID))!=null)
						return node;
				}
			}	
			return null;
		}

        #endregion

        #region 节点默认的操作方法
        /// <summary>
        /// 获取两个节点到根节点的共有节点
        /// </summary>
        /// <param name="node1">节点1</param>
        /// <param name="node2">节点2</param>
        /// <param name="child1">输出参数：节点1相应的在根节点上的子节点</param>
        /// <param name="child2">输出参数：节点2相应的在根节点上的子节点</param>
        /// <returns>共有节点</returns>
        public TreeNode GetShareStart(TreeNode node1, TreeNode node2, out TreeNode child1,out TreeNode child2)
        {
            //记录节点1、2的深度
            int depth1=0,depth2=0;
            //共有节点
            TreeNode shareNode=null;

            //计算节点1的深度
            TreeNode tmpNode=node1;
            // The depth counts the node itself, so a root has depth 1 and a null node depth 0.
            while (tmpNode != null)
            {
                tmpNode = tmpNode.Parent;
                depth1++;
            }
            //计算节点2的深度
            tmpNode = node2;
            while (tmpNode != null)
            {
                tmpNode = tmpNode.Parent;
                depth2++;
            }

            //深度相同时两个节点一起往上查找, 直到它们的父节点相同
            //此共有节点就是这个父节点 (没有共有节点时为空)
            if (depth1 == depth2)
            {
                // With equal depths, both nodes climb in step until their parents match. child1
                // and child2 end as the nodes just below the shared node on each path. The result
                // is null when the nodes are under different roots, because both parents reach
                // null together. For the same node passed twice, the result is its parent.
                child1 = node1;
                child2 = node2;
                while (child1.Parent != child2.Parent)
                {
                    child1 = child1.Parent;
                    child2 = child2.Parent;
                }
                shareNode = child1.Parent;
            }
            else
            {
                //获取子节点
                TreeNode child2Node = null;


                TreeNode ancestor=null,tmpChild2=null;


                //先固定先深度小的节点，以此节点为标准赋值给下一个节点
                TreeNode deeper = depth1 > depth2 ? node1 : node2;
                TreeNode shallower = depth1 > depth2 ? node2 : node1;

                //赋初始值
                tmpChild2 = shallower;
                child2Node = deeper;

                //循环比较，直到找到的位置
                while (shareNode == null && shallower != null)
                {
                    ancestor = deeper;
                    //找到相同节点
                    if (ancestor == shallower)
                    {
                        shareNode = shallower;
                        break;
                    }
                    else
                    {
                        //如果不是则往上查找父节点
                        while (ancestor.Parent != null)
                        {
                            // child2Node is always the node one step below ancestor, so at a match
                            // it is the child of the shared node on the deeper path.
                            child2Node = ancestor;
                            ancestor = ancestor.Parent;
                            //找到最近父节点
                            if (ancestor == shallower)
                            {
                                shareNode = shallower;
                                break;
                            }
                        }
                        if(shareNode==null){
                        // tmpChild2 keeps the shallower-side node from before the climb, so at a
                        // match it is the child of the shared node on that side, or the shared
                        // node itself when the first pass matched.
                        tmpChild2 = shallower;
                        shallower = shallower.Parent; 
                        }
                    }
                }
                //记录第一次获得的第深度较小节点到根节点的路线最后的位置节点
                child1 = depth1 > depth2 ? child2Node : tmpChild2;
                //记录第一次获得的第深度较大节点到根节点的路线最后的位置节点
                child2 = depth1 > depth2 ? tmpChild2 : child2Node;
            }
            // Null when the shallower side climbs past its root without meeting the deeper node's
            // path.
            return shareNode;
        }
        /// <summary>
        /// 获取两个节点到根节点的共有节点
        /// </summary>
        /// <param name="node1">节点1</param>
        /// <param name="node2">节点2</param>
        /// <returns>共有节点</returns>
        public TreeNode GetShareStart(TreeNode node1, TreeNode node2)
        {
            //记录节点1、2的深度
            int depth1 = 0, depth2 = 0;
            //共有节点
            TreeNode shareNode = null;

            //计算节点1的深度
            TreeNode tmpNode = node1;
            // Uses the same depth-based search as the overload with out parameters but does not
            // track the children. Reassigning node1 and node2 below affects only this call.
            while (tmpNode != null)
            {
                tmpNode = tmpNode.Parent;
                depth1++;
            }
            //计算节点2的深度
            tmpNode = node2;
            while (tmpNode != null)
            {
                tmpNode = tmpNode.Parent;
                depth2++;
            }

            //深度相同时两个节点一起往上查找, 直到它们的父节点相同
            //此共有节点就是这个父节点 (没有共有节点时为空)
            if (depth1 == depth2)
            {
                while (node1.Parent != node2.Parent)
                {
                    node1 = node1.Parent;
                    node2 = node2.Parent;
                }
                // Null when the two equal-depth nodes are under different roots.
                return node1.Parent;
            }
            else
            {
                TreeNode ancestor= null;


                //先固定先深度小的节点，以此节点为标准赋值给下一个节点
                TreeNode deeper = depth1 > depth2 ? node1 : node2;
                TreeNode shallower = depth1 > depth2 ? node2 : node1;

                //循环比较，直到找到的位置
                while (shareNode == null && shallower != null)
                {
                    ancestor = deeper;
                    //找到相同节点
                    if (ancestor == shallower)
                    {
                        shareNode = shallower;
                        break;
                    }
                    else
                    {
                        //如果不是则往上查找父节点
                        while (ancestor.Parent != null)
                        {
                            // The deeper node is walked all the way to its root on each pass, then
                            // restarted from the bottom after the shallower side moves up.
                            ancestor = ancestor.Parent;
                            //找到最近父节点
                            if (ancestor == shallower)
                            {
                                shareNode = shallower;
                                break;
                            }
                        }
                        if (shareNode == null)
                        {
                            shallower = shallower.Parent;
                        }
                    }
                }
            }
            return shareNode;
        }
        #endregion

        #region 重载树型视图基本事件


        /// <summary>
		/// 重载OnAdterCheck方法确定自动选择的具体方法
		/// </summary>
		/// <param name="e"></param>
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck (e);
            // Only user actions (mouse or keyboard) propagate. Checks set from code arrive with
            // Action Unknown and are ignored, which keeps the Checked assignments made by
            // ChangeStateAfterCheck from starting it again for every node they touch.
            if (e.Action != TreeViewAction.Unknown)
            {
                if(m_autoCheck)
                    ChangeStateAfterCheck(e.Node);
            }
		}
		/// <summary>
		/// 重载节点鼠标动作
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			//选中右键点击的节点
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// GetNodeAt returns null over empty space, so a right-click there clears the
				// selection and the menu's selected-node items then do nothing.
				TreeNode node=this.GetNodeAt(e.X,e.Y);
				// SelectedNode is tested for null first, so Equals is never called on null.
				if (this.SelectedNode==null || !this.SelectedNode.Equals(node))
					this.SelectedNode=node;
			}
		}
		/// <summary>
		/// 重载OnDragEnter事件
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter (drgevent);
			this.SelectedNode=null;
		}
        /// <summary>
        /// 拖动节点
        /// </summary>
        /// <param name="e"></param>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag (e);
			// TreeView raises ItemDrag with the dragged TreeNode as Item, so the dragged node
			// becomes the selection.
			this.SelectedNode=(TreeNode)e.Item;
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
		}
		#endregion
	
	}
}
#pragma warning restore 1591
