using System;
using System.Runtime.InteropServices;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// Win32 API 调用
	/// </summary>
	public sealed class Win32
	{
		private Win32()
		{
		}

		/// <summary>
		/// 是否运行在 Mono 上
		/// </summary>
		internal static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

		/// <summary>
		/// 取得窗体(含非客户区)的设备上下文
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hwnd);

		/// <summary>
		/// 释放设备上下文
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		/// <summary>
		/// 位块传送
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
	}
}
