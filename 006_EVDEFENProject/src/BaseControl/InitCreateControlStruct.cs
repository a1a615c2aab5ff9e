/*
 * Two handler structs fill a newly created field control with initial data when attached to the
 * control-created event. One uses a fixed value and text; the other reads them from a row, using
 * the control's NameID and NameCode columns. Each acts only when the control's NameTable equals
 * the table ID it was built with.
 */
using System.Data;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 控件创建后,以给定的值与文本初始化数据表对应的控件
	/// </summary>
	public struct InitCreateControlStruct
	{
		//数据表标识
		int m_id;
		//显示文本
		string m_text;
		//数据值
		string m_value;

		public InitCreateControlStruct(object id,string strValue,string strText)
		{
			// The id is unboxed by cast, so it must be a boxed int; anything else throws
			// InvalidCastException.
			m_id = (int)id;
			m_text = strText;
			m_value = strValue;
		}

		//控件创建后发生的事件处理
		public void AfterCreateControl(object sender,CreateControlArgs e)
		{
			if(e.CreatedControl.NameTable != null && (int)e.CreatedControl.NameTable == m_id)
			{
				e.CreatedControl.Value = m_value;
				e.CreatedControl.Text = m_text;
				// Value is read back from the control rather than taken from m_value, so KeptValue
				// holds what the control actually stored.
				e.CreatedControl.KeptValue = e.CreatedControl.Value;
			}
		}
	}

	/// <summary>
	/// 控件创建后,以给定数据行中的值与文本初始化数据表对应的控件
	/// </summary>
	public struct RowInitCreateControlStruct
	{
		//数据表标识
		int m_id;
		//提供初始化数据的行
		DataRow m_row;

		public RowInitCreateControlStruct(object id,DataRow row)
		{
			m_row = row;
			m_id = (int)id;
		}

		//控件创建后发生的事件处理
		public void AfterCreateControl(object sender,CreateControlArgs e)
		{
			if(e.CreatedControl.NameTable != null && (int)e.CreatedControl.NameTable == m_id && m_row != null)
			{
				// The row must contain the columns named by the control's NameID and NameCode; a
				// null row skips the control.
				e.CreatedControl.Value = m_row[e.CreatedControl.NameID].ToString();
				e.CreatedControl.Text = m_row[e.CreatedControl.NameCode].ToString();
				e.CreatedControl.KeptValue = e.CreatedControl.Value;
			}
		}
	}
}
