/*
 * A DataGrid bool column that flips a row's bool value once per mouse press and raises
 * CheckedChanged with the new state and the row. Each Edit overload stores the row, bounds and
 * currency manager. It toggles only when the cursor is over the cell, and then ends the grid's
 * edit. SetColumnDataValue reads that stored state, and m_clicked, cleared by a MouseUp handler
 * hooked on the first editable Edit, limits it to one toggle per press. Width can be pinned to
 * FIX_WIDTH.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
public class CpDataGridBoolColumn : DataGridBoolColumn, ICurrentRowColumn
	{
		/// <summary>
		/// Backing delegate for CheckedChanged, invoked only through OnCheckedChanged; null while
		/// no handler is attached.
		/// </summary>
		private   RowCheckedChangedHandler m_checkedChanged = null;

		public    virtual event RowCheckedChangedHandler CheckedChanged
		{
			add
			{
				m_checkedChanged += value;
			}
			remove
			{
				m_checkedChanged -= value;
			}
		}

		/// <summary>
		/// Width in pixels reported and stored whenever FixWidth is true.
		/// </summary>
		public    const int FIX_WIDTH = 14;
		private   bool m_fixWidth     = false;
		/// <summary>
		/// Row, bounds, source and grid are written by Edit and later read by SetColumnDataValue
		/// and CurrentRow.
		/// </summary>
		private   int m_rowNum        = 0;
		private   CurrencyManager m_source = null;
		private   Rectangle m_rect    = Rectangle.Empty;
		private   DataGrid m_grid     = null;
		// 本次按下已切换过 (一次点击只切换一次: Mono 的列表一次点击调用 Edit 两到三次), 松开时清除
		private   bool m_clicked      = false;
		/// <summary>
		/// Set on the first Paint that sees rows, so Abort(0) runs once per column instance.
		/// </summary>
		private   bool m_painted      = false;

		public CpDataGridBoolColumn()
		{
			// Turns off the base column's null state, so the cell is drawn only as checked or
			// unchecked.
			AllowNull = false;
		}

		#region Properties...

/// <summary>
/// Changing this does not resize the column at once; it takes effect through the Width getter and
/// setter.
/// </summary>
public bool FixWidth
		{
			get
			{
				return m_fixWidth;
			}
			set
			{
				m_fixWidth = value;
			}
		}

protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds,
			                         bool readOnly)
		{
			if(!this.ReadOnly && !readOnly)
			{
				// The grid is cached and the MouseUp handler attached only once, so later Edits do
				// not add duplicate handlers.
				if(m_grid == null)
				{
					m_grid = this.DataGridTableStyle.DataGrid;
					m_grid.MouseUp += delegate { m_clicked = false; };
				}

				m_rowNum  = rowNum;
				m_rect    = bounds;
				m_source  = source;

				// The cell bounds are grid-relative, so they are moved to screen space before
				// comparing with the cursor: bounds at (40,20) sized 14x16 in a grid at screen
				// (100,200) give the rectangle (140,220)-(154,236).
				Point pos = Control.MousePosition;
				Point loc = m_grid.PointToScreen(bounds.Location);
				Rectangle r = new Rectangle(loc, m_rect.Size);

				if(r.Contains(pos))
				{
					base.Edit(source, rowNum, bounds, readOnly);
					// Runs after the base edit, acting on the edited row of the stored currency
					// manager.
					SetColumnDataValue();
				}
				// 点击已写进行; 放弃基类的编辑并结束列表的编辑: Mono 的基类未编辑过时以第 0 行为编辑行, 离开列表时
				// 把未定的状态写进第一行, 而列表仍在编辑时再点当前格不再调用 Edit
				m_grid.EndEdit(this, rowNum, true);
			}
		}

/// <summary>
/// Same steps as the four-argument overload; instantText is only passed on to the base.
/// </summary>
protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds,
			bool readOnly, string instantText)
		{
			if(!this.ReadOnly && !readOnly)
			{
				if(m_grid == null)
				{
					m_grid = this.DataGridTableStyle.DataGrid;
					m_grid.MouseUp += delegate { m_clicked = false; };
				}
				m_rowNum  = rowNum;
				m_rect    = bounds;
				m_source  = source;

				Point pos = Control.MousePosition;
				Point loc = m_grid.PointToScreen(bounds.Location);
				Rectangle r = new Rectangle(loc, m_rect.Size);

				if(r.Contains(pos))
				{
					base.Edit(source, rowNum, bounds, readOnly, instantText);
					SetColumnDataValue();
				}
				m_grid.EndEdit(this, rowNum, true);
			}
		}

/// <summary>
/// Same steps again; instantText and cellIsVisible are only passed on to the base.
/// </summary>
protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds,
			bool readOnly, string instantText, bool cellIsVisible)
		{
			if(!this.ReadOnly && !readOnly)
			{
				if(m_grid == null)
				{
					m_grid = this.DataGridTableStyle.DataGrid;
					m_grid.MouseUp += delegate { m_clicked = false; };
				}

				m_rowNum  = rowNum;
				m_rect    = bounds;
				m_source  = source;

				Point pos = Control.MousePosition;
				Point loc = m_grid.PointToScreen(bounds.Location);
				Rectangle r = new Rectangle(loc, m_rect.Size);

				if(r.Contains(pos))
				{
					base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
					SetColumnDataValue();
				}
				m_grid.EndEdit(this, rowNum, true);
			}
		}

protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source,
			int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// Mono 的基类未编辑过时以第 0 行为编辑行, 第 0 行画的是未定的状态而不是行的值: 第一次画前放弃它
			if(!m_painted && source.Count > 0)
			{
				m_painted = true;
				Abort(0);
			}
			base.Paint (g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
		}

/// <summary>
/// With FixWidth on, the getter returns FIX_WIDTH and the setter discards the given value.
/// </summary>
public override int Width
		{
			get
			{
				if(!m_fixWidth)
					return base.Width;

				return FIX_WIDTH;
			}
			set
			{
				base.Width = m_fixWidth ? FIX_WIDTH : value;
			}
		}
		#endregion

		#region Event Handlers...

/// <summary>
/// Overrides must call this base method, or subscribers stop receiving CheckedChanged.
/// </summary>
protected virtual void OnCheckedChanged(bool isChecked, DataRow row)
		{
			if(m_checkedChanged != null)
			{
				m_checkedChanged(this, new RowCheckedChangedArgs(isChecked, row));
			}
		}
		#endregion

		#region Operation method...

/// <summary>
/// Does nothing before Edit has stored a source or while the current press has already toggled.
/// Example: a stored true gives checkstatus true, the row gets false and the event reports false.
/// </summary>
protected void SetColumnDataValue()
		{
			if(m_source != null && !m_clicked)
			{
				m_clicked = true;
				// The edited row rowNum, not Current: on Mono the position moves only after Edit.
				DataRow r = ((DataRowView)m_source.List[m_rowNum]).Row;
				// DBNull counts as false; the cast throws if the mapped value is not a bool.
				bool checkstatus = r[this.MappingName] != DBNull.Value && (bool)r[this.MappingName];
				r[this.MappingName] = !checkstatus;

				OnCheckedChanged(!checkstatus, r);
			}
		}

/// <summary>
/// Follows the currency manager's Current position, which can differ from the last edited row
/// m_rowNum; null before the first Edit.
/// </summary>
public DataRow CurrentRow
		{
			get
			{
				if(m_source == null || m_source.Current == null)
					return null;

				return ((DataRowView)m_source.Current).Row;
			}
		}
		#endregion
	}
}
