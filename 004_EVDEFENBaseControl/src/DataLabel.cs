/*
 * DataLabel is a transparent Label that sizes its own width to its text. It keeps AlignMargin, the
 * horizontal offset that right-aligns it inside a column of fixed width. AlignLenth measures a run
 * of wide characters to set that column width. AlignWidth, LabelAlign and every size change
 * recompute the margin as column width minus label width for the three Right alignments, and set
 * it to zero otherwise. The Text setter changes Width, which raises SizeChanged, so the margin
 * follows the text. LocationAt then places the label from a column x, or from a row origin and
 * height.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// DataLabel 数据标签类。
	/// </summary>
	public class DataLabel : Label
	{
		/// <summary>对其长度。</summary>
		private int m_alignLength = 0;
		/// <summary>
		/// Defaults to LeftTop, so AlignMargin stays 0 until a Right alignment is set.
		/// </summary>
		private LabelAlign m_labAlign = EVDEFEN.BaseControl.LabelAlign.LeftTop;
		/// <summary>
		/// Row, column and width slots set by callers; no code in this class reads them.
		/// </summary>
		public int RowIndex = 0;
		public int RowNumber = 1;
        public int ColIndex = 0;
        public int Position = 0;
        public int ColPercent = 0;
		public int WidthPercent = 0;
		public int CaptionLength = 0;
		/// <summary>对齐宽度。</summary>
		private int m_alignWidth = 0;
		/// <summary>对齐边距。</summary>
		public int AlignMargin = 0;
		public DataLabel()
		{
			// The style must be enabled before BackColor is set to Transparent, or Control rejects
			// that colour with an exception.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = System.Drawing.Color.Transparent;
			// Hooked before Height is set, so that first size change already recomputes
			// AlignMargin.
			this.SizeChanged += new EventHandler(DataLabel_SizeChanged);
            this.Height = 16;
        }
		/// <summary>
		/// 对齐宽度。
		/// </summary>
		public int AlignWidth
		{
			get{return m_alignWidth;}
			set
			{
				m_alignWidth = value;
				switch(m_labAlign)
				{
					case(EVDEFEN.BaseControl.LabelAlign.RightMiddle):
					case(EVDEFEN.BaseControl.LabelAlign.RightTop):
					case(EVDEFEN.BaseControl.LabelAlign.RightBottom):
						// Example: a column 120 wide and a label 80 wide give AlignMargin 40, so
						// LocationAt puts the right edge at x+120. A label wider than its column
						// gives a negative margin.
						AlignMargin = m_alignWidth - this.Width;
						break;
					default:
						AlignMargin = 0;
						break;
				}
			}
		}
		public int AlignLenth
		{
			get{return m_alignLength;}
			set
			{
				m_alignLength = value;
				if(value==0)
				{
					m_alignWidth = 0;
				}
				else
				{
					//判断元素是否放的下去。
					using(Bitmap b = new Bitmap(1,1)) using(Graphics g = Graphics.FromImage(b))
					{
						// Builds value wide characters plus a '1' (value 3 gives "一一一1") and
						// measures it with the label font on a throwaway 1x1 bitmap. The trailing
						// '1' matches the one the Text setter adds, so column and label widths
						// carry the same slack.
						System.Text.StringBuilder s = new System.Text.StringBuilder(value+1);
						for(int i=0;i<value;i++)
							s.Append('一');
						s.Append('1');
						Size size = g.MeasureString(s.ToString(),this.Font).ToSize();//预算大小
						m_alignWidth = size.Width;
						switch(m_labAlign)
						{
							case(EVDEFEN.BaseControl.LabelAlign.RightMiddle):
							case(EVDEFEN.BaseControl.LabelAlign.RightTop):
							case(EVDEFEN.BaseControl.LabelAlign.RightBottom):
								AlignMargin = m_alignWidth - this.Width;
								break;
							default:
								AlignMargin = 0;
								break;
						}
					}
				}
			}
		}
		public LabelAlign LabelAlign
		{
			get{return m_labAlign;}
			set
			{
				if(m_labAlign != value)
				{
					m_labAlign = value;
					switch(m_labAlign)
					{
						case(EVDEFEN.BaseControl.LabelAlign.RightMiddle):
						case(EVDEFEN.BaseControl.LabelAlign.RightTop):
						case(EVDEFEN.BaseControl.LabelAlign.RightBottom):
							AlignMargin = m_alignWidth - this.Width;
							break;
						default:
							AlignMargin = 0;
							break;
					}
				}
			}
		}
		/// <summary>
		/// 变化大小。
		/// </summary>
		private void DataLabel_SizeChanged(object sender, System.EventArgs e)
		{
			switch(m_labAlign)
			{
				case(EVDEFEN.BaseControl.LabelAlign.RightMiddle):
				case(EVDEFEN.BaseControl.LabelAlign.RightTop):
				case(EVDEFEN.BaseControl.LabelAlign.RightBottom):
					AlignMargin = m_alignWidth - this.Width;
					break;
				default:
					AlignMargin = 0;
					break;
			}
		}
		/// <summary>
		/// 标签内容
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{

				base.Text = value;
				if(value=="")
				{
					this.Width=0;
				}
				else
				{					
					using(Bitmap b = new Bitmap(1,1)) using(Graphics g = Graphics.FromImage(b))
					{
						// A '1' is appended before measuring, so the width leaves one extra
						// character of room; null text measures as just "1".
						Size size = g.MeasureString(value+"1",this.Font).ToSize();//预算大小
						this.Width = size.Width;
					}

				}
			}
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			using(StringFormat drawFormat = new StringFormat())
			{
				Graphics g = e.Graphics;
				drawFormat.Trimming = StringTrimming.EllipsisCharacter;
				
					switch(TextAlign)
					{
						case ContentAlignment.BottomLeft:
							base.OnPaint (e);
							break;
						case ContentAlignment.BottomRight:
						{
							this.SetStyle(ControlStyles.UserPaint, true);
							drawFormat.Alignment=StringAlignment.Far;
							drawFormat.LineAlignment=StringAlignment.Far;
							SolidBrush drawBrush = new SolidBrush(this.ForeColor);
							try
							{
								//测量
								Size textsize = g.MeasureString(this.Text+"1",this.Font).ToSize();
								// Anchors a box the size of the measured text to the bottom-right
								// corner, 3 pixels lower; e.g. Width 80, Height 16 and text 60x14
								// give (20, 5).
								Point Pos = new Point(this.Width-textsize.Width,this.Height-textsize.Height+3);
								
								g.DrawString(this.Text,this.Font,drawBrush,new Rectangle(Pos,textsize),drawFormat);
								
							}
							finally
							{
								drawBrush.Dispose();
							}

						}
							break;

						default:
							base.OnPaint (e);
							break;

	
					}

			}

		}
		/// <summary>
		/// 定位。根据对齐属性设置自身位置。
		/// </summary>
		/// <param name="x"></param>
		public void LocationAt(int x)
		{
			// Switches on the enum name; a value outside these six names leaves Left unchanged.
			switch(m_labAlign.ToString())
			{
				case "LeftTop":
				case "LeftMiddle":
				case "LeftBottom":
					base.Left = x;
					break;
				case "RightTop":
				case "RightBottom":
				case "RightMiddle":
					base.Left = x+AlignMargin;
					break;
			}
		}
		/// <summary>
		/// 定位在一个准确的位置上。
		/// </summary>
		/// <param name="p">位置</param>
		/// <param name="height">高度</param>
		public void LocationAt(Point p,int height)
		{
			switch(m_labAlign.ToString())
			{
				case "LeftTop":
					base.Location = p;
					break;
				case "RightTop":
					base.Left = p.X+AlignMargin;
					base.Top = p.Y;
					break;
				case "LeftMiddle":
					base.Left = p.X;
					// Integer halves centre the label in the row: p.Y 10, height 30 and Height 16
					// give Top 10+15-8 = 17, and the bottom cases give 10+30-16 = 24.
					base.Top = p.Y+height/2-this.Height/2;
					break;
				case "RightMiddle":
					base.Left = p.X+AlignMargin;
					base.Top = p.Y+height/2-this.Height/2;
					break;
				case "LeftBottom":
					base.Left = p.X;
					base.Top = p.Y+height-this.Height;
					break;
				case "RightBottom":
					base.Left = p.X+AlignMargin;
					base.Top = p.Y+height-this.Height;
					break;
			}
		}

	}
}
