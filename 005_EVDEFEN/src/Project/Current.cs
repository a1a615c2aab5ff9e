/*
 * Static holder of process-wide services. The parser, caller and namespace objects are created on
 * first use and then reused, while Bussiness, AppDataPath and UserDataPath build a new component
 * on every access. Init must run before Param or GetUserInfo, because it creates the parameter
 * object that Param reads; it also initialises the namespace with the given business object.
 * Application is a plain settable field with no default.
 */
using System;
using System.Runtime.InteropServices;
using TBASE;
using TSchema;
using TComponentBase;
using TEnvironment;

namespace EVDEFEN.Project
{
	/// <summary>
	/// Current 的摘要说明。
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Current
	{
		private static TSchema.DataPaser m_parse=null;
		/// <summary>
		/// 数据解析器
		/// </summary>
		public static TSchema.DataPaser Paser
		{
			get
			{
				// Created on first access and reused afterwards; Caller and NameSpace follow the
				// same pattern.
				if(m_parse==null)
					m_parse=new DataPaserClass();
				return m_parse;
			}
		}

		private static CallerObject m_caller=null;
		protected static CallerObject Caller
		{
			get
			{
				if(m_caller==null)
					m_caller = new CallerObjectClass();
				return m_caller;
			}
		}

		private static ParamObject m_paramObj=null;
		/// <summary>
		/// 登录点对象
		/// </summary>
		public static Param Param
		{
			get
			{
				// Reads Current from the object created by Init; before Init runs, m_paramObj is
				// null and this throws NullReferenceException.
				return m_paramObj.Current;
			}
		}

		/// <summary>
		/// 业务对象包装器
		/// </summary>
		public static TComponentBase.BussinessBase Bussiness
		{
			get
			{
				BussinessObject bus = null;
				try
				{
					bus = new AppBusObjectClass() as BussinessObject;
					// A new business base is returned on every access; a creation failure is
					// replaced by a plain exception that does not carry the original error.
					return bus.NewObj(0);
				}
				catch(Exception)
				{
					throw new Exception("创建对象");
				}
				finally
				{
					bus = null;
				}
			}
		}

		/// <summary>
		/// 应用程序数据文件目录路径
		/// </summary>
		public static string AppDataPath
		{
			get
			{
				AppRegistry reg = null;
				try
				{
					reg  = new AppRegistryClass();
					return reg.AppDataPath;
				}
				catch(Exception eee)
				{
					throw new Exception("获取文件路径",eee);
				}
				finally
				{
					reg = null;
				}
			}
		}

		/// <summary>
		/// 用户数据文件目录路径
		/// </summary>
		public static string UserDataPath
		{
			get
			{
				AppRegistry reg = null;
				try
				{
					reg  = new AppRegistryClass();
					// Unlike AppDataPath, the user path is trimmed of surrounding whitespace.
					return reg.UserDataPath.Trim();
				}
				catch(Exception eee)
				{
					throw new Exception("获取文件路径",eee);
				}
				finally
				{
					reg = null;
				}
			}
		}

		/// <summary>
		/// 是否保持数据库连接
		/// </summary>
		public static bool KeepDBConnection
		{
			get
			{
				// Both read and write go to the shared caller object, which is created if needed.
				return Current.Caller.KeepDBConnection;
			}
			set
			{
				Current.Caller.KeepDBConnection = value;
			}
		}

		private static ObjectNameSpace m_nameSpace=null;
		/// <summary>
		/// 对象命名空间
		/// </summary>
		protected static ObjectNameSpace NameSpace
		{
			get
			{
				if(m_nameSpace==null)
					m_nameSpace = new ObjectNameSpaceClass();
				return m_nameSpace;
			}
		}

		private static IApplicationNameSpace m_application=null;
		public static IApplicationNameSpace Application
		{
			get
			{
				return m_application;
			}
			set
			{
				m_application=value;
			}
		}

		/// <summary>
		/// 初始化全局变量
		/// </summary>
		public static void Init(object busObj)
		{
			// The parameter object is created only once, so repeated Init calls keep it; busObj
			// must be a BussinessObject, or the cast throws InvalidCastException.
			if(m_paramObj==null) m_paramObj = new ParamObjectClass();
			NameSpace.Init((TComponentBase.BussinessObject)busObj);
		}

		public static void GetUserInfo()
		{
			// Depends on Init having created the parameter object.
			Param.GetUserInfo();
		}
	}
}
