// 代替 ADODB 互操作程序集（msado15 的 Recordset、Fields、Field 及枚举），
// 只含 005 CDataTable 用到的成员：内存中的断开式记录集（字段按序号取）。
using System;
using System.Collections.Generic;

namespace ADODB
{
	public enum CursorTypeEnum { adOpenUnspecified = -1, adOpenStatic = 3 }

	public enum LockTypeEnum { adLockUnspecified = -1, adLockOptimistic = 3 }

	[Flags]
	public enum FieldAttributeEnum { adFldIsNullable = 0x20 }

	public enum DataTypeEnum
	{
		adTinyInt = 16, adSmallInt = 2, adInteger = 3, adBigInt = 20, adUnsignedTinyInt = 17, adUnsignedSmallInt = 18,
		adUnsignedInt = 19, adUnsignedBigInt = 21, adSingle = 4, adDouble = 5, adDecimal = 14, adBoolean = 11,
		adDate = 7, adChar = 129, adVarChar = 200
	}

	public interface Field
	{
		object Value { get; set; }
	}

	public interface Fields
	{
		Field this[object index] { get; }
		void _Append(string name, DataTypeEnum type, int definedSize, FieldAttributeEnum attrib);
	}

	public interface Recordset
	{
		int State { get; }
		Fields Fields { get; }
		void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options);
		void AddNew(object fieldList, object values);
	}

	/// <summary>
	/// 断开式记录集：行是 object[]，当前行由 AddNew 决定
	/// </summary>
	public class RecordsetClass : Recordset, Fields
	{
		private readonly List<FieldClass> m_fields = new List<FieldClass>();
		private readonly List<object[]> m_rows = new List<object[]>();
		private int m_position = -1;
		/// <summary>
		/// 0 关闭，1 打开
		/// </summary>
		private int m_state = 0;

		public int State { get { return m_state; } }

		public Fields Fields { get { return this; } }

		public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options)
		{
			if (m_state == 1) throw new InvalidOperationException("记录集已打开");
			m_state = 1;
		}

		/// <summary>
		/// fieldList and values are ignored here, unlike ADO, whose AddNew can set those fields at
		/// once. The new row starts with every field DBNull.
		/// </summary>
		public void AddNew(object fieldList, object values)
		{
			if (m_state != 1) throw new InvalidOperationException("记录集未打开");
			object[] row = new object[m_fields.Count];
			for (int i = 0; i < row.Length; i++) row[i] = DBNull.Value;
			m_rows.Add(row);
			m_position = m_rows.Count - 1;
		}

		Field Fields.this[object index]
		{
			// Only an ordinal works in this stub, since a field name fails Convert.ToInt32. ADO's
			// Fields also looks fields up by name.
			get { return m_fields[Convert.ToInt32(index)]; }
		}

		/// <summary>
		/// Name, type, size and attributes are ignored, unlike ADO, which keeps them on the
		/// appended Field.
		/// </summary>
		void Fields._Append(string name, DataTypeEnum type, int definedSize, FieldAttributeEnum attrib)
		{
			if (m_state == 1) throw new InvalidOperationException("记录集打开后不能追加字段");
			m_fields.Add(new FieldClass(this, m_fields.Count));
		}

		private class FieldClass : Field
		{
			private readonly RecordsetClass m_rs;
			private readonly int m_ordinal;
			public FieldClass(RecordsetClass rs, int ordinal)
			{
				m_rs = rs; m_ordinal = ordinal;
			}
			public object Value
			{
				get { return m_rs.m_rows[m_rs.m_position][m_ordinal]; }
				set { m_rs.m_rows[m_rs.m_position][m_ordinal] = value ?? DBNull.Value; }
			}
		}
	}
}
