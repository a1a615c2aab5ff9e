/*
 * A TextBox whose native control always stays multi-line, while its own Multiline flag decides
 * whether it behaves as a single-line box. In single-line mode, WndProc intercepts Enter, cut,
 * copy and paste, and the Text setter filters assignments, so that nothing past the first line
 * break reaches the text or the clipboard. CreateParams tries the RICHEDIT50W window class from
 * msftedit.dll, loading the library once per process. It falls back to the base parameters on Mono
 * or when loading fails. Every key release raises TextChanged.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// 支持缺省快捷键的单行/多行编辑控件
	/// </summary>
	public class CpTextBox : TextBox
	{
		private bool m_multiLine;

		static IntPtr moduleHandle = IntPtr.Zero;

		[DllImport( "kernel32.dll", CharSet = CharSet.Auto )]
		private static extern IntPtr LoadLibrary( string lpFileName );

		/// <summary>
		/// The flag is kept in m_multiLine and is never passed to the base, so the native box stays
		/// multi-line as the constructor set it. Switching the flag on turns word wrap on;
		/// switching it off ties the fixed-height style to AutoSize.
		/// </summary>
		public override bool Multiline
		{
			get
			{
				return m_multiLine;
			}
			set
			{
				m_multiLine = value;
				if ( value )
					WordWrap = true;
				else
					SetStyle( ControlStyles.FixedHeight, AutoSize );
				OnMultilineChanged( EventArgs.Empty );
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if ( m_multiLine )
					base.Text = value;
				else if ( value == null )
					base.Text = value;
				else
				{
					// In single-line mode, only the text before the first line break is kept, with
					// a '\r' just before it dropped, so "ab\r\ncd" becomes "ab".
					int n = value.IndexOf( '\n' );
					if ( n != -1 )
					{
						if ( n > 0 && value[n - 1] == '\r' )
							n--;
						base.Text = value.Substring( 0, n );
					}
					else
						base.Text = value;
				}
			}
		}

		public CpTextBox()
		{
			m_multiLine = false;
			SetStyle( ControlStyles.ResizeRedraw, true );
			base.Multiline = true;
			// Always single line
			WordWrap = false;
		}

		protected override CreateParams CreateParams
		{
			get
			{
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
				cp.ClassName = "RICHEDIT50W";
				//我们只要用RichEdit4.1提供的Unicode支持，
				//所以，不用检测这是4.1了。
				//使RichEdit可以接受文件
				cp.ExStyle |= 0x10;
				// WS_EX_ACCEPTFILES
				return cp;
			}
		}
		protected override void WndProc( ref Message m )
		{
			switch ( m.Msg )
			{
				// Raises TextChanged on every key release; the message then still goes on to the
				// base.
				case ( ( int ) Msgs.WM_KEYUP ):
					{
						OnTextChanged( new EventArgs() );
						break;
					}
				case ( ( int ) Msgs.WM_CUT ):
					if ( !m_multiLine )
					{
						WmCut();
						return;
					}
					else
						break;
				case ( ( int ) Msgs.WM_COPY ):
					if ( !m_multiLine )
					{
						WmCopy();
						return;
					}
					else
						break;
				case ( ( int ) Msgs.WM_PASTE ):
					if ( !m_multiLine )
					{
						WmPaste();
						return;
					}
					else
						break;

				case ( ( int ) Msgs.WM_KEYDOWN ):
					// WmKeyDown returns true when it has handled the key, and the message then
					// never reaches the base control.
					if ( !m_multiLine && WmKeyDown( ref m ) )
						return;
					else
						break;
			}
			base.WndProc( ref m );
		}

		/// <summary>
		/// 捕获键盘事件
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		private bool WmKeyDown( ref Message m )
		{
			switch ( ( Keys ) ( int ) m.WParam )
			{
				// Enter is swallowed so that no line break is typed into a single-line box.
				case Keys.Enter:
					return true;
				case Keys.X: //ctrl-X
					// ModifierKeys tells whether Ctrl is held down (Mono has no user32 GetKeyState).
					if ( ( Control.ModifierKeys & Keys.Control ) != 0 && Text != null )
					{
						WmCut();
						return true;
					}
					else
						break;
				case Keys.C: //ctrl-C
					if ( ( Control.ModifierKeys & Keys.Control ) != 0 && Text != null )
					{
						WmCopy();
						return true;
					}
					else
						break;
				case Keys.V: //ctrl-V
					if ( ( Control.ModifierKeys & Keys.Control ) != 0 )
					{
						WmPaste();
						return true;
					}
					else
						break;
			}
			return false;
		}

		private void WmCut()
		{
			string text = Text;

			if ( text == null )
			{
				return;
			}
			// The selection end is clamped to the text length: text "hello" with SelectionStart 1
			// and SelectionLength 10 gives length 4 and copies "ello".
			int length = text.Length;
			int totalstart = SelectionStart;
			length = Math.Min( totalstart + SelectionLength, length );
			length -= totalstart;

			text = text.Substring( totalstart, length );
			int spot = text.IndexOf( '\n' );

			if ( spot > 0 && text[spot - 1] == '\r' )
			{
				spot--;
			}
			if ( spot != -1 )
			{
				text = text.Substring( 0, spot );
			}

			// The clipboard gets the selection even when ReadOnly is set; only the deletion below
			// is skipped.
			Clipboard.SetDataObject( text );

			if ( ReadOnly )
				return;

			SelectedText = "";
			SelectionStart = totalstart;
			SelectionLength = 0;
		}

		private void WmCopy()
		{
			string text = Text;

			if ( text == null )
			{
				return;
			}
			int length = text.Length;
			int totalstart = SelectionStart;
			length = Math.Min( totalstart + SelectionLength, length );
			length -= totalstart;
			text = text.Substring( totalstart, length );
			int spot = text.IndexOf( '\n' );

			if ( spot > 0 && text[spot - 1] == '\r' )
			{
				spot--;
			}
			if ( spot != -1 )
			{
				text = text.Substring( 0, spot );
			}

			Clipboard.SetDataObject( text );
		}

		private void WmPaste()
		{
			if ( ReadOnly )
				return;

			IDataObject data = Clipboard.GetDataObject();

			if ( data != null )
			{
				string text = ( string ) data.GetData( typeof( string ) );

				if ( text != null )
				{
					int totalstart = SelectionStart;
					int spot = text.IndexOf( '\n' );

					if ( spot > 0 && text[spot - 1] == '\r' )
					{
						spot--;
					}
					if ( spot != -1 )
					{
						text = text.Substring( 0, spot );
					}

					// The selected text is about to be replaced, so it counts as free room.
					// MaxLength 10, TextLength 8 and SelectionLength 3 leave room for 5
					// characters; a negative room truncates the paste to an empty string.
					int room = MaxLength - ( TextLength - SelectionLength );
					if ( text.Length > room )
						text = text.Substring( 0, Math.Max( room, 0 ) );

					SelectedText = text;
					SelectionStart = totalstart + text.Length;
					SelectionLength = 0;
					Focus();
				}
			}
		}
	}
}
