// 代替 TBASE 互操作程序集的回调接口：后台组件把数据填入调用方（005 的 CDataTable、CRow、CArrayList）实现的这些接口。
namespace TBASE
{
	/// <summary>
	/// 数据表（CDataTable 实现）
	/// </summary>
	public interface ITable
	{
		object ID { get; set; }
		string RowIDKey { get; set; }
		string Captions { get; set; }
		void Fill(ref ADODB.Recordset rs);
	}

	/// <summary>
	/// 数据行（CRow 实现），按列名取值
	/// </summary>
	public interface IRow
	{
		object Item(string strColumn);
	}

	/// <summary>
	/// 列表（CArrayList 实现），每行一项
	/// </summary>
	public interface IList
	{
		void Add(string itemTitle, string itemID, ref object data);
	}
}
