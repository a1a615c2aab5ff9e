// 代替 COM 后台的编码生成与权限检查：流水号（sys_counter 表）、按列 rule 属性的规则编码、分级编码，
// 以及按 schema/@ruleTable 所指规则表检查调用方送来的权限键。
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace TSchema
{
	internal static class Rules
	{
		/// <summary>
		/// 解析 "{字段1:值1}{字段2:值2}"
		/// </summary>
		public static List<KeyValuePair<string, string>> ParseFieldValues(string text)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			if (text != null)
				foreach (Match m in Regex.Matches(text, @"\{([^:{}]+):([^{}]*)\}"))
					list.Add(new KeyValuePair<string, string>(m.Groups[1].Value.Trim(), m.Groups[2].Value.Replace("''", "'")));
			return list;
		}

		#region 编码
		/// <summary>
		/// 流水号：计数器与列中已有最大号中较大者加一；列的 series 属性为 "宽度[,前缀]"
		/// </summary>
		public static string Series(DataDef def, string field)
		{
			ColumnDef col = def.NeedColumn(field);
			string[] series = col.Attr("series").Split(',');
			int width;
			int.TryParse(series[0], out width);
			string prefix = series.Length > 1 ? series[1] : "";
			object counter = Store.Scalar("SELECT value FROM sys_counter WHERE dataid = @d AND field = @f", Store.Param("@d", def.ID), Store.Param("@f", col.Code));
			long next = counter == null || counter is DBNull ? 0 : Convert.ToInt64(counter);
			if (def.IsTable)
			{
				string q = Store.Quote(col.Code);
				object max = Store.Scalar("SELECT MAX(CAST(SUBSTR(" + q + ", @n) AS INTEGER)) FROM " + def.Source + " WHERE " + q + " LIKE @p",
					Store.Param("@n", prefix.Length + 1), Store.Param("@p", prefix + "%"));
				if (max != null && !(max is DBNull)) next = Math.Max(next, Convert.ToInt64(max));
			}
			next++;
			Store.Execute("INSERT OR REPLACE INTO sys_counter (dataid, field, value) VALUES (@d, @f, @v)", Store.Param("@d", def.ID), Store.Param("@f", col.Code), Store.Param("@v", next));
			return prefix + next.ToString(CultureInfo.InvariantCulture).PadLeft(width, '0');
		}

		/// <summary>
		/// 新编码：列有 rule 时按规则；分级编码表的关键字段按分级规则；否则取流水号
		/// </summary>
		public static string NewID(DataDef def, string field, string fieldValues, string parentID)
		{
			ColumnDef col = def.NeedColumn(field);
			string rule = col.Attr("rule");
			if (rule != "") return ByRule(def, col, rule, fieldValues, parentID ?? "");
			if (def.Attr("grade") != "" && string.Equals(col.Code, def.Key, StringComparison.OrdinalIgnoreCase))
				return GradeCode(def, col, def.Attr("grade"), parentID ?? "");
			return Series(def, col.Code);
		}

		/// <summary>
		/// 规则：{parent} 父编码、{字段} 送来的字段值、{yyyy}{yy}{MM}{dd} 日期、一串 # 为补零的顺序号，其余原样
		/// </summary>
		private static string ByRule(DataDef def, ColumnDef col, string rule, string fieldValues, string parentID)
		{
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, string> kv in ParseFieldValues(fieldValues)) values[kv.Key] = kv.Value;
			DateTime now = DateTime.Now;
			string text = Regex.Replace(rule, @"\{(\w+)\}", m =>
			{
				string t = m.Groups[1].Value;
				switch (t)
				{
					case "parent": return parentID;
					case "yyyy": case "yy": case "MM": case "dd": return now.ToString(t, CultureInfo.InvariantCulture);
				}
				string v;
				if (!values.TryGetValue(t, out v)) throw new Exception("编码规则缺少{" + t + "}的值");
				return v;
			});
			Match run = Regex.Match(text, "#+");
			if (!run.Success) return text;
			string prefix = text.Substring(0, run.Index), suffix = text.Substring(run.Index + run.Length);
			long max = 0;
			string q = Store.Quote(col.Code);
			using (var cmd = Store.Command("SELECT " + q + " FROM " + def.Source + " WHERE " + q + " LIKE @p AND LENGTH(" + q + ") = @n",
				new[] { Store.Param("@p", prefix + "%"), Store.Param("@n", text.Length) }))
			using (IDataReader r = cmd.ExecuteReader())
				while (r.Read())
				{
					string s = Convert.ToString(r[0]);
					long n;
					if (s.EndsWith(suffix) && long.TryParse(s.Substring(prefix.Length, run.Length), out n)) max = Math.Max(max, n);
				}
			string seq = (max + 1).ToString(CultureInfo.InvariantCulture);
			if (seq.Length > run.Length) throw new Exception("编码顺序号超出规则{" + col.Code + "}");
			return prefix + seq.PadLeft(run.Length, '0') + suffix;
		}

		/// <summary>
		/// 分级编码：规则每位数字为一级的长度（"2133" 即长度 2、3、6、9），父编码长度定级，取同级最大下级加一
		/// </summary>
		private static string GradeCode(DataDef def, ColumnDef col, string grade, string parentID)
		{
			int length = 0, seg = 0;
			foreach (char ch in grade)
			{
				int d = ch - '0';
				if (length == parentID.Length) { seg = d; break; }
				length += d;
			}
			if (seg <= 0) throw new Exception("编码级次超出规则{" + col.Code + "}");
			string q = Store.Quote(col.Code);
			object max = Store.Scalar("SELECT MAX(CAST(SUBSTR(" + q + ", @s) AS INTEGER)) FROM " + def.Source + " WHERE " + q + " LIKE @p AND LENGTH(" + q + ") = @n",
				Store.Param("@s", parentID.Length + 1), Store.Param("@p", parentID + "%"), Store.Param("@n", parentID.Length + seg));
			long next = (max == null || max is DBNull ? 0 : Convert.ToInt64(max)) + 1;
			string code = next.ToString(CultureInfo.InvariantCulture);
			if (code.Length > seg) throw new Exception("编码级次已满{" + col.Code + "}");
			return parentID + code.PadLeft(seg, '0');
		}
		#endregion

		#region 权限
		/// <summary>
		/// 权限键 "{字段:值}…" 中的每个值须满足规则表里该数据对象、字段、操作（及当前用户）的某一条规则；没有规则则不检查
		/// </summary>
		public static void CheckRights(SchemaDef schema, DataDef def, string operation, string rightKey)
		{
			if (string.IsNullOrEmpty(rightKey) || schema.Attr("ruleTable") == "") return;
			DataDef rules = schema.Resolve(schema.Attr("ruleTable"));
			string sql = "SELECT symbol, fieldvalue, text FROM " + rules.Source + " WHERE tabviewid = @t AND field = @f AND (type IS NULL OR type = '' OR ',' || type || ',' LIKE @o)";
			if (rules.Column("userid") != null) sql += " AND (userid IS NULL OR userid = '' OR userid = @u)";
			foreach (KeyValuePair<string, string> kv in ParseFieldValues(rightKey))
			{
				bool any = false, ok = false;
				string text = "";
				using (var cmd = Store.Command(sql, new[] { Store.Param("@t", def.ID), Store.Param("@f", kv.Key), Store.Param("@o", "%," + operation + ",%"), Store.Param("@u", TEnvironment.AppRegistryClass.ResolveUserID()) }))
				using (IDataReader r = cmd.ExecuteReader())
					while (r.Read() && !ok)
					{
						any = true;
						text = Convert.ToString(r[2]);
						ok = Satisfies(kv.Value, Convert.ToString(r[0]).Trim().ToLowerInvariant(), Convert.ToString(r[1]));
					}
				if (any && !ok) throw new Exception("{" + kv.Key + "}超出权限范围" + (text != "" ? ":" + text : ""));
			}
		}

		private static bool Satisfies(string value, string symbol, string ruleValue)
		{
			switch (symbol)
			{
				case "in":
					return Array.Exists(ruleValue.Split(','), v => v.Trim() == value);
				case "like":
					return Regex.IsMatch(value, "^" + Regex.Escape(ruleValue).Replace("%", ".*").Replace("_", ".") + "$");
			}
			double a, b;
			int c = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(ruleValue, NumberStyles.Float, CultureInfo.InvariantCulture, out b)
				? a.CompareTo(b) : string.CompareOrdinal(value, ruleValue);
			switch (symbol)
			{
				case "": case "=": return c == 0;
				case "!=": case "<>": return c != 0;
				case "<": return c < 0;
				case "<=": return c <= 0;
				case ">": return c > 0;
				case ">=": return c >= 0;
				default: throw new Exception("未知比较符" + symbol);
			}
		}
		#endregion
	}
}
