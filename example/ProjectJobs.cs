/*
 * Builds the data-backed windows: the employee maintenance form and a standalone data grid. Every
 * job first calls Start, which fills in default data-directory and user environment values,
 * initializes the shared Current and ProjectInfo state, and hooks application-wide exit and
 * exception handlers. Grid then binds a CpDataGrid to data object 2 and keeps a status label
 * current through DataRowLabel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.Forms;

namespace Example
{
	/// <summary>
	/// 006 EVDEFEN.Project.BaseControl 的作业: 数据取自 data/schema.xml 所定义的示例数据 (替代后台, SQLite)
	/// </summary>
	public static class ProjectJobs
	{
		/// <summary>
		/// 宿主的部分: 数据目录 (缺省为程序旁的 data) 与登录用户 (缺省 admin), 以替代后台的业务对象初始化,
		/// 读入当前用户, 控件库设置与列表样式; 窗口里未处理的异常 (控件库交给宿主显示的, 如保存时的
		/// "姓名不能为空！") 以其消息显示
		/// </summary>
		internal static void Start()
		{
			// Defaults are applied only when a variable is unset or empty, so a value set outside
			// the process wins. For example, with EVDEFEN_APPDATA unset, it becomes the data
			// folder next to the executable.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EVDEFEN_APPDATA")))
				Environment.SetEnvironmentVariable("EVDEFEN_APPDATA", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EVDEFEN_USER")))
				Environment.SetEnvironmentVariable("EVDEFEN_USER", "admin");
			Current.Init(new TSchema.AppBusObjectClass());
			Current.GetUserInfo();
			ProjectInfo.ReadSettings();
			ProjectInfo.LoadDataGridStyles();
			// Pairs with LoadDataGridStyles above: styles loaded at start are written back when
			// the application exits. Each Start call adds another handler.
			Application.ApplicationExit += delegate { ProjectInfo.SaveDataGridStyles(); };
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
			{
				// Catches exceptions on the UI thread and shows the text CErr.Message extracts as
				// an information box.
				MessageBox.Show(CErr.Message(e.Exception), "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
			};
		}

		/// <summary>
		/// simpledata: 职员表的维护窗口 (查询, 添加, 修改, 删除; 双击行打开修改窗体)
		/// </summary>
		public static Form SimpleData()
		{
			Start();
			SimpleDataFrm frm = new SimpleDataFrm();
			// Data object 2 is the same employee table that Grid and the QueryEditJobs windows
			// load.
			frm.CurrTable = 2;
			frm.Text = "职员";
			frm.ShowSheet();
			return frm;
		}

		/// <summary>
		/// grid: 数据列表 (列与列标题取自数据定义, 选择列, 右键菜单的打印与列样式), 状态栏显示当前行与选中的行数
		/// </summary>
		public static Form Grid()
		{
			Start();
			Form host = new Form();
			host.Text = "数据列表";
			host.ClientSize = new Size(640, 360);
			Label status = new Label();
			status.Dock = DockStyle.Bottom;
			status.Height = 20;
			status.BorderStyle = BorderStyle.Fixed3D;
			CpDataGrid grid = new CpDataGrid();
			grid.Dock = DockStyle.Fill;
			grid.CaptionText = "职员";
			grid.CheckBox = true;
			host.Controls.Add(grid);
			// The grid is added before the label. Docking takes controls from the end of the
			// collection first, so the bottom label claims its strip and the Fill grid gets the
			// space left, not the space under the label.
			host.Controls.Add(status);
			grid.DataID = 2;
			grid.DataSource = DataGet.Load(2);
			grid.SetDataGridStyle();
			grid.CurrentRowChanged += delegate
			{
				DataRowLabel(status, grid);
			};
			// Refreshes the label on every column value change in the grid's table, as well as on
			// row moves.
			grid.Table.ColumnChanged += delegate { DataRowLabel(status, grid); };
			// Fills the label once before the window is shown, so it is not blank until the first
			// event.
			DataRowLabel(status, grid);
			return host;
		}

		/// <summary>
		/// Produces text such as "当前行: &lt;RowID&gt; &lt;name&gt;    选中: 3 行". With no current row,
		/// the first part is empty, and a null CheckedRows counts as 0 rows.
		/// </summary>
		static void DataRowLabel(Label status, CpDataGrid grid)
		{
			System.Data.DataRow[] checkedRows = grid.CheckedRows;
			status.Text = "当前行: " + (grid.CurrentRow == null ? "" : grid.RowID + " " + grid.CurrentRow["name"])
				+ "    选中: " + (checkedRows == null ? 0 : checkedRows.Length) + " 行";
		}
	}
}
