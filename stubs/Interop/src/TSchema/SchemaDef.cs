// 代替 TSchema 组件的数据定义部分：从应用程序数据目录下的 schema.xml 读入数据对象（表、视图、方案、命令）的定义。
// 列定义保留原 XML 元素，以便表单布局、键类型、参照、编码规则等其余属性日后按同一文件读出。
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TSchema
{
	/// <summary>
	/// 列定义
	/// </summary>
	internal class ColumnDef
	{
		public XmlElement Element;
		public string Code;
		public string Caption;
		/// <summary>
		/// 数据类型（小写，不含长度），如 varchar、int、money、datetime、bit、image
		/// </summary>
		public string Type;
		public string DeclaredType;
		public bool NotNull;
		public string Default;
		public int KeyKind;

		/// <summary>
		/// 长数据（文件、图片）：不随数据行读出
		/// </summary>
		public bool IsLong
		{
			get { return KeyKind == TSchema.KeyKind.KK_LONGDATA || Type == "image" || Type == "varbinary" || Type == "binary"; }
		}

		public Type ClrType
		{
			get { return SchemaDef.ClrTypeOf(Type); }
		}

		public string Attr(string name)
		{
			return Element.GetAttribute(name);
		}
	}

	/// <summary>
	/// 外键定义
	/// </summary>
	internal class FkDef
	{
		public XmlElement Element;
		public string Column;
		public string Parent;
	}

	/// <summary>
	/// 数据对象定义：table 表、view 视图（sql）、case 方案（带参数的 sql）、command 命令
	/// </summary>
	internal class DataDef
	{
		public XmlElement Element;
		public int ID;
		public string Kind;
		public string Name;
		public string Caption;
		public string Key;
		public List<ColumnDef> Columns = new List<ColumnDef>();
		public List<FkDef> Fks = new List<FkDef>();

		public string Attr(string name)
		{
			return Element.GetAttribute(name);
		}

		public string Sql { get { return Attr("sql"); } }
		public string Order { get { return Attr("order"); } }

		/// <summary>
		/// LoadDataByValue 的过滤字段，缺省为关键字段
		/// </summary>
		public string ValueKey
		{
			get { string v = Attr("valueKey"); return v != "" ? v : Key; }
		}

		public bool IsTable { get { return Kind == "table"; } }

		/// <summary>
		/// 文件列：fileColumn 属性所指的列，缺省为第一个长数据列；没有时为 null
		/// </summary>
		public ColumnDef FileColumn
		{
			get { return Attr("fileColumn") != "" ? NeedColumn(Attr("fileColumn")) : Columns.Find(c => c.IsLong); }
		}

		/// <summary>
		/// 文件名列：fileNameColumn 属性所指的列；没有该属性时为 null
		/// </summary>
		public ColumnDef FileNameColumn
		{
			get { return Attr("fileNameColumn") != "" ? NeedColumn(Attr("fileNameColumn")) : null; }
		}

		/// <summary>
		/// 名称列：第一个键类型 4（KeyKind.KK_NAME）的列；没有时为 null
		/// </summary>
		public ColumnDef NameColumn
		{
			get { return Columns.Find(c => c.KeyKind == KeyKind.KK_NAME); }
		}

		/// <summary>
		/// FROM 子句的数据源
		/// </summary>
		public string Source
		{
			get { return IsTable ? Store.Quote(Name) : "(" + Sql + ")"; }
		}

		public ColumnDef Column(string code)
		{
			if (code == null) return null;
			return Columns.Find(c => string.Equals(c.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// 取列定义，未知字段抛出“未知字段{field}”
		/// </summary>
		public ColumnDef NeedColumn(string code)
		{
			ColumnDef col = Column(code);
			if (col == null) throw new Exception("未知字段{" + code + "}");
			return col;
		}

		public override string ToString()
		{
			return "<" + Kind + " id=\"" + ID + "\" name=\"" + Name + "\">";
		}
	}

	/// <summary>
	/// schema.xml 的全部定义
	/// </summary>
	internal class SchemaDef
	{
		public const string FileName = "schema.xml";

		public XmlElement Root;
		public readonly Dictionary<int, DataDef> ById = new Dictionary<int, DataDef>();
		public readonly Dictionary<string, DataDef> ByName = new Dictionary<string, DataDef>(StringComparer.OrdinalIgnoreCase);
		public DateTime Stamp;

		public string Attr(string name)
		{
			return Root.GetAttribute(name);
		}

		public static SchemaDef Load(string path)
		{
			if (!File.Exists(path)) throw new Exception("没有找到数据定义文件" + path);
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(path);
			}
			catch (XmlException e)
			{
				throw new Exception("数据定义文件" + path + "格式错误", e);
			}
			SchemaDef s = new SchemaDef();
			s.Stamp = File.GetLastWriteTimeUtc(path);
			s.Root = doc.DocumentElement;
			if (s.Root.Name != "schema") throw new Exception("数据定义文件的根元素应为<schema>");
			foreach (XmlNode node in s.Root.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e == null) continue;
				if (e.Name != "table" && e.Name != "view" && e.Name != "case" && e.Name != "command") continue;
				DataDef d = new DataDef();
				d.Element = e;
				d.Kind = e.Name;
				int id;
				if (!int.TryParse(e.GetAttribute("id"), out id) || id <= 0) throw new Exception("数据定义<" + e.Name + " name=\"" + e.GetAttribute("name") + "\">缺少正整数id");
				d.ID = id;
				d.Name = e.GetAttribute("name");
				d.Caption = e.GetAttribute("caption");
				d.Key = e.GetAttribute("key");
				if (s.ById.ContainsKey(id)) throw new Exception("数据定义" + d + "的id重复");
				if (d.IsTable && d.Name == "") throw new Exception("数据定义" + d + "缺少name");
				if (!d.IsTable && d.Sql == "") throw new Exception("数据定义" + d + "缺少sql");
				foreach (XmlNode cn in e.ChildNodes)
				{
					XmlElement ce = cn as XmlElement;
					if (ce == null) continue;
					if (ce.Name == "column")
						d.Columns.Add(ReadColumn(d, ce));
					else if (ce.Name == "fk")
						d.Fks.Add(new FkDef { Element = ce, Column = ce.GetAttribute("column"), Parent = ce.GetAttribute("parent") });
				}
				if (d.IsTable && d.Columns.Count == 0) throw new Exception("数据定义" + d + "没有列");
				if (d.Key != "" && d.Columns.Count > 0 && d.Column(d.Key) == null) throw new Exception("数据定义" + d + "的关键字段" + d.Key + "不是它的列");
				s.ById.Add(id, d);
				if (d.Name != "")
				{
					if (s.ByName.ContainsKey(d.Name)) throw new Exception("数据定义" + d + "的name重复");
					s.ByName.Add(d.Name, d);
				}
			}
			return s;
		}

		private static ColumnDef ReadColumn(DataDef d, XmlElement ce)
		{
			ColumnDef c = new ColumnDef();
			c.Element = ce;
			c.Code = ce.GetAttribute("code");
			if (c.Code == "") throw new Exception("数据定义" + d + "有列缺少code");
			c.Caption = ce.GetAttribute("caption");
			if (c.Caption == "") c.Caption = c.Code;
			c.DeclaredType = ce.GetAttribute("type").Trim().ToLowerInvariant();
			if (c.DeclaredType == "") c.DeclaredType = "varchar";
			int p = c.DeclaredType.IndexOf('(');
			c.Type = (p > 0 ? c.DeclaredType.Substring(0, p) : c.DeclaredType).Trim();
			string len = ce.GetAttribute("len");
			if (p < 0 && len != "") c.DeclaredType += "(" + len + ")";
			int kk;
			int.TryParse(ce.GetAttribute("keyKind"), out kk);
			c.KeyKind = kk;
			c.NotNull = ce.GetAttribute("null").ToUpperInvariant() == "NO";
			c.Default = ce.GetAttribute("default");
			return c;
		}

		/// <summary>
		/// 按数据对象号取定义：整数（或其文本、枚举值）、对象名称，或 {视图, 表} 两元数组中提供数据行的一方
		/// </summary>
		public DataDef Resolve(object dataID)
		{
			if (dataID == null || dataID == Type.Missing || dataID is DBNull) throw new Exception("未指定数据对象");
			object[] pair = dataID as object[];
			if (pair != null)
			{
				DataDef found = null;
				foreach (object o in pair)
				{
					DataDef d = Resolve(o);
					if (found == null || !d.IsTable) found = d;
				}
				return found;
			}
			DataDef def;
			string text = dataID as string;
			if (text != null)
			{
				int n;
				if (int.TryParse(text.Trim(), out n) && ById.TryGetValue(n, out def)) return def;
				if (ByName.TryGetValue(text.Trim(), out def)) return def;
				throw new Exception("未知数据对象" + text);
			}
			int id;
			try
			{
				id = Convert.ToInt32(dataID);
			}
			catch (Exception)
			{
				throw new Exception("未知数据对象" + dataID);
			}
			if (!ById.TryGetValue(id, out def)) throw new Exception("未知数据对象" + id);
			return def;
		}

		/// <summary>
		/// 用户表（userTable，调用方先确认有）中用户号为 userID 的行的名称：Scalar 的原值，没有此用户时为 null。
		/// 用户号列为 userIdColumn（缺省用户表的关键字段），名称列为 userNameColumn（缺省 name）
		/// </summary>
		public object UserName(string userID)
		{
			DataDef def = Resolve(Attr("userTable"));
			string idCol = Attr("userIdColumn") != "" ? Attr("userIdColumn") : def.Key;
			string nameCol = Attr("userNameColumn") != "" ? Attr("userNameColumn") : "name";
			return Store.Scalar("SELECT " + Store.Quote(def.NeedColumn(nameCol).Code) + " FROM " + def.Source + " WHERE " + Store.Quote(def.NeedColumn(idCol).Code) + " = @u", Store.Param("@u", userID));
		}

		/// <summary>
		/// 数据类型对应的 DataColumn 类型
		/// </summary>
		public static Type ClrTypeOf(string type)
		{
			switch (type)
			{
				case "int": case "smallint": case "tinyint":
					return typeof(int);
				case "bigint":
					return typeof(long);
				case "decimal": case "numeric": case "money": case "smallmoney":
					return typeof(decimal);
				case "float": case "real":
					return typeof(double);
				case "bit":
					return typeof(bool);
				case "datetime": case "smalldatetime": case "date":
					return typeof(DateTime);
				case "image": case "varbinary": case "binary":
					return typeof(byte[]);
				default:
					return typeof(string);
			}
		}
	}
}
