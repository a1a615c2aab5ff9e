// 代替 TSchema 组件的列定义部分（表单布局）：GetColumnsInfo 给出的 ColumnList 是 ColumnInfo 的游标，
// 每列的属性取自 schema.xml 中 column 元素的同名属性，未写的按表单的缺省布局给出；参照数据串为 DataStringObject。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TSchema
{
	/// <summary>
	/// 列的键类型（ColumnInfo.KeyKind 的值）
	/// </summary>
	public class KeyKind
	{
		/// <summary>
		/// 普通列
		/// </summary>
		public const int KK_NORMAL = 0;
		/// <summary>
		/// 主键
		/// </summary>
		public const int KK_KEY = 1;
		/// <summary>
		/// 必填的名称（记录标题）
		/// </summary>
		public const int KK_NAME = 4;
		/// <summary>
		/// 联合唯一
		/// </summary>
		public const int KK_UNIQUE = 5;
		/// <summary>
		/// 长数据（文件、图片）
		/// </summary>
		public const int KK_LONGDATA = 6;

		private KeyKind()
		{
		}
	}

	/// <summary>
	/// 查询表单用到的编辑类型（ColumnInfo.EditKind 的值）
	/// </summary>
	public enum EditType
	{
		IntegralTextBox = 1,
		PeopleSelect = 5,
		DesktopSelect = 100,
		CalcuatorButton = 101,
		DataPickedCombo = 110,
		ConstSelectedBox = 111,
		DataPickedComboWithVButton = 112,
		ConstSelectedBoxWithVButton = 113
	}

	/// <summary>
	/// 列清单的游标
	/// </summary>
	public interface ColumnListBase
	{
		int Count { get; }
		void MoveHeader();
		void MoveNext();
		void Dispose();
	}

	/// <summary>
	/// 数据对象的表单布局：游标 Base 所指的当前列为 Item
	/// </summary>
	public interface ColumnList
	{
		ColumnListBase Base { get; }
		ColumnInfo Item { get; }
	}

	/// <summary>
	/// 一列的定义与表单布局
	/// </summary>
	public interface ColumnInfo
	{
		string ColCode { get; }
		string ColName { get; }
		string DataType { get; }
		int VarcharLen { get; }
		string NullAble { get; }
		string DefaultValue { get; }
		int KeyKind { get; }
		short EditKind { get; }
		bool IsListener { get; }
		bool IsSender { get; }
		short ListenerType { get; }
		string ListenSenders { get; }
		bool IsCheckpoint { get; }
		bool IsHighlight { get; }
		DataStringObject ReferData { get; }
		string CodeNameID { get; }
		string CodeNameCode { get; }
		string CodeNameName { get; }
		object ParentTable { get; }
		int PageIndex { get; }
		string PageName { get; }
		int HPos { get; }
		int VPos { get; }
		int RowNum { get; }
		int TextLength { get; }
		int AlignWidth { get; }
		int WPercent { get; }
		int IPercent { get; }
		int LabelAlign { get; }
	}

	/// <summary>
	/// 解析后的数据串：控件的参照数据从哪里来
	/// </summary>
	public interface DataStringObject
	{
		object Items(ref TBASE.IList list);
		string NameCode { get; }
		bool IsEmpty { get; }
		object DataID { get; }
		object NewObject(string senderField, string senderValue);
		object Condition(string listenSenders);
	}

	/// <summary>
	/// 列清单：按页序（负的页排在最后）、行、行内位置排好
	/// </summary>
	public class ColumnListClass : ColumnList, ColumnListBase
	{
		private readonly List<ColumnInfoClass> m_items;
		private int m_index;

		internal ColumnListClass(List<ColumnInfoClass> items)
		{
			m_items = items;
		}

		public ColumnListBase Base { get { return this; } }

		public ColumnInfo Item
		{
			get { return m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : null; }
		}

		public int Count { get { return m_items.Count; } }

		public void MoveHeader()
		{
			m_index = 0;
		}

		public void MoveNext()
		{
			m_index++;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// 数据对象的列（编辑模式含 virtual="1" 的编辑项）。未写 row/pos 的列每行两个依次排列，
		/// 印章列（editKind 小于 0）缺省不显示；wpercent 缺省为同一行各列平分。
		/// </summary>
		internal static ColumnListClass Create(SchemaDef schema, DataDef def, bool isEditMode)
		{
			List<ColumnInfoClass> items = new List<ColumnInfoClass>();
			Dictionary<int, int> autoRows = new Dictionary<int, int>();
			foreach (ColumnDef c in def.Columns)
			{
				if (!isEditMode && c.Attr("virtual") == "1") continue;
				ColumnInfoClass info = new ColumnInfoClass(schema, def, c);
				if (c.Attr("row") == "")
				{
					if (info.EditKind < 0)
						info.m_hpos = 0;
					else
					{
						int n;
						autoRows.TryGetValue(info.PageIndex, out n);
						autoRows[info.PageIndex] = n + 1;
						info.m_hpos = n / 2 + 1;
						if (c.Attr("pos") == "") info.m_vpos = n % 2 + 1;
					}
				}
				items.Add(info);
			}
			foreach (ColumnInfoClass info in items)
			{
				if (info.m_wpercent > 0) continue;
				int same = items.FindAll(o => o.HPos == info.HPos && o.PageIndex == info.PageIndex).Count;
				info.m_wpercent = 100 / Math.Max(1, same);
			}
			// OrderBy 是稳定排序：位置相同的列保持定义中的次序
			return new ColumnListClass(items.OrderBy(o => o.PageIndex < 0 ? int.MaxValue : o.PageIndex).ThenBy(o => o.HPos).ThenBy(o => o.VPos).ToList());
		}
	}

	/// <summary>
	/// 一列：schema.xml 中 column 元素的属性 code、caption、type、len、null、default、keyKind、editKind、
	/// listen（"{字段1}{字段2}"）、listenType、checkpoint、highlight、refer（数据串）、nameTable、nameID、nameCode、
	/// nameName、page、pageName、row、pos、rows、textLength、alignWidth、wpercent、ipercent、labelAlign
	/// </summary>
	public class ColumnInfoClass : ColumnInfo
	{
		private readonly ColumnDef m_col;
		private readonly DataStringObject m_refer;
		private readonly object m_parentTable;
		private readonly string m_nameName;
		private readonly bool m_isSender;
		internal int m_hpos, m_vpos, m_wpercent;

		internal ColumnInfoClass(SchemaDef schema, DataDef def, ColumnDef col)
		{
			m_col = col;
			m_refer = col.Attr("refer") == "" ? null : new DataStringObjectClass(col.Attr("refer"));
			m_hpos = Int("row", 0);
			m_vpos = Int("pos", 1);
			m_wpercent = Int("wpercent", 0);
			m_nameName = col.Attr("nameName");
			string nameTable = col.Attr("nameTable");
			if (nameTable != "") m_parentTable = schema.Resolve(nameTable).ID;
			string token = "{" + col.Code.ToLowerInvariant() + "}";
			foreach (ColumnDef c in def.Columns)
				if (c.Attr("listen").ToLowerInvariant().Contains(token)) m_isSender = true;
		}

		private int Int(string name, int defaultValue)
		{
			int v;
			return int.TryParse(m_col.Attr(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public string ColCode { get { return m_col.Code; } }
		public string ColName { get { return m_col.Caption; } }
		public string DataType { get { return m_col.Type; } }

		/// <summary>
		/// 长度：len 属性，或类型中括号里的长度；没有时为 0
		/// </summary>
		public int VarcharLen
		{
			get
			{
				Match m = Regex.Match(m_col.DeclaredType, @"\((\d+)");
				return m.Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
			}
		}

		public string NullAble { get { return m_col.NotNull ? "NO" : "YES"; } }
		public string DefaultValue { get { return m_col.Default; } }
		public int KeyKind { get { return m_col.KeyKind; } }
		public short EditKind { get { return (short)Int("editKind", 1); } }
		public bool IsListener { get { return m_col.Attr("listen") != ""; } }
		public bool IsSender { get { return m_isSender; } }
		public short ListenerType { get { return (short)Int("listenType", 0); } }
		public string ListenSenders { get { return m_col.Attr("listen"); } }
		public bool IsCheckpoint { get { return m_col.Attr("checkpoint") == "1"; } }
		public bool IsHighlight { get { return m_col.Attr("highlight") == "1"; } }
		public DataStringObject ReferData { get { return m_refer; } }
		public string CodeNameID { get { return m_col.Attr("nameID"); } }
		public string CodeNameCode { get { return m_col.Attr("nameCode"); } }
		public string CodeNameName { get { return m_nameName; } }
		public object ParentTable { get { return m_parentTable; } }
		public int PageIndex { get { return Int("page", 0); } }
		public string PageName { get { return m_col.Attr("pageName"); } }
		public int HPos { get { return m_hpos; } }
		public int VPos { get { return m_vpos; } }
		public int RowNum { get { return Int("rows", 1); } }
		public int TextLength { get { return Int("textLength", m_col.Caption.Length); } }

		/// <summary>
		/// 标签列的宽度（字数），缺省 4
		/// </summary>
		public int AlignWidth { get { return Int("alignWidth", 4); } }
		public int WPercent { get { return m_wpercent; } }
		public int IPercent { get { return Int("ipercent", 100); } }

		/// <summary>
		/// 标签对齐，缺省 5（右中）
		/// </summary>
		public int LabelAlign { get { return Int("labelAlign", 5); } }
	}

	/// <summary>
	/// 数据串：de=数据对象号或名称;dl=值列,文本列;po=SQL 条件（可含 {字段} 标记）;ls=常量1|常量2
	/// </summary>
	public class DataStringObjectClass : DataStringObject
	{
		private readonly string m_text;

		public DataStringObjectClass(string text)
		{
			m_text = text ?? "";
		}

		private string Part(string key)
		{
			return DataString.Part(m_text, key) ?? "";
		}

		/// <summary>
		/// 常量列表（ls）返回字符串数组；条件中还有未填的 {字段} 时返回 null（等监听的字段有值后再取）；
		/// 否则按数据串取数据，每行一项放进 list 并返回 list
		/// </summary>
		public object Items(ref TBASE.IList list)
		{
			if (Part("ls") != "") return Part("ls").Split('|');
			if (IsEmpty || Regex.IsMatch(Part("po"), @"\{\w+\}")) return null;
			object text = m_text;
			return new DBSchemaClass().GetDataByStringObject(ref text, ref list);
		}

		/// <summary>
		/// 显示列（dl 的第二列），没有时为 ""
		/// </summary>
		public string NameCode
		{
			get
			{
				string[] dl = Part("dl").Split(',');
				return dl.Length > 1 ? dl[1].Trim() : "";
			}
		}

		public bool IsEmpty { get { return Part("de") == "" && Part("ls") == ""; } }

		/// <summary>
		/// 数据对象（de），数字时为 int
		/// </summary>
		public object DataID
		{
			get
			{
				int id;
				return int.TryParse(Part("de"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? (object)id : Part("de");
			}
		}

		/// <summary>
		/// 把条件中的 {senderField} 换成值（单引号括起，内部单引号加倍）后的新数据串
		/// </summary>
		public object NewObject(string senderField, string senderValue)
		{
			string value = "'" + (senderValue ?? "").Replace("'", "''") + "'";
			return new DataStringObjectClass(Regex.Replace(m_text, @"\{" + Regex.Escape(senderField) + @"\}", value.Replace("$", "$$"), RegexOptions.IgnoreCase));
		}

		/// <summary>
		/// "{f1:v1}{f2:v2}" → "f1='v1' and f2='v2'"，空值跳过
		/// </summary>
		public object Condition(string listenSenders)
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> kv in Rules.ParseFieldValues(listenSenders))
				if (kv.Value.Trim() != "") parts.Add(kv.Key + "='" + kv.Value.Replace("'", "''") + "'");
			return string.Join(" and ", parts.ToArray());
		}

		public override string ToString()
		{
			return m_text;
		}
	}
}
