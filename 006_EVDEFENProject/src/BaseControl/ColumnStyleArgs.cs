/*
 * Immutable event data naming one column by its index and mapping name, both set once in the
 * constructor and exposed read-only through IColumnStyleArgs.
 */
using System;

namespace EVDEFEN.Project.BaseControl
{
public class ColumnStyleArgs : EventArgs, EVDEFEN.BaseControl.IColumnStyleArgs
	{
		private int m_columnIndex   = -1;
		private string m_mappingName = "";

public ColumnStyleArgs(int index, string mappingName)
		{
			m_columnIndex = index;
			m_mappingName = mappingName;
		}

		#region IColumnStyleArgs Members

public string ColumnMappingName
		{
			get
			{
				return m_mappingName;
			}
		}

public int ColumnIndex
		{
			get
			{
				return m_columnIndex;
			}
		}

		#endregion
	}
}
