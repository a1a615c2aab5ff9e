/*
 * Defines a grid text column whose cells can be shown but never edited, because every Edit
 * overload is empty. When its TextBox's colours change, Paint draws cells with those colours.
 * Change events from the TextBox set two flags, and Paint reads them. The IUserStyle members
 * expose the column through a generic interface: Code maps to MappingName, Text to HeaderText and
 * the colours to the TextBox colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl {
	public class NoEditTextBoxColumn : System.Windows.Forms.DataGridTextBoxColumn, IUserStyle {
		public NoEditTextBoxColumn() {
			// These subscriptions are the only way the colour flags get set, so a colour change on
			// the TextBox is what turns on custom painting.
			this.TextBox.BackColorChanged +=new EventHandler(BackColorChanged);
			this.TextBox.ForeColorChanged +=new EventHandler(ForeColorChanged);
		}
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly) {}
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {}
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText) {}
		/// <summary>
		/// Substitutes brushes only for the colours whose flags are set. When the grid passes
		/// SystemBrushes.ActiveCaption as the back brush, both supplied brushes are kept unchanged.
		/// The temporary SolidBrush objects are disposed after each base.Paint call.
		/// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
			if (m_backColorChanged) {
				if(backBrush == SystemBrushes.ActiveCaption) {
					base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight); return;
				}
				using (SolidBrush c = new SolidBrush(this.TextBox.BackColor)) {
					if (m_foreColorChanged) {
						using (SolidBrush f = new SolidBrush(this.TextBox.ForeColor)) {
							base.Paint(g, bounds, source, rowNum, c, f, alignToRight);
						}
					} else {
						base.Paint(g, bounds, source, rowNum, c, foreBrush, alignToRight);
					}
				}
			} else if (m_foreColorChanged) {
				if(backBrush == SystemBrushes.ActiveCaption) {
					base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight); return;
				}
				using (SolidBrush f = new SolidBrush(this.TextBox.ForeColor)) {
					base.Paint(g, bounds, source, rowNum, backBrush, f, alignToRight);
				}
			} else {
				base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
			}
		}
		protected override void SetDataGridInColumn(DataGrid value){}
		/// <summary>
		/// Detaches the handlers added in the constructor. A new delegate for the same method and
		/// target compares equal, so removal works.
		/// </summary>
		protected override void Dispose(bool disposing) {
			this.TextBox.BackColorChanged -= new EventHandler(BackColorChanged);
			this.TextBox.ForeColorChanged -= new EventHandler(ForeColorChanged);
			base.Dispose (disposing);
		}
		public override string  ToString() {
			return HeaderText;
		}
		/// <summary>
		/// These flags are set once and never cleared, so setting a colour back to its original
		/// value still leaves custom painting on.
		/// </summary>
		private bool m_backColorChanged = false;
		private bool m_foreColorChanged = false;
		/// <summary>
		/// Starts at -1 and is stored only for IUserStyle. It is separate from the grid column's
		/// own Width.
		/// </summary>
		private int m_width = -1;
		private string m_visual = "";

		private void BackColorChanged(object sender, EventArgs e) {
			m_backColorChanged = true;
		}

		private void ForeColorChanged(object sender, EventArgs e) {
			m_foreColorChanged = true;
		}
		#region IUserStyle 멤버
		int IUserStyle.Width {
			get {
				return m_width;
			}
			set {
				m_width = value;
			}
		}
		
		string IUserStyle.Code {
			get {
				return this.MappingName;
			}
			set {
				this.MappingName = value;
			}
		}

		string IUserStyle.Text {
			get {
				return this.HeaderText;
			}
			set {
				this.HeaderText = value;
			}
		}

		string IUserStyle.Visual {
			get {
				return m_visual;
			}
			set {
				m_visual = value;
			}
		}

		Color IUserStyle.BackColor {
			get {
				return this.TextBox.BackColor;
			}
			set {
				this.TextBox.BackColor = value;
			}
		}

		Color IUserStyle.ForeColor {
			get {
				return this.TextBox.ForeColor;
			}
			set {
				this.TextBox.ForeColor = value;
			}
		}

		#endregion

		#region IUserStyle 멤버

		string IUserStyle.Format {
			get {
				return this.Format;
			}
			set {
				this.Format = value;
			}
		}

		#endregion
	}
}
