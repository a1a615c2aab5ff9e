/*
 * Carries a selected category's data ID, its row number and a flag for whether a dependent
 * sub-list binds from this object. Each value sits in a field behind a get/set property with no
 * checks. The defaults are an empty ID, row 0 and binding on.
 */
using System;

namespace EVDEFEN.Project.BaseControl
{
	public class CatagoryEventArgs : EventArgs
	{
		//分类栏数据ID,在表中显示时指该ID为数据过滤依据
		string m_catagoryId="";
		//所选分类栏所在行号
		int m_catagoryIndex=0;
		//指示CatagorySubChecked是否以本对象进行数据绑定
		bool m_bindCatagorySubList = true;

		//构造
		public CatagoryEventArgs() : base()
		{
		}

		/// <summary>
		/// 分类栏数据ID,在表中显示时指该ID为数据过滤依据
		/// </summary>
		public string CatagoryID
		{
			get
			{
				return m_catagoryId;
			}
			set
			{
				m_catagoryId = value;
			}
		}

		/// <summary>
		/// 所选分类栏所在行号
		/// </summary>
		public int CatagoryIndex
		{
			get
			{
				return m_catagoryIndex;
			}
			set
			{
				m_catagoryIndex = value;
			}
		}

		/// <summary>
		/// 指示BtnCatagorySubChecked是否可控制是以本对象进行数据绑定
		/// </summary>
		public bool BindCatagorySubList
		{
			get
			{
				return m_bindCatagorySubList;
			}
			set
			{
				m_bindCatagorySubList = value;
			}
		}
	}
}
