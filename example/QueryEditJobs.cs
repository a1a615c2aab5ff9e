/*
 * Builds the query, add, modify, delete, lookup, multi-select and form-print windows over employee
 * data object 2, and task data object 60 for lookup. Each job runs ProjectJobs.Start first.
 * Results the library windows hand back reach standard output through event handlers and two
 * nested helpers. ValuesCaller answers the multi-select window's questions and receives its
 * choices. EmpList is a grid form that the add and modify windows refresh through IFereshData.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVDEFEN;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.Forms;

namespace Example
{
	/// <summary>
	/// 006 的查询, 添加, 修改, 删除, 参照, 多选与表单打印窗口 (示例数据 data/schema.xml)
	/// </summary>
	public static class QueryEditJobs
	{
		/// <summary>
		/// query: 职员的查询窗口; 双击或回车把行交回 (写到标准输出)
		/// </summary>
		public static Form Query()
		{
			ProjectJobs.Start();
			QueryFrm frm = new QueryFrm();
			frm.DataID = 2;
			frm.QueryCaption = "职员";
			// The row arrives as object and is cast to DataRow. For a chosen E0001, this prints
			// "返回 2: E0001 <name>".
			frm.ReturnData += delegate(object dataID, object row)
			{
				DataRow r = (DataRow)row;
				Console.WriteLine("返回 " + dataID + ": " + r["id"] + " " + r["name"]);
			};
			frm.ShowSheet();
			return frm;
		}

		/// <summary>
		/// newdata: 职员列表 (调用者), 打开添加窗体; 保存后列表刷新
		/// </summary>
		public static Form NewData()
		{
			ProjectJobs.Start();
			EmpList list = new EmpList();
			// The add form opens when the list first appears. The list is passed in as the caller,
			// so its Feresh can apply the saved changes.
			list.Shown += delegate
			{
				EditFrm.NewData(list, 2, "职员", delegate(object sender, DataChangedArgs e)
				{
					Console.WriteLine("DataChanged " + e.ChangedType + " " + e.DataIdenty);
				});
			};
			return list;
		}

		/// <summary>
		/// modify: 职员列表 (调用者), 以当前行打开修改窗体; 导航按钮在列表的行间移动
		/// </summary>
		public static Form Modify()
		{
			ProjectJobs.Start();
			EmpList list = new EmpList();
			list.Shown += delegate
			{
				// Index 1 is the second row, zero-based, so the modify form starts on that row.
				list.Grid.CurrentRowIndex = 1;
				// BindingContext returns the one CurrencyManager that the grid uses for this
				// DataSource and DataMember. Navigating in the edit form therefore moves the
				// grid's current row too.
				EditFrm.ModifyData(list, 2, "职员", (CurrencyManager)list.Grid.BindingContext[list.Grid.DataSource, list.Grid.DataMember]);
			};
			return list;
		}

		/// <summary>
		/// delete: 职员的查询窗口, 可多选删除: 选中行后按 Delete 键, 先确认; 每行在自己的事务中删去
		/// </summary>
		public static Form Delete()
		{
			// Query has already run Start, including ReadSettings. The two ProjectInfo flags are
			// set after that and before Main shows the window.
			Form frm = Query();
			ProjectInfo.AllowDataGridMultiDelete = true;
			ProjectInfo.AlertBeforeDelete = true;
			frm.Text = "删除职员";
			return frm;
		}

		/// <summary>
		/// lookup: 添加任务; 负责人的 "…" 按钮打开职员的查询窗口, 参与人的按钮打开多选窗口; 保存后列出任务表
		/// </summary>
		public static Form Lookup()
		{
			ProjectJobs.Start();
			// The caller is null. The task rows are listed only after NewData returns. Returning
			// null means Main starts no message loop.
			EditFrm.NewData(null, 60, "任务");
			foreach (DataRow r in DataGet.Load(60).Rows)
				Console.WriteLine(r["id"] + " " + r["title"] + " 负责人=" + r["owner"] + " 参与人=" + r["members"]);
			return null;
		}

		/// <summary>
		/// choose: 选择职员的多选窗口, 当前值 E0001,E0002 已选中; 确定后把选中的行写到标准输出
		/// </summary>
		public static Form Choose()
		{
			ProjectJobs.Start();
			ChooseValuesFrm frm = new ChooseValuesFrm();
			frm.DataID = 2;
			((IInputProvider)frm).Text = "职员";
			// The window asks this caller for the value column "id" and the current value
			// "E0001,E0002", so both rows start selected.
			frm.Show(new ValuesCaller("id", "E0001,E0002"));
			return null;
		}

		/// <summary>
		/// printform: 修改 E0001 的窗体, 随即打开其打印预览 (也可按 "打印")
		/// </summary>
		public static Form PrintForm()
		{
			ProjectJobs.Start();
			EditFrm ef = new EditFrm();
			ef.CurrTable = 2;
			ef.Text = "修改职员";
			// Rows[0] throws IndexOutOfRangeException if no row has id E0001.
			ef.ShowSheet(DataGet.Load(2, "id='E0001'").Rows[0]);
			// The handler is attached before Main's Application.Run shows the form, so the print
			// preview opens right after the window first appears.
			ef.Shown += delegate { SheetPrint.Print(ef.Sheet); };
			return ef;
		}

		/// <summary>
		/// 多选窗口的调用者: 给出值列与当前值, 收下选中的行
		/// </summary>
		class ValuesCaller : IInputCaller
		{
			/// <summary>
			/// Column name and current value are fixed at construction. Every dataID gets the same
			/// answers from the two getters below.
			/// </summary>
			string m_column, m_value;

			public ValuesCaller(string column, string value)
			{
				m_column = column;
				m_value = value;
			}

			public string GetInputName(object dataID) { return m_column; }

			public object GetCurrentValue(object dataID) { return m_value; }

			public void AcceptData(object dataID, object obj)
			{
				// Anything other than a DataRow[] counts as 0 rows and prints nothing more. Each
				// chosen row prints its value-column value and its name column.
				DataRow[] rows = obj as DataRow[];
				Console.WriteLine("选中 " + (rows == null ? 0 : rows.Length) + " 行");
				if (rows != null)
					foreach (DataRow r in rows)
						Console.WriteLine(r[m_column] + " " + r["name"]);
			}
		}

		/// <summary>
		/// 职员列表: 刷新时重新载入被修改的行, 去掉被删除的行
		/// </summary>
		class EmpList : Form, IFereshData
		{
			/// <summary>
			/// Public so the modify job can move the current row and take its CurrencyManager.
			/// </summary>
			public CpDataGrid Grid = new CpDataGrid();

			public EmpList()
			{
				Text = "职员列表";
				ClientSize = new Size(640, 300);
				Grid.Dock = DockStyle.Fill;
				Grid.CaptionText = "职员";
				Controls.Add(Grid);
				Grid.DataID = 2;
				Grid.DataSource = DataGet.Load(2);
				Grid.SetDataGridStyle();
			}

			/// <summary>
			/// Removes the deleted rows first, then appends whatever LoadChangedData returns for
			/// data object 2. A null Deleted counts as 0 and skips the removal.
			/// </summary>
			public void Feresh(object sender, IFereshArgs e)
			{
				Console.WriteLine("Feresh: 刷新 " + (e.Deleted == null ? 0 : e.Deleted.Length) + " 行删除");
				if (e.Deleted != null)
					Grid.Remove(e.Deleted);
				// Only a DataTable result is appended. Null or any other type is ignored.
				DataTable changed = e.LoadChangedData(2) as DataTable;
				if (changed != null)
					Grid.Append(changed);
			}
		}
	}
}
