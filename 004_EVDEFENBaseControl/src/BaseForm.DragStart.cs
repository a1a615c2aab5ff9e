/*
 * Begins dragging the form on mouse down: sets the drag flag and records where the button was
 * pressed, in the form's client coordinates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public partial class BaseForm
	{
		/// <summary>
		/// 开始拖动窗体: 记下按下鼠标的位置
		/// </summary>
		private void Form_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_drag = true;
			m_startPoint = new Point(e.X, e.Y);
		}
	}
}
