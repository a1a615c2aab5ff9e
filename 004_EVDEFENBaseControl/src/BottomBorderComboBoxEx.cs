/*
 * Shows the combo box's text by drawing it itself with ellipsis trimming instead of through
 * WorkTB. The text is kept in m_text while WorkTB stays empty, so long text is cut off with "..."
 * rather than scrolled. After each selection, the base class fills WorkTB, and the text is then
 * moved into m_text and WorkTB is cleared again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	//显示字符超出采用TextBox代替方案
	public class BottomBorderComboBoxEx : BottomBorderComboBox
	{
		protected string m_text = "";
        public BottomBorderComboBoxEx()
        {

        }
        public override string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // WorkTB is emptied so that only the text drawn in OnPaint is visible.
                WorkTB.Text = "";
                m_text = value;
                Refresh();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (StringFormat format = new StringFormat())
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                using (SolidBrush fontBrush = new SolidBrush(ForeColor))
                {
                    // Drawn at x 0, y 2 within the control's bounds, trimmed with an ellipsis
                    // where it is too long.
                    g.DrawString(m_text, Font, fontBrush, 0, 2, format);
                }
            }
        }
        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            // The base call has just written the selected item's text into WorkTB, unless
            // m_hasGiveText was set.
            m_text = WorkTB.Text;
            WorkTB.Text = "";
            Refresh();
        }
	}
}
