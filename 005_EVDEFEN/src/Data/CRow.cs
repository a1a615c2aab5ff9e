/*
 * Read-only COM wrapper around one DataRow; NewObj sets Row to the instance itself, and Item
 * returns DBNull.Value for a column the row's table lacks instead of throwing.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using TBASE;

namespace EVDEFEN.Data
{
	/// <summary>
	/// CRow 的摘要说明。
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class CRow:IRow
	{
		private DataRow m_row = null;
		public IRow Row = null;
		public CRow(DataRow row)
		{
			m_row = row;
		}
		public static CRow NewObj(DataRow row)
		{
			CRow obj = new CRow(row);
			obj.Row = obj;
			return obj;
		}
		public object Item(string strColumn)
		{
			if(m_row.Table.Columns.Contains(strColumn))
				return m_row[strColumn];
			else
				return DBNull.Value;
		}
	}
}
