/*
 * Builds a fixed right-click menu for a text box whose items call the box's own editing methods,
 * and sets each item's enabled state from the box every time the menu pops up.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// 编辑框的缺省右键菜单: 撤消, -, 剪切, 复制, 粘贴, 删除, -, 全选
	/// </summary>
	public sealed class TextBoxContextMenu
	{
		/// <summary>
		/// Private, so the type is used only through the static Bind.
		/// </summary>
		private TextBoxContextMenu()
		{
		}

		/// <summary>
		/// 为编辑框生成并设置缺省的右键菜单
		/// </summary>
		/// <param name="box">编辑框</param>
		public static void Bind(TextBoxBase box)
		{
			MenuItem undo = new MenuItem("撤消(&U)", delegate { box.Undo(); });
			MenuItem cut = new MenuItem("剪切(&T)", delegate { box.Cut(); });
			MenuItem copy = new MenuItem("复制(&C)", delegate { box.Copy(); });
			MenuItem paste = new MenuItem("粘贴(&P)", delegate { box.Paste(); });
			// Delete clears the selected text without going through the clipboard.
			MenuItem delete = new MenuItem("删除(&D)", delegate { box.SelectedText = ""; });
			MenuItem selectAll = new MenuItem("全选(&A)", delegate { box.SelectAll(); });
			ContextMenu menu = new ContextMenu(new MenuItem[] { undo, new MenuItem("-"), cut, copy, paste, delete, new MenuItem("-"), selectAll });
			// States are recomputed on every Popup, so they follow read-only and clipboard changes
			// made after Bind; a read-only box still allows Copy and Select All.
			menu.Popup += delegate
			{
				bool selected = box.SelectionLength > 0;
				undo.Enabled = box.CanUndo && !box.ReadOnly;
				cut.Enabled = selected && !box.ReadOnly;
				copy.Enabled = selected;
				paste.Enabled = !box.ReadOnly && Clipboard.ContainsText();
				delete.Enabled = selected && !box.ReadOnly;
				selectAll.Enabled = box.TextLength > 0;
			};
			box.ContextMenu = menu;
		}
	}
}
