// 代替 COM 后台的 SQL 拼装：把调用方给的条件结构、原样 SQL 片段、关联条件和参数组成语句；
// 后台自己加入的值一律作为参数绑定。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace TSchema
{
	internal class SqlText
	{
		private readonly List<string> m_parts = new List<string>();
		public readonly List<SqliteParameter> Params;

		public SqlText() : this(new List<SqliteParameter>())
		{
		}

		/// <summary>
		/// 子条件：与外层共用参数表，参数编号接续
		/// </summary>
		private SqlText(List<SqliteParameter> ps)
		{
			Params = ps;
		}

		/// <summary>
		/// 新参数名（@cN），值已绑定
		/// </summary>
		public string Bind(object value)
		{
			string name = "@c" + Params.Count;
			Params.Add(Store.Param(name, value));
			return name;
		}

		/// <summary>
		/// 以 AND 连接的 WHERE 条件；没有条件时为空串
		/// </summary>
		public string Where
		{
			get { return string.Join(" AND ", m_parts.ToArray()); }
		}

		public void And(string sqlFragment)
		{
			if (sqlFragment != null && sqlFragment.Trim() != "") m_parts.Add("(" + sqlFragment + ")");
		}

		public static bool IsMissing(object o)
		{
			return o == null || o == Type.Missing || o is DBNull;
		}

		/// <summary>
		/// 条件结构：object[]，每项为 {字段, 类型, 比较符, 值}、{字段, 类型, "-", 起, 止} 或原样 SQL 片段；空项跳过
		/// </summary>
		public void AndConditions(DataDef def, object conditions, string alias = "t")
		{
			if (IsMissing(conditions)) return;
			if (conditions is string) { And((string)conditions); return; }
			object[] items = conditions as object[];
			if (items == null) throw new Exception("条件结构应为数组");
			if (items is string[] && items.Length >= 4) items = new object[] { items };
			foreach (object item in items)
			{
				if (IsMissing(item)) continue;
				if (item is string) { And((string)item); continue; }
				object[] condition = item as object[];
				if (condition == null || condition.Length < 4) throw new Exception("条件项格式错误");
				string field = Convert.ToString(condition[0]);
				ColumnDef col = def.Columns.Count > 0 ? def.NeedColumn(field) : null;
				string f = (alias != "" ? alias + "." : "") + Store.Quote(col != null ? col.Code : field);
				string type = Convert.ToString(condition[1]).ToLowerInvariant();
				string op = Convert.ToString(condition[2]).Trim().ToLowerInvariant();
				if (op == "-")
				{
					string from = condition.Length > 3 ? Convert.ToString(condition[3]) : "";
					string to = condition.Length > 4 ? Convert.ToString(condition[4]) : "";
					if (from != "") And(f + " >= " + Bind(Value(type, from)));
					if (to != "")
					{
						object v = Value(type, to);
						if (v is DateTime && to.Trim().Length <= 10) And(f + " < " + Bind(((DateTime)v).AddDays(1)));
						else And(f + " <= " + Bind(v));
					}
					continue;
				}
				And(Compare(f, op, type, condition[3]));
			}
		}

		/// <summary>
		/// 字段与值的比较；in、not in 的值以逗号分隔
		/// </summary>
		public string Compare(string f, string op, string type, object value)
		{
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			switch (op)
			{
				case "": case "=": case "==":
					return f + " = " + Bind(Value(type, text));
				case "<": case "<=": case ">": case ">=": case "!=": case "<>":
					return f + " " + op + " " + Bind(Value(type, text));
				case "like%": case "like":
					return f + " LIKE " + Bind(text + "%");
				case "%like%":
					return f + " LIKE " + Bind("%" + text + "%");
				case "in": case "not in":
					List<string> names = new List<string>();
					foreach (string v in text.Split(',')) names.Add(Bind(Value(type, v.Trim())));
					return f + " " + op.ToUpperInvariant() + " (" + string.Join(", ", names.ToArray()) + ")";
				default:
					throw new Exception("未知比较符" + op);
			}
		}

		/// <summary>
		/// 按条件的数据类型转换值；转换不了时按文本
		/// </summary>
		public static object Value(string type, string text)
		{
			Type t = SchemaDef.ClrTypeOf(type);
			if (t == typeof(string) || t == typeof(byte[])) return text;
			try
			{
				return Store.ConvertTo(text, t, "");
			}
			catch (Exception)
			{
				return text;
			}
		}

		/// <summary>
		/// 关联条件（LoadDataByOther）：原样片段、{字段, 比较符, 其它对象, 其它条件} 或 {比较符1, A, 比较符2, B, 值}
		/// </summary>
		public void AndOther(SchemaDef schema, DataDef main, object other)
		{
			if (IsMissing(other)) return;
			if (other is string) { And((string)other); return; }
			object[] items = other as object[];
			if (items == null) throw new Exception("关联条件应为数组");
			foreach (object item in items)
			{
				if (IsMissing(item)) continue;
				if (item is string) { And((string)item); continue; }
				object[] condition = (object[])item;
				if (condition.Length == 4)
				{
					ColumnDef col = main.NeedColumn(Convert.ToString(condition[0]));
					DataDef otherDef = schema.Resolve(condition[2]);
					SqlText sub = new SqlText(Params);
					sub.AndConditions(otherDef, condition[3]);
					string key = otherDef.Key != "" ? otherDef.Key : col.Code;
					And("t." + Store.Quote(col.Code) + " " + SubOp(condition[1]) + " (SELECT t." + Store.Quote(key) + " FROM " + otherDef.Source + " AS t" + (sub.Where != "" ? " WHERE " + sub.Where : "") + ")");
				}
				else if (condition.Length == 5)
				{
					string op1 = SubOp(condition[0]);
					string op2 = Convert.ToString(condition[2]).Trim().ToLowerInvariant();
					DataDef link = ResolveOrNull(schema, condition[1]);
					if (link != null && link != main)
					{
						// 连接表 L：main.key op1 (SELECT L.c1 FROM L WHERE L.c2 op2 值)
						FkDef toMain = link.Fks.Find(k => ResolveOrNull(schema, k.Parent) == main);
						if (toMain == null) throw new Exception("连接表" + link.Name + "没有指向" + main.Name + "的外键");
						string c2 = link.Column(Convert.ToString(condition[3]))?.Code;
						if (c2 == null)
						{
							DataDef next = schema.Resolve(condition[3]);
							FkDef toNext = link.Fks.Find(k => ResolveOrNull(schema, k.Parent) == next);
							if (toNext == null) throw new Exception("连接表" + link.Name + "没有指向" + next.Name + "的外键");
							c2 = toNext.Column;
						}
						And("t." + Store.Quote(main.Key) + " " + op1 + " (SELECT l." + Store.Quote(toMain.Column) + " FROM " + link.Source + " AS l WHERE " + Compare("l." + Store.Quote(c2), op2, link.NeedColumn(c2).Type, condition[4]) + ")");
					}
					else
					{
						// A、B 为本对象的列：main.A op1 (SELECT A FROM main WHERE B op2 值)
						ColumnDef a = main.NeedColumn(Convert.ToString(condition[1]));
						ColumnDef b = main.NeedColumn(Convert.ToString(condition[3]));
						And("t." + Store.Quote(a.Code) + " " + op1 + " (SELECT s." + Store.Quote(a.Code) + " FROM " + main.Source + " AS s WHERE " + Compare("s." + Store.Quote(b.Code), op2, b.Type, condition[4]) + ")");
					}
				}
				else
					throw new Exception("关联条件项格式错误");
			}
		}

		private static DataDef ResolveOrNull(SchemaDef schema, object dataID)
		{
			try { return schema.Resolve(dataID); } catch (Exception) { return null; }
		}

		private static string SubOp(object op)
		{
			string s = Convert.ToString(op).Trim().ToLowerInvariant();
			switch (s)
			{
				case "": case "=": return "IN";
				case "in": return "IN";
				case "not in": case "!=": case "<>": return "NOT IN";
				default: throw new Exception("未知比较符" + s);
			}
		}

		/// <summary>
		/// 方案、命令的参数：缺省为无；单值为 @p0；数组按位置 @p0…（元素 {名称, 值} 绑定 @名称）；IRow、DataRow 按名称取值
		/// </summary>
		public void BindParameters(string sql, object parameters)
		{
			Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			TBASE.IRow row = parameters as TBASE.IRow;
			System.Data.DataRow dr = parameters as System.Data.DataRow;
			if (!IsMissing(parameters) && row == null && dr == null)
			{
				object[] arr = parameters as object[] ?? new object[] { parameters };
				for (int i = 0; i < arr.Length; i++)
				{
					object[] pair = arr[i] as object[];
					if (pair != null && pair.Length == 2 && pair[0] is string)
						values[((string)pair[0]).TrimStart('@')] = pair[1];
					else
						values["p" + i] = arr[i];
				}
			}
			HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (Match m in Regex.Matches(StripLiterals(sql), @"@(\w+)"))
			{
				string name = m.Groups[1].Value;
				if (!done.Add(name)) continue;
				object v;
				if (row != null) v = row.Item(name);
				else if (dr != null) v = dr.Table.Columns.Contains(name) ? dr[name] : null;
				else if (!values.TryGetValue(name, out v)) v = null;
				if (v == null) throw new Exception("缺少参数@" + name);
				Params.Add(Store.Param("@" + name, v));
			}
		}

		private static string StripLiterals(string sql)
		{
			return Regex.Replace(sql, "'([^']|'')*'", "''");
		}

		/// <summary>
		/// 在语句后追加条件：已有 WHERE 时以 AND 连接
		/// </summary>
		public static string AppendWhere(string sql, string where)
		{
			if (where == "") return sql;
			bool hasWhere = Regex.IsMatch(StripLiterals(sql), @"\bwhere\b", RegexOptions.IgnoreCase);
			return sql + (hasWhere ? " AND " : " WHERE ") + where;
		}
	}
}
