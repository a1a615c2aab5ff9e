/*
 * Picks a window from the first command-line argument and runs it as the main form. The switch
 * maps each job name to a factory method on one of the job classes. An unknown or missing name
 * prints usage and exits with code 2. Otherwise Main starts the message loop on the returned form
 * and returns 0.
 */
using System;
using System.Windows.Forms;

namespace Example
{
	/// <summary>
	/// 示例程序: Example.exe &lt;job&gt; 打开该作业的窗口
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for OLE-based features
		/// such as the clipboard, drag and drop and common dialogs.
		/// </summary>
		[STAThread]
		public static int Main(string[] args)
		{
			// With no argument, job becomes "" and matches no case, so it falls to the default
			// branch.
			string job = args.Length > 0 ? args[0] : "";
			Form form = null;
			switch (job)
			{
				// 004 EVDEFEN.BaseControl
				case "mdi": form = BaseControlJobs.Mdi(); break;
				case "borderboxes": form = BaseControlJobs.BorderBoxes(); break;
				case "groupbar": form = BaseControlJobs.GroupBar(); break;
				case "tree": form = BaseControlJobs.Tree(); break;
				case "toolbar": form = BaseControlJobs.ToolBar(); break;
				case "designer": form = BaseControlJobs.Designer(); break;
				case "undo": form = BaseControlJobs.Undo(); break;
				case "panels": form = BaseControlJobs.Panels(); break;
				case "devfile": form = BaseControlJobs.DevFileJob(); break;
				case "listbar": form = ListBarJob.ListBar(); break;
				// 004 便笺列表, 002 GarmeNix.IDE.Controls
				case "notelist": form = NoteAndIdeJobs.NoteList(); break;
				case "floatpanel": form = NoteAndIdeJobs.FloatPanel(); break;
				case "toolbox": form = NoteAndIdeJobs.Toolbox(); break;
				// 006 EVDEFEN.Project.BaseControl (示例数据 data/schema.xml)
				case "simpledata": form = ProjectJobs.SimpleData(); break;
				case "grid": form = ProjectJobs.Grid(); break;
				// 006 主从窗口与嵌入式查询视图
				case "editgroup": form = MasterDetailJobs.EditGroupNew(); break;
				case "editgroupmodify": form = MasterDetailJobs.EditGroupModify(); break;
				case "simpleedit": form = MasterDetailJobs.SimpleEdit(); break;
				case "querymore": form = MasterDetailJobs.QueryMore(); break;
				case "editgroupsimple": form = MasterDetailJobs.EditGroupSimple(); break;
				case "querylist": form = MasterDetailJobs.QueryList(); break;
				// Only treequery reads a second argument, and only the exact text "parent" gives
				// true. For example, "Example.exe treequery parent" passes true, while "treequery"
				// alone or "treequery Parent" passes false.
				case "treequery": form = MasterDetailJobs.TreeQuery(args.Length > 1 && args[1] == "parent"); break;
				case "querymemo": form = MasterDetailJobs.QueryMemo(); break;
				case "gridquery": form = MasterDetailJobs.GridQuery(); break;
				case "queryindex": form = MasterDetailJobs.QueryIndex(); break;
				case "barquery": form = MasterDetailJobs.BarQuery(); break;
				// queryeditor and richquery call the same factory and differ only in this flag:
				// false here, true for richquery.
				case "queryeditor": form = MasterDetailJobs.QueryEditorJob(false); break;
				case "richquery": form = MasterDetailJobs.QueryEditorJob(true); break;
				case "editgrid": form = MasterDetailJobs.EditGrid(); break;
				// 006 查询, 添加, 修改, 删除, 参照, 多选与表单打印窗口
				case "query": form = QueryEditJobs.Query(); break;
				case "newdata": form = QueryEditJobs.NewData(); break;
				case "modify": form = QueryEditJobs.Modify(); break;
				case "delete": form = QueryEditJobs.Delete(); break;
				case "lookup": form = QueryEditJobs.Lookup(); break;
				case "choose": form = QueryEditJobs.Choose(); break;
				case "printform": form = QueryEditJobs.PrintForm(); break;
				// 006 文件与图片, 列表打印, 列样式, 控件库设置
				case "upload": form = FilesPrintJobs.Upload(); break;
				case "images": form = FilesPrintJobs.Images(); break;
				case "filefields": form = FilesPrintJobs.FileFields(); break;
				case "gridprint": form = FilesPrintJobs.GridPrint(); break;
				case "gridstyle": form = FilesPrintJobs.GridStyle(); break;
				case "settings": form = FilesPrintJobs.Settings(); break;
				// Covers both an empty and an unrecognized job name. Usage goes to standard error,
				// no window opens, and the exit code is 2.
				default:
					Console.Error.WriteLine("用法: Example.exe <job>");
					Console.Error.WriteLine("jobs: mdi borderboxes groupbar tree toolbar designer undo panels devfile listbar notelist floatpanel toolbox simpledata grid editgroup editgroupmodify editgroupsimple simpleedit querymore querylist treequery querymemo gridquery queryindex barquery queryeditor richquery editgrid upload images filefields gridprint gridstyle settings query newdata modify delete lookup choose printform");
					return 2;
			}
			// Some factories return null, for example QueryEditJobs.Lookup and Choose, which do
			// their work inside the call. For those, no message loop starts here and Main still
			// returns 0.
			if (form != null) Application.Run(form);
			// Reached once Application.Run returns, that is, after the main form closes, or at
			// once when form is null.
			return 0;
		}
	}
}
