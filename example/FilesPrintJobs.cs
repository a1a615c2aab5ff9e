/*
 * Builds demo forms for one employee's files and pictures, for the employee grid's print-design
 * and column-style menu items, and for library settings kept in ProjectInfo. Each public job
 * returns a form whose Shown handler opens the follow-up window, so that window appears over a
 * host that is already visible. The nested FileListHost owns the file grid. Upload and Images
 * create it, seed or reuse its rows, and then call its UploadFiles or ViewImages. Its Feresh
 * reloads the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.Forms;

namespace Example
{
	/// <summary>
	/// 006 的文件与图片、列表打印、列样式与控件库设置 (示例数据: 40 职员文档 empfile, 41 文档 doc, 2 职员 emp)
	/// </summary>
	public static class FilesPrintJobs
	{
		/// <summary>
		/// These table ids are passed to DataGet, the grids and the edit forms. OWNER is quoted
		/// straight into filter strings, as in empid='E0001'.
		/// </summary>
		const int EMP = 2, EMPFILE = 40, DOC = 41;
		const string OWNER = "E0001";

		/// <summary>
		/// upload: 职员 E0001 的文件列表, 打开后即开 "上传文档" (UploadFileFrm); 上传的文件每个一行, 关闭后列表刷新
		/// </summary>
		public static Form Upload()
		{
			ProjectJobs.Start();
			FileListHost host = new FileListHost();
			// This waits for Shown so that UploadFileFrm, shown with the host as its owner, opens
			// only once the host is on screen.
			host.Shown += delegate { host.UploadFiles(); };
			return host;
		}

		/// <summary>
		/// images: 职员 E0001 的图片 (没有时先上传两张示例图片), 打开后即开图片浏览 (ImageViewForm, 可删除)
		/// </summary>
		public static Form Images()
		{
			ProjectJobs.Start();
			FileListHost host = new FileListHost();
			// Checks the rows the constructor already loaded. Only an empty list uploads the two
			// generated pictures, so once the first upload has succeeded, later runs skip it.
			if (host.Grid.Table.Rows.Count == 0)
			{
				DataGet.UploadFile(EMPFILE, new string[] { SamplePicture("红色.png", Color.IndianRed), SamplePicture("蓝色.png", Color.SteelBlue) }, OWNER);
				// Reloads after uploading so that ViewImages collects the ids of the new rows.
				host.LoadFiles();
			}
			host.Shown += delegate { host.ViewImages(); };
			return host;
		}

		/// <summary>
		/// filefields: 修改窗体中的图片框 (职员 E0001 的照片: 显示存储的图片, 右键 上传/删除, 保存时上传)
		/// 与文件上传框 (文档 W0001: 选择文件, 查看, 删除, 保存时上传)
		/// </summary>
		public static Form FileFields()
		{
			ProjectJobs.Start();
			Form host = new Form();
			host.Text = "文件与图片字段";
			host.ClientSize = new Size(300, 80);
			Button emp = new Button();
			emp.Text = "职员照片...";
			emp.SetBounds(10, 10, 130, 28);
			// Each click loads employee E0001 afresh and edits its first row. Rows[0] requires
			// that the row exists.
			emp.Click += delegate { EditFrm.ModifyData(host, EMP, "职员", DataGet.Load(EMP, "id='" + OWNER + "'").Rows[0]); };
			Button doc = new Button();
			doc.Text = "文档文件...";
			doc.SetBounds(150, 10, 130, 28);
			doc.Click += delegate { EditFrm.ModifyData(host, DOC, "文档", DataGet.Load(DOC, "id='W0001'").Rows[0]); };
			host.Controls.Add(emp);
			host.Controls.Add(doc);
			host.Shown += delegate { emp.PerformClick(); };
			return host;
		}

		/// <summary>
		/// gridprint: 职员列表, 打开后即开右键菜单的 "打印设计..." (列, 宽度, 标题, 模板 .pmf), 确定后打印预览
		/// </summary>
		public static Form GridPrint()
		{
			return GridWithMenu(1);
		}

		/// <summary>
		/// gridstyle: 职员列表, 打开后即开右键菜单的 "列样式..." (标题, 颜色, 格式, 显示); 退出时保存列样式
		/// </summary>
		public static Form GridStyle()
		{
			return GridWithMenu(3);
		}

		static Form GridWithMenu(int menuIndex)
		{
			// Finds the CpDataGrid among the host's direct child controls. If there are several,
			// the last one found wins.
			Form host = ProjectJobs.Grid();
			CpDataGrid grid = null;
			foreach (Control c in host.Controls)
				if (c is CpDataGrid) grid = (CpDataGrid)c;
			// The menu item is chosen by position, so the values 1 and 3 depend on the order of
			// the grid's context menu. It is clicked on Shown so the dialog opens over the visible
			// list.
			host.Shown += delegate { grid.ContextMenu.MenuItems[menuIndex].PerformClick(); };
			return host;
		}

		/// <summary>
		/// settings: 控件库设置 (删除前提示, 刷新方式, 多行删除, 追加行底色) 读自并写入应用程序设置; "职员..." 按设置删除与刷新
		/// </summary>
		public static Form Settings()
		{
			ProjectJobs.Start();
			Form host = new Form();
			host.Text = "控件库设置";
			host.ClientSize = new Size(320, 170);
			CheckBox alert = new CheckBox();
			alert.Text = "删除前提示";
			alert.SetBounds(12, 10, 280, 22);
			CheckBox multi = new CheckBox();
			multi.Text = "列表中多行删除";
			multi.SetBounds(12, 36, 280, 22);
			CheckBox oneByOne = new CheckBox();
			oneByOne.Text = "保存后立即刷新 (否则关闭时一起刷新)";
			oneByOne.SetBounds(12, 62, 300, 22);
			Label color = new Label();
			color.SetBounds(12, 90, 280, 22);
			Button save = new Button();
			save.Text = "保存设置";
			save.SetBounds(12, 126, 90, 28);
			Button emp = new Button();
			emp.Text = "职员...";
			emp.SetBounds(112, 126, 90, 28);
			host.Controls.AddRange(new Control[] { alert, multi, oneByOne, color, save, emp });

			// Copies the current ProjectInfo values into the controls. It runs once now and again
			// after each save, so the form shows the values that were read back.
			MethodInvoker show = delegate
			{
				alert.Checked = ProjectInfo.AlertBeforeDelete;
				multi.Checked = ProjectInfo.AllowDataGridMultiDelete;
				oneByOne.Checked = ProjectInfo.FereshAction == FereshAction.OneByOne;
				color.Text = "追加行底色: " + ProjectInfo.DataGridAppendRowBackColor.Name;
			};
			show();
			save.Click += delegate
			{
				ProjectInfo.AlertBeforeDelete = alert.Checked;
				ProjectInfo.AllowDataGridMultiDelete = multi.Checked;
				ProjectInfo.FereshAction = oneByOne.Checked ? FereshAction.OneByOne : FereshAction.Togather;
				// The fields are assigned first. The Regist calls then write them to the
				// application settings, and ReadSettings reloads them, so show() displays the
				// stored values rather than the checkbox state.
				ProjectInfo.RegistAlertBeforeDelete();
				ProjectInfo.RegistAllowDataGridMultiDelete();
				ProjectInfo.RegistFereshAction();
				ProjectInfo.RegistDataGridAppendRowBackColor();
				ProjectInfo.ReadSettings();
				show();
			};
			emp.Click += delegate
			{
				SimpleDataFrm frm = new SimpleDataFrm();
				frm.CurrTable = EMP;
				frm.Text = "职员";
				frm.ShowSheet();
				frm.Show();
			};
			return host;
		}

		/// <summary>
		/// 临时目录中的一张示例图片
		/// </summary>
		static string SamplePicture(string name, Color color)
		{
			// The file goes in the temp folder under the given name, so each call rewrites a file
			// with the same name. The bitmap and graphics are disposed before the path is
			// returned, leaving only the file.
			string file = Path.Combine(Path.GetTempPath(), name);
			using (Bitmap bmp = new Bitmap(240, 160))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(color);
				g.DrawString(name, SystemFonts.DefaultFont, Brushes.White, 10, 10);
				bmp.Save(file, ImageFormat.Png);
			}
			return file;
		}

		/// <summary>
		/// 职员 E0001 的文件列表: 上传文档, 查看图片; 上传或删除后由窗体刷新
		/// </summary>
		class FileListHost : Form, IFereshData
		{
			/// <summary>
			/// Public so that Images() can check the loaded row count before deciding whether to
			/// seed pictures.
			/// </summary>
			public readonly CpDataGrid Grid = new CpDataGrid();

			public FileListHost()
			{
				this.Text = "职员 " + OWNER + " 的文件";
				this.ClientSize = new Size(480, 260);
				Panel bar = new Panel();
				bar.Dock = DockStyle.Bottom;
				bar.Height = 36;
				Button upload = new Button();
				upload.Text = "上传文档...";
				upload.SetBounds(8, 4, 110, 28);
				upload.Click += delegate { UploadFiles(); };
				Button view = new Button();
				view.Text = "查看图片...";
				view.SetBounds(126, 4, 110, 28);
				view.Click += delegate { ViewImages(); };
				bar.Controls.Add(upload);
				bar.Controls.Add(view);
				Grid.Dock = DockStyle.Fill;
				Grid.CaptionText = "职员文档";
				Grid.DataID = EMPFILE;
				this.Controls.Add(Grid);
				// The bar is added after the grid, so its bottom dock is laid out first and the
				// filled grid takes the remaining space.
				this.Controls.Add(bar);
				LoadFiles();
			}

			public void LoadFiles()
			{
				Grid.DataSource = DataGet.Load(EMPFILE, "empid='" + OWNER + "'");
				Grid.SetDataGridStyle();
			}

			public void UploadFiles()
			{
				UploadFileFrm frm = new UploadFileFrm();
				frm.DataID = EMPFILE;
				frm.UploadParameters = OWNER;
				frm.Show(this);
			}

			public void ViewImages()
			{
				ArrayList ids = new ArrayList();
				// Collects the id of every loaded row in grid order. An empty grid gives the
				// viewer an empty list.
				foreach (DataRow r in Grid.Table.Rows)
					ids.Add(r["id"]);
				ImageViewForm frm = new ImageViewForm();
				frm.DataID = EMPFILE;
				frm.ImageIDList = ids;
				frm.EnableDelete = true;
				frm.Show(this);
			}

			public void Feresh(object sender, IFereshArgs e)
			{
				// Reloads only when the notification reports that data changed.
				if (e.DataChanged)
					LoadFiles();
			}
		}
	}
}
