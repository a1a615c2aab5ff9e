/*
 * Builds demo forms that exercise real library controls and report their events in a status label.
 * Each job creates its host through NewHost, which docks that label at the bottom, then adds and
 * wires controls and returns the form for the caller to show. DevFileJob instead writes to the
 * console and returns null. Colors, ParentTable and GradeTable supply the sample data several jobs
 * bind to. InputHostForm and PickForm together provide the selection window used by the
 * data-selection box in BorderBoxes.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Collection;

namespace Example
{
	/// <summary>
	/// 004 EVDEFEN.BaseControl (及 003 的文件类) 的作业: 每个作业创建真实的控件
	/// </summary>
	public static class BaseControlJobs
	{
		/// <summary>
		/// 主窗体和底部的状态栏 (显示事件)
		/// </summary>
		static T NewHost<T>(string text, int width, int height, out Label status) where T : Form, new()
		{
			// The new() constraint lets BorderBoxes get an InputHostForm from the same helper that
			// builds plain forms. The status label comes back through the out parameter so job
			// handlers can write to it.
			T host = new T();
			host.Text = text;
			host.ClientSize = new Size(width, height);
			host.StartPosition = FormStartPosition.Manual;
			host.Location = new Point(0, 0);
			status = new Label();
			status.Name = "status";
			status.Dock = DockStyle.Bottom;
			status.Height = 20;
			status.BorderStyle = BorderStyle.Fixed3D;
			// The label is added before any job control. Jobs that dock a Fill control call
			// BringToFront on it so it is laid out last and takes the space the bottom label
			// leaves.
			host.Controls.Add(status);
			return host;
		}

		/// <summary>
		/// mdi: 选项卡式多文档管理器, 子窗体可添加, 切换和关闭 (双击选项卡关闭)
		/// </summary>
		public static Form Mdi()
		{
			Label status;
			Form host = NewHost<Form>("AppMdiManager", 640, 420, out status);
			AppMdiManager mdi = new AppMdiManager();
			host.Controls.Add(mdi);
			mdi.BringToFront();
			// Reports the active child's title, empty when there is none, and the tab count.
			mdi.SelectedIndexChanged += delegate { status.Text = "当前: " + (mdi.ActiveForm == null ? "" : mdi.ActiveForm.Text) + "  共 " + mdi.TabCount + " 个"; };
			mdi.CloseForm += delegate(object s, CloseFormEventArgs e) { status.Text = "关闭: " + e.Form.Text; };
			// 子窗体在主窗体显示之后添加 (Mono 上先隐藏的子窗体再显示时会成为顶层窗口)
			host.Shown += delegate
			{
				for (int i = 1; i <= 3; i++)
				{
					BaseForm child = new BaseForm();
					child.Text = "文档 " + i;
					child.Controls.Add(new Label() { Text = "这是文档 " + i, Location = new Point(20, 20), AutoSize = true });
					mdi.AddForm(child);
				}
			};
			return host;
		}

		/// <summary>
		/// 带图标的测试列表数据
		/// </summary>
		static ItemObjectList Colors()
		{
			ItemObjectList list = new ItemObjectList();
			// The second argument is the code; BorderBoxes later sets combo.Value to "G", which
			// matches the second entry. Icons are left null.
			list.Add("红", "R", null);
			list.Add("绿", "G", null);
			list.Add("蓝", "B", null);
			return list;
		}

		/// <summary>
		/// 父子关系的树数据: ID, NAME, PID (PARENT 是 DataTable 表达式的关键字)
		/// </summary>
		public static DataTable ParentTable()
		{
			DataTable dt = new DataTable("T");
			// Columns added by name only are string columns, so IDs compare as text; root rows
			// have an empty PID.
			dt.Columns.Add("ID");
			dt.Columns.Add("NAME");
			dt.Columns.Add("PID");
			dt.Rows.Add("1", "华北", "");
			dt.Rows.Add("11", "北京", "1");
			dt.Rows.Add("12", "天津", "1");
			dt.Rows.Add("2", "华东", "");
			dt.Rows.Add("21", "上海", "2");
			// 211 hangs under 21, which hangs under 2, giving three levels.
			dt.Rows.Add("211", "浦东", "21");
			return dt;
		}

		/// <summary>
		/// 分级编码的树数据: CODE, NAME (编码规则 "213": 2 位, 再 1 位, 再 3 位)
		/// </summary>
		public static DataTable GradeTable()
		{
			DataTable dt = new DataTable("G");
			// With rule "213" codes have lengths 2, 3 and 6. "011001" splits as "01", "1", "001",
			// so its parent is "011", and that one's parent is "01".
			dt.Columns.Add("CODE");
			dt.Columns.Add("NAME");
			dt.Rows.Add("01", "办公用品");
			dt.Rows.Add("011", "纸张");
			dt.Rows.Add("011001", "复印纸");
			dt.Rows.Add("011002", "信纸");
			dt.Rows.Add("012", "笔");
			dt.Rows.Add("02", "电脑设备");
			dt.Rows.Add("021", "显示器");
			return dt;
		}

		/// <summary>
		/// borderboxes: 底部边框输入框, 每个框取值并显示, ValueChanged 显示在状态栏
		/// </summary>
		public static Form BorderBoxes()
		{
			Label status;
			// The host is an InputHostForm, which implements IInputProviderCreator and hands out a
			// PickForm for the data-selection box.
			InputHostForm host = NewHost<InputHostForm>("底部边框输入框", 660, 420, out status);

			BottomBorderTextBox text = new BottomBorderTextBox() { FieldName = "name", DataType = "varchar", MaxTextLen = 10 };
			BottomBorderTextBox number = new BottomBorderTextBox() { FieldName = "qty", DataType = "int" };
			BottomBorderTextBox money = new BottomBorderTextBox() { FieldName = "price", DataType = "money" };
			BottomBordAutoIDBox autoId = new BottomBordAutoIDBox() { FieldName = "id" };
			DateTimeTextBox date = new DateTimeTextBox() { FieldName = "day", DataType = "smalldatetime" };
			DoubleDateTextBox dates = new DoubleDateTextBox() { FieldName = "period", DataType = "smalldatetime" };
			DoubleNumberTextBox numbers = new DoubleNumberTextBox() { FieldName = "range", DataType = "int" };
			BottomBorderComboBox combo = new BottomBorderComboBox(Colors()) { FieldName = "color" };
			BottomBorderComboBoxEx comboEx = new BottomBorderComboBoxEx() { FieldName = "colorEx" };
			// This combo takes its list through DataSource after construction, unlike combo and
			// comboForm, which take it in their constructors.
			comboEx.DataSource = Colors();
			BottomBorderComBoFormBox comboForm = new BottomBorderComBoFormBox(Colors()) { FieldName = "colorForm", Caption = "颜色" };
			QueryBottomBorderCombBox query = new QueryBottomBorderCombBox() { FieldName = "op", SymType = SymbolType.Number };
			ComboListBox comboList = new ComboListBox() { FieldName = "list" };
			comboList.CatagoryBox.DataSource = Colors();
			BottomBorderFileBox file = new BottomBorderFileBox() { FieldName = "file" };
			BottomBorderFileUploadBox upload = new BottomBorderFileUploadBox() { FieldName = "upload" };
			BottomBorderFolderBox folder = new BottomBorderFolderBox() { FieldName = "folder" };
			BottomBorderPictureBox picture = new BottomBorderPictureBox() { FieldName = "photo", Height = 60 };
			BottomBorderTreeBox tree = new BottomBorderTreeBox() { FieldName = "area" };
			tree.DataSource = ParentTable();
			BottomInputDataBox input = new BottomInputDataBox(false, true, "选择人员") { FieldName = "person", NameID = "ID", NameCode = "NAME" };
			BottomBorderCheckBox check = new BottomBorderCheckBox("已审核") { FieldName = "checked" };
			BottomBorderRadios radios = new BottomBorderRadios() { FieldName = "sex", Height = 22 };
			ArrayList sexes = new ArrayList();
			// Each ArrayItem pairs a caption with a code; radios.Value = "F" later matches the
			// second one.
			sexes.Add(new ArrayItem("男", "M"));
			sexes.Add(new ArrayItem("女", "F"));
			radios.ListNames = sexes;
			BottomBorderRichTextBox rich = new BottomBorderRichTextBox() { FieldName = "memo", Height = 40 };
			BottomBorderButton button = new BottomBorderButton() { Text = "读取全部的值", Width = 120, Height = 22 };

			// boxes and captions are parallel arrays of 21 entries each, so the same index pairs a
			// box with its caption. The button is left out, so the layout loop and the read-all
			// handler only see value boxes.
			BottomBorderRoot[] boxes = { text, number, money, autoId, date, dates, numbers, combo, comboEx, comboForm, query, comboList,
				file, upload, folder, picture, tree, input, check, radios, rich };
			string[] captions = { "文本", "整数", "金额", "自动编号", "日期", "日期范围", "数字范围", "下拉框", "下拉框Ex", "弹出列表", "查询符号", "分类列表",
				"文件", "上传文件", "文件夹", "图片", "树", "数据选择", "复选框", "单选", "多行文本" };
			// These heights must be set before the layout loop, since it advances top by each
			// box's height.
			dates.Height = 18;
			numbers.Height = 18;
			// Two columns: indexes 0 to 10 go at left 0, and index 11 restarts at top 8 with left
			// 330. The caption sits at left + 8 and the box at left + 80. Each row advances by box
			// height plus 10, so the 60-pixel picture box takes 70.
			int top = 8, left = 0;
			for (int i = 0; i < boxes.Length; i++)
			{
				if (i == 11) { top = 8; left = 330; }
				DataLabel caption = new DataLabel() { Text = captions[i], Location = new Point(left + 8, top), Width = 70 };
				boxes[i].Location = new Point(left + 80, top);
				boxes[i].Width = 230;
				host.Controls.Add(caption);
				host.Controls.Add(boxes[i]);
				// One handler serves every box: sender identifies which field changed, and the
				// delegate captures only status, not the loop index.
				boxes[i].ValueChanged += delegate(BottomBorderRoot sender) { status.Text = sender.FieldName + " = " + sender.Value; };
				top += boxes[i].Height + 10;
			}
			// After the loop, top holds the bottom of the second column, so the button goes 20
			// pixels below that, under the first column's boxes.
			button.Location = new Point(80, top + 20);
			button.Click += delegate
			{
				StringBuilder sb = new StringBuilder();
				// Builds "field=value; " for each box in array order.
				foreach (BottomBorderRoot box in boxes) sb.Append(box.FieldName).Append('=').Append(box.Value).Append("; ");
				status.Text = sb.ToString();
			};
			host.Controls.Add(button);
			host.Shown += delegate
			{
				// Initial values are assigned once the form is shown. The date box gets both Value
				// and Text, and "G" and "F" match codes in Colors and the radio list.
				text.Value = "张三";
				number.Value = "42";
				date.Value = date.Text = "2026-12-14";
				combo.Value = "G";
				radios.Value = "F";
				radios.Width += 1; // 单选按钮在控件尺寸改变时排列
			};
			return host;
		}

		/// <summary>
		/// 数据选择框的宿主窗体: 提供一个简单的选择窗口
		/// </summary>
		class InputHostForm : Form, IInputProviderCreator
		{
			/// <summary>
			/// The sender is ignored, and each call returns a new PickForm.
			/// </summary>
			public IInputProvider InputProvider(object sender)
			{
				return new PickForm();
			}
		}

		/// <summary>
		/// 简单的数据选择窗口: 列出几行数据, 双击一行交给调用者
		/// </summary>
		class PickForm : Form, IInputProvider
		{
			/// <summary>
			/// Passed back unchanged to AcceptData together with the chosen row.
			/// </summary>
			object m_dataID;
			public object DataID { get { return m_dataID; } set { m_dataID = value; } }

			public void Show(object iCaller)
			{
				DataTable dt = new DataTable();
				dt.Columns.Add("ID");
				dt.Columns.Add("NAME");
				dt.Rows.Add("7", "李四");
				dt.Rows.Add("8", "王五");
				ListBox list = new ListBox() { Dock = DockStyle.Fill };
				// Items are added in row order, so a list index is also a row index into dt.Rows.
				foreach (DataRow row in dt.Rows) list.Items.Add(row["NAME"]);
				list.DoubleClick += delegate
				{
					// With no selection there is nothing to return. iCaller must implement
					// IInputCaller, or the cast below throws on double-click.
					if (list.SelectedIndex < 0) return;
					((IInputCaller)iCaller).AcceptData(m_dataID, dt.Rows[list.SelectedIndex]);
					Close();
				};
				Controls.Add(list);
				ClientSize = new Size(200, 120);
				// base.Show() calls Form's parameterless Show, not this Show(object) overload.
				base.Show();
			}
		}

		/// <summary>
		/// groupbar: 按钮组, 弹出组面板和列表组面板
		/// </summary>
		public static Form GroupBar()
		{
			Label status;
			Form host = NewHost<Form>("按钮组和弹出组", 560, 360, out status);
			Panel panel = new Panel() { Dock = DockStyle.Fill };
			host.Controls.Add(panel);
			panel.BringToFront();

			ButtonGroup group = new ButtonGroup() { X = 8, Y = 8 };
			group.Parent = panel;
			group.Buttons.Add("新建");
			group.Buttons.Add("打开");
			group.Buttons.Add("保存");
			group.ButtonClick += delegate(object s, GroupButtonArgs e) { status.Text = "按钮: " + e.Button.Text; };

			ContextGroupBar bar = new ContextGroupBar() { X = 8, Y = 60 };
			bar.Parent = panel;
			bar.Buttons.Add("筛选");
			bar.Buttons.Add("排序");
			// One hidden ContextGroupBox is created per bar button and tied to it through
			// GroupOwner. The loop bound 2 must stay equal to the number of bar buttons, since
			// Buttons[i] is indexed directly.
			for (int i = 0; i < 2; i++)
			{
				ContextGroupBox box = new ContextGroupBox() { Size = new Size(200, 80), Visible = false };
				box.Controls.Add(new Label() { Text = "面板: " + bar.Buttons[i].Text, Location = new Point(8, 24), AutoSize = true });
				box.GroupOwner = bar.Buttons[i];
				bar.Groups.Add(box);
			}
			bar.Popup += delegate(object s, ContextGroupArgs e) { status.Text = "弹出: " + e.GroupOwner.Text; };
			bar.Closed += delegate(object s, ContextGroupArgs e) { status.Text = "关闭: " + e.GroupOwner.Text; };
			bar.ButtonClick += delegate(object s, GroupButtonArgs e) { status.Text = "按钮: " + e.Button.Text; };

			ContextGroupListBar listBar = new ContextGroupListBar() { X = 300, Y = 60 };
			listBar.Parent = panel;
			listBar.Buttons.Add("颜色");
			ContextGroupListBox listBox = new ContextGroupListBox() { Size = new Size(160, 100), Visible = false };
			listBox.DataSource = Colors();
			listBox.GroupOwner = listBar.Buttons[0];
			listBar.Groups.Add(listBox);
			listBar.ValueChanged += delegate(object s, ContextGroupListArgs e) { status.Text = "选择: " + e.Group.Text + " (" + e.Group.Value + ")"; };
			return host;
		}

		/// <summary>
		/// tree: 按父子关系和按分级编码绑定的树, 复选框逐级联动
		/// </summary>
		public static Form Tree()
		{
			Label status;
			Form host = NewHost<Form>("CpTree", 520, 360, out status);
			CpTree byParent = new CpTree() { Dock = DockStyle.Left, Width = 250, CheckBoxes = true };
			// Bound by parent relation: key ID, display NAME, parent PID.
			byParent.BindTreeCatalog(ParentTable(), "ID", "NAME", "PID");
			byParent.ContextMenuVisible = true;
			CpTree byGrade = new CpTree() { Dock = DockStyle.Fill, CheckBoxes = true };
			// Bound by graded code with rule "213" over CODE and NAME.
			byGrade.BindTreeCatalog(GradeTable(), "213", "CODE", "NAME", true);
			byGrade.ContextMenuVisible = true;
			host.Controls.Add(byGrade);
			host.Controls.Add(byParent);
			// The Fill tree goes to the top of the z-order so it is docked after the left tree and
			// takes the remaining space.
			byGrade.BringToFront();
			// One handler reports selection and check changes from both trees; nodes that are not
			// DataTreeNode show only their text.
			TreeViewEventHandler report = delegate(object s, TreeViewEventArgs e)
			{
				DataTreeNode node = e.Node as DataTreeNode;
				status.Text = e.Node.Text + (node == null ? "" : " ID=" + node.ID + " Code=" + node.Code) + (e.Node.Checked ? " 选中" : "");
			};
			byParent.AfterSelect += report;
			byParent.AfterCheck += report;
			byGrade.AfterSelect += report;
			byGrade.AfterCheck += report;
			byParent.ExpandAll();
			byGrade.ExpandAll();
			return host;
		}

		/// <summary>
		/// toolbar: 由 ButtonList 生成的工具条, 以及带图标的主菜单和右键菜单
		/// </summary>
		public static Form ToolBar()
		{
			Label status;
			Form host = NewHost<Form>("CpToolBar 和图标菜单", 560, 300, out status);
			ButtonList list = new ButtonList();
			// The list mixes registered buttons, a separator and a custom EXPORT entry; the loop
			// below turns each entry into a ToolBarButton.
			list.AddRegisted(RegistedButton.NEW_DATA);
			list.AddRegisted(RegistedButton.SAVE_DATA);
			list.AddRegisted(RegistedButton.DELETE_DATA);
			list.AddSeparate();
			list.AddRegisted(RegistedButton.QUERY_DATA);
			list.Add("EXPORT", "导出");
			CpToolBar bar = new CpToolBar();
			for (int i = 0; i < list.Count; i++)
			{
				// Tag keeps the entry ID so the click handler can cast it back to string and look
				// up its index with bar.IndexOf.
				ToolBarButton tb = new ToolBarButton(list[i].Text) { Tag = list[i].ID };
				if (list[i].IsSeparate) tb.Style = ToolBarButtonStyle.Separator;
				bar.Buttons.Add(tb);
			}
			bar.ButtonClick += delegate(object s, ToolBarButtonClickEventArgs e) { status.Text = "工具条: " + e.Button.Text + " (" + e.Button.Tag + ") 序号 " + bar.IndexOf((string)e.Button.Tag); };
			host.Controls.Add(bar);

			ImgMainMenu menu = new ImgMainMenu() { ImageList = ListBarJob.Icons(16, Color.Red, Color.Green, Color.Blue, Color.Orange) };
			ImgSymMenutItem file = new ImgSymMenutItem("文件(&F)");
			// This handler is shared by the main menu and the context menu; sender must be a
			// SymMenutItem, or the cast throws.
			EventHandler click = delegate(object s, EventArgs e) { status.Text = "菜单: " + ((MenuItem)s).Text + " ID=" + ((SymMenutItem)s).ID; };
			string[] names = { "新建", "打开", "保存" };
			for (int i = 0; i < names.Length; i++)
			{
				// ImageIndex i picks the i-th of the four icons given to the menu, and IDs run M0,
				// M1, M2.
				ImgSymMenutItem item = new ImgSymMenutItem(names[i]) { ID = "M" + i, ImageIndex = i };
				item.Click += click;
				file.MenuItems.Add(item);
			}
			menu.MenuItems.Add(file);
			menu.Show();
			host.Menu = menu;

			ContextMenu context = new ContextMenu();
			context.MenuItems.Add(new SymMenutItem("{0}剪切") { ID = "CUT" });
			context.MenuItems.Add(new SymMenutItem("{1}复制") { ID = "COPY" });
			context.MenuItems.Add(new SymMenutItem("-"));
			context.MenuItems.Add(new SymMenutItem("属性") { ID = "PROP" });
			ImgMenuContainer.Update(context, ListBarJob.Icons(16, Color.Red, Color.Green), new ImgSymMenutItemClickEvent(click));
			Label area = new Label() { Text = "在这里按右键", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ContextMenu = context };
			host.Controls.Add(area);
			area.BringToFront();
			return host;
		}

		/// <summary>
		/// designer: 拖动设计器, 选择, 移动控件和用八个方块调整大小
		/// </summary>
		public static Form Designer()
		{
			Label status;
			Form host = NewHost<Form>("DragDesigner", 520, 360, out status);
			Panel surface = new Panel() { Dock = DockStyle.Fill, BackColor = Color.White };
			host.Controls.Add(surface);
			surface.BringToFront();
			Button button = new Button() { Text = "按钮", Location = new Point(60, 60), Size = new Size(100, 30) };
			TextBox box = new TextBox() { Text = "文本框", Location = new Point(60, 150), Width = 160 };
			surface.Controls.Add(button);
			surface.Controls.Add(box);
			DragDesigner designer = new DragDesigner();
			designer.Design(button);
			designer.EndDrag += delegate { status.Text = "位置 " + designer.BindControl.Location + " 大小 " + designer.BindControl.Size; };
			// MouseDown fires before Click, so pressing the button first designs it through pick,
			// and then the click moves the designer to the text box.
			button.Click += delegate { designer.Design(box); };
			MouseEventHandler pick = delegate(object s, MouseEventArgs e) { designer.Design((Control)s); status.Text = "设计: " + ((Control)s).Text; };
			button.MouseDown += pick;
			box.MouseDown += pick;
			return host;
		}

		/// <summary>
		/// 修改文本的撤销命令: 保存修改后的文本
		/// </summary>
		public class TextCommand : IUndo
		{
			/// <summary>
			/// Holds the target control and a snapshot of its text taken when the command is
			/// created.
			/// </summary>
			readonly Control m_target;
			readonly string m_text;
			public TextCommand(Control target, string text) { m_target = target; m_text = text; }
			public object Data { get { return m_text; } }
			public void Undo() { m_target.Text = m_text; }
			public void Redo() { m_target.Text = m_text; }
		}

		/// <summary>
		/// undo: 撤销/重做修改, 对象剪贴板复制和粘贴控件的属性
		/// </summary>
		public static Form Undo()
		{
			Label status;
			Form host = NewHost<Form>("UndoManager 和 ObjectClipboard", 480, 260, out status);
			UndoManager undo = new UndoManager();
			TextBox box = new TextBox() { Location = new Point(8, 8), Width = 200, Text = "初始" };
			// The initial text is recorded first so there is a state to return to.
			undo.AddUndoCommand(new TextCommand(box, box.Text));
			Button commit = new Button() { Text = "记录", Location = new Point(216, 6) };
			Button back = new Button() { Text = "撤销", Location = new Point(296, 6) };
			Button forward = new Button() { Text = "重做", Location = new Point(376, 6) };
			// Shared status refresher; its arguments are unused, so the buttons call it with
			// nulls.
			EventHandler show = delegate { status.Text = "可撤销 " + undo.CanUndo + "  可重做 " + undo.CanRedo + "  文本 " + box.Text; };
			commit.Click += delegate { undo.AddUndoCommand(new TextCommand(box, box.Text)); show(null, null); };
			back.Click += delegate { undo.Undo(); show(null, null); };
			forward.Click += delegate { undo.Redo(); show(null, null); };

			Label source = new Label() { Text = "源标签", Location = new Point(8, 60), Size = new Size(120, 30), BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter };
			Button copy = new Button() { Text = "复制", Location = new Point(140, 62) };
			Button paste = new Button() { Text = "粘贴", Location = new Point(220, 62) };
			// Counts pastes to lay clones out three per row. When pasted is 4, the fifth paste
			// lands at x 8 + 130 = 138, y 110 + 40 = 150.
			int pasted = 0;
			copy.Click += delegate { ObjectClipboard.Copy(source); status.Text = "已复制, 剪贴板可用: " + ObjectClipboard.Useful; };
			paste.Click += delegate
			{
				// A null result or an object that is not a Control is reported instead of added.
				Control clone = ObjectClipboard.GetObject() as Control;
				if (clone == null) { status.Text = "剪贴板中没有对象"; return; }
				clone.Location = new Point(8 + 130 * (pasted % 3), 110 + 40 * (pasted / 3));
				pasted++;
				host.Controls.Add(clone);
				status.Text = "粘贴: " + clone.GetType().Name + " \"" + clone.Text + "\"";
			};
			host.Controls.AddRange(new Control[] { box, commit, back, forward, source, copy, paste });
			return host;
		}

		/// <summary>
		/// panels: 渐变面板, 标签和选项卡, 阴影面板, 弹出按钮, 分隔线, 左右选择框, 异形窗口
		/// </summary>
		public static Form Panels()
		{
			Label status;
			Form host = NewHost<Form>("渐变面板和小控件", 640, 420, out status);
			GradientPanel gradient = new GradientPanel() { Location = new Point(8, 8), Size = new Size(150, 80), StartColor = Color.White, EndColor = Color.SteelBlue, Angle = 90, Gradient = true };
			gradient.Controls.Add(new GradientLabel() { Text = "渐变标签", Location = new Point(8, 8), Size = new Size(120, 24), StartColor = Color.Orange, EndColor = Color.Yellow, Gradient = true });
			BorderableGradientPanel bordered = new BorderableGradientPanel() { Location = new Point(170, 8), Size = new Size(150, 80), BorderColor = Color.Red, StartColor = Color.White, EndColor = Color.LightGreen, Gradient = true,
				TopBorderVisible = true, LeftBorderVisible = true, BottomBorderVisible = true, RightBorderVisible = true };
			CpPanel shadow = new CpPanel() { Location = new Point(332, 8), Size = new Size(150, 80), BackColor = Color.White };
			GradientTabControl tabs = new GradientTabControl() { Location = new Point(8, 100), Size = new Size(312, 140), Gradient = true, StartColor = Color.White, EndColor = Color.LightSteelBlue };
			tabs.TabPages.Add("第一页");
			tabs.TabPages.Add("第二页");
			tabs.SelectedIndexChanged += delegate { status.Text = "选项卡: " + tabs.SelectedTab.Text; };
			PopButton pop = new PopButton() { Text = "弹出按钮", Location = new Point(332, 100), Size = new Size(80, 24) };
			pop.Click += delegate { status.Text = "单击: " + pop.Text; };
			Separator line = new Separator() { Location = new Point(332, 128), Size = new Size(150, 20), Text = "分隔条", TextAlign = ContentAlignment.MiddleCenter };
			bordered.Controls.Add(new Label() { Text = "带边框的渐变面板", Location = new Point(8, 30), AutoSize = true, BackColor = Color.Transparent });
			shadow.Controls.Add(new Label() { Text = "阴影面板", Location = new Point(8, 30), AutoSize = true });
			DomainLeftRight domain = new DomainLeftRight() { Location = new Point(332, 152), Size = new Size(100, 22) };
			domain.Items.AddRange(new string[] { "低", "中", "高" });
			domain.SelectedIndex = 1;
			domain.SelectedIndexChanged += delegate { status.Text = "选择: " + domain.Text; };
			Button shaped = new Button() { Text = "异形窗口", Location = new Point(332, 180), Width = 100 };
			// Builds a 120 by 120 bitmap with a filled circle on white and passes it to
			// OpacityShap.DrawBitmap for the borderless form. The same bitmap is also its
			// background, and clicking the round window closes it.
			shaped.Click += delegate
			{
				Bitmap bmp = new Bitmap(120, 120);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					g.FillEllipse(Brushes.SteelBlue, 0, 0, 119, 119);
				}
				Form round = new Form() { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = new Point(460, 200) };
				OpacityShap.DrawBitmap(round, bmp);
				round.BackgroundImage = bmp;
				round.Click += delegate { round.Close(); };
				round.Show();
				status.Text = "异形窗口 (单击关闭)";
			};
			Button capture = new Button() { Text = "截图", Location = new Point(332, 210), Width = 100 };
			capture.Click += delegate
			{
				// Any exception from the capture is shown by type name in the status label instead
				// of leaving the handler.
				try
				{
					Image img = ScreenImage.GetScreenshot(host.Handle, new Point(0, 0), host.Size);
					status.Text = "截图 " + img.Size;
				}
				catch (Exception ex)
				{
					status.Text = "截图需要 Windows: " + ex.GetType().Name;
				}
			};
			host.Controls.AddRange(new Control[] { gradient, bordered, shadow, tabs, pop, line, domain, shaped, capture });
			return host;
		}

		/// <summary>
		/// devfile: 003 的 DevFile 逐行读写文本文件, TextXmlDocument 每个属性一行保存 XML
		/// </summary>
		public static Form DevFileJob()
		{
			// Files go to a fixed folder under the temp path; CreateDirectory does nothing when
			// the folder already exists.
			string dir = Path.Combine(Path.GetTempPath(), "evdefen-example");
			Directory.CreateDirectory(dir);
			string txt = Path.Combine(dir, "lines.txt");
			// Three lines are written, then read back through a DevFile instance and echoed with
			// their count.
			EVDEFEN.IO.DevFile.WriteFile(txt, new string[] { "第一行", "第二行", "第三行" });
			EVDEFEN.IO.DevFile file = new EVDEFEN.IO.DevFile(txt);
			file.ReadAllLines();
			Console.WriteLine(txt + ": " + file.Lines.Length + " 行");
			foreach (string line in file.Lines) Console.WriteLine("  " + line);

			string xml = Path.Combine(dir, "doc.xml");
			// Builds a root with one item element carrying id and name, then saves it and prints
			// the file text. It then reopens the file to read name back from the first child.
			EVDEFEN.Xml.TextXmlDocument doc = EVDEFEN.Xml.TextXmlDocument.Create("root");
			System.Xml.XmlElement item = doc.CreateElement("item");
			item.SetAttribute("id", "1");
			item.SetAttribute("name", "示例");
			doc.DocumentElement.AppendChild(item);
			doc.Save(xml, true);
			Console.WriteLine(xml + ":");
			Console.WriteLine(File.ReadAllText(xml));
			EVDEFEN.Xml.TextXmlDocument back = new EVDEFEN.Xml.TextXmlDocument(xml);
			Console.WriteLine("读回 name = " + ((System.Xml.XmlElement)back.DocumentElement.FirstChild).GetAttribute("name"));
			// This job only writes to the console and has no form to return.
			return null;
		}
	}
}
