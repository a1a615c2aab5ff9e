/*
 * Shapes a form or control to a bitmap's visible pixels. The colour at pixel (0,0) counts as
 * background, and each row's runs of other colours become 1-pixel-high rectangles in a path that
 * becomes the control's Region. Draw keeps the control's size, and DrawBitmap first resizes the
 * control to the bitmap. Forms receive only the region, while other controls also get the bitmap
 * as BackgroundImage.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// OpacityShap 透明外形类。
	/// </summary>
	public class OpacityShap
	{
		/// <summary>
		/// 在一个控件上绘制。
		/// </summary>
		/// <param name="control"></param>
		/// <param name="bitmap"></param>
		public static void Draw(Control control,Bitmap bitmap)
		{
			// Null arguments return silently and leave the control unchanged.
			if(control==null || bitmap==null)return;
			GraphicsPath path;
			if(control is Form)
			{
				Form form = (Form)control;
				path = ShapControl(bitmap);
				form.Region = new System.Drawing.Region(path);
			}
			else
			{
				control.BackgroundImage = bitmap;
				path = ShapControl(bitmap);
				control.Region = new System.Drawing.Region(path);
			}
		}
		/// <summary>
		/// 在一个控件上绘制,同时设置为控件大小。
		/// </summary>
		/// <param name="control"></param>
		/// <param name="bitmap"></param>
		public static void DrawBitmap(Control control,Bitmap bitmap)
		{
			if(control==null || bitmap==null)return;
			control.Width = bitmap.Width;
			control.Height = bitmap.Height;
			GraphicsPath path;
			if(control is Form)
			{
				Form form = (Form)control;
				path = ShapControl(bitmap);
				form.Region = new System.Drawing.Region(path);
			}
			else
			{
				control.BackgroundImage = bitmap;
				path = ShapControl(bitmap);
				control.Region = new System.Drawing.Region(path);
			}
		}
		/// <summary>
		/// 取出图形的有效区域生成外形路径。
		/// </summary>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		static private GraphicsPath ShapControl(Bitmap bitmap)
		{
			GraphicsPath gp = new GraphicsPath();
			// Example row B X X B X, with B the corner colour, yields rectangles (1,i,2,1) and
			// (4,i,1,1).
			Color backColor = bitmap.GetPixel(0,0);

			int runStart=0;
			for(int i=0;i<bitmap.Height;i++)
			{
				runStart=0;
				for(int j=0;j<bitmap.Width;j++)
				{
					if(bitmap.GetPixel(j,i)!=backColor)
					{
						runStart=j;     
						int k = runStart;
						for(;k<bitmap.Width;k++)
						{
							if(bitmap.GetPixel(k,i)==backColor)
								break;
						}
						gp.AddRectangle(new Rectangle(runStart,i,k-runStart,1));
						// Jumping to k lets the loop's j++ skip the background pixel that ended
						// the run.
						j=k;
					}
				}

			}
			return gp;
		}
	}
}
