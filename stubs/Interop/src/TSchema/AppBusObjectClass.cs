// 代替 TSchema 的可创建业务对象工厂 AppBusObjectClass（实现 TComponentBase.BussinessObject）。
using TComponentBase;

namespace TSchema
{
	public class AppBusObjectClass : BussinessObject
	{
		/// <summary>
		/// 0：按数据定义的通用业务对象；byname_library：Current.Init 登记的应用程序对象的库组件，
		/// 登记的是本工厂时为读菜单表的库组件
		/// </summary>
		public BussinessBase NewObj(QueryInterfaceBySchema kind)
		{
			if (kind == QueryInterfaceBySchema.byname_library)
			{
				BussinessObject app = TEnvironment.ObjectNameSpaceClass.Application;
				if (app != null && !(app is AppBusObjectClass)) return app.NewObj(kind);
				return new BussinessBaseClass(new LibraryComponent());
			}
			return new BussinessBaseClass(null);
		}
	}
}
