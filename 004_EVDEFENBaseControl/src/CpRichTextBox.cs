using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// Summary description for CpRichTextBox.
	/// </summary>
	public class CpRichTextBox : RichTextBox
	{
		[DllImport( "kernel32.dll", CharSet = CharSet.Auto )]
		private static extern IntPtr LoadLibrary( string lpFileName );

		static IntPtr moduleHandle = IntPtr.Zero;

		protected override CreateParams CreateParams
		{
			get
			{
				// The library is loaded once per process, and the handle is shared by all
				// instances. If loading fails, the standard class is used.
				// Mono 上没有 msftedit.dll (LoadLibrary 会抛出异常), 用标准的编辑框
				if ( Win32.IsMono ) return base.CreateParams;
				if ( moduleHandle == IntPtr.Zero )
				{
					// RichEdit ver 4.1
					moduleHandle = LoadLibrary( "msftedit.dll" );
					if ( moduleHandle == IntPtr.Zero )
					{
						//失败，用之前的版本？（因为暂时没有更早的版本的测试环境）
						return base.CreateParams;
					}
				}

				//创建一个一个RichEdit4.1
				CreateParams cp = base.CreateParams;
				// RICHEDIT50W is the window class that msftedit.dll registers.
				cp.ClassName = "RICHEDIT50W";
				//我们只要用RichEdit4.1提供的Unicode支持，
				//所以，不用检测这是4.1了。
				//使RichEdit可以接受文件
				cp.ExStyle |= 0x10;
				// WS_EX_ACCEPTFILES
				return cp;

			}
		}
	}
}
