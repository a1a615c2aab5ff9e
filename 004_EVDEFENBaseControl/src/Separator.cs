/*
 * A Label that, when TextAlign is MiddleCenter, draws its own text centred horizontally; every
 * other alignment falls back to Label's painting.
 */
using System.Windows.Forms;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// Separator 菜单分割条。
	/// </summary>
	public class Separator:Label
	{
		public Separator()
		{
		}

		#region 绘制
		protected override void OnPaint(PaintEventArgs e)
		{
			using(StringFormat drawFormat = new StringFormat())
			{
				Graphics g = e.Graphics;
				drawFormat.Trimming = StringTrimming.EllipsisCharacter;
				switch(TextAlign)
				{
					case ContentAlignment.MiddleCenter:
					{
						this.SetStyle(ControlStyles.UserPaint, true);
						drawFormat.Alignment = StringAlignment.Center;
						drawFormat.LineAlignment = StringAlignment.Center;
						using(SolidBrush drawBrush = new SolidBrush(this.ForeColor))
						{
							//测量
							Size textsize = g.MeasureString(Text,Font).ToSize();
							// Unlike the other labels here, no '1' is appended before measuring.
							// Example: Width 100, Height 20 and text 40x12 put the box at (30, 7).
							Point Pos = new Point((Width-textsize.Width)/2, Height/2-3);
							
							g.DrawString(Text, Font, drawBrush,new Rectangle(Pos,textsize), drawFormat);
						}
					}
						break;
					default:
						base.OnPaint( e );
						break;
				}
			}

		}
		#endregion
	}
}
