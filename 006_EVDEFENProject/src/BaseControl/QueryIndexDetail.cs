/*
 * A query detail control that fills its grid through an associated index table rather than a
 * direct query. The index table and the id to filter by are passed to DataGet.LoadByAssociate.
 */
using System;
using System.ComponentModel;
using EVDEFEN.Data;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// QueryIndexDetail 的摘要说明。
	/// </summary>
	[
		System.Drawing.ToolboxBitmap(typeof(QueryIndexDetail),"Control.Images.QueryIndexDetail.ico")
	]
	public class QueryIndexDetail : QueryDetail
	{
		[
			Browsable(false),
			Description("获取或设置要查询或编辑的数据的索引数据的标识,一般为关联关系中中间表的标识")
		]
		public object IndexTable
		{
			get
			{
				return m_indexTable;
			}
			set
			{
				m_indexTable = value;
			}
		}
		private object m_indexTable = null;

		/// <summary>
		/// 构造函数.
		/// </summary>
		public QueryIndexDetail()
		{
		}

		public override void QueryData(object dataID, object idValue)
		{
			object queryTable;
			// If m_queryViewEnum holds anything other than null, an empty string or 0, it is sent
			// with QueryTable as a two-element array. Otherwise QueryTable is sent alone.
			if(m_queryViewEnum != null && !m_queryViewEnum.Equals("") && !m_queryViewEnum.Equals(0))
			{
				queryTable = new object[]{QueryTable,m_queryViewEnum};
			}
			else
			{
				queryTable = QueryTable;
			}
			this.DataGrid.DataSource = DataGet.LoadByAssociate(queryTable,m_indexTable,dataID,idValue);
			DataGrid.SetDataGridStyle();
		}
	}
}
