/*
 * Prints the rows of a WinForms DataGrid as a paginated table through a maximized print preview,
 * and sends the same document to the printer when the preview returns OK. Each static entry point
 * builds a short-lived instance, may show an options or printer dialog, calls the private Print,
 * and disposes the instance. Print loads default options when none were supplied and hooks
 * BeginPrint and PrintPage onto one PrintDocument. BeginPrint resets the per-run state, and
 * PrintPage draws as many rows as fit, setting HasMorePages until the view is exhausted. Fields
 * carry pagination state between PrintPage calls, including multi-line cells that are split and
 * continue on the next page.
 */
using System.Drawing.Imaging;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// Summary description for DataGridPrinter.
	/// </summary>
	internal class DataGridPrinter : IDisposable
	{
		#region Constructor
		/// <summary>
		/// Private, so instances exist only inside the static methods, which own and dispose them.
		/// </summary>
		DataGridPrinter(DataGrid dg)
		{
			this.m_dg = dg;
		}
		#endregion
		
		#region Static Methods
		/// <summary>
		/// 设计打印模式
		/// </summary>
		/// <param name="dg">DataGrid</param>
		public static void Design(DataGrid dg)
		{
			DataGridPrinter printer = null;
			try 
			{
				printer = new DataGridPrinter(dg);
				
				// The options chosen in this dialog replace the defaults, so LoadPrintOptions
				// keeps them instead of building its own.
				DataGridPrintOptionsDialog frm = 
					new DataGridPrintOptionsDialog(dg);
				// Any result other than OK ends here; the finally block still disposes the
				// printer.
				if(frm.ShowDialog() != DialogResult.OK){
					return ;
				}
				printer.PrintOptions = frm.Options;
				printer.Print();
			} 
			catch (Exception e) 
			{
				// Failures from the dialog, the layout or the printing are rethrown wrapped, with
				// the original as the inner exception.
				throw new Exception("打印", e);
			}
			finally
			{
				if (printer != null)
				{
					printer.Dispose();
				}
				printer = null;

			}
		}

		/// <summary>
		/// DataGrid打印
		/// </summary>
		/// <param name="dg">DataGrid</param>
		/// <param name="showSetDialog">是否显示打印设置对话</param>
		public static void Print(DataGrid dg, bool showSetDialog)
		{
			DataGridPrinter printer = null;
			try 
			{
				printer = new DataGridPrinter(dg);
			
				PrintDialog dialog = new PrintDialog();
				// The dialog is bound to the printer's own document, so the chosen printer
				// settings apply to both the preview and the later print.
				dialog.Document = printer.PrintDocument;
				// Only Cancel aborts; any other result goes on to the preview.
				if (dialog.ShowDialog() == DialogResult.Cancel) return;

				printer.Print();
			} 
			catch (Exception e) 
			{
				throw new Exception("打印", e);
			}
			finally
			{
				if (printer != null)
				{
					printer.Dispose();
				}
				printer = null;
			}
		}

		/// <summary>
		/// DataGrid打印,无打印设置对话
		/// </summary>
		/// <param name="dg">DataGrid</param>
		public static void Print(DataGrid dg)
		{
			DataGridPrinter printer = null;
			try 
			{
				printer = new DataGridPrinter(dg);
				
				// Goes straight to the preview with default options and shows no settings dialog.
				printer.Print();
			} 
			catch (Exception e) 
			{
				throw new Exception("打印", e);
			}
			finally
			{
				if (printer != null)
				{
					printer.Dispose();
				}
				printer = null;

			}
		}
		#endregion

		#region Propertys
		/// <summary>
		/// 打印对象
		/// </summary>
		public PrintDocument PrintDocument
		{
			get
			{
				// Null after Dispose.
				return m_pDocument;
			}
		}
		/// <summary>
		/// 打印设置
		/// </summary>
		public DataGridPrintOption PrintOptions
		{
			get
			{
				return m_options;
			}
			set
			{
				m_options = value;
			}
		}
		#endregion

		#region Methods
		private void Print()
		{
			PrintPreviewDialog frm = null;

			try 
			{
				m_pageRowCount = 0;
				// Leaves options set by Design untouched; otherwise it builds defaults from the
				// grid.
				LoadPrintOptions();

				// 创建打印预览窗口
				frm = new PrintPreviewDialog();
				
				// 设置预览窗口最大化
				frm.WindowState = FormWindowState.Maximized;
				// 设置预览窗口的打印对象
				frm.Document = m_pDocument;
				
				// 注册打印事件
				m_pDocument.BeginPrint +=new PrintEventHandler(BeginPrint);
				// The preview renders its pages by raising these events. Both exit paths below
				// remove the handlers again.
				m_pDocument.PrintPage += new PrintPageEventHandler(PrintPage);

				// 如果显示预览并打印
				if (frm.ShowDialog() != DialogResult.OK) 
				{
					// 注消打印事件
					m_pDocument.BeginPrint -=new PrintEventHandler(BeginPrint);
					m_pDocument.PrintPage -= new PrintPageEventHandler(PrintPage);
					return;
				}
				// Runs the document a second time against the printer; BeginPrint resets the state
				// left over from the preview run.
				m_pDocument.Print();
				// 注消打印事件
				m_pDocument.BeginPrint -=new PrintEventHandler(BeginPrint);
				m_pDocument.PrintPage -= new PrintPageEventHandler(PrintPage);
			} 
			catch (Exception e) 
			{
				throw new Exception("处理打印", e);
			}
			finally
			{
				// Dispose window
				if (frm != null)
				{
					frm.Dispose();
				}
				frm = null;
			}
		}

		private void BeginPrint(object sender, PrintEventArgs e)
		{
			try 
			{
				// BeginPrint runs once per print run, and the preview and the real print each
				// count as a run, so every counter the pages depend on is reset here.
				m_stringFormat = new StringFormat();
				m_stringFormat.Alignment = StringAlignment.Near;
				m_stringFormat.LineAlignment = StringAlignment.Center;
				// Cell text that overflows its box ends with an ellipsis.
				m_stringFormat.Trimming = StringTrimming.EllipsisCharacter;

				// Column lefts are rebuilt on the first page of each run, so the list must start
				// empty.
				m_columnLefts.Clear();
				m_pageRowCount = 0;

				m_checkBox = new CheckBox();

				m_pageIndex = 1;
				m_newPage = true;
				m_currentRowIndex = 0;
				// A row is never shorter than the grid's preferred row height plus the top
				// padding.
				m_minRowHeight = m_dg.PreferredRowHeight + STRING_DRAWING_TOP_MARGIN;
			} 
			catch (Exception exp) 
			{
				throw new Exception("准备打印", exp);
			}
		}
		/// <summary>
		/// Called once per page. It resumes at m_currentRowIndex and draws the header on a new
		/// page. It then adds rows until one does not fit, writes the footer and asks for another
		/// page; the row that did not fit keeps its index and is retried.
		/// </summary>
		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			// 1. Calc pagination params
			int tmpWidth, i, y = e.MarginBounds.Top,
				x = e.MarginBounds.Left,
				columnHeaderHeight = m_columnHeaderHeight;

			// Without a data source the page stays blank, and since HasMorePages stays false the
			// run ends.
			if (m_dg.DataSource == null)
			{
				return;
			}

			DataView dataView;
			if (m_dg.DataSource is DataTable)
			{
				dataView = ((DataTable)m_dg.DataSource).DefaultView;
			}
			else
			{
				// Any source other than a DataTable or DataView makes this cast throw, and it sits
				// outside the try, so the message box below does not catch it.
				dataView = (DataView)m_dg.DataSource;
			}

			Graphics g = e.Graphics;
			try 
			{
				// Column geometry is computed once per run, on page 1, and reused on every later
				// page.
				if (m_pageIndex == 1)		// First page initlization
				{
					i = 0;
					int columnCount = m_options.PrintColumns.Count;
					
					foreach(DataGridPrintColumn column in m_options.PrintColumns)
					{
						// Example: with a 700-wide margin and three columns at 1/3 each, tmpWidth
						// is floor(233.33) = 233, which gives lefts at +0, +233 and +466.
						tmpWidth = (int) Math.Floor((double) column.WidthPercent * e.MarginBounds.Width);
						
						
						
						SizeF	sizef = g.MeasureString(column.HeaderText, m_options.HeaderFont, tmpWidth);
						Size size = sizef.ToSize();
						// Header height is the tallest wrapped header text plus 6, plus the top
						// padding when it grows; the result is kept for later pages.
						size.Height += 6;
						if (size.Height > columnHeaderHeight)
						{
							columnHeaderHeight = size.Height + STRING_DRAWING_TOP_MARGIN;
						}
						m_columnLefts.Add(x);
						// The last column takes whatever remains up to the right margin, which
						// absorbs the rounding; in the example above it gets 700 - 466 = 234.
						if (i == (columnCount - 1))
						{
							column.Width = e.MarginBounds.Right - x;
						}
						else
						{
							column.Width = tmpWidth;
						}
						x += tmpWidth;
						i++;
					}
				}

				bool notEnough = false;
				while(m_currentRowIndex < dataView.Count)
				{
					DataRowView rowView = dataView[m_currentRowIndex];
					if (m_newPage)
					{
						// 打印表头
						int headerY = e.MarginBounds.Top;
						// Title and date go first; headerY comes back below them and becomes the
						// top of the column header band.
						DrawHeader(e, e.MarginBounds.Left, ref headerY);
						y = headerY;

						i = 0;
						foreach (DataGridPrintColumn column in m_options.PrintColumns)
						{
							using (SolidBrush brush = new SolidBrush(m_options.HeaderBackColor))
							{
								g.FillRectangle(brush, new Rectangle((int) m_columnLefts[i], y, column.Width, columnHeaderHeight));
							}

							using (Pen pen = new Pen(m_options.HeaderGridLineColor, 1))
							{
								g.DrawLine(pen, (int) m_columnLefts[i], y, (int) m_columnLefts[i], y + columnHeaderHeight);
							}

							using (SolidBrush brush = new SolidBrush(m_options.HeaderForeColor))
							{
								switch (column.Alignment)
								{
									case HorizontalAlignment.Left:
										m_stringFormat.Alignment = StringAlignment.Near;
										break;
									case HorizontalAlignment.Right:
										m_stringFormat.Alignment = StringAlignment.Far;
										break;
									case HorizontalAlignment.Center:
										m_stringFormat.Alignment = StringAlignment.Center;
										break;
								}
								g.DrawString(column.HeaderText, m_options.HeaderFont, brush, new RectangleF((int) m_columnLefts[i], y + STRING_DRAWING_TOP_MARGIN, column.Width, columnHeaderHeight - STRING_DRAWING_TOP_MARGIN), m_stringFormat);
							}
							i++;
						}
						using (Pen pen = new Pen(m_options.RowGridLineColor, 1))
						{
							// One outline around the whole header band closes the right edge that
							// the per-column left lines leave open.
							g.DrawRectangle(pen, new Rectangle(e.MarginBounds.Left,	y,	e.MarginBounds.Width,columnHeaderHeight));
						}

						m_newPage = false;
						y += columnHeaderHeight;
					}
					i = 0;
					// A zero count means the current row was not started on an earlier page, so
					// its per-column progress must be initialized; a non-zero count means the row
					// is continuing.
					bool multiRowTest = (m_printColumnsOfCurrentRow == 0);

					int height = m_minRowHeight;

					if (m_options.MultiLine)
					{
						foreach (DataGridPrintColumn column in m_options.PrintColumns)
						{
							// 检测当前行是否在跨页中打印, 如果没有则进行设置和初始化工作
							if (multiRowTest)
							{
								column.PrintOver = false;
								column.MultiPage = false;
								column.PrintPos = 0;
								column.PrintLen = 0;
								// Every column is counted as pending, and each one that fits below
								// is subtracted, so what remains is the number of columns carried
								// over.
								m_printColumnsOfCurrentRow++;
							}

							// Columns whose text finished on an earlier page are skipped while the
							// rest of the row continues.
							if (column.PrintOver)
							{
								continue;
							}
							// 取出单元内容
							int printPos = 0, printLen = 0;
							string text = FormatCellString(rowView.Row[column.MappingName], column.Format);

							// Continuation resumes after the characters already drawn. For a
							// 100-character cell that showed 40 characters (PrintPos 0, PrintLen
							// 40), printPos is 40, the remaining 60 characters are measured and
							// printLen becomes 60.
							printPos = column.PrintPos + column.PrintLen;
							if (printPos > 0)
							{
								text = text.Substring(printPos);
								printLen = text.Length;
							}

							// drawFlag stays true only when the whole remaining text fits, and
							// such a column is subtracted from the pending count.
							bool drawFlag = true;

							// 测和单元格的高度, 如果当前剩余的打印范围内打印不下，则重新计算当前行的打印边界
							SizeF sizef = g.MeasureString(text, column.Font, column.Width);
							Size  size = sizef.ToSize();
							// Measured at the column width, so wrapped lines count toward the
							// height; the row takes the tallest cell plus padding.
							if (size.Height > height)
							{
								height = size.Height + STRING_DRAWING_TOP_MARGIN;
							}

							if (y + height > e.MarginBounds.Bottom)
							{
								drawFlag = false;

								height = e.MarginBounds.Bottom - y;
								// If at least a minimum row fits, the cell is split. MeasureString
								// with LineLimit returns in printLen how many characters fill
								// whole lines in the remaining height, and MultiPage keeps the
								// column open for the next page.
								if (height >= m_minRowHeight)
								{
									printLen = 0;
								
									int linesFilled;
									column.MultiPage = true;
									// LineLimit stays on the shared format and so affects every
									// later draw in this run.
									m_stringFormat.FormatFlags = StringFormatFlags.LineLimit;
									
									sizef = new SizeF(column.Width, height);
									g.MeasureString(text, column.Font, sizef, m_stringFormat, out printLen, out linesFilled);
								}
								else
								{
									// There is too little room even for a minimum row. A row that
									// had not started is reset so the next page initializes it
									// again, and the page is closed.
									if (multiRowTest)
									{
										m_printColumnsOfCurrentRow = 0;
									}
									notEnough = true;
									break;
								}
							}

							// 打印内容
							if (drawFlag)
							{
								// 完成除当前对象
								m_printColumnsOfCurrentRow--;
							}

							// Stores the absolute start and the length to draw. The drawing pass
							// takes Substring(PrintPos, PrintLen), or the whole text when PrintLen
							// is 0.
							column.PrintPos = printPos;
							column.PrintLen = printLen;
						}
					}
					else
					{
						foreach (DataGridPrintColumn column in m_options.PrintColumns)
						{
							// Single-line mode never splits a cell. All continuation state is
							// cleared, and text taller than the row is trimmed by the format's
							// ellipsis.
							column.PrintOver = false;
							column.MultiPage = false;
							column.PrintPos = 0;
							column.PrintLen = 0;
						}
						// The fixed minimum row height decides the page break.
						if (y + height > e.MarginBounds.Bottom)
						{
							notEnough = true;
						}
					}

					// 跨页处理，需要翻页时将页面初始化变量设置为真
					if (notEnough)
					{
						// The footer reports rows up to the one that did not fit;
						// m_currentRowIndex is left unchanged so that row is drawn again on the
						// next page.
						DrawFooter(e, m_currentRowIndex);
						m_newPage = true;
						m_pageIndex++;
						e.HasMorePages = true;
						return;
					}

					// 打印记录列
					foreach (DataGridPrintColumn column in m_options.PrintColumns)
					{
						switch (column.PrintType)
						{
							case ColumnType.Text:
								using (SolidBrush brush = new SolidBrush(column.BackColor))
								{
									switch (column.Alignment)
									{
										case HorizontalAlignment.Left:
											m_stringFormat.Alignment = StringAlignment.Near;
											break;
										case HorizontalAlignment.Right:
											m_stringFormat.Alignment = StringAlignment.Far;
											break;
										case HorizontalAlignment.Center:
											m_stringFormat.Alignment = StringAlignment.Center;
											break;
									}

									// The background is filled even for columns already finished,
									// so a continued row shows empty cells of the full row height.
									g.FillRectangle(brush, new Rectangle((int) m_columnLefts[i], y, column.Width, height));

									if (!column.PrintOver)
									{
										brush.Color = column.ForeColor;
										string text = FormatCellString(rowView.Row[column.MappingName], column.Format);
										if (column.PrintLen > 0)
										{
											// Only the slice planned above is drawn.
											text = text.Substring(column.PrintPos, column.PrintLen);
										}
										if (text.Trim() != "") 
										{
											g.DrawString(text, column.Font, brush, new RectangleF((int) m_columnLefts[i], y + STRING_DRAWING_TOP_MARGIN, column.Width, height - STRING_DRAWING_TOP_MARGIN), m_stringFormat);
										}

										// A split column stays open for the next page; any other
										// column is marked done.
										if (!column.MultiPage) 
										{
											column.PrintOver = true;
										}
									}
								}
								break;

							// The 14x14 box is centered by taking 7 from the cell's midpoint on
							// each axis; a value that is not a true bool draws unchecked.
							case ColumnType.Bool:
								// If the column is a check box field
								ControlPaint.DrawCheckBox(
									g, 
									((int) m_columnLefts[i]) + (column.Width / 2) - 7, 
									y + ((height / 2) - 7), 
									14, 
									14,
									(rowView.Row[column.MappingName] is bool && (bool) rowView.Row[column.MappingName]) ? ButtonState.Checked : ButtonState.Normal);
								break;
						}
						// 绘制记录分割线
						using (Pen pen = new Pen(m_options.RowGridLineColor, 1))
						{
							Rectangle rectangle = new Rectangle((int) m_columnLefts[i], y, column.Width, height);
							//Left
							g.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
							//Bottom
							g.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);

							// Right
							g.DrawLine(pen, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);
							g.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
						}
						i++;
					}


					// Every cell of this row used the same height, so y moves down by it once.
					y += height;
				
					if (m_pageIndex == 1)
					{
						// Counts rows drawn on the first page only.
						m_pageRowCount ++;
					}

					// The row advances only when no column is still pending; otherwise the same
					// row continues on the next page.
					if (m_printColumnsOfCurrentRow == 0)
					{
						m_currentRowIndex ++;
					}
				}
				
				// The count is zero here only when the view had no rows, so neither header nor
				// footer is drawn.
				if (m_pageRowCount == 0)
				{
					// 未到打印的开始的序列号，继续循环
					return;
				}

				// All rows are done, so the final footer is drawn and the run ends.
				DrawFooter(e, m_currentRowIndex);
				e.HasMorePages = false;
			} 
			catch (Exception exp) 
			{
				// Errors while drawing are shown to the user instead of propagating.
				MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally 
			{
				g = null;
				// Later pages skip the column layout, so the saved height keeps their header band
				// the same as page 1.
				m_columnHeaderHeight = columnHeaderHeight;
			}
		}

		/// <summary>
		/// Draws a 14x14 check box 10 units right of p, vertically centered on chk's height,
		/// checked when chk is.
		/// </summary>
		private void DrawCheckBox(CheckBox chk, Point p, Graphics g)
		{
			Rectangle size = new Rectangle(p.X + 10, p.Y, 14, 14);

			// If the column is a check box field
			ControlPaint.DrawCheckBox(g, 
				p.X + 10,
				p.Y + (chk.Height / 2) - size.Height / 2, 
				size.Width, 
				size.Height, 
				(chk.Checked) ? ButtonState.Checked :
				ButtonState.Normal);
		}

		/// <summary>
		/// Draws the optional title and date starting at (x, y) and returns through y the first
		/// free line beneath them.
		/// </summary>
		private void DrawHeader(PrintPageEventArgs e, int x, ref int y)
		{
			string title = "";
			Size size = Size.Empty;

			Graphics g = e.Graphics;
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Near;

				Font font = m_options.TitleFont;

				using (SolidBrush brush = new SolidBrush(m_options.TitleBackColor))
				{
					Pen pen;
					if (m_options.IsPrintTitle)
					{
						// The title is measured wrapped to the margin width, and its background is
						// filled to exactly that size.
						size = g.MeasureString(m_options.Title, m_options.TitleFont, e.MarginBounds.Width).ToSize();
						g.FillRectangle(brush, new Rectangle(x, y, size.Width, size.Height));

						brush.Color = m_options.TitleForeColor;
						g.DrawString(m_options.Title, font, brush, new Point(x, y), format);
						y = y + size.Height;

						pen = new Pen(m_options.TitleForeColor, 1);
						try 
						{
							g.DrawLine(pen, x, y, e.MarginBounds.Right, y);
							// A rule under the title runs to the right margin, followed by a
							// 10-unit gap.
							y = y + 10;
						} 
						finally 
						{
							if (pen != null) pen.Dispose();
						}

					}

					if (m_options.IsPrintDate)
					{
						title = System.DateTime.Now.ToLongDateString();

						size = g.MeasureString(title, m_options.DateFont, e.MarginBounds.Width).ToSize();
						// The date is right-aligned to the right edge of the last print column;
						// before the column lefts exist that edge is 0.
						int right = (m_columnLefts.Count > 0) ? ((int) m_columnLefts[m_columnLefts.Count - 1] + m_options.PrintColumns[m_options.PrintColumns.Count - 1].Width) : 0;

						brush.Color = m_options.DateForeColor;
						g.DrawString(title, m_options.DateFont, brush, right - size.Width + 2, y);
						y = y + size.Height;
					}
				}
			}
		}
		/// <summary>
		/// Draws a centered range line such as "1-20/50" below the bottom margin: the first row of
		/// the page, the last row, then the total rows in the view.
		/// </summary>
		private void DrawFooter(PrintPageEventArgs e, int currentRowIndex)
		{
			if (m_dg.DataSource == null)
			{
				return;
			}

			DataView dataView;
			if (m_dg.DataSource is DataTable)
			{
				dataView = ((DataTable)m_dg.DataSource).DefaultView;
			}
			else
			{
				dataView = (DataView)m_dg.DataSource;
			}

			int pages = dataView.Count;
			// The page's first row is one past the index the previous footer ended on, or 0 for an
			// empty view.
			int preRows = (pages > 0) ? m_preIndex + 1 : 0;

			string footer = "";
			// When no column is pending, currentRowIndex equals the 1-based number of the last
			// finished row. A row split across pages is shown by its own 1-based number with the
			// continuation marker. With m_preIndex at 0, 50 rows, and rows 0–19 fitting while row
			// 20 does not, the footer reads "1-20/50".
			if (m_printColumnsOfCurrentRow == 0)
			{
				footer = currentRowIndex.ToString();
			}
			else
			{
				footer = (currentRowIndex + 1).ToString() + "(续)";
			}
			footer = preRows.ToString() + "-" + footer + "/" + pages.ToString();
			// The next footer starts at this index plus one.
			m_preIndex = currentRowIndex;

			// Placed 31 units below the bottom margin and centered by the measured text width.
			e.Graphics.DrawString(footer, 
				m_dg.Font, 
				Brushes.Black, 
				e.MarginBounds.Left + (e.MarginBounds.Width - e.Graphics.MeasureString(footer, m_dg.Font, e.MarginBounds.Width).Width) / 2,
				e.MarginBounds.Top + e.MarginBounds.Height + 31);
		}

		/// <summary>
		/// Keeps options already set by Design. Otherwise it loads a saved model, and if that model
		/// has no columns it derives one print column per column style of the grid's first table
		/// style, which must exist.
		/// </summary>
		private void LoadPrintOptions()
		{
			if (m_options != null)
			{
				return;
			}

			m_options = new DataGridPrintOption();
			m_options.PrintName = m_dg.CaptionText;
			m_options.LoadDefaultModel();

			// Model columns are matched to grid columns by header text to recover their mapping
			// names; the first match wins, and unmatched columns keep their mapping.
			if (m_options.PrintColumns != null)
			{
				foreach (DataGridColumnStyle style in m_dg.TableStyles[0].GridColumnStyles)
				{
					foreach (DataGridPrintColumn column in m_options.PrintColumns)
					{
						if (column.HeaderText == style.HeaderText)
						{
							column.MappingName = style.MappingName;
							break;
						}
					}
				}
			}
			else
			{
				m_options.LoadDefaultOptions(m_dg);

				DataGridTableStyle tableStyle = new DataGridTableStyle();
				GridColumnStylesCollection columnStyles = m_dg.TableStyles[0].GridColumnStyles;
				foreach (DataGridColumnStyle style in columnStyles)
				{
					DataGridPrintColumn column = new DataGridPrintColumn();
					column.NullText = string.Empty;
					column.Alignment = style.Alignment;
					column.HeaderText = style.HeaderText;
					column.MappingName = style.MappingName;
					column.Width = style.Width;
					// Columns share the width equally: with four grid columns each gets 0.25 of
					// the margin width.
					column.WidthPercent = (float) 1 / columnStyles.Count;
					column.Font = this.m_options.RowFont;
					column.ForeColor = m_options.RowForeColor;
					column.BackColor = m_options.RowBackColor;
					column.PrintOption = m_options;
					// Only DataGridBoolColumn styles print as check boxes; all others print text.
					column.PrintType = (style is DataGridBoolColumn) ? ColumnType.Bool : ColumnType.Text;

					// A new table style serves as the collection that becomes PrintColumns.
					tableStyle.GridColumnStyles.Add(column);
				}
				m_options.PrintColumns = tableStyle.GridColumnStyles;
			}
		}

		/// <summary>
		/// Null and DBNull give an empty string. Otherwise a non-empty format is tried first, then
		/// defaults by type, then a type converter, then ToString.
		/// </summary>
		private string FormatCellString(object cellValue, string format)
		{
			if ((cellValue == null) || (cellValue == DBNull.Value))
			{
				return "";
			}

			Type type = cellValue.GetType();
			IFormatProvider fp = CultureInfo.CurrentCulture.GetFormat(type) as IFormatProvider;

			if ((format != null) && (format.Length != 0) && (cellValue is IFormattable))
			{
				string result = "";
				try 
				{
					// A format the value rejects throws; the exception is swallowed and the
					// defaults below are used.
					result = ((IFormattable) cellValue).ToString(format, fp);
					return result;
				} 
				catch 
				{
				}
			}

			// Matches on the lowercased CLR type name, so a DateTime prints as the short date and
			// a Decimal as fixed-point; for example, 3.14159m becomes 3.14 under a culture with
			// two default decimals.
			switch (type.Name.ToLower())
			{
				case "datetime":
					return String.Format("{0:d}", cellValue);

				case "real":
				case "float":
				case "decimal":
					return String.Format("{0:F}", cellValue);

				case "money":
					return String.Format("{0:C}", cellValue);
			}

			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if ((converter != null) && converter.CanConvertTo(typeof(string)))
			{
				return (string) converter.ConvertTo(
						  cellValue, typeof(string));
			}
			return cellValue.ToString();
		}
		#endregion

		#region Private Propertys
		DataGrid m_dg;
		
		/// <summary>
		/// One document per instance, shared by the printer dialog, the preview and the final
		/// print.
		/// </summary>
		PrintDocument	m_pDocument = new PrintDocument();
		/// <summary>
		/// Null until Design assigns dialog options or LoadPrintOptions builds defaults.
		/// </summary>
		DataGridPrintOption m_options = null;

		#region Tmp Data
		/// <summary>
		/// 1-based page number within a run; page 1 triggers the column layout.
		/// </summary>
		int m_pageIndex;
		int m_minRowHeight;

		int m_pageRowCount;
		/// <summary>
		/// The view index of the next row to draw, and the index the previous footer ended on.
		/// </summary>
		int m_currentRowIndex, m_preIndex = 0;
		/// <summary>
		/// Number of columns of the current row still waiting to be printed; zero means the next
		/// row starts fresh.
		/// </summary>
		int m_printColumnsOfCurrentRow = 0;
		int m_columnHeaderHeight;
		/// <summary>
		/// Padding above text in header and data cells, also added to measured heights.
		/// </summary>
		const int STRING_DRAWING_TOP_MARGIN = 3;
		bool m_newPage = false;

		/// <summary>
		/// Shared by header and cell drawing; its alignment is switched per column before each
		/// DrawString.
		/// </summary>
		StringFormat m_stringFormat;

		/// <summary>
		/// Left x of each print column as boxed ints, filled on page 1 in PrintColumns order.
		/// </summary>
		ArrayList m_columnLefts = new ArrayList();

		CheckBox m_checkBox;
		#endregion
		#endregion

		#region Private class configuration
		/// <summary>
		/// Returns the company name from TEnvironment.AppRegistry, or an empty string if creating
		/// it or reading the name throws.
		/// </summary>
		string UserCompany
		{
			get
			{
				TEnvironment.AppRegistry reg = null;
				try
				{
					reg = new TEnvironment.AppRegistry();
					return reg.RunCompanyName;
				}
				catch
				{
				}
				finally
				{
					reg = null;
				}
				return "";
			}
		}
		#endregion

		#region IDisposable Member

		/// <summary>
		/// Releases the objects created for printing and nulls every reference, including the grid,
		/// so PrintDocument returns null afterwards.
		/// </summary>
		public void Dispose()
		{
			if (m_checkBox != null)
			{
				m_checkBox.Dispose();
			}

			if (m_stringFormat != null)
			{
				m_stringFormat.Dispose();
			}

			if (m_pDocument != null)
			{
				m_pDocument.Dispose();
			}
			if (m_columnLefts != null)
			{
				m_columnLefts.Clear();
			}

			m_checkBox = null;
			m_stringFormat = null;
			m_pDocument = null;
			m_columnLefts = null;
			m_dg = null;
		}

		#endregion
	}
}
