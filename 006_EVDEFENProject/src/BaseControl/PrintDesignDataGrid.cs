/*
 * Data grid for print layout design that tracks an active column and lets the user reorder columns
 * by dragging headers. OnMouseDown records the pressed header column as both the active column and
 * the drag source. OnMouseMove updates the drop target and cursor point, and OnMouseUp rebuilds
 * the column collection in the new order and raises DragColumnStyleIndexChanged. OnPaint draws the
 * active-column frame, drop marker and floating header from that shared state, using only the
 * first table style. ColumnRectangle converts a column to client coordinates for both painting and
 * partial invalidation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 打印设计用的列表：点列头选定活动列（画框标出），拖动列头改变列的顺序，列宽总是占满列表
	/// </summary>
	public class PrintDesignDataGrid : CpDataGrid
	{
		private bool m_invalidateScrolling = true;
		private bool m_showColumnHeaderWhileDragging = true;
		private bool m_showColumnWhileDragging = true;
		private DataGridColumnStyle m_activeColumn = null;
		/// <summary>
		/// -1 means no drag is in progress; m_dragTarget is -1 while the cursor is not over a
		/// column.
		/// </summary>
		private int m_dragSource = -1;
		private int m_dragTarget = -1;
		private Point m_dragPoint = Point.Empty;

		private DragColumnStyleIndexChangedHandler m_dragColumnStyleIndexChanged = null;
		/// <summary>
		/// 拖动列头改变了列的位置
		/// </summary>
		public event DragColumnStyleIndexChangedHandler DragColumnStyleIndexChanged
		{
			add { m_dragColumnStyleIndexChanged += value; }
			remove { m_dragColumnStyleIndexChanged -= value; }
		}

		public PrintDesignDataGrid()
		{
		}

		#region 属性
		/// <summary>
		/// 滚动时是否重画整个列表（活动列的框随之更新）
		/// </summary>
		public bool InvalidateScrolling
		{
			get { return m_invalidateScrolling; }
			set { m_invalidateScrolling = value; }
		}

		/// <summary>
		/// 拖动时是否在光标处显示列头
		/// </summary>
		public bool ShowColumnHeaderWhileDragging
		{
			get { return m_showColumnHeaderWhileDragging; }
			set { m_showColumnHeaderWhileDragging = value; }
		}

		/// <summary>
		/// 拖动时是否标出放下的位置
		/// </summary>
		public bool ShowColumnWhileDragging
		{
			get { return m_showColumnWhileDragging; }
			set { m_showColumnWhileDragging = value; }
		}

		/// <summary>
		/// 竖滚动条
		/// </summary>
		public ScrollBar VScrollBar
		{
			get { return this.VertScrollBar; }
		}

		/// <summary>
		/// 横滚动条
		/// </summary>
		public ScrollBar HScrollBar
		{
			get { return this.HorizScrollBar; }
		}

		/// <summary>
		/// 活动列（最后点过列头的列），无时为 null
		/// </summary>
		public DataGridColumnStyle ActiveColumnStyle
		{
			get
			{
				// A column no longer in the first table style, or no table style at all, clears
				// the stale reference here, so callers never get a column that is not in the grid.
				if (m_activeColumn != null && (this.TableStyles.Count == 0 || !this.TableStyles[0].GridColumnStyles.Contains(m_activeColumn)))
					m_activeColumn = null;
				return m_activeColumn;
			}
		}
		#endregion

		/// <summary>
		/// 取消活动列
		/// </summary>
		public void ResetActiveColumn()
		{
			m_activeColumn = null;
			this.Invalidate();
		}

		/// <summary>
		/// 重画活动列
		/// </summary>
		public void PaintActiveColumn()
		{
			Rectangle r = ColumnRectangle(this.ActiveColumnStyle);
			// With no visible active column the whole grid is redrawn; otherwise only the column
			// area grown by 2 pixels on each side, enough to cover the 2-pixel frame pen.
			if (r.IsEmpty)
				this.Invalidate();
			else
				this.Invalidate(Rectangle.Inflate(r, 2, 2));
		}

		/// <summary>
		/// 列宽按比例调整，正好占满列表
		/// </summary>
		public override void ModifyDataGridStyle()
		{
			SpreadColumns(true);
			this.Invalidate();
		}

		/// <summary>
		/// 列在列表中的区域（列头到底部），列不可见时为空
		/// </summary>
		private Rectangle ColumnRectangle(DataGridColumnStyle column)
		{
			if (column == null || this.TableStyles.Count == 0)
				return Rectangle.Empty;
			DataGridTableStyle ts = this.TableStyles[0];
			int index = ts.GridColumnStyles.IndexOf(column);
			if (index < 0)
				return Rectangle.Empty;
			// Example: row headers 35 wide, preceding columns 100 and 80, horizontal scroll 50
			// gives x = 35 + 180 - 50 = 165.
			int x = ts.RowHeadersVisible ? ts.RowHeaderWidth : 0;
			for (int i = 0; i < index; i++)
				x += ts.GridColumnStyles[i].Width;
			if (this.HorizScrollBar != null)
				x -= this.HorizScrollBar.Value;
			int top = this.CaptionVisible ? this.CaptionBarHeight : 0;
			return new Rectangle(x, top, column.Width, this.ClientSize.Height - top);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			DataGrid.HitTestInfo hti = this.HitTest(e.X, e.Y);
			if (e.Button == MouseButtons.Left && hti.Type == DataGrid.HitTestType.ColumnHeader && this.TableStyles.Count > 0
				&& hti.Column >= 0 && hti.Column < this.TableStyles[0].GridColumnStyles.Count)
			{
				m_activeColumn = this.TableStyles[0].GridColumnStyles[hti.Column];
				// A plain click also sets the drag source; without a later move onto another
				// column, OnMouseUp finds no target and changes nothing.
				m_dragSource = hti.Column;
				m_dragTarget = -1;
				this.Invalidate();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_dragSource < 0 || e.Button != MouseButtons.Left)
				return;
			DataGrid.HitTestInfo hti = this.HitTest(e.X, e.Y);
			int target = hti.Column >= 0 ? hti.Column : -1;
			// The floating header follows the cursor, so it needs a redraw on every move;
			// otherwise only a change of target column triggers one.
			if (target != m_dragTarget || m_showColumnHeaderWhileDragging)
			{
				m_dragTarget = target;
				m_dragPoint = new Point(e.X, e.Y);
				this.Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			int source = m_dragSource, target = m_dragTarget;
			// Drag state is cleared before the reorder, so the final Invalidate paints without the
			// marker or floating header.
			m_dragSource = m_dragTarget = -1;
			if (source >= 0 && target >= 0 && source != target && this.TableStyles.Count > 0)
			{
				GridColumnStylesCollection cols = this.TableStyles[0].GridColumnStyles;
				DataGridColumnStyle[] arr = new DataGridColumnStyle[cols.Count];
				for (int i = 0; i < arr.Length; i++)
					arr[i] = cols[i];
				DataGridColumnStyle moved = arr[source];
				// The columns between the two positions shift by one and the moved column drops
				// into the gap. Example with A,B,C,D,E: source 1, target 3 gives A,C,D,B,E; source
				// 3, target 1 gives A,D,B,C,E.
				if (source < target)
					Array.Copy(arr, source + 1, arr, source, target - source);
				else
					Array.Copy(arr, target, arr, target + 1, source - target);
				arr[target] = moved;
				cols.Clear();
				cols.AddRange(arr);
				// Handlers receive the target index first and the source index second.
				if (m_dragColumnStyleIndexChanged != null)
					m_dragColumnStyleIndexChanged(this, new DragColumnStyleIndexChangedArgs(target, source));
			}
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle r = ColumnRectangle(this.ActiveColumnStyle);
			if (!r.IsEmpty)
			{
				using (Pen p = new Pen(SystemColors.Highlight, 2))
				{
					p.DashStyle = DashStyle.Dash;
					// The frame is inset by one pixel so the 2-pixel pen stays inside the column
					// rectangle.
					e.Graphics.DrawRectangle(p, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
				}
			}
			if (m_dragSource >= 0 && m_dragTarget >= 0 && m_dragTarget != m_dragSource && this.TableStyles.Count > 0)
			{
				GridColumnStylesCollection cols = this.TableStyles[0].GridColumnStyles;
				if (m_showColumnWhileDragging)
				{
					Rectangle t = ColumnRectangle(cols[m_dragTarget]);
					// Moving right places the column after the target, so the marker goes on the
					// target's right edge; moving left puts it on the target's left edge.
					int x = m_dragTarget > m_dragSource ? t.Right - 1 : t.Left;
					using (Pen p = new Pen(Color.Red, 2))
					{
						e.Graphics.DrawLine(p, x, t.Top, x, t.Bottom);
					}
				}
				if (m_showColumnHeaderWhileDragging)
				{
					string text = cols[m_dragSource].HeaderText;
					Rectangle h = new Rectangle(m_dragPoint.X, m_dragPoint.Y, cols[m_dragSource].Width, this.HeaderFont.Height + 4);
					using (Brush b = new SolidBrush(this.HeaderBackColor))
					{
						e.Graphics.FillRectangle(b, h);
					}
					e.Graphics.DrawRectangle(SystemPens.ControlDark, h);
					using (Brush f = new SolidBrush(this.HeaderForeColor))
					{
						e.Graphics.DrawString(text, this.HeaderFont, f, h.X + 2, h.Y + 2);
					}
				}
			}
		}

		protected override void GridHScrolled(object sender, ScrollEventArgs se)
		{
			base.GridHScrolled(sender, se);
			// The frame position depends on the scroll offset, so a full redraw moves it along
			// with the columns.
			if (m_invalidateScrolling)
				this.Invalidate();
		}

		protected override void GridVScrolled(object sender, ScrollEventArgs se)
		{
			base.GridVScrolled(sender, se);
			if (m_invalidateScrolling)
				this.Invalidate();
		}
	}
}
