// 代替 TSchema 的 DBSchema 组件中 006 的表单与查询用到的部分：列定义（表单布局）、数据串取数、印章用户、
// 联合唯一与新增检查、外键（父表）信息与整表数据。
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TComponentBase;

namespace TSchema
{
	[ComImport, Guid("5B3D0C41-7E2A-4C0B-9A61-3F0E2D7C1A01"), CoClass(typeof(DBSchemaClass))]
	public partial interface DBSchema
	{
		ColumnList GetColumnsInfo(object dataID, bool isEditMode);
		object GetData(ref TBASE.ITable table, ref object dataString);
		object LoadStamps(ref TBASE.ITable table, string condition);
		string LoadStampText(string userID);
		bool ExistIndex(object dataID, string uniqueCondition, string keyCondition);
		int CheckInsert(object dataID, string keyField, string listenSenders, string parentID, string quotedKeyValue, string keyCondition, ref string newID);
		object GetAllParentInfo(ref TBASE.ITable table, object dataID);
		object GetTableData(ref TBASE.ITable table, object dataID);
	}

	public partial class DBSchemaClass
	{
		/// <summary>
		/// 表单布局；{视图, 表} 取有列定义的一方
		/// </summary>
		public ColumnList GetColumnsInfo(object dataID, bool isEditMode)
		{
			return Store.Run(s => ColumnListClass.Create(s, FormDef(s, dataID), isEditMode));
		}

		private static DataDef FormDef(SchemaDef s, object dataID)
		{
			object[] pair = dataID as object[];
			if (pair != null)
				foreach (object o in pair)
				{
					DataDef d = s.Resolve(o);
					if (d.Columns.Count > 0) return d;
				}
			return s.Resolve(dataID);
		}

		/// <summary>
		/// 按数据串取数据：有 dl 时只取 dl 所列的列（值、文本[、上级]），否则取全部列；条件中未填的 {字段} 作 ''
		/// </summary>
		public object GetData(ref TBASE.ITable table, ref object dataString)
		{
			string text = Convert.ToString(dataString);
			TBASE.ITable t = table;
			return Store.Run(s =>
			{
				DataString ds = DataString.Parse(text);
				DataDef def = s.Resolve(ds.DataID);
				DataTable all = Store.Select(def, Regex.Replace(ds.Condition, @"\{\w+\}", "''"), null, true);
				string dl = ds.Columns ?? "";
				if (dl == "" || dl == "*") return BussinessBaseClass.FillTable(t, def, all);
				DataTable dt = new DataTable(all.TableName);
				foreach (string name in dl.Split(','))
				{
					string c = name.Trim();
					if (!all.Columns.Contains(c)) throw new Exception("未知字段{" + c + "}");
					dt.Columns.Add(all.Columns[c].ColumnName, all.Columns[c].DataType).Caption = all.Columns[c].Caption;
				}
				foreach (DataRow r in all.Rows)
				{
					DataRow n = dt.NewRow();
					foreach (DataColumn c in dt.Columns) n[c] = r[c.ColumnName];
					dt.Rows.Add(n);
				}
				return BussinessBaseClass.FillTable(t, def, dt);
			});
		}

		/// <summary>
		/// 用户表（schema/@userTable）中满足条件的行
		/// </summary>
		public object LoadStamps(ref TBASE.ITable table, string condition)
		{
			TBASE.ITable t = table;
			return Store.Run(s =>
			{
				if (s.Attr("userTable") == "") throw new Exception("数据定义没有用户表(userTable)");
				DataDef def = s.Resolve(s.Attr("userTable"));
				return BussinessBaseClass.FillTable(t, def, Store.Select(def, condition, null, true));
			});
		}

		/// <summary>
		/// 用户名称；没有用户表时即用户号，用户表中没有此用户时为 ""
		/// </summary>
		public string LoadStampText(string userID)
		{
			return Store.Run(s =>
			{
				if (s.Attr("userTable") == "") return userID;
				object name = s.UserName(userID);
				return name == null || name is DBNull ? "" : Convert.ToString(name);
			});
		}

