// 代替 TEnvironment 组件：应用程序注册信息（数据目录取自环境变量）、登录点对象（当前用户）、
// 连接设置与对象命名空间（登记应用程序的业务对象工厂）。
using System;
using System.IO;
using TComponentBase;

namespace TEnvironment
{
	/// <summary>
	/// 应用程序注册信息
	/// </summary>
	public partial interface AppRegistry
	{
		string AppDataPath { get; }
		string UserDataPath { get; }
	}

	public partial class AppRegistryClass : AppRegistry
	{
		/// <summary>
		/// 应用程序数据目录（schema.xml、data.db 所在），缺省为用户应用数据目录下的 EVDEFEN
		/// </summary>
		public const string AppDataVariable = "EVDEFEN_APPDATA";
		/// <summary>
		/// 用户数据目录，缺省为 应用程序数据目录/users/用户号
		/// </summary>
		public const string UserDataVariable = "EVDEFEN_USERDATA";
		/// <summary>
		/// 登录用户号，缺省为操作系统用户名
		/// </summary>
		public const string UserVariable = "EVDEFEN_USER";

		public string AppDataPath { get { return ResolveAppDataPath(); } }

		public string UserDataPath { get { return ResolveUserDataPath(); } }

		internal static string ResolveAppDataPath()
		{
			string path = Environment.GetEnvironmentVariable(AppDataVariable);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EVDEFEN");
			return Folder(path);
		}

		internal static string ResolveUserDataPath()
		{
			string path = Environment.GetEnvironmentVariable(UserDataVariable);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.Combine(ResolveAppDataPath(), "users"), ResolveUserID());
			return Folder(path);
		}

		internal static string ResolveUserID()
		{
			string user = Environment.GetEnvironmentVariable(UserVariable);
			return string.IsNullOrEmpty(user) ? Environment.UserName : user;
		}

		/// <summary>
		/// 建立目录，返回不带结尾分隔符的完整路径
		/// </summary>
		private static string Folder(string path)
		{
			path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			Directory.CreateDirectory(path);
			return path;
		}
	}

	/// <summary>
	/// 当前用户
	/// </summary>
	public interface _Param
	{
		string UserID { get; }
		string UserName { get; }
		void GetUserInfo();
	}

	public interface Param : _Param
	{
	}

	/// <summary>
	/// 当前用户：用户号取自设置，名称取自 schema/@userTable 所指用户表（没有用户表时即用户号）
	/// </summary>
	public class ParamClass : Param
	{
		private string m_userID;
		private string m_userName;

		public string UserID
		{
			get { if (m_userID == null) GetUserInfo(); return m_userID; }
		}

		public string UserName
		{
			get { if (m_userID == null) GetUserInfo(); return m_userName; }
		}

		/// <summary>
		/// 重新读入当前用户；用户表中没有此用户时抛出异常
		/// </summary>
		public void GetUserInfo()
		{
			string id = AppRegistryClass.ResolveUserID();
			m_userName = TSchema.Store.Run(s =>
			{
				if (s.Attr("userTable") == "") return id;
				object name = s.UserName(id);
				if (name == null) throw new Exception("用户" + id + "不存在");
				return Convert.ToString(name);
			});
			m_userID = id;
		}
	}

	/// <summary>
	/// 登录点对象
	/// </summary>
	public interface ParamObject
	{
		Param Current { get; }
	}

	public class ParamObjectClass : ParamObject
	{
		private static readonly ParamClass s_current = new ParamClass();

		public Param Current { get { return s_current; } }
	}

	/// <summary>
	/// 连接设置（全进程）
	/// </summary>
	public interface CallerObject
	{
		bool KeepDBConnection { get; set; }
	}

	public class CallerObjectClass : CallerObject
	{
		public bool KeepDBConnection
		{
			get { return TSchema.Store.KeepConnection; }
			set
			{
				TSchema.Store.KeepConnection = value;
				TSchema.Store.Release();
			}
		}
	}

	/// <summary>
	/// 对象命名空间：登记应用程序的业务对象工厂
	/// </summary>
	public interface ObjectNameSpace
	{
		void Init(BussinessObject appObject);
	}

	public class ObjectNameSpaceClass : ObjectNameSpace
	{
		internal static BussinessObject Application;

		/// <summary>
		/// 登记应用程序对象（后登记的有效），并读入数据定义、建表
		/// </summary>
		public void Init(BussinessObject appObject)
		{
			Application = appObject;
			TSchema.Store.Run(s => { });
		}
	}
}
