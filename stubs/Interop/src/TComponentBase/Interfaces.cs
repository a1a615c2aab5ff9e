// 代替 TComponentBase 互操作程序集的接口：业务对象工厂、业务对象、调用者（事务与权限）、数据集合与用户菜单。
using System.Collections;

namespace TComponentBase
{
	/// <summary>
	/// NewObj 的对象种类：0 按数据定义的通用业务对象，byname_library 应用程序的库组件
	/// </summary>
	public enum QueryInterfaceBySchema
	{
		byschema = 0,
		byname_library = 1
	}

	/// <summary>
	/// 业务对象工厂
	/// </summary>
	public interface BussinessObject
	{
		BussinessBase NewObj(QueryInterfaceBySchema kind);
	}

	/// <summary>
	/// 调用者：事务与权限
	/// </summary>
	public interface _CallerBase
	{
		void SetRightKey(string rightKey);
		void BeginTrans();
		void AppendTrans();
		void EndTrans();
		void RollBack();
	}

	public interface CallerBase : _CallerBase
	{
	}

	public interface _BussinessBase
	{
		CallerBase Base { get; }
	}

	/// <summary>
	/// 业务对象：按数据对象号读写数据
	/// </summary>
	public interface BussinessBase : _BussinessBase
	{
		object Instance { get; }
		object LoadList(object dataID, ref TBASE.IList list);
		object LoadListByValue(object dataID, ref TBASE.IList list, object keyValue);
		object LoadListByCase(object dataID, string strConditions, ref TBASE.IList list);
		object LoadSchema(ref TBASE.ITable table, object dataID);
		object LoadData(ref TBASE.ITable table, object dataID, ref object conditions, string strCondition);
		object LoadDataByCase(ref TBASE.ITable table, object dataID, ref object parameters, ref object conditions);
		object LoadDataByValue(ref TBASE.ITable table, object dataID, object keyValue, string strCondition);
		object LoadDataByOther(ref TBASE.ITable table, object dataID, ref object conditions, ref object otherTableConditions, string strCondition);
		void Delete(object dataID, object keyValue);
		string DownLoadFile(object dataID, string fileID, string downloadPath);
		object ReadFile(object dataID, string fileID);
		void UploadFile(object dataID, ref object files, ref object parameters);
		void WriteFile(object dataID, ref object fileContent, ref object parameters);
		void SaveDataCollect(ref IDataCollect collect, object collectInfo);
		void Excute(int cmdID);
		void UpdateByCase(object cmdID, ref object parameters, ref object conditions);
		void Dispose();
	}

	/// <summary>
	/// 数据对象的保存动作
	/// </summary>
	public enum DataAction
	{
		Insert = 0,
		Update = 1,
		Delete = 2,
		Save = 3
	}

	/// <summary>
	/// 一条待保存的记录：数据对象号、动作、字段值与关键字值
	/// </summary>
	public interface DataObject
	{
		object DataID { get; set; }
		DataAction Action { get; set; }
		object this[string field] { get; set; }
		string[] Fields { get; }
		object KeyValue { get; set; }
	}

	/// <summary>
	/// 待保存记录的集合
	/// </summary>
	public interface IDataCollect
	{
		int Count { get; }
		DataObject Item(int index);
		void Add(DataObject row);
	}

	/// <summary>
	/// 用户菜单项
	/// </summary>
	public class UserMenu
	{
		public string MenuKey;
		public string Name;
		public string ParentMenuKey;
	}

	/// <summary>
	/// 用户菜单列表（UserMenu 项）
	/// </summary>
	public class UserMenuList : ArrayList
	{
	}

	/// <summary>
	/// 应用程序库组件：加载当前用户在某窗体上的菜单
	/// </summary>
	public interface IUserMenuLoad
	{
		UserMenuList LoadUserMenus(string libName, string formName);
	}
}
