// 代替应用程序的库组件（NewObj(byname_library) 的对象）：从 schema/@menuTable 所指菜单表读出当前用户在某窗体上的菜单。
using System;
using System.Data;

namespace TComponentBase
{
	internal class LibraryComponent : IUserMenuLoad
	{
		public UserMenuList LoadUserMenus(string libName, string formName)
		{
			return TSchema.Store.Run(schema =>
			{
				UserMenuList menus = new UserMenuList();
				if (schema.Attr("menuTable") == "") return menus;
				TSchema.DataDef def = schema.Resolve(schema.Attr("menuTable"));
				string sql = "SELECT menukey, name, parentmenukey FROM " + def.Source + " WHERE libname = @l AND formname = @f";
				if (def.Column("userid") != null) sql += " AND (userid IS NULL OR userid = '' OR userid = @u)";
				using (var cmd = TSchema.Store.Command(sql + " ORDER BY menukey", new[] { TSchema.Store.Param("@l", libName), TSchema.Store.Param("@f", formName), TSchema.Store.Param("@u", TEnvironment.AppRegistryClass.ResolveUserID()) }))
				using (IDataReader r = cmd.ExecuteReader())
					while (r.Read())
						menus.Add(new UserMenu { MenuKey = Convert.ToString(r[0]), Name = Convert.ToString(r[1]), ParentMenuKey = Convert.ToString(r[2]) });
				return menus;
			});
		}
	}
}
