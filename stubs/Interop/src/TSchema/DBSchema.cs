// 代替 TSchema 的 DBSchema 组件（数据定义与数据操作）：只含 005 用到的成员——编码、存在检查、插入、更新与按数据串取列表。
using System;
using TComponentBase;

namespace TSchema
{
	public partial interface DBSchema
	{
		BussinessBase Base { get; }
		object GetDataByStringObject(ref object dataString, ref TBASE.IList list);
		string GetID(object dataID, string field, string fieldValues, string parentID);
		string GetSeriesID(object dataID, string field);
		string GetGradeRuleText(object dataID);
		bool Exist(object dataID, string condition);
		void Insert(object dataID, string columns, string values);
		void Update(object dataID, string set, string condition);
		void Dispose();
	}

	public partial class DBSchemaClass : DBSchema
	{
		private readonly BussinessBaseClass m_base = new BussinessBaseClass(null);

		public BussinessBase Base { get { return m_base; } }

		/// <summary>
		/// 按数据串（"de=对象;dl=值列,文本列;po=条件"）取数据，每行一项放进 list
		/// </summary>
		public object GetDataByStringObject(ref object dataString, ref TBASE.IList list)
		{
			DataString ds = DataString.Parse(Convert.ToString(dataString));
			TBASE.IList l = list;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(ds.DataID);
				return BussinessBaseClass.FillList(l, def, Store.Select(def, ds.Condition, null, true), ds.ValueColumn, ds.TextColumn);
			});
		}

		public string GetID(object dataID, string field, string fieldValues, string parentID)
		{
			return Store.Run(s => Rules.NewID(s.Resolve(dataID), field, fieldValues, parentID));
		}

		public string GetSeriesID(object dataID, string field)
		{
			return Store.Run(s => Rules.Series(s.Resolve(dataID), field));
		}

		/// <summary>
		/// 分级编码规则（数据对象的 grade 属性），没有时为 ""
		/// </summary>
		public string GetGradeRuleText(object dataID)
		{
			return Store.Run(s => s.Resolve(dataID).Attr("grade"));
		}

		public bool Exist(object dataID, string condition)
		{
			return Store.Run(s => Exists(s.Resolve(dataID), condition));
		}

		/// <summary>
		/// columns、values 为调用方拼好的列清单与值清单
		/// </summary>
		public void Insert(object dataID, string columns, string values)
		{
			Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				if (!def.IsTable) throw new Exception("数据对象不可新增");
				Rules.CheckRights(s, def, "insert", m_base.Caller.TakeRightKey());
				Store.Execute("INSERT INTO " + def.Source + " (" + columns + ") VALUES (" + values + ")");
				Store.StoreDates(def);
			});
		}

		/// <summary>
		/// set 为调用方拼好的“列=值, …”；必须有条件
		/// </summary>
		public void Update(object dataID, string set, string condition)
		{
			Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				if (!def.IsTable) throw new Exception("数据对象不可修改");
				if (string.IsNullOrEmpty(condition) || condition.Trim() == "") throw new Exception("没有修改条件");
				Rules.CheckRights(s, def, "update", m_base.Caller.TakeRightKey());
				Store.Execute("UPDATE " + def.Source + " SET " + set + " WHERE " + condition);
				Store.StoreDates(def);
			});
		}

		public void Dispose()
		{
			m_base.Dispose();
		}
	}

	/// <summary>
	/// 数据串：de=数据对象号或名称;dl=值列,文本列;po=SQL 条件
	/// </summary>
	internal class DataString
	{
		public string DataID;
		public string ValueColumn;
		public string TextColumn;
		public string Condition;
		/// <summary>
		/// dl 的值（"*" 或列清单），没有 dl 时为 null
		/// </summary>
		public string Columns;

		public static DataString Parse(string text)
		{
			DataString ds = new DataString { DataID = Part(text, "de") ?? "", Columns = Part(text, "dl"), Condition = Part(text, "po") ?? "" };
			if (ds.Columns != null)
			{
				string[] cols = ds.Columns.Split(',');
				if (cols[0].Trim() != "*")
				{
					ds.ValueColumn = cols[0].Trim();
					ds.TextColumn = cols.Length > 1 ? cols[1].Trim() : ds.ValueColumn;
				}
			}
			if (ds.DataID == "") throw new Exception("数据串“" + text + "”没有数据对象(de)");
			return ds;
		}

		/// <summary>
		/// 数据串中第一个 key 项（key 小写）的值，去掉两端空白；没有时为 null
		/// </summary>
		public static string Part(string text, string key)
		{
			foreach (string part in (text ?? "").Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0 && part.Substring(0, eq).Trim().ToLowerInvariant() == key) return part.Substring(eq + 1).Trim();
			}
			return null;
		}
	}
}
