using System;

namespace EVDEFEN.Project.BaseControl
{
	/*
	 * 该类型直接作为控件事件的EventArgs成员,用于提供级成对数据表添加|删除|修改|时传递的的相关数据
	 * idValue参数用来标识作为删除|修改操作处理的|键参数.
	 */

	/// <summary>
	/// 事件参数类提供了当数据被添加删除或修改时传递的相关信息
	/// </summary>
	public class DataChangedArgs :EventArgs
	{
		//数据ID
		object m_tableID = null;
		//数据改变类型
		DataChangedType m_changedType = DataChangedType.NONE;
		//数据标识
		object m_dataIdenty = "";

		//构造函数
		internal DataChangedArgs(object dataID,DataChangedType changedType,object idValue)
		{
			// The ID value defaults to an empty string when the constructor is not run; the
			// constructor is internal, so instances are created only in this assembly.
			m_tableID = dataID;
			m_changedType = changedType;
			m_dataIdenty = idValue;
		}

		/// <summary>
		/// 数据id
		/// </summary>
		public object TableID
		{
			get
			{
				return m_tableID;
			}
		}

		/// <summary>
		/// 数据改变类型
		/// </summary>
		public DataChangedType ChangedType
		{
			get
			{
				return m_changedType;
			}
		}

		/// <summary>
		/// 数据标识
		/// </summary>
		public object DataIdenty
		{
			get
			{
				return m_dataIdenty;
			}
		}

	}
}
