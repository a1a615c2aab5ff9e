/*
 * Static COM-visible facade that forwards data, file, code and menu requests to a business
 * component created through AppBusObjectClass and NewObj, or to a new DBSchemaClass. Table loaders
 * pass a new CDataTable's self-referencing Table field by reference and cast the reply to
 * DataTable; list loaders do the same with a new CArrayList. Most overloads only fill in defaults
 * (Type.Missing conditions, empty condition strings, no transaction) and funnel into one full
 * overload per operation. The full Load, LoadByCase and LoadByOther overloads call SetRightKey
 * with the checks string before loading. LoadByAssociate builds a join condition array and
 * delegates to LoadByOther.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using TBASE;
using EVDEFEN.Project;
using ADODB;
using TSchema;
using TComponentBase;

namespace EVDEFEN.Data
{
	/// <summary>
	/// 写数据模型下要求元数据结果必须使用的方法
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class DataGet
	{
		#region 获取ArrayList
		/// <summary>
		/// The reply is cast with as, so anything other than an ArrayList comes back as null.
		/// </summary>
		public static ArrayList LoadList(object dataID)
		{
			ArrayList alist = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// CArrayList.NewObj builds a fresh list on each call, and its List field is passed
				// by reference, so the business call can use or replace that new list.
				alist = bus.LoadList(dataID,ref CArrayList.NewObj.List) as ArrayList;
				return alist;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		//以某个条件
		public static ArrayList LoadList(object dataID, object keyValue)
		{
			ArrayList alist = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// Same as LoadList, except that keyValue is also handed to the business call to
				// narrow the entries.
				alist =  bus.LoadListByValue(dataID ,ref CArrayList.NewObj.List, keyValue) as ArrayList;
				return alist;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		//本人所有业务最好使用此接口
		public static ArrayList LoadListByCase(object dataID, string strConditions)
		{
			ArrayList alist = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				alist =  bus.LoadListByCase(dataID, strConditions, ref CArrayList.NewObj.List) as ArrayList;
				return alist;
			}
			finally
			{
				// Clearing alist here does not change the value already taken by the return
				// statement, so callers still receive the list.
				alist=null;
				bus = null;
				obj=null;
			}
		}
		public static ArrayList LoadListByStringObject(object dsObj)
		{
			DBSchema schema=null;
			try
			{
				schema = new DBSchemaClass();
				// dsObj is this method's own parameter, so a change the schema makes through ref
				// does not reach the caller's variable.
				return schema.GetDataByStringObject(ref dsObj, ref CArrayList.NewObj.List) as ArrayList;
			}
			finally
			{
				schema=null;
			}

		}
		#endregion

		#region 获取数据表
		/// <summary>
		/// 不适用共享连接
		/// </summary>
		public static DataTable Load(object dataID)
		{
			// Requests data rather than schema only.
			return Load(dataID,false);
		}

		/// <summary>
		/// With pSchema true, only the table structure is requested through LoadSchema; otherwise
		/// LoadData runs with Type.Missing conditions and an empty condition string. Neither path
		/// calls SetRightKey.
		/// </summary>
		public static DataTable Load(object dataID, bool pSchema)
		{
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				if(pSchema)
					dt =  bus.LoadSchema(ref CDataTable.NewObj.Table, dataID) as DataTable;
				else
				{
					object missing = Type.Missing;
					dt =  bus.LoadData(ref CDataTable.NewObj.Table, dataID, ref missing, "") as DataTable;
				}
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}

		//+++++++++++++++++++++++++++++++++++
		public static DataTable Load(object dataID, string strConditions)
		{
			// The string becomes the SQL condition (third argument) while the structured
			// conditions stay Type.Missing; a call with a string argument binds here rather than
			// to the object overload.
			return Load(dataID,Type.Missing,strConditions,"");
		}

		public static DataTable Load(object dataID, object conditions)
		{
			// Structured conditions only, with no SQL condition and an empty checks string.
			return Load(dataID,conditions,"","");
		}

		public static DataTable Load(object dataID, object conditions, string strChecks)
		{
			return Load(dataID,conditions,"",strChecks);
		}

		// db(方案名称) 数据
		//de(数据内码) 对象
		//dl(列)		字段1,字段2,...（*表示全部）
		//po(推出条件)	SQL条件
		public static DataTable Load(object dataID, object conditions, string strCondition, string strChecks)
		{
			// Every Load overload that takes conditions ends here; SetRightKey receives strChecks
			// before LoadData, so the checks apply to this load.
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				bus.Base.SetRightKey(strChecks);
				dt =  bus.LoadData(ref CDataTable.NewObj.Table, dataID, ref conditions, strCondition) as DataTable;
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}

		//+++++++++++++++++++++++++++++++++++下列用到与案例的方法
		
		public static DataTable LoadByCase(object dataID)
		{
			// Parameters default to null and conditions to Type.Missing, with empty checks.
			return LoadByCase(dataID,null,Type.Missing,"");
		}

		public static DataTable LoadByCase(object dataID, object paramenters)
		{
			return LoadByCase(dataID,paramenters,Type.Missing,"");
		}

		public static DataTable LoadByCase(object dataID, object paramenters,object conditions)
		{
			return LoadByCase(dataID,paramenters,conditions,"");
		}

		// db(方案名称) 数据
		//mn(参数索引或参数名称)	参数 
		//de(数据内码) 对象
		//dl(列)		字段1,字段2,...（*表示全部）
		//po(推出条件)	SQL条件
		public static DataTable LoadByCase(object dataID, object paramenters, object conditions,string strChecks)
		{
			// SetRightKey runs before LoadDataByCase; paramenters and conditions are passed by ref
			// from this method's parameter copies.
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				bus.Base.SetRightKey(strChecks);
				dt =  bus.LoadDataByCase(ref CDataTable.NewObj.Table, dataID, ref paramenters, ref conditions) as DataTable;
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		#endregion
		
		#region //获取指定值数据
		public static DataTable LoadByValue(object dataID, object keyValue)
		{
			// No extra SQL condition.
			return LoadByValue(dataID,keyValue,"");
		}

		//strCondition可以为空
		public static DataTable LoadByValue(object dataID, object keyValue, string strCondition)
		{
			// One business call with the key value and the optional condition; unlike the full
			// Load and LoadByCase overloads, there is no SetRightKey call here.
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj  = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				dt =  bus.LoadDataByValue(ref CDataTable.NewObj.Table, dataID, keyValue, strCondition) as DataTable;
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		#endregion

		#region //获取多表连接数据

		public static DataTable LoadByOther(object dataID, object otherTableConditions)
		{
			// Structured conditions default to Type.Missing, and the SQL condition and checks
			// default to empty strings.
			return LoadByOther(dataID,Type.Missing,otherTableConditions,"","");
		}

		public static DataTable LoadByOther(object dataID, object conditions, object otherTableConditions)
		{
			return LoadByOther(dataID,conditions,otherTableConditions,"","");
		}

		//没有权限检查，如果需要权限检查则使用：
		//LoadByOther(dataID, dataConditions,otherTableConditions,System.Reflection.Missing.Value)
		//[1] 获取指定数据
		//mn : de内码SID或者名称,..., 案例代码或名称,参数, ...
		//con : 显示列：；“列名1 AS 列别名1”, ...。若为空，则显示所有列
		//tables : 表,连接表
		//i=0: 表1;
		//i=1: “” 或 “inner join”、“left join”、“right join”
		//……	
		//i=n–1 ：表n;
		//i=n: “” 或 ;LEFT JOIN 类型
		//i=n+1:;连接条件①
		//……;
		//i=2n-1 ; : 连接条件n

		//(dataConditions) 推出条件: "searchKey":"...","cursor":100, "cascadeKey":"..."
		//(otherTableConditions) : SQL, ["CESHIdd.ID=12]
		//strCondition : 填报回退时只能填写选中的几行
		//strChekcs : 权限
		public static DataTable LoadByOther(object dataID, object conditions, object otherTableConditions, string strChecks)
		{
			// Leaves the SQL condition empty.
			return LoadByOther(dataID,conditions,otherTableConditions,"",strChecks);
		}

		//填报回退大部分时候不需要权限检查,但是简单报表一定要进行权限检查
		public static DataTable LoadByOther(object dataID, object conditions, object otherTableConditions, string strCondition, string strChecks)
		{
			// Sets the checks first; LoadDataByOther then receives the structured conditions and
			// the extra join conditions by ref, plus the SQL condition. The LoadByAssociate
			// overloads end here or pass through the shorter LoadByOther variants.
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj  = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				bus.Base.SetRightKey(strChecks);
				dt =  bus.LoadDataByOther(ref CDataTable.NewObj.Table, dataID, ref conditions, ref otherTableConditions, strCondition) as DataTable;
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
			

		//关联连接获取数据
		//dataID:		要连接的源数据对象号
		//associateID:	源数据对象号的关联字段名
		//associateNext:nextCondition对象的关联字段名
		//		condition：
		//			“in”表示包含
		//			“” 表示等于
		//nextConditionValue : 当二次查询
		//conditions : Dataget之查询条件
		public static  DataTable LoadByAssociate(object dataID,object associateID, object associateNext, object associateNextValue)
		{
			// A null associateNextValue returns null without any query, so callers must handle a
			// null table. Otherwise the call binds to the six-argument string overload below with
			// "in" and "=" as symbols, which uses the two-argument LoadByOther, so conditions are
			// Type.Missing and checks are empty.
			if(associateNextValue!=null)
				return LoadByAssociate(dataID,associateID,associateNext,"in","=",associateNextValue);
			else
				return null;
		}
		public static DataTable LoadByAssociate(object dataID, object associateID, object associateNext, object nextConditionValue,object conditions,string strChecks)
		{
			// The extra condition is an outer array holding one array {"in", associateID, "=",
			// associateNext, nextConditionValue}; it goes to the four-argument LoadByOther, so the
			// SQL condition is empty.
			if(nextConditionValue!=null)
				return LoadByOther(dataID,conditions,new object[]{new object[]{"in",associateID,"=",associateNext,nextConditionValue}},strChecks);
			else
				return null;
		}
		public static  DataTable LoadByAssociate(object dataID, object associateID, object associateNext, object nextConditionValue, object conditions, string strCondition,string strChecks)
		{
			// Same shape as above, but strCondition is also forwarded to the five-argument
			// LoadByOther.
			if(nextConditionValue!=null)
				return LoadByOther(dataID,conditions,new object[]{new object[]{"in",associateID,"=",associateNext,nextConditionValue}},strCondition,strChecks);
			else
				return null;
		}
		public static  DataTable LoadByAssociate(object dataID, object associateID, object associateNext, string conditionSymbol,string nextConditionSymbol,object nextConditionValue)
		{
			// Caller-chosen symbols replace the fixed "in" and "="; conditions default to
			// Type.Missing and checks are empty.
			if(nextConditionValue!=null)
				return LoadByOther(dataID,new object[]{new object[]{conditionSymbol,associateID,nextConditionSymbol,associateNext,nextConditionValue}});
			else
				return null;
		}
		public static DataTable LoadByAssociate(object dataID, object associateID, object associateNext, string conditionSymbol,string nextConditionSymbol, object nextConditionValue, object conditions, string strChecks)
		{
			// Caller-chosen symbols with explicit conditions and checks, and no SQL condition.
			if(nextConditionValue!=null)
				return LoadByOther(dataID,conditions,new object[]{new object[]{conditionSymbol,associateID,nextConditionSymbol,associateNext,nextConditionValue}},strChecks);
			else
				return null;
		}
		public static DataTable LoadByAssociate(object dataID, object associateID, object associateNext, string conditionSymbol,string nextConditionSymbol, object nextConditionValue, object conditions, string strCondition, string strChecks)
		{
			// Most complete form; every value is forwarded to the five-argument LoadByOther.
			if(nextConditionValue!=null)
				return LoadByOther(dataID,conditions,new object[]{new object[]{conditionSymbol,associateID,nextConditionSymbol,associateNext,nextConditionValue}},strCondition,strChecks);
			else
				return null;
		}
		#endregion	

		#region//获取删除后数据

		//获取删除记录后的数据
		//dataID : 数据对象
		//keyValue : 数据对象的关键字段名字
		//dataFID: 反向重新加载数据的数据对象
		//fKeyValue : dataFID数据对象的关键字段名字
		public static DataTable LoadAfterDelete(object dataID, object keyValue, object dataFID, object fKeyValue)
		{
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject obj = null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// Delete runs first and the reload of dataFID by fKeyValue follows on the same
				// business base, so the returned table is read after the delete; if Delete throws,
				// no reload happens.
				bus.Delete(dataID, keyValue);
				dt =  bus.LoadDataByValue(ref CDataTable.NewObj.Table, dataFID, fKeyValue, "") as DataTable;
				return dt;
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}

		#endregion	

		#region //获取用户菜单
		public static UserMenuList LoadUserMenus(object form)
		{
			// A null form is rejected before any component is created.
			if(form==null) throw new Exception("未指定菜单所在窗体");

			Type type = form.GetType();
			// The library name is the assembly's simple name passed through
			// GetFileNameWithoutExtension, which drops any text after its last dot; the form name
			// is the class name without its namespace.
			string libName = Path.GetFileNameWithoutExtension(type.Assembly.GetName().Name);
			string formName = type.Name;

			IUserMenuLoad obj=null;
			BussinessBase bus = null;
			BussinessObject busObj=null;
			try
			{
				busObj  = new AppBusObjectClass() as BussinessObject;
				// Unlike the other methods, the business base is created with
				// QueryInterfaceBySchema.byname_library, and its Instance must implement
				// IUserMenuLoad.
				bus = busObj.NewObj(QueryInterfaceBySchema.byname_library);
				if(bus.Instance is IUserMenuLoad)
				{
					obj = (IUserMenuLoad) bus.Instance;
					return obj.LoadUserMenus(libName, formName);
				}
				else
				{
					throw new Exception("应用程序组件未实现“IUserMenuLoad”接口");
				}
			}
			catch(Exception eee)
			{
				// Every failure, including the missing-interface case above, is rethrown wrapped
				// in a menu-loading exception with the original as InnerException.
				throw new Exception("加载用户菜单",eee);
			}
			finally
			{
				obj=null;
				bus = null;
				busObj=null;
			}
		}
		#endregion

		#region //获取编码()
		//获取编码,编码规则处理
		//dataID : 编码规则的数据对象名称
		//strField : 按照某字段为目标生成编码
		//strFieldValues : 编码规则的参数串
		//strParentID : 如果编码是分级编码，这些字段填入父节点的编码值 
		public static string GetID(object dataID, string strField, string strFieldValues, string strParentID)
		{
			DBSchema schema=null;
			try
			{
				schema = new DBSchemaClass();
				// Forwards the rule's data object, target field, rule parameters and parent code
				// to the schema; the schema object is disposed in finally whether GetID returns or
				// throws.
				return schema.GetID(dataID,strField, strFieldValues,strParentID);
			}
			finally
			{
				if(schema!=null)
				{
					schema.Dispose();
					schema = null;
				}
			}
		}
		
		public static string GetSeriesID(object dataID, string strField)
		{
			DBSchema schema=null;
			try
			{
				schema = new DBSchemaClass();
				// Same disposal pattern as GetID, this time for a series value on strField.
				return schema.GetSeriesID(dataID,strField);
				
			}
			finally
			{
				if(schema!=null)
				{
					schema.Dispose();
					schema=null;
				}
			}
		}
		public static string GradeCodeText(object tableID)
		{
			DBSchema dbs=null;
			try
			{
				dbs = new DBSchemaClass();
				// Returns the grade rule text for tableID from a new schema object.
				return dbs.GetGradeRuleText(tableID);
			}
			finally
			{
				dbs=null;
			}
		}
		#endregion
		
		#region//上传下载文件

		//下载文件
		public static string DownLoadFile(object dataID, string fileID)
		{
			// An empty download path is passed when none is given.
			return DownLoadFile(dataID,fileID,"");
		}
		public static string DownLoadFile(object dataID, string fileID, string strDownloadPath)
		{
			 BussinessBase bus = null;
			 BussinessObject obj=null;
			try
			{
				obj =  new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// Failures are rethrown wrapped in a download exception, with the original error
				// as InnerException.
				return bus.DownLoadFile(dataID,fileID,strDownloadPath);
			}
			catch(Exception eee)
			{
				throw new Exception("下载文件",eee);
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}

		//读取文件,不必指定文件保存路径
		public static object ReadFile(object dataID, string fileID)
		{
			BussinessBase bus = null;
			BussinessObject obj=null;
			try
			{
				obj = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// No target path is given; the file content comes back from the business base as
				// an object.
				return bus.ReadFile(dataID,fileID);
			}
			catch(Exception eee)
			{
				throw new Exception("读取文件",eee);
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		#endregion

		#region //数据检查
		//在指定条件下，数据是否存在
		public static bool Exist(object dataID, string strCondition)
		{
			DBSchema schema=null;
			try
			{
				schema = new DBSchemaClass();
				// Delegates the existence check for strCondition to a new schema object.
				return schema.Exist(dataID,strCondition);
			}
			finally
			{
				schema=null;
			}
		}
		#endregion

		#region //上传文件
		//上传文件
		public static void UploadFile(object dataID, string filePath, object parameters)
		{
			// Defaults to not appending a transaction.
			UploadFile(dataID,filePath,parameters,false);
		}
		public static void UploadFile(object dataID, string filePath, object parameters,bool inTrans)
		{
			BussinessBase bus = null;
			BussinessObject obj=null;
			try
			{
				obj  = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				// AppendTrans has to be called before UploadFile for the upload to run in it; the
				// path is put into an object local because UploadFile takes it by ref.
				if(inTrans) bus.Base.AppendTrans();//附加事务
				object file = filePath;
				bus.UploadFile(dataID, ref file,ref parameters);
			}
			catch(Exception eee)
			{
				throw new Exception("上传文件",eee);
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}

		//上传多个文件
		//parameters -> {文件参数1, 文件参数2, …}
		public static void UploadFile(object dataID, string[] filePaths, object parameters)
		{
			UploadFile(dataID,filePaths,parameters,false);
		}
		public static void UploadFile(object dataID, string[] filePaths, object parameters,bool inTrans)
		{
			BussinessBase bus = null;
			BussinessObject obj=null;
			try
			{
				obj  = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				if(inTrans) bus.Base.AppendTrans();//附加事务
				object files = filePaths;
				// The whole path array is passed as one boxed object together with the parameters.
				bus.UploadFile(dataID,ref files, ref parameters);
			}
			catch(Exception eee)
			{
				throw new Exception("上传文件",eee);
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		
		#endregion

		#region//写文件
		//写入文件
		//fileContent:要写入的文件内容文件路径，内容，二进制；
		//params:参数，参数有文件路径, 得到文件要求的
		public static void WriteFile(object dataID, object fileContent, object parameters)
		{
			// Defaults to not appending a transaction.
			WriteFile(dataID,fileContent,parameters,false);
		}
		public static void WriteFile(object dataID, object fileContent, object parameters,bool inTrans)
		{
			BussinessBase bus = null;
			BussinessObject obj=null;
			try
			{
				obj  = new AppBusObjectClass() as BussinessObject;
				bus = obj.NewObj(0);
				if(inTrans) bus.Base.AppendTrans();//附加事务
				// fileContent and parameters are passed by ref from this method's parameter
				// copies, so changes the business call makes to them do not reach the caller.
				bus.WriteFile(dataID,ref fileContent,ref parameters);
			}
			catch(Exception eee)
			{
				throw new Exception("写入文件",eee);
			}
			finally
			{
				bus = null;
				obj=null;
			}
		}
		#endregion
	}
}
