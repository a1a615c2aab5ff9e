// 代替 ADODB 互操作程序集（msado15 的 Recordset、Fields、Field 及枚举），
// 只含 005 CDataTable 用到的成员：内存中的断开式记录集。
using System;
using System.Collections.Generic;

namespace ADODB
{
	public enum CursorTypeEnum { adOpenUnspecified = -1, adOpenForwardOnly = 0, adOpenKeyset = 1, adOpenDynamic = 2, adOpenStatic = 3 }

	public enum LockTypeEnum { adLockUnspecified = -1, adLockReadOnly = 1, adLockPessimistic = 2, adLockOptimistic = 3, adLockBatchOptimistic = 4 }

	[Flags]
	public enum FieldAttributeEnum { adFldUnspecified = -1, adFldMayDefer = 0x2, adFldUpdatable = 0x4, adFldUnknownUpdatable = 0x8, adFldFixed = 0x10, adFldIsNullable = 0x20, adFldMayBeNull = 0x40, adFldLong = 0x80 }

	public enum DataTypeEnum
	{
		adEmpty = 0, adTinyInt = 16, adSmallInt = 2, adInteger = 3, adBigInt = 20, adUnsignedTinyInt = 17,
		adUnsignedSmallInt = 18, adUnsignedInt = 19, adUnsignedBigInt = 21, adSingle = 4, adDouble = 5,
		adCurrency = 6, adDecimal = 14, adNumeric = 131, adBoolean = 11, adDate = 7, adChar = 129,
		adVarChar = 200, adWChar = 130, adVarWChar = 202, adBinary = 128, adVarBinary = 204
	}

	public enum ObjectStateEnum { adStateClosed = 0, adStateOpen = 1 }

	public interface Field
	{
		string Name { get; }
		DataTypeEnum Type { get; }
		object Value { get; set; }
	}

	public interface Fields
	{
		int Count { get; }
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
		internal readonly List<object[]> Rows = new List<object[]>();
		internal int Position = -1;
		private int m_state = (int)ObjectStateEnum.adStateClosed;

		public int State { get { return m_state; } }

		public Fields Fields { get { return this; } }

		public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options)
		{
			if (m_state == (int)ObjectStateEnum.adStateOpen) throw new InvalidOperationException("记录集已打开");
			m_state = (int)ObjectStateEnum.adStateOpen;
		}

		public void AddNew(object fieldList, object values)
		{
			if (m_state != (int)ObjectStateEnum.adStateOpen) throw new InvalidOperationException("记录集未打开");
			object[] row = new object[m_fields.Count];
			for (int i = 0; i < row.Length; i++) row[i] = DBNull.Value;
			Rows.Add(row);
			Position = Rows.Count - 1;
		}

		int Fields.Count { get { return m_fields.Count; } }

		Field Fields.this[object index]
		{
			get
			{
				if (index is string)
				{
					FieldClass f = m_fields.Find(x => string.Equals(x.Name, (string)index, StringComparison.OrdinalIgnoreCase));
					if (f == null) throw new IndexOutOfRangeException("没有字段" + index);
					return f;
				}
				return m_fields[Convert.ToInt32(index)];
			}
		}

		void Fields._Append(string name, DataTypeEnum type, int definedSize, FieldAttributeEnum attrib)
		{
			if (m_state == (int)ObjectStateEnum.adStateOpen) throw new InvalidOperationException("记录集打开后不能追加字段");
			m_fields.Add(new FieldClass(this, m_fields.Count, name, type));
		}

		private class FieldClass : Field
		{
			private readonly RecordsetClass m_rs;
			private readonly int m_ordinal;
			public FieldClass(RecordsetClass rs, int ordinal, string name, DataTypeEnum type)
			{
				m_rs = rs; m_ordinal = ordinal; Name = name; Type = type;
			}
			public string Name { get; private set; }
			public DataTypeEnum Type { get; private set; }
			public object Value
			{
				get { return m_rs.Rows[m_rs.Position][m_ordinal]; }
				set { m_rs.Rows[m_rs.Position][m_ordinal] = value ?? DBNull.Value; }
			}
		}
	}
}
