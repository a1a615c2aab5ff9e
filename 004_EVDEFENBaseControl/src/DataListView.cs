/*
 * A details-view ListView that edits cells in place. Each column may have a style from
 * ColumnStyles holding a width percentage and an editor control. A left-button release over a cell
 * of a selected row moves that column's editor over the cell, loads the cell text and focuses it.
 * When the editor loses focus, the selection changes, a header is clicked or ReadOnly is turned
 * on, EndEdit writes the editor's value back into the subitem and returns the editor to its
 * first-seen bounds. Only one cell is edited at a time, marked by m_editItem and m_editStyle.
 * DataSource fills rows from a DataTable, and StretchColumns splits the width by the percentages.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 可编辑的列表视图：为列指定编辑控件（ColumnStyles），点选中行的单元格时编辑控件覆盖在单元格上，
	/// 离开时把值写回单元格；列宽可按百分比拉满
	/// </summary>
	public class DataListView : ListView
	{
		private DataListViewColumnStyles m_columnStyles = null;
		private bool m_autoStretchColumns = false;
		private bool m_highLightSelection = true;
		private bool m_multiCheck = true;
		private bool m_readOnly = false;
		private int m_itemHeight = 16;
		private object m_dataSource = null;
		/// <summary>
		/// The current-cell fields are set by BeginEdit and reset to -1, "" and null by EndEdit.
		/// </summary>
		private int m_currentCellIndex = -1;
		private string m_currentCellText = "";
		private object m_currentCellValue = null;
		private Color m_newItemBackColor = SystemColors.Control;
		private Color m_newItemAfterEditBackColor = Color.Empty;
		/// <summary>
		/// An image list used only to set the row height. ItemHeight creates it on first use.
		/// </summary>
		private ImageList m_heightList = null;

		/// <summary>
		/// 正在编辑的行与编辑控件
		/// </summary>
		private ListViewItem m_editItem = null;
		private DataListViewColumnStyle m_editStyle = null;

		public DataListView()
		{
			m_columnStyles = new DataListViewColumnStyles(this);
			// Details view with full-row selection, so GetItemAt finds the row when any column is
			// clicked, not just the first.
			this.View = View.Details;
			this.FullRowSelect = true;
		}

		#region 属性
		/// <summary>
		/// 列的编辑控件
		/// </summary>
		public DataListViewColumnStyles ColumnStyles
		{
			get { return m_columnStyles; }
		}

		/// <summary>
		/// 改变大小时是否按百分比拉满各列
		/// </summary>
		public bool AutoStretchColumns
		{
			get { return m_autoStretchColumns; }
			set { m_autoStretchColumns = value; }
		}

		/// <summary>
		/// 失去焦点时是否仍以高亮色显示选中行
		/// </summary>
		public bool HighLightSelection
		{
			get { return m_highLightSelection; }
			set
			{
				m_highLightSelection = value;
				// HideSelection is the inverse of this flag.
				this.HideSelection = !value;
			}
		}

		/// <summary>
		/// 是否允许同时勾选多行；否则勾选一行时清除其他行的勾选
		/// </summary>
		public bool MultiCheck
		{
			get { return m_multiCheck; }
			set { m_multiCheck = value; }
		}

		/// <summary>
		/// 只读时不显示编辑控件
		/// </summary>
		public bool ReadOnly
		{
			get { return m_readOnly; }
			set
			{
				m_readOnly = value;
				// Turning read-only on finishes any edit in progress, writing the editor's value
				// back first.
				if (value)
					EndEdit();
			}
		}

		/// <summary>
		/// 行高
		/// </summary>
		public int ItemHeight
		{
			get { return m_itemHeight; }
			set
			{
				m_itemHeight = value;
				// 列表视图的行高随小图标列表的高度
				if (m_heightList == null)
					m_heightList = new ImageList();
				// The ListView row height follows the small image list's height, and ImageList
				// sizes must lie within 1..256. So 300 gives 256 and 0 gives 1, while m_itemHeight
				// keeps the unclamped value.
				m_heightList.ImageSize = new Size(1, Math.Max(1, Math.Min(256, value)));
				// The list is assigned only when no small image list is set or it is already the
				// height list, so an icon list set by the caller is kept and row height then
				// follows that list.
				if (this.SmallImageList == null || this.SmallImageList == m_heightList)
					this.SmallImageList = m_heightList;
			}
		}

		/// <summary>
		/// 数据源：DataTable 时每行一项，各列为子项
		/// </summary>
		public object DataSource
		{
			get { return m_dataSource; }
			set
			{
				m_dataSource = value;
				DataTable dt = value as DataTable;
				// A value that is not a DataTable is stored, but the rows are left as they were.
				if (dt == null)
					return;
				// BeginUpdate/EndUpdate suppress repainting during the refill, and the finally
				// block restores drawing even if a conversion throws.
				this.BeginUpdate();
				try
				{
					this.Items.Clear();
					foreach (DataRow r in dt.Rows)
					{
						// The first column becomes the item text and the other columns become
						// subitems. Convert.ToString turns DBNull into "".
						ListViewItem item = new ListViewItem(Convert.ToString(r[0]));
						for (int i = 1; i < dt.Columns.Count; i++)
							item.SubItems.Add(Convert.ToString(r[i]));
						// The Tag keeps the source DataRow, so an item can be mapped back to its
						// row.
						item.Tag = r;
						this.Items.Add(item);
					}
				}
				finally
				{
					this.EndUpdate();
				}
			}
		}

		/// <summary>
		/// 正在编辑的单元格的列号，未编辑时为 -1
		/// </summary>
		public int CurrentCellIndex
		{
			get { return m_currentCellIndex; }
			set { m_currentCellIndex = value; }
		}

		/// <summary>
		/// 正在编辑的单元格的文本
		/// </summary>
		public string CurrentCellText
		{
			get { return m_currentCellText; }
			set { m_currentCellText = value; }
		}

		/// <summary>
		/// 正在编辑的单元格的值
		/// </summary>
		public object CurrentCellValue
		{
			get { return m_currentCellValue; }
			set { m_currentCellValue = value; }
		}

		/// <summary>
		/// 新行的底色
		/// </summary>
		public Color NewItemBackColor
		{
			get { return m_newItemBackColor; }
			set { m_newItemBackColor = value; }
		}

		/// <summary>
		/// 新行编辑后的底色
		/// </summary>
		public Color NewItemAfterEditBackColor
		{
			get { return m_newItemAfterEditBackColor; }
			set { m_newItemAfterEditBackColor = value; }
		}

		/// <summary>
		/// 选中行的序号，无选中行时为 -1；设为 -1 清除选择
		/// </summary>
		public int SelectedIndex
		{
			get { return this.SelectedIndices.Count == 0 ? -1 : this.SelectedIndices[0]; }
			set
			{
				// The selection is cleared first, so -1 or an out-of-range index just leaves
				// nothing selected.
				this.SelectedItems.Clear();
				if (value >= 0 && value < this.Items.Count)
					this.Items[value].Selected = true;
			}
		}

		/// <summary>
		/// 选中的行，无时为 null
		/// </summary>
		public ListViewItem SelectedItem
		{
			get { return this.SelectedItems.Count == 0 ? null : this.SelectedItems[0]; }
		}
		#endregion

		/// <summary>
		/// 按各列的百分比拉满列表宽度
		/// </summary>
		public void StretchColumns()
		{
			int width = this.ClientSize.Width;
			if (width <= 0 || this.Columns.Count == 0)
				return;
			int percent = 0;
			for (int i = 0; i < this.Columns.Count; i++)
				percent += WidthPercent(i);
			// If no column has a percentage, the widths are left untouched.
			if (percent <= 0)
				return;
			int used = 0;
			for (int i = 0; i < this.Columns.Count; i++)
			{
				// Each column gets its share of the width, rounded down, and the last column takes
				// the remainder so the total equals the client width exactly. With width 301 and
				// percentages 50,50, the first column gets 301*50/100 = 150 and the last gets 151.
				// Only ratios matter: 1,1 gives the same split as 50,50.
				int w = (i == this.Columns.Count - 1) ? width - used : width * WidthPercent(i) / percent;
				this.Columns[i].Width = w;
				used += w;
			}
		}

		/// <summary>
		/// 第 i 列的宽度百分比，没有编辑样式时为 0
		/// </summary>
		private int WidthPercent(int i)
		{
			DataListViewColumnStyle s = m_columnStyles[i];
			return s == null ? 0 : s.WidthPercent;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (m_autoStretchColumns)
				StretchColumns();
		}

		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			base.OnItemCheck(e);
			// In single-check mode, checking a row unchecks the others. Those changes raise
			// OnItemCheck again, but with Unchecked, so they stop at this test.
			if (!m_multiCheck && e.NewValue == CheckState.Checked)
			{
				foreach (ListViewItem item in this.Items)
				{
					if (item.Index != e.Index && item.Checked)
						item.Checked = false;
				}
			}
		}

		#region 单元格编辑
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_readOnly || e.Button != MouseButtons.Left)
				return;
			ListViewItem item = this.GetItemAt(e.X, e.Y);
			// Only a row that is selected when the button is released starts an edit.
			if (item == null || !item.Selected)
				return;
			// ColumnAt may return -1. The Hashtable has no such key, so the style is null and no
			// edit starts.
			int column = ColumnAt(e.X);
			DataListViewColumnStyle style = m_columnStyles[column];
			if (style == null || style.Editor == null)
				return;
			BeginEdit(item, column, style);
		}

		/// <summary>
		/// x 处的列号，不在任何列上时为 -1
		/// </summary>
		private int ColumnAt(int x)
		{
			// Sums column widths from the left client edge in collection order. With widths 80 and
			// 120, x=100 gives column 1 and x=200 gives -1.
			int left = 0;
			for (int i = 0; i < this.Columns.Count; i++)
			{
				if (x >= left && x < left + this.Columns[i].Width)
					return i;
				left += this.Columns[i].Width;
			}
			return -1;
		}

		private Rectangle CellBounds(ListViewItem item, int column)
		{
			// Starts at the row's left edge and adds the widths of the earlier columns. The height
			// is the row's height.
			Rectangle r = item.Bounds;
			int left = r.Left;
			for (int i = 0; i < column; i++)
				left += this.Columns[i].Width;
			return new Rectangle(left, r.Top, this.Columns[column].Width, r.Height);
		}

		private void BeginEdit(ListViewItem item, int column, DataListViewColumnStyle style)
		{
			// Any edit in progress is written back before the new one starts, so at most one
			// editor is placed at a time.
			EndEdit();
			m_editItem = item;
			m_editStyle = style;
			m_currentCellIndex = column;
			// A row with fewer subitems than the column index gives empty text.
			m_currentCellText = column < item.SubItems.Count ? item.SubItems[column].Text : "";
			m_currentCellValue = m_currentCellText;

			Control editor = style.Editor;
			Rectangle cell = CellBounds(item, column);
			// The cell corner goes through screen coordinates into the editor's parent's
			// coordinates, because the editor may sit in another container. If the editor has no
			// parent, the screen point is used as is.
			Point p = this.PointToScreen(cell.Location);
			if (editor.Parent != null)
				p = editor.Parent.PointToClient(p);
			// The editor's original bounds are saved only once, on its first edit, so EndEdit can
			// put it back there.
			if (style.HomeBounds.IsEmpty)
				style.HomeBounds = editor.Bounds;
			// The width matches the cell, and the height is the cell height or the editor's own
			// height, whichever is larger.
			editor.Bounds = new Rectangle(p, new Size(cell.Width, Math.Max(cell.Height, editor.Height)));
			SetEditorValue(editor, m_currentCellText);
			editor.Visible = true;
			editor.BringToFront();
			// Focus is needed so that the editor's later Leave event fires and ends the edit.
			editor.Focus();
		}

		/// <summary>
		/// 把编辑控件的值写回单元格，编辑控件回到原处
		/// </summary>
		private void EndEdit()
		{
			if (m_editItem == null || m_editStyle == null)
				return;
			ListViewItem item = m_editItem;
			DataListViewColumnStyle style = m_editStyle;
			// The edit pair is cleared before the write-back, so any further call returns at the
			// guard and each edit is written once.
			m_editItem = null;
			m_editStyle = null;
			string text = GetEditorValue(style.Editor);
			// Missing subitems are padded with empty ones so the column index exists.
			while (item.SubItems.Count <= m_currentCellIndex)
				item.SubItems.Add("");
			item.SubItems[m_currentCellIndex].Text = text;
			// The editor is moved back to its saved bounds, if any were saved.
			if (!style.HomeBounds.IsEmpty)
				style.Editor.Bounds = style.HomeBounds;
			m_currentCellIndex = -1;
			m_currentCellText = "";
			m_currentCellValue = null;
		}

		private static void SetEditorValue(Control editor, string text)
		{
			if (editor is BottomBorderRoot)
				((BottomBorderRoot)editor).Value = text;
			else
				editor.Text = text;
		}

		private static string GetEditorValue(Control editor)
		{
			if (editor is BottomBorderRoot)
				return ((BottomBorderRoot)editor).Value;
			return editor.Text;
		}

		internal void Editor_Leave(object sender, EventArgs e)
		{
			// The Leave handler is shared by every editor, so only the current editor's Leave ends
			// the edit.
			if (m_editStyle != null && m_editStyle.Editor == sender)
				EndEdit();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// The edit is written into the old row before the selection-change handlers run.
			EndEdit();
			base.OnSelectedIndexChanged(e);
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			// The edit is also written back before header-click handlers run.
			EndEdit();
			base.OnColumnClick(e);
		}
		#endregion
	}

	/// <summary>
	/// 一列的编辑样式：列号、列宽百分比、编辑控件
	/// </summary>
	public class DataListViewColumnStyle
	{
		private int m_column;
		private int m_widthPercent;
		private Control m_editor;
		/// <summary>
		/// The editor's bounds before its first edit; Empty until then.
		/// </summary>
		internal Rectangle HomeBounds = Rectangle.Empty;

		public DataListViewColumnStyle(int column, int widthPercent, Control editor)
		{
			m_column = column;
			m_widthPercent = widthPercent;
			m_editor = editor;
		}

		public int Column
		{
			get { return m_column; }
		}

		public int WidthPercent
		{
			get { return m_widthPercent; }
		}

		public Control Editor
		{
			get { return m_editor; }
		}
	}

	/// <summary>
	/// DataListView 各列的编辑样式
	/// </summary>
	public class DataListViewColumnStyles
	{
		private DataListView m_owner;
		/// <summary>
		/// Styles are keyed by column index, one style per column.
		/// </summary>
		private Hashtable m_styles = new Hashtable();

		internal DataListViewColumnStyles(DataListView owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// 为第 column 列指定列宽百分比与编辑控件（可为 null）
		/// </summary>
		public void Add(int column, int widthPercent, Control editor)
		{
			// Adding the same column again replaces its style. Each call also attaches another
			// Leave handler, and the extra calls return harmlessly at EndEdit's guard.
			m_styles[column] = new DataListViewColumnStyle(column, widthPercent, editor);
			if (editor != null)
				editor.Leave += new EventHandler(m_owner.Editor_Leave);
		}

		/// <summary>
		/// 第 column 列的编辑样式，没有时为 null
		/// </summary>
		public DataListViewColumnStyle this[int column]
		{
			// A missing key, -1 included, gives null.
			get { return m_styles[column] as DataListViewColumnStyle; }
		}
	}
}
