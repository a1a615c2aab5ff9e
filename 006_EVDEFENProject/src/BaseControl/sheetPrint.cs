/*
 * Prints a form editor's data fields through a maximized print preview and, when the preview is
 * confirmed, to the printer. The public static Print methods create an instance, optionally show a
 * printer setup dialog, and run the preview; BeginPrint resets all paging state before each print
 * run, and PrintPage draws one page at a time. Each page draws a header, then the remaining text
 * of fields that overflowed the previous page, then further fields until one no longer fits.
 * Fields are placed by scaling their on-screen positions to the printable width, with vertical
 * positions shifted up by the form height already printed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 表单控件的打印功能。
	/// </summary>
	public class SheetPrint:IDisposable
	{
		/// <summary>
		/// Records one field whose text did not fit on a page, so the next page can print the rest
		/// of it.
		/// </summary>
		private class MutiPrintEdit
		{
			public int LabX;
			public int LabWidth;
			public int EditX;
			public int EditWidth;
			public int EditHeight;
			public int PrintedHeight;
			public int Index;
			/// <summary>
			/// Running count of characters already printed; each later page starts its text at this
			/// offset.
			/// </summary>
			public int PrintPos;
			/// <summary>
			/// Number of characters printed on the last page that showed this field.
			/// </summary>
			public int PrintLen;

			public MutiPrintEdit()
			{
				LabX = 0;
				LabWidth = 0;
				EditX = 0;
				EditWidth = 0;
				EditHeight = 0;
				PrintedHeight = 0;
				Index= 0;
				PrintPos = 0;
				PrintLen = 0;
			}
		}


		/// <summary>
		/// Moves field text this many pixels down inside its drawn box.
		/// </summary>
		private const int STRING_DRAWING_TOP_MARGIN=3;

		/// <summary>
		/// Index of the next data field to print; pages resume from here.
		/// </summary>
		private int m_currentIndex=0;
		private int m_pageIndex;
		private int m_workTop;
		private int m_workBottom;
		/// <summary>
		/// Form height already printed, measured from the work area top, which DrawHeader subtracts
		/// so the next page starts where the last one stopped.
		/// </summary>
		private int m_prePrintHeight=0;
		/// <summary>
		/// Tells DrawHeader to draw the header and set up the work area on the next PrintPage call.
		/// </summary>
		private bool m_newPage=false;
		private Editor m_sheet=null;
		private System.Drawing.Printing.PrintDocument m_pDocument=new PrintDocument();
		/// <summary>
		/// Fields with text still pending, created on first use in DrawMutiPageItem.
		/// </summary>
		private ArrayList m_mutilPrints=null;
		private StringFormat m_stringFormat;


		private SheetPrint(Editor sheet)
		{
			m_sheet=sheet;
		}

		private void Print()
		{
			PrintPreviewDialog pdlg=null;
			try
			{
				pdlg=new PrintPreviewDialog();
				pdlg.WindowState=FormWindowState.Maximized;
				pdlg.Document=m_pDocument;
				//注册打印事件
				m_pDocument.BeginPrint+=new PrintEventHandler(BeginPrint);
				// The handlers are attached before ShowDialog because the preview renders its
				// pages by running the document.
				m_pDocument.PrintPage+=new PrintPageEventHandler(PrintPage);
                //生成预览页面
                if (pdlg.ShowDialog() == DialogResult.OK)
                {
                    // Printing from the preview runs BeginPrint again, which resets the page
                    // number, header state, field index and overflow list.
                    m_pDocument.Print();
                }
				//注销打印时间
				m_pDocument.BeginPrint-=new PrintEventHandler(BeginPrint);
                m_pDocument.PrintPage -= new PrintPageEventHandler(PrintPage);
			}
			catch(Exception ex)
			{
				// Any failure in the preview or print is rethrown wrapped, with the original as
				// inner exception.
				throw new Exception("处理打印",ex);
			}
			finally
			{
				if(pdlg!=null)
				{
					pdlg.Dispose();
				}
				pdlg=null;
			}
		}

		private void BeginPrint(object sender,PrintEventArgs e)
		{
			try
			{
				m_stringFormat=new StringFormat();
				m_stringFormat.Alignment=StringAlignment.Near;
				m_stringFormat.LineAlignment=StringAlignment.Near;
				m_stringFormat.Trimming=StringTrimming.EllipsisCharacter;
				m_stringFormat.SetTabStops(4,new float[]{15,15,15,15});
				// Resetting here lets the same document be rendered twice, once for the preview
				// and once for printing.
				m_pageIndex=1;
				m_currentIndex=0;
				m_prePrintHeight=0;
				if(m_mutilPrints!=null)m_mutilPrints.Clear();
				m_newPage=true;
			}
			catch(Exception ex)
			{
				throw new Exception("准备打印",ex);
			}
		}

		private void PrintPage(object sender,System.Drawing.Printing.PrintPageEventArgs e)
		{
			int y=0;
			// Width of the form's field area in screen pixels, used as the divisor when scaling x
			// positions and widths to the page.
			int workWidth=m_sheet.Body.Width-m_sheet.LeftMargin-m_sheet.RightMargin;
			// x is the vertical drawing cursor, starting at the top of the margin bounds.
			int x=e.MarginBounds.Top;//水平边界
			// bx is the horizontal start, the left edge of the margin bounds.
			int bx=e.MarginBounds.Left;//竖直边界
			Rectangle bound=Rectangle.Empty;
			Size strBound=Size.Empty;
			Font drawFont=m_sheet.Font;
			Color drawColor=m_sheet.ForeColor;
			Graphics gp=null;
			SolidBrush sb=null;

			// With no data fields nothing is drawn and HasMorePages stays false, so output ends.
			if(m_sheet.dataControls.Length==0)return;
			if(m_sheet.ShadowVisible)
			{
				// With a drop shadow shown, the start and width are adjusted so the shadow margins
				// and size are not scaled into the page.
				bx-=m_sheet.Body.ShadowMargin;
				workWidth-=m_sheet.Body.ShadowMargin*2+m_sheet.Body.ShowdowSize;
			}

			try
			{
				gp=e.Graphics;
				sb=new SolidBrush(drawColor);						

				int heightOfItem=0;
				bool addNewPage=false;

				// Advances x below the header only on the first call after a page break; otherwise
				// x stays unchanged.
				DrawHeader(e,bx,ref x,drawFont,sb);

				// Pending overflow text is drawn before any new field so it continues at the top
				// of the page.
				DrawMutiPageItem(e,bx,ref x,workWidth,ref y,drawFont,sb);

				for(int i=m_currentIndex;i<m_sheet.dataControls.Length;i++)
				{
					DataLabel lab=m_sheet.Lab[i];
					BottomBorderRoot txt=m_sheet.dataControls[i];
					// Only fields whose label has a RowIndex above zero are printed.
					if(lab.RowIndex>0)
					{
						//DrawEditItem返回false则页面没有足够的空间印制当前的项目，需要换页重画。
						if(!DrawEditItem(e,i,bx,ref x,workWidth,drawFont,sb,ref heightOfItem,ref y,null))
						{
							// The loop stops at the first field that does not fit or that
							// overflowed; m_currentIndex tells the next page where to resume.
							addNewPage=true;
							break;
                        }                        
                        m_currentIndex = i+1;
					}
				}

				// Any field still holding unprinted text forces another page, even when all fields
				// have been visited.
				if(m_mutilPrints.Count>0)
				{
					addNewPage=true;
				}

				if(addNewPage)
				{
					// Stores how far down the form this page reached; for example, a last item
					// ending at y=780 with a work top of 180 and a vertical spacing of 9 gives
					// 610.
					m_prePrintHeight=(y-m_workTop+m_sheet.VerControlSpace+1);
					DrawFooter(e,0);
					m_newPage=true;
					m_pageIndex++;
					e.HasMorePages=true;
				}
				else
				{
					DrawFooter(e,0);
					e.HasMorePages= false;
				}
			}
			catch(Exception ex)
			{
				// Errors during a page are shown in a message box instead of thrown, so the print
				// run continues.
				MessageBox.Show(ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			finally
			{
				// The brush is created per page and released here; the Graphics object belongs to
				// the print system and is left alone.
				if(sb!=null)sb.Dispose();
			}
		}

		private void DrawHeader(System.Drawing.Printing.PrintPageEventArgs e,int x,ref int y,Font f,Brush sb)
		{
			// Runs once per page, because PrintPage clears the flag by way of this method and sets
			// it again after a page break.
			if(m_newPage)
			{
				Graphics gp=e.Graphics;
				Font headerFont=new Font(f.Name,f.Size,FontStyle.Bold);
				string compInfo="公司名称："+UserCompany;
				Size strBound=gp.MeasureString(compInfo,headerFont).ToSize();

				gp.DrawString(compInfo,headerFont,sb,new Point(x,y),m_stringFormat);
				y+=strBound.Height;

				using(Pen p=new Pen(SystemColors.ControlDarkDark,2))
				{
					gp.DrawLine(p,x,y,e.MarginBounds.Right,y);
					y+=10;
				}

				compInfo="表单名称：";
				string formName=m_sheet.FindForm().Text;
				strBound=gp.MeasureString(compInfo,headerFont).ToSize();

				gp.DrawString(compInfo,headerFont,sb,new Point(x,y),m_stringFormat);
				// The form title is drawn with the two words passed to Replace stripped out,
				// placed near the centre of the margin width.
				gp.DrawString(formName.Replace("修改","").Replace("添加",""),f,sb, new Point(x+e.MarginBounds.Width/2-gp.MeasureString(formName,f).ToSize().Width/2,y),m_stringFormat);
				y+=strBound.Height;

				using(Pen p=new Pen(SystemColors.ControlDark,1))
				{
					gp.DrawLine(p,x,y,e.MarginBounds.Right,y);
					y+=20;
				}

				m_workTop=y;
				// Fields must end 40 pixels above the bottom margin, leaving room for the footer
				// stamp.
				m_workBottom=e.MarginBounds.Bottom-40;

				// Shifts the cursor up by the height already printed; for example, a work top of
				// 180 and a printed height of 610 give y=-430, so a field 610 pixels down the form
				// prints at the work top.
				y=y-m_prePrintHeight;

				m_newPage=false;
			}
		}

		private void DrawFooter(System.Drawing.Printing.PrintPageEventArgs e,int currentRowIndex)
		{
			// The stamp line is printed only for saved data on forms that have a stamp area.
			if(!m_sheet.IsNewData && m_sheet.HasStamp)
			{
				string printStamp="";
				printStamp="创建人："+m_sheet.SheetStamp.CreateManBox.Text.Trim();
				printStamp+=" 创建日期："+m_sheet.SheetStamp.CreateDateBox.Text.Trim();
				// Empty modifier name or modify date are printed as the placeholder word; the
				// creator fields are printed as they are.
				printStamp+=" 修改人："+(m_sheet.SheetStamp.ModifyManBox.Text.Trim()==""?"无":m_sheet.SheetStamp.ModifyManBox.Text.Trim());
				printStamp+=" 修改日期："+(m_sheet.SheetStamp.ModifyDateBox.Text.Trim()==""?"无":m_sheet.SheetStamp.ModifyDateBox.Text.Trim());

				using(SolidBrush sb=new SolidBrush(m_sheet.ForeColor))
				{
					using(StringFormat sf=new StringFormat())
					{
						sf.Alignment=StringAlignment.Far;
						sf.LineAlignment=StringAlignment.Center;
						sf.Trimming=StringTrimming.EllipsisCharacter;

						// One extra character is measured to give the right-aligned text a little
						// spare width.
						Size strBound=e.Graphics.MeasureString(printStamp+"1",m_sheet.Font).ToSize();
						int top=e.MarginBounds.Top+e.MarginBounds.Height-strBound.Height;
						using(Pen p=new Pen(SystemColors.ControlDark,1))
						{
							e.Graphics.DrawLine(p,e.MarginBounds.Left,top-5,e.MarginBounds.Right,top-5);
						}
						Rectangle bound=new Rectangle(e.MarginBounds.Right-strBound.Width,top,strBound.Width,20);
						e.Graphics.DrawString(printStamp,m_sheet.Font,sb,bound,sf);
					}
				}
			}

			string pageInfo="第"+m_pageIndex.ToString()+"页";
			// The page number is centred horizontally 31 pixels below the margin bounds, inside
			// the bottom margin.
			e.Graphics.DrawString(pageInfo,m_sheet.Font,Brushes.Black,
				e.MarginBounds.Left+(e.MarginBounds.Width-e.Graphics.MeasureString(pageInfo,m_sheet.Font,e.MarginBounds.Width).Width)/2,
				e.MarginBounds.Bottom+31);
		}

		/// <summary>
		/// Draws one field's label and value; y is the page's vertical offset and posOfItem
		/// receives the item's bottom. Returns false when the field must move to a new page or when
		/// its text overflowed into m_mutilPrints.
		/// </summary>
		private bool DrawEditItem(System.Drawing.Printing.PrintPageEventArgs e,int index,int x,ref int y,int w,Font f,Brush sb,ref int heightOfItem,ref int posOfItem
			,MutiPrintEdit mpe)
		{
			int ex=0;
			int ey=0;
			int ew=0;
			int eh=0;
			int printLen=0;
			bool needMutiPage=false;
			Size strBound=Size.Empty;
			Graphics gp=e.Graphics;
			Rectangle bound=Rectangle.Empty;
			DataLabel lab=m_sheet.Lab[index];
			BottomBorderRoot txt=m_sheet.dataControls[index];
			StringFormatFlags prevStrFormat=m_stringFormat.FormatFlags;
			string editValue=txt.Text;

			strBound=gp.MeasureString(lab.Text+"1",f).ToSize();
			//绘制标签
			ex=lab.Left-lab.AlignMargin;
			// A label at the left edge of the field area is pulled further left by the entity
			// spacing.
			ex-=ex==m_sheet.LeftMargin+(m_sheet.ShadowVisible?m_sheet.Body.ShadowMargin:0)?m_sheet.HorEntityControlSpace:0;
			// Scales the screen x to the page; for example, an offset of 300 in a 600-pixel form
			// on a 700-pixel page gives x+350.
			ex=x+(int)(((ex-m_sheet.LeftMargin)*1.0f/w)*e.MarginBounds.Width+0.5f);
			// Vertical position keeps the form's layout, offset by the page cursor y.
			ey=y+lab.Top-m_sheet.TopMargin;
			bound=new Rectangle(new Point(ex,ey),new Size(lab.AlignWidth,20));

			if(mpe!=null)
			{
				// A continuation prints only the text after the characters already printed.
				editValue=editValue.Substring(mpe.PrintPos);
			}

			// A field docked to fill takes the whole margin width and work area height instead of
			// its scaled screen size.
			if(txt.Dock==DockStyle.Fill)
			{
				ex=x;
				ey=y;
				ew=e.MarginBounds.Width+8;
				eh=m_workBottom-m_workTop;
				int charLen=editValue.Length;
				if(charLen>0)
				{
					m_stringFormat.FormatFlags=StringFormatFlags.MeasureTrailingSpaces;
					// printLen receives how many characters fit in the box; fewer than the text
					// length means the rest goes to the next page.
					strBound=gp.MeasureString(editValue,f,new SizeF(ew,eh),m_stringFormat,out printLen,out int lin).ToSize();
					if(printLen<charLen)
					{
						needMutiPage=true;
						editValue=editValue.Substring(0,printLen);
						if(mpe==null)
						{
							mpe=new MutiPrintEdit();
							mpe.LabX=bound.X;
							mpe.LabWidth=bound.Width;
							m_mutilPrints.Add(mpe);
							// Moving the index past this field makes the main loop resume after it
							// once the overflow is printed.
							m_currentIndex=index+1;
						}	
						mpe.EditX=ex;
						mpe.EditWidth=ew;
						mpe.EditHeight=eh;
						mpe.PrintedHeight=strBound.Height;
						mpe.PrintPos+=printLen;
						mpe.PrintLen=printLen;		
						mpe.Index=index;
					}
					else
					{
						// A continuation whose remaining text now fits is removed, ending its
						// overflow.
						if(mpe!=null)
						{
							m_mutilPrints.Remove(mpe);
						}
					}
				}

				// The label is printed also when the field is empty.
				m_stringFormat.FormatFlags=StringFormatFlags.NoWrap;
				m_stringFormat.LineAlignment=StringAlignment.Center;
				gp.DrawString(lab.Text,f,sb,bound,m_stringFormat);
				m_stringFormat.LineAlignment=StringAlignment.Near;

				m_stringFormat.FormatFlags=prevStrFormat|StringFormatFlags.MeasureTrailingSpaces|StringFormatFlags.NoClip;
				gp.DrawString(editValue,m_sheet.Font,sb,new Rectangle(new Point(ex,ey+STRING_DRAWING_TOP_MARGIN),new Size(ew,eh)),m_stringFormat);

				heightOfItem=eh;
				// For a new item the bottom is the box bottom; a continuation reports its top.
				posOfItem=ey+(mpe==null?eh:0);
			}
			else
			{
				//绘制文本框
				int tx=x + (int)(((txt.Left-m_sheet.LeftMargin)*1.0f/w)*e.MarginBounds.Width+0.5f);
				// The value box starts right after the label's aligned width and the
				// label-to-field spacing.
				ex=ex+lab.AlignWidth+m_sheet.HorLabelControlSpace;
				ey=y+(txt.Top-m_sheet.TopMargin)-1;
				// The scaled field width plus the gap between the scaled field left and the box
				// start, so the box ends where the scaled field ends.
				ew=(int)((txt.Width*1.0f/w)*e.MarginBounds.Width+0.5f)+(tx-ex);
				// Full-width fields wrap their text and grow as needed, unlike other fields which
				// keep their screen height.
				if(lab.ColPercent==100)
				{
					m_stringFormat.FormatFlags=StringFormatFlags.MeasureTrailingSpaces;
					strBound=new Size(ew,m_workBottom-ey);
					strBound=gp.MeasureString(editValue,f,strBound,m_stringFormat,out printLen,out int lin).ToSize();
					eh=strBound.Height-txt.Height;
					// Text taller than the control pushes everything below it down by the excess.
					y+=(eh>0?eh:0);
					// The control height is kept when the text fits inside it on a fresh item with
					// room left; otherwise the measured text height is used.
					eh=eh<0 && mpe==null && m_workBottom>ey+txt.Height?txt.Height:strBound.Height;

					// An item other than the first must fit above the work bottom and leave at
					// least 40 pixels, or it moves whole to a new page.
					if(posOfItem>0 && (posOfItem-m_prePrintHeight+eh+m_sheet.BottomMargin>m_workBottom || m_workBottom-ey-txt.Height<40))
					{
						return false;
					}

					int charLen=editValue.Length;
					if(printLen<charLen)
					{
						needMutiPage=true;
						editValue=editValue.Substring(0,printLen);
						if(mpe==null)
						{
							mpe=new MutiPrintEdit();
							mpe.LabX=bound.X;
							mpe.LabWidth=bound.Width;
							m_mutilPrints.Add(mpe);
							m_currentIndex=index+1;
						}
                        mpe.EditX = ex;
                        mpe.EditWidth = ew;
                        mpe.EditHeight = txt.Height;
                        mpe.PrintedHeight = strBound.Height;
                        mpe.PrintPos += printLen;
                        mpe.PrintLen = printLen;
                        mpe.Index = index;
                    }
                    else
                    {
                        if (mpe != null)
                        {
                            m_mutilPrints.Remove(mpe);
                        }
                    }
				}
				else
				{
					strBound=gp.MeasureString(txt.Text,f).ToSize();
					eh=txt.Height;

					// Fields that don't wrap move whole to a new page when they cross the work
					// bottom.
					if(posOfItem>0 && posOfItem-m_prePrintHeight+eh+m_sheet.BottomMargin>m_workBottom)
					{
						// A box 20 pixels high or less is single-line and is never split.
						if(eh<=20)
						{
							return false;
						}
						else
						{
							// A taller box is split: only the characters that fit in its box size
							// are printed here.
							m_stringFormat.FormatFlags=StringFormatFlags.MeasureTrailingSpaces;
							strBound=new Size(ew,eh);
							strBound=gp.MeasureString(editValue,f,strBound,m_stringFormat,out printLen,out int lin).ToSize();
							editValue=editValue.Substring(0,printLen);

							if(mpe==null)
							{
								mpe=new MutiPrintEdit();
								mpe.LabX=bound.X;
								mpe.LabWidth=bound.Width;
								m_mutilPrints.Add(mpe);
								m_currentIndex=index+1;
							}
							mpe.EditX=ex;
							mpe.EditWidth=ew;
							mpe.EditHeight=txt.Height;
							mpe.PrintedHeight=strBound.Height;
							mpe.PrintPos+=printLen;
							mpe.PrintLen=printLen;		
							mpe.Index=index;
							needMutiPage=true;
						}
					}
					else
					{
						if(mpe!=null)
						{
							m_mutilPrints.Remove(mpe);
						}
					}
				}

				m_stringFormat.FormatFlags=StringFormatFlags.NoWrap;
				m_stringFormat.LineAlignment=StringAlignment.Center;
				gp.DrawString(lab.Text,f,sb,bound,m_stringFormat);
				m_stringFormat.LineAlignment=StringAlignment.Near;
				m_stringFormat.Trimming=StringTrimming.EllipsisCharacter;
				
				m_stringFormat.FormatFlags=prevStrFormat|StringFormatFlags.MeasureTrailingSpaces|StringFormatFlags.NoClip;

				// Fields with an empty or blank Value are drawn as an empty bordered box.
				if (txt.Value.Trim() != "")
				{
                    gp.DrawString(txt.Text, m_sheet.Font, sb, new Rectangle(new Point(ex, ey + STRING_DRAWING_TOP_MARGIN),
                        new Size(ew, eh + 5)), m_stringFormat);
                    //当打印字偏长的项目时，需要换行。
                    //编辑器默认为单行编辑，绘制高度均为20px，而打印时则以当前实际绘制最大高度为准。
                    //故：当字符处在换行最后阶段时，高度将始终等于单行编辑框高度20px
                    //解决方法：对于单行编辑框进行一定的补偿。补偿值定为5px。
                }
                using (Pen borderPen = new Pen(m_sheet.ForeColor))
				{
					bound=txt.ClientRectangle;
					bound.X=ex;
					bound.Y=ey;
					bound.Width=ew;
					bound.Height=eh;
					gp.DrawRectangle(borderPen,bound);
				}

				heightOfItem=eh;
				// Bottom is taken from the field's form position rather than the drawn box, so
				// later items keep the form's layout.
				posOfItem=m_workTop+(txt.Top-m_sheet.TopMargin)-1+(mpe==null?txt.Height:0);
			}

			return !needMutiPage;
		}

		/// <summary>
		/// Prints the remaining text of every overflowed field, then sets y to where new fields
		/// should start.
		/// </summary>
		private void DrawMutiPageItem(System.Drawing.Printing.PrintPageEventArgs e,int x,ref int y,int w,ref int yc,Font f,Brush sb)
		{
			int heightOfItem=0;
			int posOfItem=y;

			if(m_mutilPrints==null)
			{
				m_mutilPrints=new ArrayList();
			}

			for(int i=0;i<m_mutilPrints.Count;i++)
			{
				MutiPrintEdit mpe=m_mutilPrints[i] as MutiPrintEdit;
				// Each continuation starts one spacing below the page's top cursor.
				posOfItem=y+m_sheet.VerControlSpace+1;
				if(DrawEditItem(e,mpe.Index,x,ref posOfItem,w,f,sb,ref heightOfItem,ref yc,mpe))
				{
					// A finished continuation was removed from the list, so the index steps back
					// to avoid skipping the next entry.
					i--;
				}

				if(m_currentIndex<m_sheet.dataControls.Length)
				{
					// Checks whether the continued field lies to the left of the next field and
					// does not end above its top.
					bool outofHor=m_sheet[mpe.Index].Right<m_sheet[m_currentIndex].Left
						&&!(m_sheet[mpe.Index].Bottom<m_sheet[m_currentIndex].Top);
					if(!outofHor)
					{
						// Unless that holds, later fields start below the continued item's height.
						posOfItem=y+heightOfItem;
					}
				}
			}

			y=posOfItem;
		}

		#region========公共方法++++++++++

		/// <summary>
		/// Company name for the header, read from TEnvironment.AppRegistryClass; any exception
		/// there yields an empty string.
		/// </summary>
		private string UserCompany
		{
			get
			{
				TEnvironment.AppRegistry appRegistry=null;
				try
				{
					appRegistry=new TEnvironment.AppRegistryClass();
					return appRegistry.RunCompanyName;
				}
				catch{}
				finally
				{
					appRegistry=null;
				}
				return "";
			}
		}

		public static void Print(Editor sheet,bool showSetDialog)
		{
			SheetPrint sp=null;
			try
			{
				sp=new SheetPrint(sheet);
				if(showSetDialog)
				{
					PrintDialog pdlg=new PrintDialog();
					// The setup dialog edits the document's own PrinterSettings, so the chosen
					// printer applies to the preview and print.
					pdlg.PrinterSettings=sp.PrintDocument.PrinterSettings;
					// Cancelling ends the call without a preview; the finally block still disposes
					// the instance.
					if(pdlg.ShowDialog()==DialogResult.Cancel)return;
				}
				sp.Print();
			}
			catch(Exception ex)
			{
				throw new Exception("打印",ex);
			}
			finally
			{
				if(sp!=null)
				{
					sp.Dispose();
				}
				sp=null;
			}
		}

		/// <summary>
		/// Same as the two-argument overload without the printer setup dialog.
		/// </summary>
		public static void Print(Editor sheet)
		{
			SheetPrint sp=null;
			try
			{
				sp=new SheetPrint(sheet);
				sp.Print();
			}
			catch(Exception ex)
			{
				throw new Exception("打印",ex);
			}
			finally
			{
				if(sp!=null)
				{
					sp.Dispose();
				}
				sp=null;
			}
		}

		#endregion=======公共方法----------

		#region======公共属性++++++++++
		public PrintDocument PrintDocument
		{
			get
			{
				return m_pDocument;
			}
		}

        #endregion=====公共属性----------



        #region IDisposable 成员

        /// <summary>
        /// Releases the string format and print document; after this the instance can't print
        /// again.
        /// </summary>
        public void Dispose()
        {
            if (m_stringFormat != null)
            {
                m_stringFormat.Dispose();
            }
            if (m_pDocument != null)
            {
                m_pDocument.Dispose();
            }
            m_stringFormat = null;
            m_pDocument = null;
        }

        #endregion
    }
}
