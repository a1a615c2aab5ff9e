/*
 * Holds a mouse button and a point, both set once in the constructor and exposed through read-only
 * properties; it does not derive from EventArgs.
 */
using System.Windows.Forms;
using System.Drawing;
namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 列表项单击参数
	/// </summary>
	public class ListItemClickEventArgs
	{
		public ListItemClickEventArgs(MouseButtons button,Point location)
		{
			this.button = button;
			this.location = location;
		}

		MouseButtons button = MouseButtons.None;
		/// <summary>
		/// 鼠标按键状态.
		/// </summary>
		public MouseButtons Button
		{
			get
			{
				return button;
			}
		}


		Point location;
		/// <summary>
		/// 点击位置
		/// </summary>
		public Point Location
		{
			get
			{
				return location;
			}
		}


	}
}
