/*
 * Event data for a bool cell toggle: the new checked state and the affected row.
 */
using System;
using System.Data;

namespace EVDEFEN.Project.BaseControl
{
public class RowCheckedChangedArgs : EventArgs
	{
		private bool m_checked    = false;
		private DataRow m_row     = null;

		public RowCheckedChangedArgs(bool isChecked, DataRow row)
		{
			m_checked = isChecked;
			m_row     = row;
		}

		public bool Checked
		{
			get
			{
				return m_checked;
			}
		}

		/// <summary>
		/// Null without a row or primary key; with a composite key only the first key column's
		/// value is returned.
		/// </summary>
		public object RowID
		{
			get
			{
				if(m_row == null || m_row.Table.PrimaryKey == null || m_row.Table.PrimaryKey.Length == 0)
					return null;

				return m_row[m_row.Table.PrimaryKey[0]];
			}
		}

		public DataRow Row
		{
			get
			{
				return m_row;
			}
		}
	}
}
