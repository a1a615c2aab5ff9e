/*
 * Describes a non-editable grid column that also carries printing settings: print position and
 * length, overflow and multi-page flags, a width percentage, print type, colours, font and a print
 * option. The properties only store and return values; none of them changes the grid's on-screen
 * drawing. The static FontStyles helper splits a Font's combined style into its separate flags.
 */
using System.Drawing;

namespace EVDEFEN.Project.BaseControl
{
	public class DataGridPrintColumn: NoEditTextBoxColumn
	{
		public DataGridPrintColumn()
		{
		}

		public int PrintPos {
			get{return _PrintPos;}
			set{_PrintPos = value;}
		}
		public int PrintLen {
			get{return _PrintLen;}
			set{_PrintLen = value;}
		}
		public bool PrintOver {
			get{return _PrintOver;}
			set{_PrintOver = value;}
		}
		public bool MultiPage {
			get{return _MultiPage;}
			set{_MultiPage = value;}
		}
		public double WidthPercent {
			get{return _WidthPercent;}
			set 
			{
				if (_WidthPercent != value) {
					_WidthPercent= value;
				}
			}
		}
		public ColumnType PrintType {
			get{return _PrintType;}
			set{_PrintType = value;}
		}
		private int _PrintPos = 0;
		private int _PrintLen = 0;
		private bool _PrintOver = false;
		private bool _MultiPage = false;
		private double _WidthPercent = 0;
		private Font _Font = null;
		private Color _ForeColor = Color.Empty;
		private Color _BgColor   = Color.Empty;
		private ColumnType  _PrintType = ColumnType.Text;
		private DataGridPrintOption _PrintOption = null;

		public System.Drawing.Color ForeColor {
			set {
				if (_ForeColor != value) {
					_ForeColor = value;
				}
			}
			get {
				return _ForeColor;
			}
		}

		public System.Drawing.Color BackColor	{
			set {
				if (_BgColor != value) {
					_BgColor = value;
				}
			}
			get {
				return _BgColor;
			}
		}

		public System.Drawing.Font Font
		{
			set
			{
				if (_Font != value)
				{
					_Font = value;
				}
			}
			get
			{
				return _Font;
			}
		}

		/// <summary>
		/// Collects each style flag set in ft.Style, in the order Bold, Italic, Regular, Strikeout,
		/// Underline. For example, Bold|Underline gives {Bold, Underline}. FontStyle.Regular is
		/// zero, so its test never matches. A plain font therefore reaches the count == 0 branch
		/// and gets a one-element array holding ft.Style, which is Regular.
		/// </summary>
		public static System.Drawing.FontStyle[] FontStyles(Font ft) {
			int count = 0;
			FontStyle[] flags = new FontStyle[] {
                                                              FontStyle.Bold, FontStyle.Italic, FontStyle.Regular, FontStyle.Strikeout, FontStyle.Underline
                                                          };
			// Matches are packed into the front of the same array. This is safe because count never
			// passes the index being read.
			if ((ft.Style & flags[0]) != 0) {
				flags[count++] = flags[0];
			}
			if ((ft.Style & flags[1]) != 0) {
				flags[count++] = flags[1];
			}
			if ((ft.Style & flags[2]) != 0) {
				flags[count++] = flags[2];
			}
			if ((ft.Style & flags[3]) != 0) {
				flags[count++] = flags[3];
			}
			if ((ft.Style & flags[4]) != 0) {
				flags[count++] = flags[4];
			}
			if (count == 0) {
				FontStyle[] single = new FontStyle[1];
				single[0] = ft.Style;
				return single;
			}
			// Copies only the matched prefix, so the returned array's length equals the number of
			// flags found.
			FontStyle[] styles = new FontStyle[count];
			for (count = 0; count < styles.Length; count++) {
				styles[count] = flags[count];
			}
			return styles;
		}

		public DataGridPrintOption PrintOption {
			get{return _PrintOption;}
			set{_PrintOption = value;}
		}

		/// <summary>
		/// Passes straight through to the base column width.
		/// </summary>
		public override int Width {
			get { return base.Width;  }
			set {	base.Width = value;	}
		}
	}
}
