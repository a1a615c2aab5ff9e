/*
 * Builds standalone demo forms for the note card list, a right-docked floating panel manager and a
 * control toolbox list, each showing its selection in the title bar. The FloatPanel job also
 * installs AutoHideFilter. It watches mouse moves across the application and asks the manager to
 * hide its slid-out panel when the pointer leaves the manager's controls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using GarmeNix.IDE.Controls;

namespace Example
{
	/// <summary>
	/// 便笺列表 (004) 与 GarmeNix IDE 控件 (002) 的作业
	/// </summary>
	public static class NoteAndIdeJobs
	{
		/// <summary>
		/// notelist: 便笺卡片列表, 选中一项时标题栏显示它, 项多时可滚动
		/// </summary>
		public static Form NoteList()
		{
			Form host = new Form();
			host.Text = "NoteListBox";
			host.Size = new Size(360, 420);
			NoteListBox list = new NoteListBox();
			list.Dock = DockStyle.Fill;
			list.AutoScroll = true;
			list.BackColor = Color.White;
			list.Image = NoteImageEnum.UnCheck;
			list.TitleForeColor = SystemColors.ControlText;
			list.BodyForeColor = SystemColors.ControlDarkDark;
			DataTable dt = new DataTable("notes");
			dt.Columns.Add("id");
			dt.Columns.Add("title");
			dt.Columns.Add("text");
			// Twelve rows, each with an id, a title and two lines of text. The second line is long
			// enough to wrap.
			for (int i = 1; i <= 12; i++)
				dt.Rows.Add(i.ToString(), "便笺 " + i, "第 " + i + " 张便笺的内容\n第二行 some longer words that wrap across the card width");
			list.DataSource = dt;
			// Shows the selected note's title, or an empty suffix when nothing is selected.
			list.SelectedIndexChanged += (s, e) => host.Text = "NoteListBox: " + (list.SelectedItem == null ? "" : ((NoteItem)list.SelectedItem).Title);
			host.Controls.Add(list);
			return host;
		}

		/// <summary>
		/// floatpanel: 右侧的浮动/自动隐藏面板; 鼠标移到标签上滑出, 图钉固定或恢复浮动, 关闭按钮收起
		/// </summary>
		public static Form FloatPanel()
		{
			Form host = new Form();
			host.Text = "FloatPanelManager";
			host.Size = new Size(640, 420);
			Panel fix = new Panel();
			fix.Dock = DockStyle.Right;
			// fix starts hidden and is handed to the manager as FixPanel, with split as
			// FloatSplit.
			fix.Visible = false;
			Splitter split = new Splitter();
			split.Dock = DockStyle.Right;
			FloatPanelManager manager = new FloatPanelManager();
			manager.Dock = DockStyle.Right;
			manager.TabDirection = DockStyle.Right;
			manager.FixPanel = fix;
			manager.FloatSplit = split;
			host.Controls.Add(new TextBox() { Multiline = true, Dock = DockStyle.Fill, Text = "文档区" });
			host.Controls.Add(split);
			host.Controls.Add(fix);
			// Added last, the manager is docked at the right edge first, then fix and split to its
			// left, and the text box fills the rest.
			host.Controls.Add(manager);
			string[] captions = { "工具箱", "属性" };
			foreach (string caption in captions)
			{
				FloatHostPanel page = new FloatHostPanel();
				page.Text = caption;
				page.NomalSize = new Size(200, 380);
				page.HostedControl = new TreeView();
				((TreeView)page.HostedControl).Nodes.Add(caption + " 的内容");
				// Pages start minimized, so only their tabs show until one slides out.
				page.PageSizeState = SizeState.Min;
				manager.Controls.Add(page);
			}
			manager.FloatSelectChanged += (s, e) => host.Text = "FloatPanelManager: " + manager.CurrentIndex;
			// 宿主的职责: 鼠标移出浮动面板一族时让滑出的面板自动隐藏
			Application.AddMessageFilter(new AutoHideFilter(manager));
			return host;
		}

		/// <summary>
		/// 鼠标移到浮动面板及其标签以外时, 调用 HideHostPanelAnimate
		/// </summary>
		private class AutoHideFilter : IMessageFilter
		{
			private FloatPanelManager m_manager;
			public AutoHideFilter(FloatPanelManager manager) { m_manager = manager; }
			public bool PreFilterMessage(ref Message m)
			{
				// A mouse move over any window outside the manager's family hides the panel.
				// Returning false lets every message continue to its window.
				if (m.Msg == 0x0200 && !m_manager.IsFamilyControl(m.HWnd)) // WM_MOUSEMOVE
					m_manager.HideHostPanelAnimate();
				return false;
			}
		}

		/// <summary>
		/// toolbox: 控件工具箱列表, 每种控件一个图标和标题, 选中时标题栏显示控件类型
		/// </summary>
		public static Form Toolbox()
		{
			Form host = new Form();
			host.Text = "ControlListBox";
			host.Size = new Size(220, 360);
			ControlListBox list = new ControlListBox();
			list.Dock = DockStyle.Fill;
			list.AutoScroll = true;
			list.BackColor = Color.White;
			list.TitleForeColor = SystemColors.ControlText;
			// Adds one list item per ControlType value, in enum order.
			foreach (ControlType type in Enum.GetValues(typeof(ControlType)))
				list.Items.Add(new ListControlItem(type));
			list.SelectedIndexChanged += (s, e) => host.Text = "ControlListBox: " + (list.SelectedItem == null ? "" : ((ListControlItem)list.SelectedItem).ListControlType.ToString());
			host.Controls.Add(list);
			return host;
		}
	}
}
