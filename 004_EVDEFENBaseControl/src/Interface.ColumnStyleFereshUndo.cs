using System.Windows.Forms;
namespace EVDEFEN.BaseControl
{
	#region 底部维持动态表格的列提供器
	/// <summary>
	/// 列样式创建参数
	/// </summary>
	public interface IColumnStyleArgs
	{
		/// <summary>
		/// 列的索引
		/// </summary>
		int ColumnIndex
		{
			// Read-only index of the column a style is being created for.
			get;
		}
		/// <summary>
		/// 列映射的名称
		/// </summary>
		string ColumnMappingName
		{
			get;
		}
	}

	/// <summary>
	/// 数据的提供器
	/// </summary>
    public interface IColumnStyleProvider
    {
		/// <summary>
		/// styleProvider与style两参数只要有一个为空，则创建失败
		/// </summary>
		/// <param name="sender">调用者</param>
		/// <param name="e">创建的参数</param>
		/// <returns>创建的列样式，可以是<see cref="ColumnIImageInfoStyle"/>与<see cref="BottomTreeColumnStyle "/></returns>
        object ColumnStyle(object sender,IColumnStyleArgs e);
    }
	#endregion

	#region 底部相关接口
	/// <summary>
	/// 刷新参数
	/// </summary>
	public interface IFereshArgs
	{
		/// <summary>
		/// 数据的ID
		/// </summary>
		object ID
		{
			// Identifies which data the refresh applies to. LoadChangedData takes a separate ID
			// argument.
			get;
		}
		/// <summary>
		/// 数据是否已改变
		/// </summary>
		bool DataChanged
		{
			get;
		}
		/// <summary>
		/// 数据
		/// </summary>
		object Data
		{
			get;
		}
		/// <summary>
		/// 加载已改变的数据
		/// </summary>
		/// <param name="dataID">数据的ID</param>
		/// <returns>已改变的数据</returns>
		object LoadChangedData(object dataID);
		/// <summary>
		/// 已删除的项
		/// </summary>
		string[] Deleted
		{
			// Identifiers of removed items as strings, independent of the object-typed ID above.
			get;
		}
	}

	/// <summary>
	/// 资源刷新器
	/// </summary>
	public interface IFereshData
	{
		/// <summary>
		/// 刷新资源
		/// </summary>
		/// <param name="sender">调用者</param>
		/// <param name="e">参数</param>
		void Feresh(object sender,IFereshArgs e);
	}
	#endregion

	#region 附属接口
	/// <summary>
	/// 撤销命令
	/// </summary>
	public interface IUndo
	{
		#region 属性
		/// <summary>
		/// atomic 通常有数据+回上一步（Undo,反过来Redo也行）
		/// </summary>
		object Data
		{
			// Returned by UndoManager.GetUndoData and GetRedoData for the next command in each
			// direction.
			get;
		}
		#endregion
		#region Undo操作
		/// <summary>
		/// Undo操作
		/// </summary>
		void Undo();
		/// <summary>
		/// Redo操作
		/// </summary>
		void Redo();
		#endregion
	}
	#endregion
	#region 撤销处理
	/// <summary>
	/// 撤销处理器
	/// </summary>
	public interface IUndoHandler
	{

		#region Undo处理
		/// <summary>
		/// Undo处理
		/// </summary>
		/// <param name="cmd">Undo命令</param>
		void Undo(IUndo cmd);
		/// <summary>
		///Redo处理
		/// </summary>
		/// <param name="cmd">Undo命令</param>
		void Redo(IUndo cmd);
		#endregion
	}
	#endregion

}
