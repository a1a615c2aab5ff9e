/*
 * A Label that, while Gradient is true, paints its whole client area with a linear gradient from
 * StartColor to EndColor at Angle degrees, then draws Text itself. Each alignment measures Text
 * plus a '1', places a box of that size at a corner, an edge midpoint or the centre, and draws the
 * text into it with ellipsis trimming. Every property setter invalidates only when the value
 * really changes. Turning Gradient off clears UserPaint and hands painting back to Label.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace EVDEFEN.BaseControl
{
	/// <summary>
     /// GradientLabel 按窗口颜色渐变设置的标签控件。
	/// </summary>
    public class GradientLabel : Label
	{
        #region Member Variables
        /// <summary>
        /// Both colours start as Color.Empty until set, and the gradient is built from them as they
        /// stand.
        /// </summary>
        private System.Drawing.Color m_endColor;
		private bool m_gradient = true;
        private float m_angle = 0;
        private System.Drawing.Color m_startColor;
        #endregion

        #region Properties
        [Category("背景"), Browsable(true), DefaultValue(true), Description("是否显示渐进背景")]
		public bool Gradient
		{
			get{return m_gradient;}
			set
			{
                if (m_gradient != value)
				{
					m_gradient = value;
					// UserPaint follows Gradient, so the control paints itself only while the
					// gradient is on; Invalidate repaints under the new mode.
					SetStyle(ControlStyles.UserPaint, value);
					Invalidate();
				}
			}
		}

        [Category("背景"), Browsable(true), DefaultValue("Color.Empty"), Description("获取或设置渐进背景色的结束颜色")]
        public System.Drawing.Color EndColor
		{
			get{return m_endColor;}
			set
			{
                if (m_endColor != value)
				{
					m_endColor = value;
					Invalidate();
				}
			}
		}

        [Category("背景"), Browsable(true), DefaultValue("Color.Empty"), Description("获取或设置渐进背景色的开始颜色")]
        public System.Drawing.Color StartColor
		{
			get{return m_startColor;}
			set
			{
                if (m_startColor != value)
				{
					m_startColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
        /// 获取或设置窗体背景颜色渐进的变化角度,以x轴顺时针计算。
		/// </summary>
		[Category("背景"), Browsable(true), DefaultValue(0), Description("获取或设置窗体背景颜色渐进的变化角度,以x轴顺时针计算")]
		public float Angle
		{
			get{return m_angle;}
			set
			{
                // Exact float comparison: any change, however small, triggers a repaint.
                if (m_angle != value)
				{
					m_angle = value;
					Invalidate();
				}
			}
		}
        #endregion
        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        public GradientLabel():base()
		{
            // Matches the default of Gradient being true, so the first paint already goes through
            // the custom path.
            SetStyle(ControlStyles.UserPaint,true);
		}

        #endregion
        #region 绘制
        protected override void OnPaint(PaintEventArgs e)
		{
			// With the gradient off, Label does all painting, including background and text.
			if (!m_gradient)
			{
				base.OnPaint(e);
				return;
			}

			// 绘制渐进背景
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle,this.m_startColor,this.m_endColor, m_angle))
			{
				// The fill covers the full control, so the text drawn below sits on the gradient
				// rather than on BackColor.
				e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
			}

            using (StringFormat drawFormat = new StringFormat())
            {
                Graphics g = e.Graphics;
                drawFormat.Trimming = StringTrimming.EllipsisCharacter;
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                        {
                            drawFormat.Alignment = StringAlignment.Near;
                            drawFormat.LineAlignment = StringAlignment.Near;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(Text + "1", this.Font).ToSize();
                                // A 1-pixel inset from the top-left corner.
                                Point Pos = new Point(1, 1);

                                g.DrawString(Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.MiddleLeft:
                        {
                            drawFormat.Alignment = StringAlignment.Near;
                            drawFormat.LineAlignment = StringAlignment.Near;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Integer centring: Height 30 and text height 14 give y = 8.
                                Point Pos = new Point(1, (Height - textsize.Height) / 2);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.BottomLeft:
                        {
                            drawFormat.Alignment = StringAlignment.Near;
                            drawFormat.LineAlignment = StringAlignment.Near;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {
                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                Point Pos = new Point(1, Height - textsize.Height);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.MiddleRight:
                        {
                            drawFormat.Alignment = StringAlignment.Far;
                            // Far alignment inside a box exactly the text's size keeps the string
                            // flush with the box's right and bottom edges.
                            drawFormat.LineAlignment = StringAlignment.Far;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Example: Width 100, Height 30 and text 60x14 give (40, 8). A
                                // control narrower than the text gives a negative x, so the start
                                // of the text is cut off on the left.
                                Point Pos = new Point(Width - textsize.Width, (Height - textsize.Height) / 2);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.TopRight:
                        {
                            drawFormat.Alignment = StringAlignment.Far;
                            drawFormat.LineAlignment = StringAlignment.Far;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {
                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Top-right keeps the 1-pixel inset only at the top; the right
                                // edge is flush.
                                Point Pos = new Point(Width - textsize.Width, 1);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }

                        }
                        break;
                    case ContentAlignment.BottomRight:
                        {
                            drawFormat.Alignment = StringAlignment.Far;
                            drawFormat.LineAlignment = StringAlignment.Far;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Bottom-right has no inset and sits flush against both edges.
                                Point Pos = new Point(Width - textsize.Width, Height - textsize.Height);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.MiddleCenter:
                        {
                            drawFormat.Alignment = StringAlignment.Center;
                            drawFormat.LineAlignment = StringAlignment.Center;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Example: Width 100, Height 30 and text 60x14 give (20, 8).
                                Point Pos = new Point((Width - textsize.Width) / 2, (Height - textsize.Height) / 2);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.TopCenter:
                        {
                            drawFormat.Alignment = StringAlignment.Center;
                            // In a box exactly one line high, vertical centring places the text
                            // the same way as Near would.
                            drawFormat.LineAlignment = StringAlignment.Center;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                Point Pos = new Point((Width - textsize.Width) / 2, 1);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    case ContentAlignment.BottomCenter:
                        {
                            drawFormat.Alignment = StringAlignment.Center;
                            drawFormat.LineAlignment = StringAlignment.Center;
                            using (SolidBrush drawBrush = new SolidBrush(this.ForeColor))
                            {

                                //测量
                                Size textsize = g.MeasureString(this.Text + "1", this.Font).ToSize();
                                // Horizontally centred like the middle case, with the box's bottom
                                // on the control's bottom edge.
                                Point Pos = new Point((Width - textsize.Width) / 2, Height - textsize.Height);

                                g.DrawString(this.Text, this.Font, drawBrush, new Rectangle(Pos, textsize), drawFormat);

                            }
                        }
                        break;
                    default:
                        base.OnPaint(e);
                        break;


                }
            }

		}
		#endregion
	}
}
