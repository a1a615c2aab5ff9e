/*
 * DataTable subclass exposed to COM that moves data between ADO recordsets and ADO.NET. Fill loads
 * a recordset into the table, and Recordset builds a new in-memory recordset from the table's
 * columns and rows, using GetDataType for field types. NewObj returns an instance whose Table
 * field refers to itself, so it can be passed by reference. RowIDKey turns a column name into a
 * single-column primary key. SelectDistinct returns a new table holding the unique value
 * combinations of the chosen columns.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data.OleDb;
using TBASE;
using ADODB;
 
namespace EVDEFEN.Data
{
	/// <summary>
	/// CDataTable 的摘要说明。
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class CDataTable:DataTable,ITable
	{
		public ITable Table = null;
		public CDataTable()
		{
			
		}

		/// <summary>
		/// Each access creates a new table, and the self-reference in Table lets callers pass it by
		/// ref as an ITable while the object is still a DataTable.
		/// </summary>
		public static CDataTable NewObj
		{
			get
			{
				CDataTable obj = new CDataTable();
				obj.Table = obj;
				return obj;
			}
		}

		private object m_id;

		public object ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id=value;
			}
		}

		/// <summary>
		/// BeginLoadData suspends notifications, index maintenance and constraints while rows
		/// arrive; the finally block calls EndLoadData even when opening or filling fails.
		/// </summary>
		public void Fill(ref Recordset rs)
		{
			this.BeginLoadData();
			try
			{
				// A closed recordset (State 0) is opened with its existing source and connection,
				// a static cursor and optimistic locking before the adapter reads it; an already
				// open one is read as it is.
				if(rs.State==0) rs.Open(Type.Missing, Type.Missing, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1);
				OleDbDataAdapter oda = new OleDbDataAdapter();
				oda.Fill(this,rs);
			}
			finally
			{
				this.EndLoadData();
			}
		}

		private string m_rowIDKey = "";
		/// <summary>
		/// 行ID字段
		/// </summary>
		public string RowIDKey
		{
			get
			{
				return m_rowIDKey;
			}
			set
			{
				// The name is stored before the key is built, so it stays set even if building the
				// key throws.
				m_rowIDKey=value;
				try
				{
					// A null or blank name leaves PrimaryKey unchanged; otherwise the named column
					// becomes the only key column, and any failure while setting it is rethrown
					// wrapped with the message below.
					if(value!=null && value.Trim()!="")
					{
						DataColumn dc = this.Columns[value];
						DataColumn[] dcs = new DataColumn[1];
						dcs[0] = dc;
						this.PrimaryKey = dcs;
					}
				}
				catch(Exception eee)
				{
					throw new Exception("设置行标识",eee);
				}
			}
		}

		
		private string m_captions="";
		/// <summary>
		/// 列标题,要求字段1,字段2,字段3......
		/// </summary>
		public string Captions
		{
			get
			{
				return m_captions;
			}
			set
			{
				m_captions=value;
			}
		}

		/// <summary>
		/// Builds a disconnected recordset in three steps. First it appends one nullable field per
		/// column, with size -1 and a type from GetDataType. Then it opens the recordset with no
		/// source or connection. Then it does one AddNew per row, copying values by column ordinal,
		/// so field order matches Columns order. An unmapped column type throws before any row is
		/// copied.
		/// </summary>
		public Recordset Recordset()
		{
			Recordset rs = new RecordsetClass();
			foreach(DataColumn dc in this.Columns)
			{
				rs.Fields._Append(dc.ColumnName, this.GetDataType(dc.DataType), -1, FieldAttributeEnum.adFldIsNullable);
			}
			rs.Open(System.Reflection.Missing.Value, System.Reflection.Missing.Value, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
			foreach(DataRow dr in this.Rows)
			{
				rs.AddNew(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				for(int i=0;i<this.Columns.Count;i++)
				{
					rs.Fields[i].Value = dr[i];
				}
			}
			return rs;
		}

		/// <summary>
		/// Matches on the type's full name; for example an int column gives "System.Int32" and maps
		/// to adInteger, while a type not listed, such as System.Guid, falls through to the
		/// exception.
		/// </summary>
		private DataTypeEnum GetDataType(Type dataType)
		{
			switch(dataType.ToString())
			{
				case "System.Boolean":
					return DataTypeEnum.adBoolean;
				case "System.Byte":
					return DataTypeEnum.adUnsignedTinyInt;
				case "System.Char":
					return DataTypeEnum.adChar;
				case "System.DateTime":
					return DataTypeEnum.adDate;
				case "System.Decimal":
					return DataTypeEnum.adDecimal;
				case "System.Double":
					return DataTypeEnum.adDouble;
				case "System.Int16":
					return DataTypeEnum.adSmallInt;
				case "System.Int32":
					return DataTypeEnum.adInteger;
				case "System.Int64":
					return DataTypeEnum.adBigInt;
				case "System.SByte":
					return DataTypeEnum.adTinyInt;
				case "System.Single":
					return DataTypeEnum.adSingle;
				case "System.String":
					return DataTypeEnum.adVarChar;
				case "System.UInt16":
					return DataTypeEnum.adUnsignedSmallInt;
				case "System.UInt32":
					return DataTypeEnum.adUnsignedInt;
				case "System.UInt64":
					return DataTypeEnum.adUnsignedBigInt;
			}
			throw new Exception("没有对应的数据类型");
		}

		public DataTable SelectDistinct(string[] FieldNames)
		{
			return SelectDistinct(this,"",FieldNames);
		}
		public DataTable SelectDistinct(string strExpression,string[] FieldNames)
		{
			return SelectDistinct(this,strExpression,FieldNames);
		}
		/// <summary>
		/// Sorts the filtered rows by all requested fields, then keeps a row only when its values
		/// differ from the last kept row, so duplicates collapse because the sort makes them
		/// adjacent. For fields A,B and rows (1,x),(2,y),(1,x), the sort gives (1,x),(1,x),(2,y)
		/// and the result holds (1,x),(2,y). The new table has only the requested columns, with
		/// their source types; a name not found in SourceTable fails when its DataType is read.
		/// </summary>
		public DataTable SelectDistinct(DataTable SourceTable, string strExpression, string[] FieldNames)
		{
			if (FieldNames == null || FieldNames.Length == 0) throw new ArgumentNullException("FieldNames");

			object[] lastValues;
			DataTable newTable;
			DataRow[] orderedRows;

			// lastValues starts as all nulls, which FieldValuesAreEqual treats as unequal, so the
			// first sorted row is always added.
			lastValues = new object[FieldNames.Length];
			newTable = new DataTable();

			foreach (string fieldName in FieldNames)
			{
				newTable.Columns.Add(fieldName, SourceTable.Columns[fieldName].DataType);
			}
			// The sort string joins the field names with commas; an empty expression selects every
			// row.
			orderedRows = SourceTable.Select(strExpression, String.Join(",", FieldNames));
			foreach (DataRow row in orderedRows)
			{
				if (!FieldValuesAreEqual(lastValues, row, FieldNames))
				{
					newTable.Rows.Add(CreateRowClone(row, newTable.NewRow(), FieldNames));
					SetLastValues(lastValues, row, FieldNames);
				}
			}
			return newTable;
		}
		private bool FieldValuesAreEqual(object[] lastValues, DataRow currentRow, string[] fieldNames)
		{
			bool areEqual = true;
			for (int i = 0; i < fieldNames.Length; i++)
			{
				// Each field is compared with object.Equals and the loop stops at the first
				// difference; DBNull equals DBNull, so adjacent rows with nulls in the same fields
				// count as duplicates.
				if (lastValues[i] == null || !lastValues[i].Equals(currentRow[fieldNames[i]]))
				{
					areEqual = false;
					break;
				}
			}
			return areEqual;
		}
		private DataRow CreateRowClone(DataRow sourceRow, DataRow newRow, string[] fieldNames)
		{
			foreach (string field in fieldNames)
			{
				newRow[field] = sourceRow[field];
			}
			return newRow;
		}
		private void SetLastValues(object[] lastValues, DataRow sourceRow, string[] fieldNames)
		{
			for (int i = 0; i < fieldNames.Length; i++)
			{
				lastValues[i] = sourceRow[fieldNames[i]];
			}
		}

	}
}
