// 代替 COM 后台的数据库连接（原为服务器数据库）：应用程序数据目录下的 SQLite 文件 data.db，
// 全进程共用一个连接上下文（连接、事务栈、是否保持连接）。
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace TSchema
{
	internal static class Store
	{
		public const string DataFileName = "data.db";
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		private static SqliteConnection s_conn;
		private static SchemaDef s_schema;
		private static string s_path;
		private static readonly List<TransEntry> s_trans = new List<TransEntry>();
		private static int s_savepoint;

		/// <summary>
		/// 是否在调用之间保持数据库连接
		/// </summary>
		public static bool KeepConnection;

		private class TransEntry
		{
			public object Owner;
			public string Savepoint;
		}

		/// <summary>
		/// 一次顶层调用：打开连接、读入定义，结束后按 KeepConnection 释放连接
		/// </summary>
		public static T Run<T>(Func<SchemaDef, T> action)
		{
			try
			{
				return action(Open());
			}
			catch (SqliteException e)
			{
				Exception translated = Translate(e);
				if (translated == e) throw;
				throw translated;
			}
			finally
			{
				Release();
			}
		}

		public static void Run(Action<SchemaDef> action)
		{
			Run<object>(s => { action(s); return null; });
		}

		/// <summary>
		/// 唯一、非空约束错误改写为带“{列}”的消息
		/// </summary>
		private static Exception Translate(SqliteException e)
		{
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(e.Message, @"(UNIQUE|NOT NULL) constraint failed: [^.\s]+\.(\w+)");
			if (!m.Success) return e;
			string col = m.Groups[2].Value;
			return new Exception(m.Groups[1].Value == "UNIQUE" ? "违反唯一约束{" + col + "}" : "{" + col + "}不能为空", e);
		}

		/// <summary>
		/// 打开连接并读入定义（数据目录或 schema.xml 改变时重新读入、建表）
		/// </summary>
		public static SchemaDef Open()
		{
			string path = TEnvironment.AppRegistryClass.ResolveAppDataPath();
			string schemaFile = Path.Combine(path, SchemaDef.FileName);
			if (s_path != path || s_schema == null || !File.Exists(schemaFile) || File.GetLastWriteTimeUtc(schemaFile) != s_schema.Stamp)
			{
				if (s_trans.Count > 0 && s_path != path) throw new Exception("事务未结束，不能切换数据目录");
				if (s_path != path) Close();
				SchemaDef schema = SchemaDef.Load(schemaFile);
				s_path = path;
				s_schema = null;
				Connect();
				CreateTables(schema);
				s_schema = schema;
			}
			Connect();
			return s_schema;
		}

		private static void Connect()
		{
			if (s_conn != null) return;
			s_conn = new SqliteConnection("Data Source=" + Path.Combine(s_path, DataFileName));
			s_conn.Open();
		}

		private static void Close()
		{
			if (s_conn != null)
			{
				s_conn.Dispose();
				s_conn = null;
			}
		}

		/// <summary>
		/// 一次顶层调用之后：不保持连接且没有事务时关闭连接
		/// </summary>
		public static void Release()
		{
			if (!KeepConnection && s_trans.Count == 0) Close();
		}

		private static void CreateTables(SchemaDef schema)
		{
			Execute("CREATE TABLE IF NOT EXISTS sys_counter (dataid INTEGER NOT NULL, field TEXT NOT NULL, value INTEGER NOT NULL, PRIMARY KEY (dataid, field))");
			foreach (DataDef d in schema.ById.Values)
			{
				if (!d.IsTable) continue;
				HashSet<string> existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				using (SqliteCommand cmd = Command("PRAGMA table_info(" + Quote(d.Name) + ")", null))
				using (IDataReader r = cmd.ExecuteReader())
					while (r.Read()) existing.Add(Convert.ToString(r["name"]));
				if (existing.Count == 0)
				{
					StringBuilder sb = new StringBuilder("CREATE TABLE " + Quote(d.Name) + " (");
					for (int i = 0; i < d.Columns.Count; i++)
					{
						ColumnDef c = d.Columns[i];
						if (i > 0) sb.Append(", ");
						sb.Append(ColumnDdl(c));
						if (c.NotNull) sb.Append(" NOT NULL");
						if (string.Equals(c.Code, d.Key, StringComparison.OrdinalIgnoreCase)) sb.Append(" PRIMARY KEY");
					}
					Execute(sb.Append(")").ToString());
					// 新建的表放入定义里的初始行 <row 列="值" …/>
					foreach (System.Xml.XmlNode n in d.Element.SelectNodes("row"))
					{
						List<string> cols = new List<string>(), names = new List<string>();
						List<SqliteParameter> ps = new List<SqliteParameter>();
						foreach (System.Xml.XmlAttribute a in n.Attributes)
						{
							cols.Add(Quote(d.NeedColumn(a.Name).Code));
							names.Add("@v" + ps.Count);
							ps.Add(Param("@v" + ps.Count, a.Value));
						}
						Execute("INSERT INTO " + Quote(d.Name) + " (" + string.Join(", ", cols.ToArray()) + ") VALUES (" + string.Join(", ", names.ToArray()) + ")", ps.ToArray());
					}
				}
				else
				{
					foreach (ColumnDef c in d.Columns)
						if (!existing.Contains(c.Code)) Execute("ALTER TABLE " + Quote(d.Name) + " ADD COLUMN " + ColumnDdl(c));
				}
			}
			StoreDates(schema);
		}

		private static string ColumnDdl(ColumnDef c)
		{
			string s = Quote(c.Code) + " " + c.DeclaredType;
			if (c.Default != "") s += " DEFAULT (" + c.Default + ")";
			return s;
		}

		public static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		#region 事务
		/// <summary>
		/// 在 Run 中调用（连接已打开）
		/// </summary>
		public static void Begin(object owner)
		{
			string sp = null;
			if (s_trans.Count == 0)
				Execute("BEGIN");
			else
			{
				sp = "sp" + (++s_savepoint);
				Execute("SAVEPOINT " + sp);
			}
			s_trans.Add(new TransEntry { Owner = owner, Savepoint = sp });
		}

		/// <summary>
		/// 提交（或回滚）owner 开始的事务；owner 没有开始事务时什么也不做
		/// </summary>
		public static void End(object owner, bool commit)
		{
			int i = s_trans.FindLastIndex(e => e.Owner == owner);
			if (i < 0) return;
			TransEntry entry = s_trans[i];
			s_trans.RemoveRange(i, s_trans.Count - i);
			if (entry.Savepoint == null)
				Execute(commit ? "COMMIT" : "ROLLBACK");
			else
			{
				if (!commit) Execute("ROLLBACK TO " + entry.Savepoint);
				Execute("RELEASE " + entry.Savepoint);
			}
			Release();
		}
		#endregion

		#region 执行
		public static SqliteCommand Command(string sql, IList<SqliteParameter> ps)
		{
			SqliteCommand cmd = s_conn.CreateCommand();
			cmd.CommandText = sql;
			if (ps != null)
				foreach (SqliteParameter p in ps) cmd.Parameters.Add(p);
			return cmd;
		}

		public static int Execute(string sql, params SqliteParameter[] ps)
		{
			using (SqliteCommand cmd = Command(sql, ps))
				return cmd.ExecuteNonQuery();
		}

		public static object Scalar(string sql, params SqliteParameter[] ps)
		{
			using (SqliteCommand cmd = Command(sql, ps))
				return cmd.ExecuteScalar();
		}

		/// <summary>
		/// 写入之后：日期列不论送来的是什么日期文本，都存为 yyyy-MM-dd HH:mm:ss（与初始行、日期条件相同）
		/// </summary>
		public static void StoreDates(SchemaDef schema)
		{
			foreach (DataDef d in schema.ById.Values)
				StoreDates(d);
		}

		/// <summary>
		/// 只整理一个数据对象（写入的表已知时）
		/// </summary>
		public static void StoreDates(DataDef d)
		{
			foreach (ColumnDef c in d.Columns)
			{
				if (!d.IsTable || c.IsLong || c.ClrType != typeof(DateTime)) continue;
				string col = Quote(c.Code);
				List<object[]> found = new List<object[]>();
				using (SqliteCommand cmd = Command("SELECT rowid, +" + col + " FROM " + d.Source + " WHERE trim(" + col + ") <> '' AND " + col + " NOT GLOB '[0-9][0-9][0-9][0-9]-[0-9][0-9]-[0-9][0-9] [0-9][0-9]:[0-9][0-9]:[0-9][0-9]'", null))
				using (IDataReader r = cmd.ExecuteReader())
					while (r.Read()) found.Add(new object[] { r.GetValue(0), r.GetValue(1) });
				foreach (object[] v in found)
					Execute("UPDATE " + d.Source + " SET " + col + " = @v WHERE rowid = @r", Param("@v", ConvertTo(v[1], typeof(DateTime), c.Code)), Param("@r", v[0]));
			}
		}

		/// <summary>
		/// 参数值：日期按 yyyy-MM-dd HH:mm:ss 文本，布尔按 0/1
		/// </summary>
		public static SqliteParameter Param(string name, object value)
		{
			if (value == null || value == Type.Missing) value = DBNull.Value;
			else if (value is DateTime) value = ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			else if (value is bool) value = (bool)value ? 1 : 0;
			else if (value is Enum) value = Convert.ToInt64(value);
			SqliteParameter p = new SqliteParameter(name.StartsWith("@") ? name : "@" + name);
			p.Value = value;
			return p;
		}
		#endregion

		#region 读取
		/// <summary>
		/// 按定义列读出数据行。列前加一元“+”使提供程序返回存储的原值，再按定义类型转换。
		/// </summary>
		public static DataTable Select(DataDef def, string where, IList<SqliteParameter> ps, bool rows)
		{
			List<string> names = new List<string>();
			List<Type> types = new List<Type>();
			List<ColumnDef> cols = new List<ColumnDef>();
			Dictionary<string, string> named = new Dictionary<string, string>();
			if (def.Columns.Count > 0)
			{
				foreach (ColumnDef c in def.Columns)
				{
					if (c.IsLong)
					{
						// 文件列不读内容 (由 DownLoadFile 读出), 有内容时读作下载的文件名: 文件名列的值, 缺省关键字段值
						if (def.Key == "") continue;
						string name = "t." + Quote(def.Key);
						ColumnDef fileName = def.FileNameColumn;
						if (fileName != null && c == def.FileColumn) name = "COALESCE(t." + Quote(fileName.Code) + ", " + name + ")";
						named[c.Code] = "CASE WHEN t." + Quote(c.Code) + " IS NULL THEN NULL ELSE " + name + " END";
					}
					cols.Add(c);
					names.Add(c.Code);
					types.Add(c.IsLong ? typeof(string) : c.ClrType);
				}
			}
			else
			{
				using (SqliteCommand cmd = Command("SELECT * FROM " + def.Source + " AS t LIMIT 0", ps))
				using (IDataReader r = cmd.ExecuteReader())
					for (int i = 0; i < r.FieldCount; i++) names.Add(r.GetName(i));
			}
			StringBuilder sb = new StringBuilder("SELECT ");
			for (int i = 0; i < names.Count; i++)
				sb.Append(i > 0 ? ", " : "").Append(named.ContainsKey(names[i]) ? named[names[i]] : "+t." + Quote(names[i])).Append(" AS ").Append(Quote(names[i]));
			sb.Append(" FROM ").Append(def.Source).Append(" AS t");
			if (!string.IsNullOrEmpty(where)) sb.Append(" WHERE ").Append(where);
			if (def.Order != "") sb.Append(" ORDER BY ").Append(def.Order);
			else if (def.Key != "") sb.Append(" ORDER BY t.").Append(Quote(def.Key));
			if (!rows) sb.Append(" LIMIT 0");

			List<object[]> data = new List<object[]>();
			using (SqliteCommand cmd = Command(sb.ToString(), ps))
			using (IDataReader r = cmd.ExecuteReader())
				while (r.Read())
				{
					object[] v = new object[names.Count];
					r.GetValues(v);
					data.Add(v);
				}
			if (cols.Count == 0)
				for (int i = 0; i < names.Count; i++)
				{
					object first = data.Find(v => !(v[i] is DBNull)) ?.GetValue(i);
					types.Add(first == null ? typeof(string) : first is long ? typeof(long) : first.GetType());
				}

			DataTable dt = new DataTable(def.Name);
			for (int i = 0; i < names.Count; i++)
			{
				DataColumn dc = dt.Columns.Add(names[i], types[i]);
				if (cols.Count > 0) dc.Caption = cols[i].Caption;
			}
			dt.BeginLoadData();
			foreach (object[] v in data)
			{
				for (int i = 0; i < v.Length; i++) v[i] = ConvertTo(v[i], types[i], names[i]);
				dt.Rows.Add(v);
			}
			dt.EndLoadData();
			return dt;
		}

		/// <summary>
		/// 存储值转换为列类型；无法转换时抛出带“{列}”的异常
		/// </summary>
		public static object ConvertTo(object raw, Type type, string column)
		{
			if (raw == null || raw is DBNull) return DBNull.Value;
			if (type.IsInstanceOfType(raw)) return raw;
			try
			{
				if (type == typeof(string)) return Convert.ToString(raw, CultureInfo.InvariantCulture);
				if (type == typeof(byte[])) return raw is string ? Encoding.UTF8.GetBytes((string)raw) : raw;
				string text = raw as string;
				// 拼值时空的数字、日期以 '' 存入，读作空值
				if (text != null && text.Trim() == "") return DBNull.Value;
				if (type == typeof(bool))
				{
					if (text == null) return Convert.ToDouble(raw, CultureInfo.InvariantCulture) != 0;
					text = text.Trim();
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("yes", StringComparison.OrdinalIgnoreCase);
				}
				if (type == typeof(DateTime))
				{
					if (text == null) throw new FormatException();
					DateTime d;
					if (DateTime.TryParseExact(text.Trim(), new[] { DateFormat, "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
						|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
						|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
						return d;
					throw new FormatException();
				}
				return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new Exception("{" + column + "}的值“" + raw + "”不是" + type.Name + "类型", e);
			}
		}
		#endregion
	}
}
