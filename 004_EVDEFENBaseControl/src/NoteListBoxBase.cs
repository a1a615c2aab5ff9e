/*
 * A scrollable, owner-drawn list of INoteItem entries with single or Ctrl-based multiple
 * selection. Items come from the Items collection, from a bound DataTable through DataSource, or
 * from Append; each DataRow becomes an item through MakeItem and the virtual CreateItem. Every
 * collection change calls back into OnItemsChanged, which prunes the selection and sets a flag,
 * and the item positions are computed lazily: painting, hit-testing and ScrollToItem all run
 * EnsureMeasured first. Subclasses supply sizes through OnMeasureItem and drawing through
 * OnDrawItem, and DataTable row events keep the items in step with the table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 便笺列表的基类: 可滚动、由子类自绘的数据项列表, 用法与 ListBox 相近;
    /// 可绑定 DataTable, 每行一项 (由 CreateItem 创建)
    /// </summary>
    public class NoteListBoxBase : GradientPanel
    {
        private NoteItemCollection m_items;
        private object m_dataSource = null;
        /// <summary>
        /// An empty member name means the table had no such column, and ColumnText then yields ""
        /// for that field.
        /// </summary>
        private string m_valueMember = "";
        private string m_titleMember = "";
        private string m_textMember = "";
        /// <summary>
        /// m_current is always one of m_selected while m_selected holds anything. After a
        /// Ctrl-click it is the last entry in m_selected.
        /// </summary>
        private bool m_multiSelect = false;
        /// <summary>
        /// 当前选中项 (SelectedIndex 所指的项)
        /// </summary>
        private INoteItem m_current = null;
        /// <summary>
        /// 全部选中项
        /// </summary>
        private ArrayList m_selected = new ArrayList();
        /// <summary>
        /// 各项的顶端位置与高度 (未滚动时的客户区坐标)
        /// </summary>
        private int[] m_itemTops = new int[0];
        /// <summary>
        /// This array runs parallel to m_itemTops and has the same length. Both can lag behind
        /// m_items until the next EnsureMeasured.
        /// </summary>
        private int[] m_itemHeights = new int[0];
        /// <summary>
        /// 成批填充数据项时暂停重新计算
        /// </summary>
        private bool m_updating = false;
        /// <summary>
        /// 项或控件尺寸已变, 在下次绘制或定位前重新计算各项尺寸
        /// </summary>
        private bool m_measureNeeded = false;

        /// <summary>
        /// 选中项改变时发生
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        protected NoteListBoxBase()
        {
            m_items = new NoteItemCollection(this);
            // With UserPaint and AllPaintingInWmPaint, all drawing happens in OnPaint.
            // ResizeRedraw repaints after a resize, and Selectable lets the Focus call in
            // OnMouseDown take effect.
            this.SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// 数据项集合
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NoteItemCollection Items
        {
            get
            {
                return m_items;
            }
        }

        /// <summary>
        /// 获取或设置数据源 (DataTable); 设置时按行重建数据项,
        /// 以后表中增加、修改、删除行时相应的项也随之变化
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                // Handlers are detached from the previous table first, so its later row events no
                // longer change this list.
                DataTable old = m_dataSource as DataTable;
                if (old != null)
                {
                    old.RowChanged -= new DataRowChangeEventHandler(Table_RowChanged);
                    old.RowDeleted -= new DataRowChangeEventHandler(Table_RowChanged);
                }
                m_dataSource = value;
                // While m_updating is set, each Clear and Add notification returns early, so a
                // table of N rows costs one recalculation instead of N + 1.
                m_updating = true;
                try
                {
                    m_items.Clear();
                    DataTable dt = value as DataTable;
                    if (dt != null)
                    {
                        SetMembers(dt);
                        foreach (DataRow row in dt.Rows)
                        {
                            // Rows already marked Deleted are skipped because their current values
                            // cannot be read.
                            if (row.RowState != DataRowState.Deleted)
                            {
                                m_items.Add(MakeItem(row));
                            }
                        }
                        // Deletions are routed to the same handler, which branches on e.Action.
                        // Subscribing only after the initial fill means the fill itself raises no
                        // row events here.
                        dt.RowChanged += new DataRowChangeEventHandler(Table_RowChanged);
                        dt.RowDeleted += new DataRowChangeEventHandler(Table_RowChanged);
                    }
                }
                finally
                {
                    m_updating = false;
                }
                // This one notification runs after m_updating is cleared. Because Clear removed
                // every old item, any previous current item counts as lost, and
                // SelectedIndexChanged is raised.
                OnItemsChanged();
            }
        }

        /// <summary>
        /// 作为项标识的列名 (数据源的第一列)
        /// </summary>
        [Browsable(false)]
        public string ValueMember
        {
            get
            {
                return m_valueMember;
            }
        }

        /// <summary>
        /// 作为项标题的列名 (数据源的第二列)
        /// </summary>
        [Browsable(false)]
        public string TitleMember
        {
            get
            {
                return m_titleMember;
            }
        }

        /// <summary>
        /// 作为项内容的列名 (数据源的第三列)
        /// </summary>
        [Browsable(false)]
        public string TextMember
        {
            get
            {
                return m_textMember;
            }
        }

        /// <summary>
        /// 获取或设置是否可按住 Ctrl 键多选
        /// </summary>
        [Category("行为")]
        [DefaultValue(false)]
        [Description("获取或设置是否可按住 Ctrl 键多选")]
        public bool MultiSelect
        {
            get
            {
                return m_multiSelect;
            }
            set
            {
                m_multiSelect = value;
            }
        }

        /// <summary>
        /// 获取或设置当前选中项的序号, 无选中项时为 -1
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                // The index is looked up on every read, so it follows the item as earlier items
                // are removed or inserted.
                return m_current == null ? -1 : m_items.IndexOf(m_current);
            }
            set
            {
                // Setting the index replaces the whole selection with at most one item. Any value
                // other than -1 must be a valid index into Items.
                int old = SelectedIndex;
                int oldCount = m_selected.Count;
                m_selected.Clear();
                m_current = null;
                if (value != -1)
                {
                    m_current = m_items[value];
                    m_selected.Add(m_current);
                }
                Invalidate();
                // The event also fires when the index is unchanged but a multiple selection
                // collapsed. For example, items 2 and 5 selected with 5 current, then setting 5,
                // gives old == value but oldCount 2, so listeners are told.
                if (old != value || oldCount > 1)
                {
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 获取或设置当前选中项, 无选中项时为 null
        /// </summary>
        [Browsable(false)]
        public object SelectedItem
        {
            get
            {
                return m_current;
            }
            set
            {
                // An object that is not in Items gives IndexOf -1, which clears the selection
                // instead of failing.
                SelectedIndex = value == null ? -1 : m_items.IndexOf(value);
            }
        }

        /// <summary>
        /// 全部选中项 (副本, 可在遍历时删除项)
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedItems
        {
            get
            {
                // Removing items while iterating the result does not disturb the internal list.
                return new ArrayList(m_selected);
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 清除全部选中
        /// </summary>
        public void ResetSelection()
        {
            SelectedIndex = -1;
        }

        /// <summary>
        /// 滚动列表, 使指定项位于顶端
        /// </summary>
        /// <param name="index">项序号</param>
        public void ScrollToItem(int index)
        {
            EnsureMeasured();
            // AutoScrollPosition reads back as negative offsets but is set with positive ones, so
            // X is negated to keep the horizontal position. An item whose top is 120 asks for a
            // vertical offset of 120, and WinForms clamps that to the scroll range.
            this.AutoScrollPosition = new Point(-this.AutoScrollPosition.X, m_itemTops[index]);
            Invalidate();
        }

        /// <summary>
        /// 删除标识为 id 的项
        /// </summary>
        /// <param name="id">项标识</param>
        public void Remove(string id)
        {
            // Walking backward keeps the indices that are not yet visited valid after RemoveAt.
            // Every item with a matching id is removed, and each removal triggers its own
            // OnItemsChanged.
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                if (m_items[i].ID == id)
                {
                    m_items.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 删除标识在 ids 中的项; ids 为 null 时不删除
        /// </summary>
        /// <param name="ids">项标识</param>
        public void Remove(string[] ids)
        {
            if (ids == null)
            {
                return;
            }
            foreach (string id in ids)
            {
                Remove(id);
            }
        }

        /// <summary>
        /// 在列表末尾追加数据 (DataTable 的各行或一个 DataRow), 不改变数据源; data 为 null 时不追加
        /// </summary>
        /// <param name="data">数据</param>
        public void Append(object data)
        {
            DataTable dt = data as DataTable;
            if (dt != null)
            {
                // Column names are taken from the appended table only if none are set yet.
                // Otherwise the columns chosen earlier are used to read these rows.
                if (m_valueMember == "")
                {
                    SetMembers(dt);
                }
                foreach (DataRow row in dt.Rows)
                {
                    m_items.Add(MakeItem(row));
                }
            }
            else if (data is DataRow)
            {
                // A single row is read with the current member names. If none are set, all three
                // fields come out as "".
                m_items.Add(MakeItem((DataRow)data));
            }
        }

        #endregion

        #region 可重载的方法

        /// <summary>
        /// 为数据源的一行创建数据项; 要自定义数据项的类型, 重载此函数
        /// </summary>
        /// <param name="itemID">项标识</param>
        /// <param name="itemTitle">项标题</param>
        /// <param name="itemText">项内容</param>
        protected virtual INoteItem CreateItem(string itemID, string itemTitle, string itemText)
        {
            // A derived list can return its own INoteItem type here. MakeItem still overwrites Tag
            // with the row afterwards.
            return new NoteItem(NoteImageEnum.None, itemID, itemTitle, itemText);
        }

        /// <summary>
        /// 计算项的高度与宽度; 进入时高度为一行文字加 4 像素
        /// </summary>
        protected virtual void OnMeasureItem(MeasureItemEventArgs e)
        {
        }

        /// <summary>
        /// 绘制项; 基类只画标题
        /// </summary>
        protected virtual void OnDrawItem(DrawItemEventArgs e)
        {
            // The base drawing ignores e.State, so selected items look the same unless a subclass
            // draws the difference.
            using (Brush b = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(m_items[e.Index].Title, e.Font, b, e.Bounds.Left, e.Bounds.Top);
            }
        }

        /// <summary>
        /// 引发 SelectedIndexChanged 事件
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }

        #endregion

        #region 内部方法

        /// <summary>
        /// 数据项增删后: 去掉已不在列表中的选中项, 重新计算各项尺寸并重绘
        /// </summary>
        internal void OnItemsChanged()
        {
            // During a DataSource fill this returns without doing anything; the setter calls it
            // once after the fill ends.
            if (m_updating)
            {
                return;
            }
            // Whether the current item is gone is decided before the pruning loop, which drops
            // every selected item no longer in Items.
            bool lost = m_current != null && m_items.IndexOf(m_current) == -1;
            for (int i = m_selected.Count - 1; i >= 0; i--)
            {
                if (m_items.IndexOf(m_selected[i]) == -1)
                {
                    m_selected.RemoveAt(i);
                }
            }
            if (lost)
            {
                m_current = null;
            }
            // Measuring is deferred to the next paint, hit test or ScrollToItem, so several quick
            // changes are measured once.
            m_measureNeeded = true;
            Invalidate();
            // The event fires only when the current item was removed. Losing another selected item
            // changes the selection silently.
            if (lost)
            {
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 需要时重新计算各项尺寸
        /// </summary>
        private void EnsureMeasured()
        {
            if (m_measureNeeded)
            {
                m_measureNeeded = false;
                MeasureItems();
            }
        }

        /// <summary>
        /// 依次计算各项尺寸, 并据此设置滚动区域
        /// </summary>
        private void MeasureItems()
        {
            int count = m_items.Count;
            // The new positions are built in fresh arrays and swapped in only after the loop
            // completes.
            int[] tops = new int[count];
            int[] heights = new int[count];
            int top = 0, width = 0;
            Bitmap bmp = null;
            Graphics g = null;
            try
            {
                // Before the window handle exists, a 1x1 bitmap supplies a Graphics to measure
                // with. Both objects are disposed in finally.
                if (IsHandleCreated)
                {
                    g = CreateGraphics();
                }
                else
                {
                    bmp = new Bitmap(1, 1);
                    g = Graphics.FromImage(bmp);
                }
                for (int i = 0; i < count; i++)
                {
                    // Each item starts at Font.Height + 4 pixels high and 0 wide. For example,
                    // with a 12-pixel font and no override, three items get tops 0, 16 and 32 and
                    // a total height of 48.
                    MeasureItemEventArgs e = new MeasureItemEventArgs(g, i, Font.Height + 4);
                    OnMeasureItem(e);
                    tops[i] = top;
                    heights[i] = e.ItemHeight;
                    top += e.ItemHeight;
                    width = Math.Max(width, e.ItemWidth);
                }
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }
            m_itemTops = tops;
            m_itemHeights = heights;
            // The scroll area is the widest reported item by the summed heights. WinForms shows
            // scroll bars when this exceeds the client size.
            this.AutoScrollMinSize = new Size(width, top);
        }

        /// <summary>
        /// 项在客户区中的矩形 (已计入滚动位置)
        /// </summary>
        private Rectangle GetItemRectangle(int index)
        {
            // AutoScrollPosition is negative when scrolled, so adding it maps stored tops to
            // client coordinates. A top of 32 scrolled by 20 gives Y 12. The width is at least the
            // client width, so a row spans the visible area.
            Point pos = this.AutoScrollPosition;
            return new Rectangle(pos.X, m_itemTops[index] + pos.Y,
                Math.Max(this.ClientSize.Width, this.AutoScrollMinSize.Width), m_itemHeights[index]);
        }

        /// <summary>
        /// 取得客户区中某点所在项的序号, 不在任何项上时为 -1
        /// </summary>
        private int IndexFromPoint(Point p)
        {
            EnsureMeasured();
            // A linear scan over the measured items. The first rectangle that contains the point
            // wins.
            for (int i = 0; i < m_itemTops.Length; i++)
            {
                if (GetItemRectangle(i).Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 取数据源的前三列作为标识、标题、内容列
        /// </summary>
        private void SetMembers(DataTable dt)
        {
            m_valueMember = dt.Columns.Count > 0 ? dt.Columns[0].ColumnName : "";
            m_titleMember = dt.Columns.Count > 1 ? dt.Columns[1].ColumnName : "";
            m_textMember = dt.Columns.Count > 2 ? dt.Columns[2].ColumnName : "";
        }

        private string ColumnText(DataRow row, string member)
        {
            // Missing columns and DBNull values both become "" rather than null.
            if (member == "" || row[member] == DBNull.Value)
            {
                return "";
            }
            return row[member].ToString();
        }

        /// <summary>
        /// 由一行数据创建数据项, 行本身存入项的 Tag
        /// </summary>
        private INoteItem MakeItem(DataRow row)
        {
            INoteItem item = CreateItem(ColumnText(row, m_valueMember), ColumnText(row, m_titleMember), ColumnText(row, m_textMember));
            // The row reference stored here is what IndexOfRow matches by identity when the table
            // later reports changes.
            item.Tag = row;
            return item;
        }

        /// <summary>
        /// Items whose Tag is not a row from the table, such as items added directly, never match.
        /// </summary>
        private int IndexOfRow(DataRow row)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                if (m_items[i].Tag == row)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 数据源中增加、修改、删除行时, 相应地增加、替换、删除项
        /// </summary>
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // The index is looked up once for all actions. An added row has no item yet, so its
            // branch ignores the index.
            int index = IndexOfRow(e.Row);
            switch (e.Action)
            {
                case DataRowAction.Add:
                    // A new row is always appended at the end of the list, whatever its position
                    // in the table.
                    m_items.Add(MakeItem(e.Row));
                    break;
                case DataRowAction.Change:
                    if (index != -1)
                    {
                        // 新项接替旧项的选中状态
                        INoteItem oldItem = m_items[index];
                        // The item is rebuilt rather than edited because Body cannot be set. The
                        // selection passes to the new item before Replace, so the OnItemsChanged
                        // that Replace triggers finds the current item still present and reports
                        // no loss.
                        INoteItem newItem = MakeItem(e.Row);
                        if (m_current == oldItem)
                        {
                            m_current = newItem;
                        }
                        int s = m_selected.IndexOf(oldItem);
                        if (s != -1)
                        {
                            m_selected[s] = newItem;
                        }
                        m_items.Replace(index, newItem);
                    }
                    break;
                case DataRowAction.Delete:
                    if (index != -1)
                    {
                        // Removing the item lets OnItemsChanged drop it from the selection and
                        // raise the event if it was current.
                        m_items.RemoveAt(index);
                    }
                    break;
            }
        }

        #endregion

        #region 事件

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureMeasured();
            base.OnPaint(e);
            // Only items with a measured position are drawn.
            int count = Math.Min(m_items.Count, m_itemTops.Length);
            for (int i = 0; i < count; i++)
            {
                Rectangle rc = GetItemRectangle(i);
                // Items outside the invalidated region are skipped, so only the visible rows are
                // drawn.
                if (rc.IntersectsWith(e.ClipRectangle))
                {
                    // Every item in the selection is drawn as Selected, not just the current one.
                    DrawItemState state = m_selected.Contains(m_items[i]) ? DrawItemState.Selected : DrawItemState.None;
                    OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, rc, i, state, this.ForeColor, this.BackColor));
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // 项的尺寸可能依赖控件宽度 (如 NoteListBox 的折行), 所以改变尺寸后重新计算
            m_measureNeeded = true;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Item rectangles depend on the scroll offset, so the whole client area is repainted
            // after scrolling.
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The control takes focus even when the click lands below the last item.
            Focus();
            int index = IndexFromPoint(new Point(e.X, e.Y));
            if (index == -1)
            {
                return;
            }
            INoteItem item = m_items[index];
            // Ctrl toggles an item only when MultiSelect is on. Otherwise a Ctrl-click behaves
            // like a plain click.
            if (m_multiSelect && (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                // 按住 Ctrl 时切换该项的选中状态, 当前项为最后选中的项
                if (m_selected.Contains(item))
                {
                    m_selected.Remove(item);
                }
                else
                {
                    m_selected.Add(item);
                }
                // If item 1 is selected and item 4 is Ctrl-clicked twice, the selection goes back
                // to [1] and item 1 becomes current. The event is raised on every toggle.
                m_current = m_selected.Count > 0 ? (INoteItem)m_selected[m_selected.Count - 1] : null;
                Invalidate();
                OnSelectedIndexChanged(EventArgs.Empty);
            }
            else
            {
                // A plain click goes through the SelectedIndex setter, which raises the event only
                // when the selection actually changes.
                SelectedIndex = index;
            }
        }

        #endregion
    }
}
