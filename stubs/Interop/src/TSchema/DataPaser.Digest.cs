// 代替 TSchema 数据解析器中 006 用到的部分：表的摘要数据对象（查询弹出窗体用）。
using System;

namespace TSchema
{
	public partial interface DataPaser
	{
		object CastAsDigestData(object dataID);
	}

	public partial class DataPaserClass
	{
		/// <summary>
		/// 数据对象的摘要数据对象号（digest 属性），没有时为它自己的号
		/// </summary>
		public object CastAsDigestData(object dataID)
		{
			return Store.Run(s =>
			{
				DataDef def = s.Resolve(dataID);
				return def.Attr("digest") != "" ? s.Resolve(def.Attr("digest")).ID : def.ID;
			});
		}
	}
}
