// 代替 TSchema 的数据解析器（Current.Paser）。
namespace TSchema
{
	/// <summary>
	/// 数据解析器
	/// </summary>
	public partial interface DataPaser
	{
	}

	public partial class DataPaserClass : DataPaser
	{
	}
}
