/*
 * Keeps the committed text in its own field and paints it itself with ellipsis trimming, and
 * empties the inner edit box whenever Text is set or a value is committed.
 */
using System.Drawing;
using System.Windows.Forms;


namespace EVDEFEN.BaseControl
{
	public  class BottomInputDataBoxEx : BottomInputDataBox 
	{
		protected string m_text = "";
		public BottomInputDataBoxEx()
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
				WorkTB.Text = "";
				m_text = value;
				this.Refresh();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics g = e.Graphics;
			using(StringFormat sf = new StringFormat())
			{
				sf.Trimming = StringTrimming.EllipsisCharacter;
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Near;
				using(SolidBrush sbr = new SolidBrush(this.ForeColor))
				{
					g.DrawString(m_text,this.Font,sbr,0,2,sf);
				}
			}
		}
		protected override void OnValueChanged(BottomBorderRoot sender)
		{
			base.OnValueChanged (sender);
			// The edit box text is read before it is cleared, so the order of these two lines
			// matters.
			m_text = WorkTB.Text;
			WorkTB.Text = "";
			this.Refresh();
		}
	}
}
