// 代替 TComponentBase 的数据集合组件（DataObject、IDataCollect 的可创建类）。
using System.Collections.Generic;

namespace TComponentBase
{
	/// <summary>
	/// 一条待保存的记录
	/// </summary>
	public class DataObjectClass : DataObject
	{
		private readonly List<string> m_fields = new List<string>();
		private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

		public DataObjectClass()
		{
		}

		public DataObjectClass(object dataID, DataAction action)
		{
			DataID = dataID;
			Action = action;
		}

		public object DataID { get; set; }
		public DataAction Action { get; set; }
		public object KeyValue { get; set; }

		public object this[string field]
		{
			get { object v; return m_values.TryGetValue(field, out v) ? v : null; }
			set
			{
				if (!m_values.ContainsKey(field)) m_fields.Add(field);
				m_values[field] = value;
			}
		}

		public string[] Fields { get { return m_fields.ToArray(); } }
	}

	/// <summary>
	/// 待保存记录的集合
	/// </summary>
	public class DataCollectClass : IDataCollect
	{
		private readonly List<DataObject> m_items = new List<DataObject>();
		public int Count { get { return m_items.Count; } }
		public DataObject Item(int index) { return m_items[index]; }
		public void Add(DataObject row) { m_items.Add(row); }
	}
}
