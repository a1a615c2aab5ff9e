/*
 * Context menu for a CpDataGrid with print, print design and column style commands. OnPopup
 * recomputes each item's visibility and enabled state from the grid every time the menu opens.
 * Every click handler goes through Run, so an exception from printing or style editing becomes a
 * warning box.
 */
using System;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 数据列表的默认右键菜单：打印、打印设计（打印模板）、列样式
	/// </summary>
	public class CpDgContextMenu : ContextMenu
	{
		private CpDataGrid m_grid = null;
		private MenuItem m_print = null;
		private MenuItem m_design = null;
		private MenuItem m_separator = null;
		private MenuItem m_style = null;

		public CpDgContextMenu(CpDataGrid grid)
		{
			m_grid = grid;
			m_print = new MenuItem("打印...", new EventHandler(Print_Click));
			m_design = new MenuItem("打印设计...", new EventHandler(Design_Click));
			m_separator = new MenuItem("-");
			m_style = new MenuItem("列样式...", new EventHandler(Style_Click));
			this.MenuItems.AddRange(new MenuItem[] { m_print, m_design, m_separator, m_style });
		}

		protected override void OnPopup(EventArgs e)
		{
			// 无列样式时不能打印，也不能调整样式
			bool hasStyle = m_grid.TableStyles.Count > 0;
			// CanPrint hides the two print items and their separator together; the style item
			// stays visible either way.
			m_print.Visible = m_design.Visible = m_separator.Visible = m_grid.CanPrint;
			m_print.Enabled = m_design.Enabled = hasStyle;
			m_style.Enabled = m_grid.UserStyleColumns.Count > 0;
			base.OnPopup(e);
		}

		private void Print_Click(object sender, EventArgs e)
		{
			Run(() => DataGridPrinter.Print(m_grid, true));
		}

		private void Design_Click(object sender, EventArgs e)
		{
			Run(() => DataGridPrinter.Design(m_grid));
		}

		private void Style_Click(object sender, EventArgs e)
		{
			Run(() => m_grid.EditUserStyles());
		}

		/// <summary>
		/// 执行菜单命令，出错时提示错误信息
		/// </summary>
		private static void Run(Action action)
		{
			// Catching here keeps the exception out of the menu's click event.
			try
			{
				action();
			}
			catch (Exception ex)
			{
				MessageBox.Show(CErr.Message(ex), "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
