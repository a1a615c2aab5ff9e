/*
 * Extends the Windows Forms DataGrid for a bound DataTable or DataView: SetDataGridStyle builds
 * one table style from the table's columns, can add a boolean selection column to the table
 * itself, and applies per-column user styles. Those styles live in a static table keyed by the
 * data object, so all grids in the process share them; EditUserStyles changes them, and LoadStyles
 * and SaveStyles move them to and from an XML file under the application data path. Append and
 * Remove merge or drop rows by a row key column, and appended rows are remembered so the text
 * column paints them in their own back color. Cell and data-source changes are turned into
 * CurrentRowChanged, and caption-bar controls are laid out right to left on each resize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 数据列表：按数据表的列与列标题生成列样式，带选择列、按关键字追加和移除行、
	/// 用户列样式（按数据对象保存）、标题栏控件和默认右键菜单（打印、打印设计、列样式）
	/// </summary>
	public class CpDataGrid : DataGrid
	{
		/// <summary>
		/// 选择列的列名（CheckBox 为真时加到数据表中）
		/// </summary>
		internal const string CHECK_COLUMN = "cp_checked";
		/// <summary>
		/// File name joined to the application data path by both LoadStyles and SaveStyles.
		/// </summary>
		private const string STYLE_FILE = "DataGridStyles.xml";
		/// <summary>
		/// A user style whose Visual equals this value keeps its column in UserStyleColumns but out
		/// of the table style, so the column is hidden but can still be edited.
		/// </summary>
		private const string HIDE = "normal.hide";

		/// <summary>
		/// 用户列样式：数据对象 → 列样式（StyleItem）列表
		/// </summary>
		private static Hashtable s_styles = new Hashtable();

		private object m_dataID = null;
		private bool m_checkBox = false;
		private bool m_checked = false;
		private bool m_allowDelete = false;
		private bool m_allowSelect = true;
		private bool m_canPrint = true;
		private bool m_isCreateDefaultContextMenu = true;
		private Color m_appendRowBackColor = Color.Yellow;
		/// <summary>
		/// Row index last reported through CurrentRowChanged; -1 means nothing has been reported
		/// yet for the current data source, which RaiseFirstRowChanged depends on.
		/// </summary>
		private int m_lastRow = -1;
		private ArrayList m_userStyleColumns = new ArrayList();
		private ArrayList m_captionControls = new ArrayList();
		/// <summary>
		/// Used as a set of the DataRow objects Append added or overwrote; it is cleared when
		/// styles are rebuilt or the data source changes.
		/// </summary>
		private Hashtable m_appendedRows = new Hashtable();
		/// <summary>
		/// Data source that OnDataSourceChanged last handled, so repeated notifications for the
		/// same source are dropped.
		/// </summary>
		private object m_raisedSource = null;
		private CheckBox m_checkAll = null;
		/// <summary>
		/// True while Checked pushes its value into the select-all box, so the box's handler does
		/// not set Checked a second time.
		/// </summary>
		private bool m_settingChecked = false;

		private EventHandler m_currentRowChanged = null;
		/// <summary>
		/// 当前行改变
		/// </summary>
		public event EventHandler CurrentRowChanged
		{
			add { m_currentRowChanged += value; }
			remove { m_currentRowChanged -= value; }
		}

		/// <summary>
		/// 全选状态改变
		/// </summary>
		public event EventHandler CheckedChanged;

		/// <summary>
		/// 用户在选择列中选中或清除了一行
		/// </summary>
		public event RowCheckedChangedHandler RowCheckedChanged;

		public CpDataGrid()
		{
			// A default menu is attached at construction; IsCreateDefaultContextMenu can later
			// remove or restore it.
			this.ContextMenu = new CpDgContextMenu(this);
		}

		#region 属性
		/// <summary>
		/// 数据对象（表或视图的枚举值），用户列样式按它保存
		/// </summary>
		[Browsable(false)]
		public object DataID
		{
			get { return m_dataID; }
			set { m_dataID = value; }
		}

		/// <summary>
		/// 数据源；DataMember 不是新数据源的成员时先清空 DataMember（.NET 的 DataGrid 如此，Mono 的则抛出异常）
		/// </summary>
		[Browsable(false)]
		public new object DataSource
		{
			get { return base.DataSource; }
			set
			{
				// Only the first segment of a dotted DataMember is looked up among the new
				// source's item properties; if it is missing, the member is cleared before the
				// source is assigned.
				if (value != null && this.DataMember != "" && ListBindingHelper.GetListItemProperties(value).Find(this.DataMember.Split('.')[0], true) == null)
					base.DataMember = "";
				base.DataSource = value;
			}
		}

		/// <summary>
		/// 绑定的数据表
		/// </summary>
		[Browsable(false)]
		public DataTable Table
		{
			get
			{
				// A DataView yields its underlying table; any other source that is not a DataTable
				// gives null, and most members below then do nothing.
				if (this.DataSource is DataView)
					return ((DataView)this.DataSource).Table;
				return this.DataSource as DataTable;
			}
		}

		/// <summary>
		/// 绑定数据的 CurrencyManager，无数据源时为 null
		/// </summary>
		[Browsable(false)]
		public CurrencyManager CurrencyManager
		{
			get
			{
				if (this.DataSource == null || this.BindingContext == null)
					return null;
				// Uses the same source and member pair the grid binds with, so its positions match
				// the rows on screen.
				return this.BindingContext[this.DataSource, this.DataMember] as CurrencyManager;
			}
		}

		/// <summary>
		/// 当前行，无行时为 null
		/// </summary>
		[Browsable(false)]
		public DataRow CurrentRow
		{
			get
			{
				CurrencyManager cm = this.CurrencyManager;
				if (cm == null || cm.Count == 0 || cm.Position < 0)
					return null;
				DataRowView v = cm.Current as DataRowView;
				return v == null ? null : v.Row;
			}
		}

		/// <summary>
		/// 当前行的行标识（数据表的 RowIDKey 或第一个主键列的值），无行或无行标识时为 null
		/// </summary>
		[Browsable(false)]
		public object RowID
		{
			get
			{
				DataRow r = this.CurrentRow;
				string key = this.RowIDKey;
				if (r == null || key == null)
					return null;
				// A key cell with no value returns DBNull.Value, not null.
				return r[key];
			}
		}

		/// <summary>
		/// 选中的行，没有选中行时为 null
		/// </summary>
		[Browsable(false)]
		public DataRow[] SelectedRows
		{
			get
			{
				CurrencyManager cm = this.CurrencyManager;
				if (cm == null)
					return null;
				ArrayList rows = new ArrayList();
				for (int i = 0; i < cm.Count; i++)
				{
					// Each position is asked of the base grid, so the result follows view order,
					// not the order in which rows were selected.
					if (this.IsSelected(i))
						rows.Add(((DataRowView)cm.List[i]).Row);
				}
				return rows.Count == 0 ? null : (DataRow[])rows.ToArray(typeof(DataRow));
			}
		}

		/// <summary>
		/// 是否显示选择列（及标题栏上的全选框）
		/// </summary>
		[DefaultValue(false)]
		public bool CheckBox
		{
			get { return m_checkBox; }
			set
			{
				m_checkBox = value;
				// The select-all box is created once, the first time CheckBox becomes true;
				// turning the property off afterwards only hides it.
				if (value && m_checkAll == null)
				{
					m_checkAll = new CheckBox();
					m_checkAll.Text = "全选";
					m_checkAll.Height = 17;
					m_checkAll.Width = 56;
					// Caption colors are copied at creation only.
					m_checkAll.BackColor = this.CaptionBackColor;
					m_checkAll.ForeColor = this.CaptionForeColor;
					m_checkAll.CheckedChanged += new EventHandler(CheckAll_CheckedChanged);
					this.Controls.Add(m_checkAll);
				}
				if (m_checkAll != null)
					m_checkAll.Visible = value;
				LayoutCaptionControls();
			}
		}

		/// <summary>
		/// 全选状态：设置时选中或清除所有行的选择列
		/// </summary>
		[DefaultValue(false)]
		public bool Checked
		{
			get { return m_checked; }
			set
			{
				// The change is measured before storing, so CheckedChanged fires only on a real
				// change, while the rows are rewritten even when the value is unchanged.
				bool changed = m_checked != value;
				m_checked = value;
				m_settingChecked = true;
				try
				{
					if (m_checkAll != null)
						m_checkAll.Checked = value;
				}
				finally
				{
					m_settingChecked = false;
				}
				// The selection column exists only after SetDataGridStyle has run with CheckBox
				// on; until then SetCheck returns false and nothing is repainted.
				if (m_checkBox && SetCheck(r => true, value))
					this.Invalidate();
				if (changed && CheckedChanged != null)
					CheckedChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 选择列中选中的行，没有时为 null
		/// </summary>
		[Browsable(false)]
		public DataRow[] CheckedRows
		{
			get
			{
				DataTable dt = this.Table;
				if (dt == null || !dt.Columns.Contains(CHECK_COLUMN))
					return null;
				ArrayList rows = new ArrayList();
				foreach (DataRow r in dt.Rows)
				{
					// The type test skips cells that hold DBNull instead of a bool.
					if (r.RowState != DataRowState.Deleted && r[CHECK_COLUMN] is bool && (bool)r[CHECK_COLUMN])
						rows.Add(r);
				}
				return rows.Count == 0 ? null : (DataRow[])rows.ToArray(typeof(DataRow));
			}
		}

		/// <summary>
		/// 是否允许在列表中删除行
		/// </summary>
		[DefaultValue(false)]
		public bool AllowDelete
		{
			get { return m_allowDelete; }
			set
			{
				m_allowDelete = value;
				// Also applied to the current table's DefaultView; SetDataGridStyle applies it
				// again for a table bound later.
				if (this.Table != null)
					this.Table.DefaultView.AllowDelete = value;
			}
		}

		/// <summary>
		/// 是否随当前行整行选中
		/// </summary>
		[DefaultValue(true)]
		public bool AllowSelect
		{
			get { return m_allowSelect; }
			set { m_allowSelect = value; }
		}

		/// <summary>
		/// 右键菜单中是否有打印项
		/// </summary>
		[DefaultValue(true)]
		public bool CanPrint
		{
			get { return m_canPrint; }
			set { m_canPrint = value; }
		}

		/// <summary>
		/// 是否使用默认右键菜单（CpDgContextMenu）
		/// </summary>
		[DefaultValue(true)]
		public bool IsCreateDefaultContextMenu
		{
			get { return m_isCreateDefaultContextMenu; }
			set
			{
				m_isCreateDefaultContextMenu = value;
				// A context menu of any other type set by the host is left alone in both
				// directions.
				if (value && !(this.ContextMenu is CpDgContextMenu))
					this.ContextMenu = new CpDgContextMenu(this);
				else if (!value && this.ContextMenu is CpDgContextMenu)
					this.ContextMenu = null;
			}
		}

		/// <summary>
		/// 追加（Append）进来的行的底色
		/// </summary>
		public Color AppendRowBackColor
		{
			get { return m_appendRowBackColor; }
			set { m_appendRowBackColor = value; }
		}

		/// <summary>
		/// 标题栏上加入的控件数；设为较小的数时移去多出的控件
		/// </summary>
		[DefaultValue(0)]
		public int TotalCpCount
		{
			get { return m_captionControls.Count; }
			set
			{
				// The most recently added controls are removed first; a larger value adds nothing.
				while (m_captionControls.Count > value && m_captionControls.Count > 0)
				{
					Control c = (Control)m_captionControls[m_captionControls.Count - 1];
					m_captionControls.RemoveAt(m_captionControls.Count - 1);
					this.Controls.Remove(c);
				}
				LayoutCaptionControls();
			}
		}

		/// <summary>
		/// 可由用户调整样式的列（IUserStyle），含隐藏的列
		/// </summary>
		[Browsable(false)]
		public ArrayList UserStyleColumns
		{
			get { return m_userStyleColumns; }
		}

		/// <summary>
		/// 行标识列名：数据表的 RowIDKey，否则第一个主键列；都没有时为 null
		/// </summary>
		private string RowIDKey
		{
			get
			{
				DataTable dt = this.Table;
				if (dt == null)
					return null;
				TBASE.ITable t = dt as TBASE.ITable;
				// An ITable key is used only when it names an existing column; otherwise only the
				// first primary key column is used, so a composite key is matched by its first
				// part.
				if (t != null && t.RowIDKey != null && t.RowIDKey.Trim() != "" && dt.Columns.Contains(t.RowIDKey))
					return t.RowIDKey;
				if (dt.PrimaryKey.Length > 0)
					return dt.PrimaryKey[0].ColumnName;
				return null;
			}
		}

		/// <summary>
		/// 用户列样式的保存键：DataID，未设时为数据表的 ID
		/// </summary>
		private string StyleKey
		{
			get
			{
				object id = m_dataID;
				if (id == null && this.Table is TBASE.ITable)
					id = ((TBASE.ITable)this.Table).ID;
				if (id == null)
					return null;
				// Arrays become their elements joined by commas, and enums become their integer
				// value, e.g. a member with value 12 gives "12".
				if (id is object[])
				{
					string[] s = new string[((object[])id).Length];
					for (int i = 0; i < s.Length; i++)
						s[i] = Convert.ToString(((object[])id)[i]);
					return string.Join(",", s);
				}
				if (id is Enum)
					return Convert.ToInt32(id).ToString();
				return id.ToString();
			}
		}
		#endregion

		#region 列样式
		/// <summary>
		/// 按数据表的列生成列样式：列标题取列的 Caption（或数据表的 Captions），长数据列不显示，
		/// 再套用已保存的用户列样式
		/// </summary>
		public void SetDataGridStyle()
		{
			DataTable dt = this.Table;
			// Everything derived from the previous table is dropped first, including the
			// appended-row record, so that highlighting does not survive a rebuild.
			this.TableStyles.Clear();
			m_userStyleColumns.Clear();
			m_appendedRows.Clear();
			if (dt == null)
				return;

			// The column is added to the bound table itself, and existing rows are set to false
			// explicitly.
			if (m_checkBox && !dt.Columns.Contains(CHECK_COLUMN))
			{
				// If the table had no pending changes before, AcceptChanges afterwards keeps the
				// column and the false values from leaving rows marked as modified.
				bool unchanged = dt.GetChanges() == null;
				DataColumn cc = new DataColumn(CHECK_COLUMN, typeof(bool));
				cc.DefaultValue = false;
				dt.Columns.Add(cc);
				foreach (DataRow r in dt.Rows)
				{
					if (r.RowState != DataRowState.Deleted && r[cc] == DBNull.Value)
						r[cc] = false;
				}
				if (unchanged)
					dt.AcceptChanges();
			}
			// No new rows can be added through the grid.
			dt.DefaultView.AllowNew = false;
			dt.DefaultView.AllowDelete = m_allowDelete;

			DataGridTableStyle ts = new DataGridTableStyle();
			// The grid picks this style for the bound list by matching MappingName with the table
			// name.
			ts.MappingName = dt.TableName;
			ts.BackColor = this.BackColor;
			// Alternating color equals the back color, so rows are not striped.
			ts.AlternatingBackColor = this.BackColor;
			// Mono 画交替行时取列表自己的 AlternatingBackColor，而非列样式的
			this.AlternatingBackColor = ts.AlternatingBackColor;
			ts.ForeColor = this.ForeColor;
			ts.GridLineColor = this.GridLineColor;
			ts.HeaderBackColor = this.HeaderBackColor;
			ts.HeaderForeColor = this.HeaderForeColor;
			ts.HeaderFont = this.HeaderFont;
			ts.SelectionBackColor = this.SelectionBackColor;
			ts.SelectionForeColor = this.SelectionForeColor;
			ts.RowHeadersVisible = this.RowHeadersVisible;
			ts.ReadOnly = this.ReadOnly;

			if (m_checkBox)
			{
				// Fixed width keeps this column out of the proportional resizing in SpreadColumns.
				CpDataGridBoolColumn check = new CpDataGridBoolColumn();
				check.MappingName = CHECK_COLUMN;
				check.HeaderText = "";
				check.FixWidth = true;
				check.Width = CpDataGridBoolColumn.FIX_WIDTH;
				// Row check events from the column are re-raised with the grid as sender.
				check.CheckedChanged += delegate(object sender, RowCheckedChangedArgs e)
				{
					if (RowCheckedChanged != null)
						RowCheckedChanged(this, e);
				};
				ts.GridColumnStyles.Add(check);
			}

			string[] captions = null;
			// Captions is indexed by column position in the table, skipped columns included; e.g.
			// for columns a, b, c and Captions "A,,C", column b keeps its own caption.
			if (dt is TBASE.ITable && ((TBASE.ITable)dt).Captions != null)
				captions = ((TBASE.ITable)dt).Captions.Split(',');
			string key = StyleKey;
			Hashtable saved = key == null ? null : s_styles[key] as Hashtable;

			for (int i = 0; i < dt.Columns.Count; i++)
			{
				DataColumn c = dt.Columns[i];
				// byte[] columns are never shown and get no user style.
				if (c.ColumnName == CHECK_COLUMN || c.DataType == typeof(byte[]))
					continue;
				string caption = c.Caption;
				// A Captions entry is used only when the column has no caption distinct from its
				// name.
				if ((caption == null || caption == c.ColumnName) && captions != null && i < captions.Length && captions[i].Trim() != "")
					caption = captions[i].Trim();

				// Boolean data columns get a plain read-only check box column with no user style,
				// so the style form cannot hide or change them.
				if (c.DataType == typeof(bool))
				{
					DataGridBoolColumn b = new DataGridBoolColumn();
					b.MappingName = c.ColumnName;
					b.HeaderText = caption;
					b.ReadOnly = true;
					b.Width = ColumnWidth(caption);
					ts.GridColumnStyles.Add(b);
					continue;
				}

				CpDataGridTextColumn col = new CpDataGridTextColumn();
				col.MappingName = c.ColumnName;
				col.HeaderText = caption;
				col.NullText = "";
				col.Width = ColumnWidth(caption);
				// These defaults are overwritten when a saved style exists, because ApplyTo always
				// assigns Format and Alignment.
				if (IsNumber(c.DataType))
					col.Alignment = HorizontalAlignment.Right;
				else if (c.DataType == typeof(DateTime))
					col.Format = "yyyy-MM-dd";

				IUserStyle us = col;
				// Saved styles are looked up by column name.
				StyleItem item = saved == null ? null : saved[c.ColumnName] as StyleItem;
				if (item != null)
					item.ApplyTo(col);
				// Listed even when hidden, so the style form can show the column again.
				m_userStyleColumns.Add(col);
				if (us.Visual != HIDE)
					ts.GridColumnStyles.Add(col);
			}
			this.TableStyles.Add(ts);
			// Virtual hook, called after the style is attached, so overrides see the final
			// columns.
			ModifyDataGridStyle();
		}

		/// <summary>
		/// 列宽不满列表宽度时按比例放宽各列，使列占满列表
		/// </summary>
		public virtual void ModifyDataGridStyle()
		{
			SpreadColumns(false);
		}

		/// <summary>
		/// 按比例调整各列（固定宽度的选择列除外）的宽度，使列正好占满列表，最后一列取余下的宽度；
		/// shrink 为假时只放宽，为真时也收窄，列宽总和为 0 时平分
		/// </summary>
		protected void SpreadColumns(bool shrink)
		{
			// Only the first table style is considered.
			if (this.TableStyles.Count == 0)
				return;
			ArrayList cols = new ArrayList();
			int fixedWidth = 0, width = 0;
			foreach (DataGridColumnStyle c in this.TableStyles[0].GridColumnStyles)
			{
				if (c is CpDataGridBoolColumn && ((CpDataGridBoolColumn)c).FixWidth)
				{
					fixedWidth += c.Width;
				}
				else
				{
					cols.Add(c);
					width += c.Width;
				}
			}
			int space = AvailableWidth - fixedWidth;
			// Without shrink, nothing changes when the columns already fill the space or have no
			// width at all; with shrink, the columns are always rescaled.
			if (cols.Count == 0 || space <= 0 || !shrink && (width <= 0 || width >= space))
				return;
			int used = 0;
			for (int i = 0; i < cols.Count; i++)
			{
				DataGridColumnStyle c = (DataGridColumnStyle)cols[i];
				// E.g. 500 pixels of space and widths 100 and 150 (total 250): the first becomes
				// 100*500/250 = 200 and the last gets 500-200 = 300, so rounding loss lands on the
				// last column; with a zero total each column gets an equal share.
				int w = width > 0 ? c.Width * space / width : space / cols.Count;
				if (i == cols.Count - 1)
					w = space - used;
				c.Width = w;
				used += w;
			}
		}

		/// <summary>
		/// 可放列的宽度：客户区减去行头和竖滚动条
		/// </summary>
		protected int AvailableWidth
		{
			get
			{
				// Two pixels are kept back for the border; row header and scroll bar widths come
				// from the active table style when one exists.
				int w = this.ClientSize.Width - 2;
				if (this.TableStyles.Count > 0 ? this.TableStyles[0].RowHeadersVisible : this.RowHeadersVisible)
					w -= this.TableStyles.Count > 0 ? this.TableStyles[0].RowHeaderWidth : this.RowHeaderWidth;
				if (this.VertScrollBar != null && this.VertScrollBar.Visible)
					w -= this.VertScrollBar.Width;
				return w;
			}
		}

		/// <summary>
		/// 标题栏的高度（标题栏可见时）
		/// </summary>
		protected int CaptionBarHeight
		{
			// Used only to center caption controls vertically.
			get { return this.CaptionFont.Height + 6; }
		}

		private static int ColumnWidth(string caption)
		{
			// 14 pixels per character plus 16, clamped to 60..200: four characters give 72, two
			// give 44 raised to 60, fourteen give 212 cut to 200.
			int w = (caption == null ? 0 : caption.Length) * 14 + 16;
			return Math.Max(60, Math.Min(200, w));
		}

		private static bool IsNumber(Type t)
		{
			return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
				|| t == typeof(decimal) || t == typeof(double) || t == typeof(float);
		}

		/// <summary>
		/// 打开列样式窗体；确定后按数据对象记下样式（恢复默认则删去）并重建列样式
		/// </summary>
		internal void EditUserStyles()
		{
			// The key is read before the dialog opens, and styles are stored only when it is not
			// null.
			string key = StyleKey;
			if (m_userStyleColumns.Count == 0)
				return;
			IUserStyle[] styles = (IUserStyle[])m_userStyleColumns.ToArray(typeof(IUserStyle));
			using (DataGridStyleForm frm = new DataGridStyleForm())
			{
				frm.LoadStyle(styles, this.BackColor, this.ForeColor);
				if (frm.ShowDialog(this.FindForm()) != DialogResult.OK)
					return;
				if (key != null)
				{
					if (frm.ResetStyle)
					{
						s_styles.Remove(key);
					}
					else
					{
						Hashtable items = new Hashtable();
						foreach (IUserStyle s in styles)
							items[s.Code] = new StyleItem(s, ((DataGridColumnStyle)s).Width);
						s_styles[key] = items;
					}
				}
			}
			// Rebuilding creates new column objects from the table and the stored styles, and also
			// clears the appended-row highlighting.
			SetDataGridStyle();
		}

		/// <summary>
		/// 从应用程序数据目录读入所有用户列样式
		/// </summary>
		public static void LoadStyles()
		{
			// Cleared first, so a missing file leaves no styles at all.
			s_styles.Clear();
			string file = Path.Combine(EVDEFEN.Project.Current.AppDataPath, STYLE_FILE);
			if (!File.Exists(file))
				return;
			XmlDocument doc = new XmlDocument();
			// A null resolver stops Load from fetching external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(file);
			foreach (XmlElement g in doc.DocumentElement.SelectNodes("grid"))
			{
				Hashtable items = new Hashtable();
				foreach (XmlElement c in g.SelectNodes("column"))
				{
					StyleItem s = new StyleItem();
					s.Code = c.GetAttribute("code");
					s.Text = c.GetAttribute("text");
					// A missing width becomes -1, which ApplyTo skips; a non-numeric width, or an
					// align value that is not a HorizontalAlignment name, throws, leaving earlier
					// grids loaded and the current one out.
					s.Width = c.GetAttribute("width") == "" ? -1 : int.Parse(c.GetAttribute("width"));
					s.Visual = c.GetAttribute("visual");
					s.Format = c.GetAttribute("format");
					// Colors use HTML notation, and an empty attribute means Color.Empty, matching
					// SaveStyles.
					s.BackColor = c.GetAttribute("back") == "" ? Color.Empty : ColorTranslator.FromHtml(c.GetAttribute("back"));
					s.ForeColor = c.GetAttribute("fore") == "" ? Color.Empty : ColorTranslator.FromHtml(c.GetAttribute("fore"));
					s.Alignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), c.GetAttribute("align"));
					items[s.Code] = s;
				}
				// The grid id is used as the same string key StyleKey produces.
				s_styles[g.GetAttribute("id")] = items;
			}
		}

		/// <summary>
		/// 把所有用户列样式写入应用程序数据目录
		/// </summary>
		public static void SaveStyles()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("styles");
			doc.AppendChild(root);
			foreach (DictionaryEntry g in s_styles)
			{
				XmlElement ge = doc.CreateElement("grid");
				// Keys are always strings, since both StyleKey and LoadStyles produce strings.
				ge.SetAttribute("id", (string)g.Key);
				root.AppendChild(ge);
				foreach (StyleItem s in ((Hashtable)g.Value).Values)
				{
					XmlElement c = doc.CreateElement("column");
					c.SetAttribute("code", s.Code);
					c.SetAttribute("text", s.Text);
					c.SetAttribute("width", s.Width.ToString());
					c.SetAttribute("visual", s.Visual);
					c.SetAttribute("format", s.Format);
					// Empty colors are written as empty attributes so that LoadStyles restores
					// Color.Empty.
					c.SetAttribute("back", s.BackColor.IsEmpty ? "" : ColorTranslator.ToHtml(s.BackColor));
					c.SetAttribute("fore", s.ForeColor.IsEmpty ? "" : ColorTranslator.ToHtml(s.ForeColor));
					c.SetAttribute("align", s.Alignment.ToString());
					ge.AppendChild(c);
				}
			}
			// The whole file is replaced by the in-memory set.
			doc.Save(Path.Combine(EVDEFEN.Project.Current.AppDataPath, STYLE_FILE));
		}
		#endregion

		#region 行操作
		/// <summary>
		/// 追加或合并行（DataTable、DataRow[] 或 DataRow）：行标识相同的行用新值覆盖，其余加在末尾，
		/// 这些行以 AppendRowBackColor 为底色
		/// </summary>
		public void Append(object data)
		{
			DataTable dt = this.Table;
			if (dt == null || data == null)
				return;
			ArrayList rows = new ArrayList();
			if (data is DataTable)
				rows.AddRange(((DataTable)data).Select());
			else if (data is DataRow[])
				rows.AddRange((DataRow[])data);
			else if (data is DataRow)
				rows.Add(data);
			string key = this.RowIDKey;
			foreach (DataRow src in rows)
			{
				DataRow target = null;
				// Rows are matched by the text form of the key column; with no key, or when the
				// source lacks that column, each row is added as new.
				if (key != null && src.Table.Columns.Contains(key))
					target = FindRow(dt, key, src[key]);
				if (target == null)
				{
					target = dt.NewRow();
					CopyRow(src, target);
					dt.Rows.Add(target);
				}
				else
				{
					CopyRow(src, target);
				}
				m_appendedRows[target] = true;
			}
			// Commits the whole table, earlier pending edits included, so merged rows show as
			// unchanged.
			dt.AcceptChanges();
			this.Invalidate();
		}

		private static void CopyRow(DataRow src, DataRow target)
		{
			foreach (DataColumn c in src.Table.Columns)
			{
				// Copied by column name; columns missing from the target or read-only there are
				// skipped.
				if (target.Table.Columns.Contains(c.ColumnName) && !target.Table.Columns[c.ColumnName].ReadOnly)
					target[c.ColumnName] = src[c];
			}
		}

		/// <summary>
		/// 移除行标识为 key 的行
		/// </summary>
		public void Remove(object key)
		{
			DataTable dt = this.Table;
			string keyColumn = this.RowIDKey;
			if (dt == null || key == null || keyColumn == null)
				return;
			DataRow r = FindRow(dt, keyColumn, key);
			if (r != null)
			{
				// 当前行不得留在表尾之后 (Mono 的 DataGrid 移除行后不调整当前行, 下次点击时出错): 移除前先上移
				CurrencyManager cm = this.CurrencyManager;
				// E.g. with 5 rows and the current index 4, the current row moves to 3 before
				// removal, whichever row is removed.
				if (cm != null && cm.Count > 1 && this.CurrentRowIndex >= cm.Count - 1)
					this.CurrentRowIndex = cm.Count - 2;
				m_appendedRows.Remove(r);
				// The row leaves the table entirely instead of being marked deleted.
				dt.Rows.Remove(r);
			}
		}

		/// <summary>
		/// 移除行标识在 keys 中的行
		/// </summary>
		public void Remove(string[] keys)
		{
			if (keys == null)
				return;
			foreach (string key in keys)
				Remove((object)key);
		}

		private static DataRow FindRow(DataTable dt, string column, object value)
		{
			// Compared as text, so an int 5 matches "5"; the first non-deleted match wins and
			// later duplicates are ignored.
			string v = Convert.ToString(value);
			foreach (DataRow r in dt.Rows)
			{
				if (r.RowState != DataRowState.Deleted && Convert.ToString(r[column]) == v)
					return r;
			}
			return null;
		}

		/// <summary>
		/// 是否是追加进来的行
		/// </summary>
		internal bool IsAppendedRow(DataRow r)
		{
			return r != null && m_appendedRows.ContainsKey(r);
		}

		/// <summary>
		/// 滚动列表使第 row 行可见
		/// </summary>
		public void ScrollToRow(int row)
		{
			CurrencyManager cm = this.CurrencyManager;
			if (cm == null || cm.Count == 0 || this.VertScrollBar == null)
				return;
			// E.g. first visible row 10 and 5 visible rows: row 17 scrolls so that 13 becomes
			// first, row 8 makes 8 first, rows 10 to 14 need no scroll.
			row = Math.Max(0, Math.Min(row, cm.Count - 1));
			int first = this.VertScrollBar.Value;
			int visible = Math.Max(1, this.VisibleRowCount);
			int newFirst = first;
			if (row < first)
				newFirst = row;
			else if (row >= first + visible)
				newFirst = row - visible + 1;
			// Scrolls through the grid's own scroll handler, as if the thumb had been dragged to
			// newFirst.
			if (newFirst != first)
				this.GridVScrolled(this.VertScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, newFirst));
		}
		#endregion

		#region 选择列
		/// <summary>
		/// 选中列 column 的值在 value（逗号分隔）之中的行
		/// </summary>
		public void Check(string column, string value)
		{
			DataTable dt = this.Table;
			if (dt == null || value == null || !dt.Columns.Contains(column))
				return;
			ArrayList values = new ArrayList();
			foreach (string v in value.Split(','))
				values.Add(v.Trim());
			// Both sides are trimmed, e.g. "A, B" checks rows whose column reads A or B; rows that
			// do not match keep their state.
			if (SetCheck(r => values.Contains(Convert.ToString(r[column]).Trim()), true))
				this.Invalidate();
		}

		/// <summary>
		/// 把列表中列 gridKeyColumn 的值等于 rows 中列 srcKeyColumn 的值的行设为 state
		/// </summary>
		public void ChangeCheckState(string srcKeyColumn, string gridKeyColumn, DataTable rows, bool state)
		{
			if (rows != null)
				ChangeCheckState(srcKeyColumn, gridKeyColumn, rows.Select(), state);
		}

		/// <summary>
		/// 把列表中列 gridKeyColumn 的值等于 rows 中列 srcKeyColumn 的值的行设为 state
		/// </summary>
		public void ChangeCheckState(string srcKeyColumn, string gridKeyColumn, DataRow[] rows, bool state)
		{
			if (rows == null)
				return;
			foreach (DataRow r in rows)
				SetCheckState(gridKeyColumn, Convert.ToString(r[srcKeyColumn]), state);
			this.Invalidate();
		}

		/// <summary>
		/// 把列 keyColumn 的值为 keyValue 的行设为 state
		/// </summary>
		public void ChangeCheckState(string keyValue, string keyColumn, bool state)
		{
			SetCheckState(keyColumn, keyValue, state);
			this.Invalidate();
		}

		private void SetCheckState(string column, string value, bool state)
		{
			DataTable dt = this.Table;
			if (dt != null && dt.Columns.Contains(column))
				SetCheck(r => Convert.ToString(r[column]) == value, state);
		}

		/// <summary>
		/// 把满足 match 的行（已删除的除外）的选择列设为 state；无数据表或无选择列时返回假
		/// </summary>
		private bool SetCheck(Predicate<DataRow> match, bool state)
		{
			DataTable dt = this.Table;
			if (dt == null || !dt.Columns.Contains(CHECK_COLUMN))
				return false;
			foreach (DataRow r in dt.Rows)
			{
				// Deleted rows are skipped because reading their values throws.
				if (r.RowState != DataRowState.Deleted && match(r))
					r[CHECK_COLUMN] = state;
			}
			// True even if no row matched.
			return true;
		}

		private void CheckAll_CheckedChanged(object sender, EventArgs e)
		{
			// Ignores changes that Checked itself makes to the box.
			if (!m_settingChecked)
				this.Checked = m_checkAll.Checked;
		}
		#endregion

		#region 标题栏控件
		/// <summary>
		/// 在标题栏右侧加入控件（从右向左排列）
		/// </summary>
		public void AddCaptionControls(Control c)
		{
			m_captionControls.Add(c);
			this.Controls.Add(c);
			// Placed above the grid's other child controls.
			c.BringToFront();
			LayoutCaptionControls();
		}

		private void LayoutCaptionControls()
		{
			int height = this.CaptionBarHeight;
			// E.g. client width 400 and a 56-wide select-all box: the box goes at x=340, and an
			// 80-wide control added last goes at x=256; the last added control sits rightmost.
			int right = this.ClientSize.Width - 4;
			if (m_checkAll != null && m_checkBox)
			{
				m_checkAll.Visible = this.CaptionVisible;
				m_checkAll.Location = new Point(right - m_checkAll.Width, Math.Max(0, (height - m_checkAll.Height) / 2));
				right -= m_checkAll.Width + 4;
			}
			// Each control is centered in the caption bar height and never placed above its top.
			for (int i = m_captionControls.Count - 1; i >= 0; i--)
			{
				Control c = (Control)m_captionControls[i];
				c.Visible = this.CaptionVisible;
				c.Location = new Point(right - c.Width, Math.Max(0, (height - c.Height) / 2));
				right -= c.Width + 4;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Relayout keeps the controls anchored to the right edge.
			LayoutCaptionControls();
		}
		#endregion

		#region 当前行
		/// <summary>
		/// 引发 CurrentRowChanged 事件
		/// </summary>
		protected virtual void OnCurrentRowChanged(EventArgs e)
		{
			if (m_currentRowChanged != null)
				m_currentRowChanged(this, e);
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);
			int row = this.CurrentRowIndex;
			if (m_allowSelect && row >= 0 && this.CurrencyManager != null && row < this.CurrencyManager.Count)
			{
				// Without Ctrl or Shift, earlier selections are cleared so only the current row
				// stays highlighted; with them, the row is added.
				if ((Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
					this.ResetSelection();
				this.Select(row);
			}
			// Moving between cells in the same row raises nothing.
			if (row != m_lastRow)
			{
				m_lastRow = row;
				OnCurrentRowChanged(EventArgs.Empty);
			}
		}

		protected override void OnDataSourceChanged(EventArgs e)
		{
			// Mono 在绑定上下文改变时以同一数据源 (也可能为 null) 再次引发本事件, .NET 只在数据源改变时引发
			if (this.DataSource == m_raisedSource)
				return;
			m_raisedSource = this.DataSource;
			base.OnDataSourceChanged(e);
			// Reset so that RaiseFirstRowChanged reports the new source's first row.
			m_lastRow = -1;
			m_appendedRows.Clear();
			RaiseFirstRowChanged();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Covers a data source set before the control had a handle.
			RaiseFirstRowChanged();
		}

		/// <summary>
		/// 为数据源的第一个当前行引发 CurrentRowChanged; 显示前 (尚无句柄) 不引发, 因为宿主设完数据源后
		/// 还在初始化 (如主从窗口随后清空从表)
		/// </summary>
		private void RaiseFirstRowChanged()
		{
			// The -1 check limits this to once per data source, until a cell change sets
			// m_lastRow.
			if (m_lastRow == -1 && this.IsHandleCreated && this.CurrentRow != null)
			{
				m_lastRow = this.CurrentRowIndex;
				OnCurrentRowChanged(EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// 列表的文本列：追加进来的行以 AppendRowBackColor 为底色
		/// </summary>
		private class CpDataGridTextColumn : NoEditTextBoxColumn
		{
			protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
			{
				CpDataGrid grid = this.DataGridTableStyle == null ? null : this.DataGridTableStyle.DataGrid as CpDataGrid;
				// 通常没有追加进来的行，不必取行
				DataRowView v = (grid != null && grid.m_appendedRows.Count > 0 && rowNum >= 0 && rowNum < source.Count) ? source.List[rowNum] as DataRowView : null;
				// Selected rows keep the selection color, and an empty AppendRowBackColor turns
				// the highlighting off.
				if (grid != null && v != null && grid.IsAppendedRow(v.Row) && !grid.IsSelected(rowNum) && !grid.AppendRowBackColor.IsEmpty)
				{
					// The brush lives only for this paint call.
					using (SolidBrush b = new SolidBrush(grid.AppendRowBackColor))
					{
						base.Paint(g, bounds, source, rowNum, b, foreBrush, alignToRight);
					}
					return;
				}
				base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
			}
		}

		/// <summary>
		/// 保存的一列用户样式
		/// </summary>
		private class StyleItem
		{
			public string Code = "";
			public string Text = "";
			/// <summary>
			/// -1 means no width was saved.
			/// </summary>
			public int Width = -1;
			public string Visual = "";
			public string Format = "";
			public Color BackColor = Color.Empty;
			public Color ForeColor = Color.Empty;
			public HorizontalAlignment Alignment = HorizontalAlignment.Left;

			/// <summary>
			/// Used by LoadStyles, which fills the fields itself.
			/// </summary>
			public StyleItem()
			{
			}

			public StyleItem(IUserStyle s, int width)
			{
				Code = s.Code;
				Text = s.Text;
				Width = width;
				Visual = s.Visual;
				// A null format is stored as an empty string, so SaveStyles always has a value to
				// write.
				Format = s.Format == null ? "" : s.Format;
				BackColor = s.BackColor;
				ForeColor = s.ForeColor;
				Alignment = s.Alignment;
			}

			public void ApplyTo(NoEditTextBoxColumn col)
			{
				IUserStyle s = col;
				s.Text = Text;
				s.Visual = Visual;
				s.Format = Format;
				s.Alignment = Alignment;
				// Only a positive saved width replaces the computed one.
				if (Width > 0)
					col.Width = Width;
				// A color is assigned only when one was saved and it differs from the column's
				// current color.
				if (!BackColor.IsEmpty && BackColor != s.BackColor)
					s.BackColor = BackColor;
				if (!ForeColor.IsEmpty && ForeColor != s.ForeColor)
					s.ForeColor = ForeColor;
			}
		}
	}
}
