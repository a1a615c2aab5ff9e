/*
 * Records a drag direction and an x,y pair as an IUndo entry. Data returns them as a new int array
 * {direction, x, y}, Undo and Redo do nothing, and StartPoint is only stored.
 */
namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// DesignPoint 设计写点类。
	/// </summary>
	internal class DesignPoint:IUndo
	{
		#region 成员变量
		int m_x = 0;
		int m_y = 0;
		int m_selDragDirect = -1;
		System.Drawing.Point m_start = System.Drawing.Point.Empty;
		#endregion
		#region 构造函数
		public DesignPoint(int direct, int x, int y)
		{
            m_x = x;
            m_y = y;
			m_selDragDirect = direct;
		}
		#endregion
		#region 公共属性
        public System.Drawing.Point StartPoint
		{
			get
			{
				return m_start;
			}
			set
			{
				m_start = value;
			}
		}
		#endregion
		#region IUndo 成员
 
		public object Data
		{
			get
			{
				int[] o = new int[3];
				o[0] = m_selDragDirect;
				o[1] = m_x;
				o[2] = m_y;
				return o;
			}
		}

		public void Undo()
		{
		}

		public void Redo()
		{
		}
		#endregion
	}
}
