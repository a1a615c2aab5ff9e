// 代替 TComponentBase 的通用业务对象（NewObj(0) 的对象）：按 schema.xml 的数据对象读写 data.db 中的数据行、列表、方案、命令与文件。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using TSchema;

namespace TComponentBase
{
	public class BussinessBaseClass : BussinessBase
	{
		private readonly CallerBaseClass m_caller = new CallerBaseClass();
		private readonly object m_instance;

		internal BussinessBaseClass(object instance)
		{
			m_instance = instance;
		}

		public CallerBase Base { get { return m_caller; } }

		internal CallerBaseClass Caller { get { return m_caller; } }

		public object Instance { get { return m_instance ?? this; } }

		#region 列表
		public object LoadList(object dataID, ref TBASE.IList list)
		{
			return LoadListByCase(dataID, "", ref list);
		}

		public object LoadListByValue(object dataID, ref TBASE.IList list, object keyValue)
		{
			TBASE.IList l = list;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				SqlText sql = new SqlText();
				sql.And("t." + Store.Quote(ValueKey(def)) + " = " + sql.Bind(keyValue));
				return FillList(l, def, Store.Select(def, sql.Where, sql.Params, true), null, null);
			});
		}

		public object LoadListByCase(object dataID, string strConditions, ref TBASE.IList list)
		{
			TBASE.IList l = list;
			return Store.Run(s => { DataDef def = s.Resolve(dataID); return FillList(l, def, Store.Select(def, strConditions, null, true), null, null); });
		}

		/// <summary>
		/// 每行一项：值为 dl 第一列（缺省关键字段），文本为 dl 第二列（缺省第一个键类型 4 的列，再缺省第二列）
		/// </summary>
		internal static object FillList(TBASE.IList list, DataDef def, DataTable dt, string valueColumn, string textColumn)
		{
			if (list == null) throw new ArgumentNullException("list");
			string[] dl = def.Attr("dl").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (valueColumn == null) valueColumn = dl.Length > 0 ? dl[0].Trim() : def.Key != "" ? def.Key : dt.Columns[0].ColumnName;
			if (textColumn == null)
			{
				ColumnDef name = def.NameColumn;
				textColumn = dl.Length > 1 ? dl[1].Trim() : name != null ? name.Code : dt.Columns[Math.Min(1, dt.Columns.Count - 1)].ColumnName;
			}
			if (!dt.Columns.Contains(valueColumn)) throw new Exception("未知字段{" + valueColumn + "}");
			if (!dt.Columns.Contains(textColumn)) throw new Exception("未知字段{" + textColumn + "}");
			foreach (DataRow row in dt.Rows)
			{
				object data = row.ItemArray;
				list.Add(Convert.ToString(row[textColumn]), Convert.ToString(row[valueColumn]), ref data);
			}
			return list;
		}
		#endregion

		#region 数据表
		public object LoadSchema(ref TBASE.ITable table, object dataID)
		{
			TBASE.ITable t = table;
			return Store.Run(s => { DataDef def = s.Resolve(dataID); return FillTable(t, def, Store.Select(def, "", null, false)); });
		}

		public object LoadData(ref TBASE.ITable table, object dataID, ref object conditions, string strCondition)
		{
			return LoadDataByOther(ref table, dataID, ref conditions, ref Missing, strCondition);
		}

		private static object Missing = Type.Missing;

		public object LoadDataByOther(ref TBASE.ITable table, object dataID, ref object conditions, ref object otherTableConditions, string strCondition)
		{
			TBASE.ITable t = table;
			object cond = conditions, other = otherTableConditions;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				Rules.CheckRights(s, def, "select", m_caller.TakeRightKey());
				SqlText sql = new SqlText();
				sql.AndConditions(def, cond);
				sql.AndOther(s, def, other);
				sql.And(strCondition);
				return FillTable(t, def, Store.Select(def, sql.Where, sql.Params, true));
			});
		}

		public object LoadDataByCase(ref TBASE.ITable table, object dataID, ref object parameters, ref object conditions)
		{
			TBASE.ITable t = table;
			object pars = parameters, cond = conditions;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				Rules.CheckRights(s, def, "select", m_caller.TakeRightKey());
				SqlText sql = new SqlText();
				sql.BindParameters(def.Sql, pars);
				sql.AndConditions(def, cond);
				return FillTable(t, def, Store.Select(def, sql.Where, sql.Params, true));
			});
		}

		/// <summary>
		/// 值关键字段（valueKey，缺省关键字段）等于 keyValue 的行；没有匹配时只有列
		/// </summary>
		public object LoadDataByValue(ref TBASE.ITable table, object dataID, object keyValue, string strCondition)
		{
			TBASE.ITable t = table;
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				SqlText sql = new SqlText();
				sql.And("t." + Store.Quote(ValueKey(def)) + " = " + sql.Bind(keyValue));
				sql.And(strCondition);
				return FillTable(t, def, Store.Select(def, sql.Where, sql.Params, true));
			});
		}

		private static string ValueKey(DataDef def)
		{
			if (def.ValueKey == "") throw new Exception("数据对象" + def.Name + "没有关键字段");
			return def.ValueKey;
		}

		private static string Key(DataDef def)
		{
			if (def.Key == "") throw new Exception("数据对象" + def.Name + "没有关键字段");
			return def.Key;
		}

		/// <summary>
		/// 把读出的列与行放进调用方给的表（CDataTable），设 ID、RowIDKey（关键字段值唯一时）和 Captions，返回同一对象
		/// </summary>
		internal static object FillTable(TBASE.ITable table, DataDef def, DataTable src)
		{
			DataTable dt = table as DataTable;
			if (table == null) dt = src;
			else if (dt == null) throw new Exception("数据表对象不是DataTable");
			else
			{
				dt.PrimaryKey = null;
				dt.Rows.Clear();
				dt.Constraints.Clear();
				dt.Columns.Clear();
				foreach (DataColumn c in src.Columns) dt.Columns.Add(c.ColumnName, c.DataType).Caption = c.Caption;
				dt.BeginLoadData();
				foreach (DataRow r in src.Rows) dt.Rows.Add(r.ItemArray);
				dt.EndLoadData();
			}
			List<string> captions = new List<string>();
			foreach (DataColumn c in dt.Columns) captions.Add(c.Caption);
			if (table != null)
			{
				table.ID = def.ID;
				table.Captions = string.Join(",", captions.ToArray());
				if (def.Key != "" && dt.Columns.Contains(def.Key))
				{
					HashSet<object> keys = new HashSet<object>();
					bool unique = true;
					foreach (DataRow r in dt.Rows) unique &= !(r[def.Key] is DBNull) && keys.Add(r[def.Key]);
					if (unique) table.RowIDKey = def.Key;
				}
			}
			return table ?? (object)dt;
		}
		#endregion

		#region 写
		public void Delete(object dataID, object keyValue)
		{
			Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				if (!def.IsTable) throw new Exception("数据对象不可删除");
				Rules.CheckRights(s, def, "delete", m_caller.TakeRightKey());
				Store.Execute("DELETE FROM " + def.Source + " WHERE " + Store.Quote(Key(def)) + " = @k", Store.Param("@k", keyValue));
			});
		}

		public void Excute(int cmdID)
		{
			Store.Run(s => { Store.Execute(s.Resolve(cmdID).Sql); Store.StoreDates(s); });
		}

		public void UpdateByCase(object cmdID, ref object parameters, ref object conditions)
		{
			object pars = parameters, cond = conditions;
			Store.Run(s =>
			{
				DataDef def = s.Resolve(cmdID);
				if (def.IsTable) throw new Exception("数据对象" + def.Name + "不是命令");
				SqlText sql = new SqlText();
				sql.BindParameters(def.Sql, pars);
				sql.AndConditions(def, cond, "");
				using (SqliteCommand cmd = Store.Command(SqlText.AppendWhere(def.Sql, sql.Where), sql.Params)) cmd.ExecuteNonQuery();
				Store.StoreDates(s);
			});
		}

		/// <summary>
		/// 按各记录的动作保存；新增时关键字段为空则按编码规则生成并写回
		/// </summary>
		public void SaveDataCollect(ref IDataCollect collect, object collectInfo)
		{
			IDataCollect items = collect;
			Store.Run(s =>
			{
				for (int i = 0; i < items.Count; i++)
				{
					DataObject row = items.Item(i);
					DataDef def = s.Resolve(SqlText.IsMissing(row.DataID) ? collectInfo : row.DataID);
					if (!def.IsTable) throw new Exception("数据对象不可保存");
					string key = Key(def);
					object keyValue = SqlText.IsMissing(row.KeyValue) ? row[key] : row.KeyValue;
					DataAction action = row.Action;
					if (action == DataAction.Save)
						action = !SqlText.IsMissing(keyValue) && Convert.ToInt64(Store.Scalar("SELECT COUNT(*) FROM " + def.Source + " WHERE " + Store.Quote(key) + " = @k", Store.Param("@k", keyValue))) > 0
							? DataAction.Update : DataAction.Insert;
					if (action == DataAction.Delete)
					{
						Store.Execute("DELETE FROM " + def.Source + " WHERE " + Store.Quote(key) + " = @k", Store.Param("@k", keyValue));
						continue;
					}
					if (action == DataAction.Insert && (SqlText.IsMissing(keyValue) || Convert.ToString(keyValue) == ""))
					{
						keyValue = Rules.NewID(def, key, "", "");
						row[key] = keyValue;
					}
					row.KeyValue = keyValue;
					List<SqliteParameter> ps = new List<SqliteParameter>();
					List<string> cols = new List<string>();
					foreach (string f in row.Fields)
					{
						cols.Add(Store.Quote(def.NeedColumn(f).Code));
						ps.Add(Store.Param("@v" + ps.Count, row[f]));
					}
					StringBuilder sql = new StringBuilder();
					if (action == DataAction.Insert)
					{
						sql.Append("INSERT INTO " + def.Source + " (" + string.Join(", ", cols.ToArray()) + ") VALUES (");
						for (int j = 0; j < ps.Count; j++) sql.Append(j > 0 ? ", " : "").Append(ps[j].ParameterName);
						sql.Append(")");
					}
					else
					{
						if (cols.Count == 0) continue;
						sql.Append("UPDATE " + def.Source + " SET ");
						for (int j = 0; j < ps.Count; j++) sql.Append(j > 0 ? ", " : "").Append(cols[j] + " = " + ps[j].ParameterName);
						sql.Append(" WHERE " + Store.Quote(key) + " = @k");
						ps.Add(Store.Param("@k", keyValue));
					}
					using (SqliteCommand cmd = Store.Command(sql.ToString(), ps)) cmd.ExecuteNonQuery();
				}
				Store.StoreDates(s);
			});
		}
		#endregion

		#region 文件
		private static ColumnDef FileColumn(DataDef def)
		{
			ColumnDef col = def.FileColumn;
			if (col == null || !def.IsTable) throw new Exception("数据对象" + def.Name + "没有文件列");
			return col;
		}

		public object ReadFile(object dataID, string fileID)
		{
			return Store.Run(s => ReadContent(s.Resolve(dataID), fileID, null));
		}

		private static byte[] ReadContent(DataDef def, string fileID, string[] name)
		{
			ColumnDef col = FileColumn(def), nameCol = def.FileNameColumn;
			string sql = "SELECT +" + Store.Quote(col.Code) + (nameCol != null ? ", " + Store.Quote(nameCol.Code) : "") + " FROM " + def.Source + " WHERE " + Store.Quote(Key(def)) + " = @k";
			using (SqliteCommand cmd = Store.Command(sql, new[] { Store.Param("@k", fileID) }))
			using (IDataReader r = cmd.ExecuteReader())
			{
				if (!r.Read() || r.IsDBNull(0)) return null;
				if (name != null && nameCol != null && !r.IsDBNull(1)) name[0] = Convert.ToString(r[1]);
				object v = r.GetValue(0);
				return v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v));
			}
		}

		/// <summary>
		/// 写到 downloadPath（文件或已有目录），缺省写到 UserDataPath 下的 Temp；没有内容时返回 ""
		/// </summary>
		public string DownLoadFile(object dataID, string fileID, string downloadPath)
		{
			return Store.Run(s =>
			{
				string[] name = { fileID };
				byte[] content = ReadContent(s.Resolve(dataID), fileID, name);
				if (content == null) return "";
				string path = downloadPath;
				if (string.IsNullOrEmpty(path)) path = Path.Combine(TEnvironment.AppRegistryClass.ResolveUserDataPath(), "Temp");
				if (string.IsNullOrEmpty(downloadPath) || Directory.Exists(path)) path = Path.Combine(path, Path.GetFileName(name[0]));
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				File.WriteAllBytes(path, content);
				return path;
			});
		}

		/// <summary>
		/// files：路径或路径数组（空的跳过）；parameters：记录的关键字值，或与文件一一对应的数组
		/// </summary>
		public void UploadFile(object dataID, ref object files, ref object parameters)
		{
			string[] paths = files as string[] ?? new[] { Convert.ToString(files) };
			object pars = parameters;
			Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				object[] arr = pars as object[];
				for (int i = 0; i < paths.Length; i++)
				{
					if (string.IsNullOrEmpty(paths[i])) continue;
					StoreContent(def, arr != null && arr.Length == paths.Length ? arr[i] : pars, File.ReadAllBytes(paths[i]), Path.GetFileName(paths[i]));
				}
			});
		}

		/// <summary>
		/// fileContent：文件路径、byte[] 或文本（按 UTF-8 存）
		/// </summary>
		public void WriteFile(object dataID, ref object fileContent, ref object parameters)
		{
			object content = fileContent, pars = parameters;
			Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				string text = content as string;
				if (text != null && File.Exists(text))
					StoreContent(def, pars, File.ReadAllBytes(text), Path.GetFileName(text));
				else
					StoreContent(def, pars, content as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(content)), null);
			});
		}

		/// <summary>
		/// 记录附件：存入关键字等于 param 的行；文件列表（有 owner 属性）：新增一行，关键字取流水号，owner 列为 param
		/// </summary>
		private static void StoreContent(DataDef def, object param, byte[] content, string name)
		{
			ColumnDef col = FileColumn(def);
			List<SqliteParameter> ps = new List<SqliteParameter> { Store.Param("@b", content), Store.Param("@n", name), Store.Param("@k", param) };
			string key = Store.Quote(Key(def)), file = Store.Quote(col.Code);
			string nameSet = name != null && def.FileNameColumn != null ? Store.Quote(def.FileNameColumn.Code) : null;
			if (def.Attr("owner") != "")
			{
				ps.Add(Store.Param("@id", Rules.NewID(def, def.Key, "", "")));
				Store.Execute("INSERT INTO " + def.Source + " (" + key + ", " + Store.Quote(def.NeedColumn(def.Attr("owner")).Code) + ", " + file + (nameSet != null ? ", " + nameSet : "") + ") VALUES (@id, @k, @b" + (nameSet != null ? ", @n" : "") + ")", ps.ToArray());
			}
			else
				Store.Execute("UPDATE " + def.Source + " SET " + file + " = @b" + (nameSet != null ? ", " + nameSet + " = @n" : "") + " WHERE " + key + " = @k", ps.ToArray());
		}
		#endregion

		/// <summary>
		/// 回滚本对象仍未结束的事务
		/// </summary>
		public void Dispose()
		{
			Store.End(m_caller, false);
		}
	}
}
