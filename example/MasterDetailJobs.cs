/*
 * Builds demo windows for master-detail editing and for embedded query views over orders (3),
 * order details (4), departments (1), employees (2) and customers (51). Embedded views sit in
 * Host, which fills its client area with the view and supplies a new QueryFrm whenever a reference
 * input window is requested. The embedded-view jobs set the view's tables before calling
 * ShowSheet, and any tree or data load comes after it. QueryEditorJob uses Query for both of its
 * editors. EditGridHost gives EditDataGrid an editable box for the qty column only.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.BaseControl.EditGroup;
using EVDEFEN.Project.Forms;

namespace Example
{
	/// <summary>
	/// 006 的主从窗口与嵌入式查询视图: 订单 (3) 与订单明细 (4, 按 orderid 关联), 部门 (1, 分级编码), 职员 (2)
	/// </summary>
	public static class MasterDetailJobs
	{
		/// <summary>
		/// 放置嵌入式视图的宿主窗体 (提供参照输入窗)
		/// </summary>
		class Host : Form, IInputProviderCreator
		{
			public Host(string text, Control view)
			{
				Text = text;
				ClientSize = new Size(760, 480);
				view.Dock = DockStyle.Fill;
				Controls.Add(view);
			}

			/// <summary>
			/// Returns a new QueryFrm on every request, whichever control asks.
			/// </summary>
			public IInputProvider InputProvider(object sender)
			{
				return new QueryFrm();
			}
		}

		/// <summary>
		/// editgroup: 添加订单 (主表表单与订单明细选项卡; 明细的订单号锁定为主表的订单号)
		/// </summary>
		public static Form EditGroupNew()
		{
			ProjectJobs.Start();
			// The arguments are master table 3, detail table 4 with reference 4, the titles, and
			// orderid as the key that ties each detail to its order. The job returns null instead
			// of a host form.
			EditGroup.Sheet.NewData(null, 3, 4, 4, "订单", "订单明细", "订单明细", "orderid", null);
			return null;
		}

		/// <summary>
		/// editgroupmodify: 以 Rich 表单修改第一张订单及其明细
		/// </summary>
		public static Form EditGroupModify()
		{
			ProjectJobs.Start();
			// Edits the first order row. Rows[0] requires at least one order.
			DataRow row = DataGet.Load(3).Rows[0];
			EditGroup.RichSheet.ModifyData(null, 3, 4, 4, "订单", "订单明细", "订单明细", "orderid", row, null);
			return null;
		}

		/// <summary>
		/// simpleedit: 查询与编辑在同一窗口 (职员)
		/// </summary>
		public static Form SimpleEdit()
		{
			ProjectJobs.Start();
			SimpleDataEditFrm frm = new SimpleDataEditFrm();
			frm.CurrTable = 2;
			frm.Text = "职员";
			frm.ShowSheet();
			return frm;
		}

		/// <summary>
		/// querymore: 订单列表与其明细列表
		/// </summary>
		public static Form QueryMore()
		{
			ProjectJobs.Start();
			QueryMoreDetail view = new QueryMoreDetail();
			// The host is built before the view is configured, so ShowSheet runs with the view
			// already docked in the host.
			Host host = new Host("订单与明细", view);
			view.QueryTable = 3;
			view.AssociateTable = 4;
			view.AssociateReference = 4;
			view.Text = "订单";
			view.AssociateDataGrid.CaptionText = "订单明细";
			view.ShowSheet();
			return host;
		}

		/// <summary>
		/// editgroupsimple: 嵌入式主从编辑 (左边订单表单, 右边订单明细的列表与表单)
		/// </summary>
		public static Form EditGroupSimple()
		{
			ProjectJobs.Start();
			EditGroupSimpleDetail view = new EditGroupSimpleDetail();
			Host host = new Host("订单 (嵌入式主从编辑)", view);
			// Init sets the tables and the orderid key before ShowSheet is given the first order
			// row, which must exist.
			view.Init(3, 4, 4, "订单", "订单明细", "orderid");
			view.ShowSheet(DataGet.Load(3).Rows[0]);
			return host;
		}

		/// <summary>
		/// querylist: 订单卡片列表与所选订单的明细
		/// </summary>
		public static Form QueryList()
		{
			ProjectJobs.Start();
			QueryListDetail view = new QueryListDetail();
			Host host = new Host("订单卡片与明细", view);
			view.QueryTable = 3;
			view.InitListData = true;
			view.AssociateTable = 4;
			view.AssociateReference = 4;
			view.Text = "订单";
			view.ShowSheet();
			return host;
		}

		/// <summary>
		/// treequery: 左边分级编码的部门树 (grade) 筛选职员; treequery parent: 上下级关联的地区树筛选客户
		/// </summary>
		public static Form TreeQuery(bool parentLinked)
		{
			ProjectJobs.Start();
			TreeQueryDetail view = new TreeQueryDetail();
			Host host = new Host(parentLinked ? "按地区查询客户" : "按部门查询职员", view);
			// One mode shows customers (51) filtered by the region tree (50), which is linked by
			// parent and child. The other shows employees (2) filtered by the grade-coded
			// department tree (1).
			view.QueryTable = parentLinked ? 51 : 2;
			view.Text = parentLinked ? "客户" : "职员";
			view.ReferenceCode = parentLinked ? "region" : "dept";
			if (parentLinked)
				view.TreeType = TreeDataType.ParentSub;
			view.ShowSheet();
			view.ShowTree(parentLinked ? 50 : 1);
			return host;
		}

		/// <summary>
		/// querymemo: 客户以便笺卡片显示 (卡片的标题与内容列在 "设置" 中选择, 存于数据目录的 memo.map)
		/// </summary>
		public static Form QueryMemo()
		{
			ProjectJobs.Start();
			QueryMemoDetail view = new QueryMemoDetail();
			Host host = new Host("客户便笺", view);
			view.QueryTable = 51;
			view.Text = "客户";
			view.ShowSheet();
			return host;
		}

		/// <summary>
		/// gridquery: 订单查询与选择篮 (双击订单或 "加入" 把其明细放入下方的选择篮)
		/// </summary>
		public static Form GridQuery()
		{
			ProjectJobs.Start();
			GridQueryDetail view = new GridQueryDetail();
			Host host = new Host("订单明细选择", view);
			view.QueryTable = 3;
			view.SelectionTable = 4;
			view.RelateKey = "orderid";
			view.Text = "订单";
			view.ShowSheet();
			return host;
		}

		/// <summary>
		/// queryindex: 通过连接表 empproject 查询参加项目 P1 的职员
		/// </summary>
		public static Form QueryIndex()
		{
			ProjectJobs.Start();
			QueryIndexDetail view = new QueryIndexDetail();
			Host host = new Host("项目成员", view);
			view.QueryTable = 2;
			view.IndexTable = 53;
			view.Text = "参加项目 P1 的职员";
			// Loads only the columns here. QueryData then fills the rows for key "P1", with index
			// table 53 set as the link.
			view.ShowSheet(LoadDataAction.LoadColumns);
			view.QueryData(52, "P1");
			return host;
		}

		/// <summary>
		/// barquery: 左边类别栏 (部门) 的职员查询
		/// </summary>
		public static Form BarQuery()
		{
			ProjectJobs.Start();
			BarQueryDetail view = new BarQueryDetail();
			Host host = new Host("职员查询", view);
			view.QueryTable = 2;
			view.Text = "职员";
			view.ShowSheet();
			return host;
		}

		/// <summary>
		/// queryeditor: 单独的条件编辑器 (客户), "查询" 按条件载入下方列表; richquery: 同样用可切换查询/编辑模式的表单 (职员)
		/// </summary>
		public static Form QueryEditorJob(bool rich)
		{
			ProjectJobs.Start();
			// Rich mode queries employees (2) and plain mode queries customers (51). The same
			// table serves the editor, the grid and every Query call.
			int table = rich ? 2 : 51;
			Form host = new Form();
			host.Text = rich ? "RichQueryEdit" : "QueryEditor";
			host.ClientSize = new Size(760, 420);
			CpDataGrid grid = new CpDataGrid();
			grid.Dock = DockStyle.Fill;
			grid.CaptionText = rich ? "职员" : "客户";
			host.Controls.Add(grid);
			Editor editor;
			if (rich)
			{
				RichQueryEdit sheet = new RichQueryEdit();
				sheet.IsEditMode = false;
				sheet.SheetMode = SheetMode.Query;
				sheet.ToolBarButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e)
				{
					// Only the toolbar button tagged QUERY runs a query. Other buttons are left to
					// the sheet.
					if (e.Button.Tag != null && e.Button.Tag.ToString() == "QUERY")
						Query(sheet, grid, table);
				};
				editor = sheet;
			}
			else
			{
				QueryEditor sheet = new QueryEditor();
				Button query = new Button();
				query.Text = "查询";
				query.Dock = DockStyle.Top;
				query.Click += delegate { Query(sheet, grid, table); };
				host.Controls.Add(query);
				editor = sheet;
			}
			// Added after the grid and after plain mode's button, so the editor takes the top edge
			// first and the button sits beneath it.
			editor.Dock = DockStyle.Top;
			host.Controls.Add(editor);
			editor.ShowSheet(table);
			grid.DataID = table;
			// Starts with every row of the table before any condition is collected.
			grid.DataSource = DataGet.Load(table);
			grid.SetDataGridStyle();
			return host;
		}

		static void Query(Editor sheet, CpDataGrid grid, int table)
		{
			string checks = "";
			// checks starts empty and is filled by reference by CollectCondition. Any editor that
			// is not a QueryEditor is cast to QuerySheet, so the rich branch depends on
			// RichQueryEdit being one.
			object conditions = sheet is QueryEditor ? ((QueryEditor)sheet).CollectCondition(ref checks) : ((QuerySheet)sheet).CollectCondition(ref checks);
			grid.DataSource = DataGet.Load(table, conditions, checks);
			grid.SetDataGridStyle();
		}

		/// <summary>
		/// editgrid: 在列表中编辑订单明细的数量 (宿主为当前行的数量列提供编辑框, 改动即保存)
		/// </summary>
		public static Form EditGrid()
		{
			ProjectJobs.Start();
			return new EditGridHost();
		}

		/// <summary>
		/// 为 EditDataGrid 提供列的编辑控件的宿主
		/// </summary>
		public class EditGridHost : Form, IColumnStyleProvider
		{
			EditDataGrid grid = new EditDataGrid();

			public EditGridHost()
			{
				Text = "订单明细 (数量列可编辑)";
				ClientSize = new Size(640, 300);
				grid.Dock = DockStyle.Fill;
				grid.CaptionText = "订单明细";
				// 先绑定数据与列样式再放上窗体: 当前行改变时列表按列样式为各列取编辑控件
				grid.DataID = 4;
				grid.DataSource = DataGet.Load(4);
				grid.SetDataGridStyle();
				Controls.Add(grid);
			}

			public object ColumnStyle(object sender, IColumnStyleArgs e)
			{
				// Only qty gets an editor, and only while a row is current. Returning null leaves
				// every other column to the grid's own style.
				if (e.ColumnMappingName != "qty" || grid.CurrentRow == null)
					return null;
				DataRow row = grid.CurrentRow;
				BottomBorderTextBox box = new BottomBorderTextBox();
				box.Value = row["qty"].ToString();
				// The handler keeps the row that was current when the box was built, so edits go
				// to that row even if the selection moves.
				box.ValueChanged += delegate(BottomBorderRoot b)
				{
					int qty;
					// Non-numbers such as "abc", and rows already detached from their table, are
					// ignored without saving.
					if (!int.TryParse(b.Value, out qty) || row.RowState == DataRowState.Detached)
						return;
					row["qty"] = qty;
					// Writes the new qty to the DataRow and to table 4 at once. Single quotes in
					// the id are doubled, so O'1 becomes 'O''1'.
					DataPost.Update(4, "qty=" + qty, "id='" + row["id"].ToString().Replace("'", "''") + "'");
				};
				return box;
			}
		}
	}
}
