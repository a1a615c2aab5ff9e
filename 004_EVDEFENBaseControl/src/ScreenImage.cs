/*
 * Copies a block the size of size from a window's device context, starting at location within that
 * window, into a new bitmap and returns it undisposed to the caller.
 */
using System;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// ScreenImage 截取窗体图象类。
	/// </summary>
	public sealed class ScreenImage
	{
		/// <summary>
		/// Passed to BitBlt as its raster-operation code.
		/// </summary>
		private static int SRCCOPY = 13369376; 
		/// <summary>
		/// 截取窗体图象。
		/// </summary>
		/// <param name="windowHandle">窗体句柄</param>
		/// <param name="location">窗体矩形对象</param>
		/// <param name="size">窗体大小</param>
		/// <returns>窗体图象</returns>
		public static Image GetScreenshot( IntPtr windowHandle,Point location,Size size)
		{  
			Image img = new Bitmap(size.Width,size.Height);
            using(Graphics g = Graphics.FromImage(img))
            {
                IntPtr dc1 = g.GetHdc(); 
                IntPtr dc2 = Win32.GetWindowDC(windowHandle);
                Win32.BitBlt(dc1, 0, 0, size.Width, size.Height, dc2,  location.X,  location.Y, SRCCOPY);
               Win32.ReleaseDC(windowHandle, dc2); 
               // The GDI+ device context is released before the Graphics is disposed, as GetHdc
               // requires.
               g.ReleaseHdc(dc1); 
            }
			return img;
		}
	}
}