		/// <summary>
		/// 除 keyCondition 所指的行外，是否还有行满足 uniqueCondition（联合唯一检查）
		/// </summary>
		public bool ExistIndex(object dataID, string uniqueCondition, string keyCondition)
		{
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				SqlText sql = new SqlText();
				sql.And(uniqueCondition);
				if (!string.IsNullOrEmpty(keyCondition) && keyCondition.Trim() != "") sql.And("NOT (" + keyCondition + ")");
				return Exists(def, sql.Where);
			});
		}

		/// <summary>
		/// 新增前检查关键字：0 没有同关键字的行；1 已有且关键字为输入的；2 已有且关键字为生成的（editKind 2、4，
		/// 或 3 且值合乎编码规则的样子），newID 为按规则重新生成的未用编码（失败为 ""）
		/// </summary>
		public int CheckInsert(object dataID, string keyField, string listenSenders, string parentID, string quotedKeyValue, string keyCondition, ref string newID)
		{
			string id = "";
			int result = Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				if (!Exists(def, keyCondition)) return 0;
				ColumnDef col = def.NeedColumn(keyField);
				int editKind;
				int.TryParse(col.Attr("editKind"), out editKind);
				string value = (quotedKeyValue ?? "").Trim();
				if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'")) value = value.Substring(1, value.Length - 2).Replace("''", "'");
				bool generated = editKind == 2 || editKind == 4 || (editKind == 3 && RuleShape(def, col).IsMatch(value));
				if (!generated) return 1;
				for (int i = 0; i < 100 && id == ""; i++)
				{
					string candidate = Rules.NewID(def, col.Code, listenSenders ?? "", parentID ?? "");
					if (Convert.ToInt64(Store.Scalar("SELECT COUNT(*) FROM " + def.Source + " WHERE " + Store.Quote(col.Code) + " = @k", Store.Param("@k", candidate))) == 0)
						id = candidate;
				}
				return 2;
			});
			newID = id;
			return result;
		}

		/// <summary>
		/// 是否有行满足条件；条件为空（或只有空白）时为是否有行
		/// </summary>
		private static bool Exists(DataDef def, string condition)
		{
			string where = string.IsNullOrEmpty(condition) || condition.Trim() == "" ? "" : " WHERE " + condition;
			return Convert.ToInt64(Store.Scalar("SELECT EXISTS (SELECT 1 FROM " + def.Source + " AS t" + where + ")")) != 0;
		}

		/// <summary>
		/// 生成的编码的样子：rule 中 # 为数字、{…} 为任意文字；series 为前缀加数字；分级编码表的关键字段为数字
		/// </summary>
		private static Regex RuleShape(DataDef def, ColumnDef col)
		{
			string rule = col.Attr("rule");
			if (rule != "")
			{
				string pattern = "";
				foreach (Match m in Regex.Matches(rule, @"\{\w+\}|#+|."))
					pattern += m.Value.StartsWith("{") ? ".*" : m.Value.StartsWith("#") ? @"\d{" + m.Length + "}" : Regex.Escape(m.Value);
				return new Regex("^" + pattern + "$");
			}
			if (col.Attr("series") != "")
			{
				string[] series = col.Attr("series").Split(',');
				return new Regex("^" + Regex.Escape(series.Length > 1 ? series[1] : "") + @"\d+$");
			}
			if (def.Attr("grade") != "" && string.Equals(col.Code, def.Key, StringComparison.OrdinalIgnoreCase))
				return new Regex(@"^\d+$");
			return new Regex("(?!)");
		}

		/// <summary>
		/// 每个外键（fk 元素）一行：fkcolumn、parenttable（父对象名称）、parenttablename（标题）、showinquery（bool）、
		/// referid（父表关键字段）、refercode（父表显示列）
		/// </summary>
		public object GetAllParentInfo(ref TBASE.ITable table, object dataID)
		{
			TBASE.ITable t = table;
			return Store.Run(s =>
			{
				DataDef def = FormDef(s, dataID);
				DataTable dt = new DataTable("parentinfo");
				dt.Columns.Add("fkcolumn", typeof(string));
				dt.Columns.Add("parenttable", typeof(string));
				dt.Columns.Add("parenttablename", typeof(string));
				dt.Columns.Add("showinquery", typeof(bool));
				dt.Columns.Add("referid", typeof(string));
				dt.Columns.Add("refercode", typeof(string));
				foreach (FkDef fk in def.Fks)
				{
					DataDef parent = s.Resolve(fk.Parent);
					string caption = fk.Element.GetAttribute("parentCaption");
					string referid = fk.Element.GetAttribute("referid");
					string refercode = fk.Element.GetAttribute("refercode");
					if (refercode == "")
					{
						ColumnDef name = parent.NameColumn;
						if (name != null) refercode = name.Code;
					}
					dt.Rows.Add(fk.Column, parent.Name, caption != "" ? caption : parent.Caption,
						fk.Element.GetAttribute("showInQuery") == "1", referid != "" ? referid : parent.Key, refercode);
				}
				return BussinessBaseClass.FillTable(t, def, dt);
			});
		}

		/// <summary>
		/// 数据对象（号或名称）的全部行
		/// </summary>
		public object GetTableData(ref TBASE.ITable table, object dataID)
		{
			TBASE.ITable t = table;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				return BussinessBaseClass.FillTable(t, def, Store.Select(def, "", null, true));
			});
		}
	}
}
