/*
 * Event data holding a selected index and the kind of selection action; the field defaults of -1
 * and Unknown are always replaced by the constructor.
 */
using System;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 此委托类实若委托为构造对象-SelectChangedHandler提供传递的参数
	/// </summary>
	public class SelectChangedArgs:EventArgs
	{
		/// <summary>
		/// 传递的索引只读属性
		/// </summary>
		public int Index
		{
			get{return m_index;}
		}
		/// <summary>
		/// 传递的选择动作只读属性
		/// </summary>
		public SelectAction Action
		{
			get{return m_action;}
		}

		private int m_index = -1;
		private SelectAction m_action = SelectAction.Unknown; 

		public SelectChangedArgs(int index,SelectAction action)
		{
			m_index = index;
			m_action = action;
		}

	}
}
