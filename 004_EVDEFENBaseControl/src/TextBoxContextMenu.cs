namespace EVDEFEN.BaseControl
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 编辑框的缺省右键菜单: 撤消, -, 剪切, 复制, 粘贴, 删除, -, 全选
	/// </summary>
	public sealed class TextBoxContextMenu
	{
		private TextBoxContextMenu()
		{
		}

		/// <summary>
		/// 为编辑框生成并设置缺省的右键菜单
		/// </summary>
		/// <param name="box">编辑框</param>
		public static void Bind(TextBoxBase box)
		{
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(new MenuItem("撤消(&U)", new EventHandler(Undo_Click)));
			menu.MenuItems.Add(new MenuItem("-"));
			menu.MenuItems.Add(new MenuItem("剪切(&T)", new EventHandler(Cut_Click)));
			menu.MenuItems.Add(new MenuItem("复制(&C)", new EventHandler(Copy_Click)));
			menu.MenuItems.Add(new MenuItem("粘贴(&P)", new EventHandler(Paste_Click)));
			menu.MenuItems.Add(new MenuItem("删除(&D)", new EventHandler(Delete_Click)));
			menu.MenuItems.Add(new MenuItem("-"));
			menu.MenuItems.Add(new MenuItem("全选(&A)", new EventHandler(SelectAll_Click)));
			menu.Popup += new EventHandler(Menu_Popup);
			box.ContextMenu = menu;
		}

		/// <summary>
		/// 菜单所属的编辑框
		/// </summary>
		private static TextBoxBase BoxOf(object sender)
		{
			Menu menu = sender as Menu;
			while (menu is MenuItem)
				menu = ((MenuItem)menu).Parent;
			ContextMenu cm = menu as ContextMenu;
			return cm == null ? null : cm.SourceControl as TextBoxBase;
		}

		private static void Menu_Popup(object sender, EventArgs e)
		{
			ContextMenu menu = (ContextMenu)sender;
			TextBoxBase box = BoxOf(sender);
			if (box == null) return;
			bool selected = box.SelectionLength > 0;
			menu.MenuItems[0].Enabled = box.CanUndo && !box.ReadOnly;
			menu.MenuItems[2].Enabled = selected && !box.ReadOnly;
			menu.MenuItems[3].Enabled = selected;
			menu.MenuItems[4].Enabled = !box.ReadOnly && Clipboard.ContainsText();
			menu.MenuItems[5].Enabled = selected && !box.ReadOnly;
			menu.MenuItems[7].Enabled = box.TextLength > 0;
		}

		private static void Undo_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.Undo();
		}

		private static void Cut_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.Cut();
		}

		private static void Copy_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.Copy();
		}

		private static void Paste_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.Paste();
		}

		private static void Delete_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.SelectedText = "";
		}

		private static void SelectAll_Click(object sender, EventArgs e)
		{
			TextBoxBase box = BoxOf(sender);
			if (box != null) box.SelectAll();
		}
	}
}
