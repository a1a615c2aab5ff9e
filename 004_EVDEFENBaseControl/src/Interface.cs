using System;
using System.Drawing;
using System.Windows.Forms;
namespace EVDEFEN.BaseControl
{
	#region 拖动列工具需要的接口
	/// <summary>
	/// 拖拉组的容器
	/// </summary>
	public interface IDragGroupContainer
	{
		/// <summary>
		/// 分解组
		/// </summary>
		void DisGroup();
	} 
	#endregion
	/// <summary>
	/// 输入调用者
	/// </summary>
	public interface IInputCaller
	{
		/// <summary>
		/// 获取当前输入框的名字
		/// </summary>
		/// <param name="dataID">数据的ID，注意这个ID是通过Text控件自动获取的</param>
		/// <returns>当前的名字，一定会存在，因为当是非法指定ID的时候，
		/// ControlCollection类会抛出异常</returns>
		string GetInputName(object dataID);
		/// <summary>
		/// 获取当前输入框的值
		/// </summary>
		/// <param name="dataID">数据的ID，注意这个ID是通过Text控件自动获取的</param>
		/// <returns>当前的值</returns>
		object GetCurrentValue(object dataID);
		/// <summary>
		/// 接受当前的输入框的值
		/// </summary>
		/// <param name="dataID">当前数据的ID，注意这个ID是通过Text控件自动获取的</param>
		/// <param name="obj">当前的数据</param>
		void AcceptData(object dataID, object obj);
	}
	/// <summary>
	/// 输入提供器接口
	/// </summary>
	public interface IInputProvider
	{
		#region 属性
		/// <summary>
		/// 标题
		/// </summary>
		string Text
		{
			// The caption shown for this provider.
			get;
			set;
		}
		/// <summary>
		/// 数据的ID
		/// </summary>
		object DataID
		{
			// The key the caller uses in IInputCaller methods to tell input boxes apart.
			get;
			set;
		}
		#endregion
		#region 方法
		/// <summary>
		/// 显示提供器的界面
		/// </summary>
		/// <param name="iCaller">调用者</param>
		void Show(object iCaller);
		#endregion
	}
	/// <summary>
	/// 输入范围提供器
	/// </summary>
	public interface IInputRangeProvider
	{

		#region 获取范围的属性
		/// <summary>
		/// 获取范围的属性
		/// </summary>
		string Range
		{
			// Read-only: providers expose the range text but it cannot be set through this
			// interface.
			get;
		}
		#endregion

	}
	/// <summary>
	/// 输入提供器创建器接口
	/// </summary>
	public interface IInputProviderCreator
	{
		/// <summary>
		///得到输入处理器
		/// </summary>
		/// <param name="sender">调用者</param>
		/// <returns>得到的对象</returns>
		IInputProvider InputProvider(object sender);
	} 
	#region 编辑列表
	/// <summary>
	/// 坚持列销售列表控件项目中的鼠标移动情况
	/// </summary>
    public interface IListBarViewItemMouse 
    {
		/// <summary>
		/// Hit test.
		/// </summary>
		bool HitTest(Point location, int width, bool scrollShowing);

        /// <summary>
		/// 表示项目是否可点击
		/// </summary>
		bool Clickable { get; }
	    /// <summary>
		/// 判断鼠标是否在控件项目的范围内
		/// </summary>
		bool MouseOver { get; set; }

		/// <summary>
		/// 表示按下鼠标的左键
		/// </summary>
		bool MouseDown { get; set; }

		/// <summary>
		/// 鼠标提示文本
		/// </summary>
		string ToolTipText { get; set; }

		/// <summary>
		/// 单击鼠标
		/// </summary>
		void Click();

		/// <summary>
		/// 双击鼠标
		/// </summary>
		void DoubleClick();
    } 
	/// <summary>
	/// 检测列表控件项目的状态信息
	/// </summary>
    public interface IListBarViewItemState 
    {
		/// <summary>
		/// 表示列表项目的状态
		/// </summary>
	    ListState State { get; set; }
		/// <summary>
		/// 触发“状态改变”事件
		/// </summary>
		void ChangeListState();
    }

	/// <summary>
	/// 表示列表项目是否支持焦点
	/// </summary>
    public interface IListBarViewItemFocus 
    {
		/// <summary>
		/// Read-only: whether the item draws a focus indication. Focused below is the writable
		/// state.
		/// </summary>
		bool ShowFocus { get; }
		bool Focused { get; set; }
		/// <summary>
		/// Checks a single character against the item's mnemonic, for keyboard access.
		/// </summary>
		bool ContainsMnemonic(char charCode);
    }
	#endregion
	#region 动态表格控件接口

	/// <summary>
	/// 数据选择器
	/// </summary>
	public interface IListDataSelect
	{
		/// <summary>
		/// 是否允许多选
		/// </summary>
		bool MultiSelection
		{
            // Setter and getter are both required, so selection mode can be switched at run time.
            get;
            set;
		}
	}
	#endregion

	#region 底部按键相关接口
	/// <summary>
	/// 存放文本的控件，且必须继承<see cref="BottomInputDataBox"/>
	/// </summary>
	public interface IObjectValueControl
	{

		/// <summary>
		/// 获取或设置数据信息
		/// </summary>
		object Value
		{
			// Typed as object, so implementers decide the concrete value type and callers must
			// cast.
			get;
			set;
		}
	}

	/// <summary>
	/// 在数据库中存储长型数据的接口
	/// </summary>
	public interface  ILongDataControl
	{
		/// <summary>
		/// 图像数据所对应的状态
		/// </summary>
		LongDataBoxDataState DataState
		{
			// Read-only: the state is driven by the control itself, not set from outside.
			get;
		}
	} 
	#endregion

	#region 底部维持动态新页面的根接口
	/// <summary>
	/// 数据刷新提供器
	/// </summary>
	public interface IFereshDataProvider
	{
		/// <summary>
		/// 数据刷新器
		/// </summary>
		IFereshData Feresher
		{
			// Read-only: the provider exposes the refresher but callers cannot replace it.
			get;
		}
	}
	#endregion
	#region 窗体图符菜单项接口
	/// <summary>
	/// 纸条项目的接口
	/// </summary>
	public interface INoteItem
	{	
		/// <summary>
		/// 标签
		/// </summary>
		object Tag
		{
			get;
			set;
		}

		/// <summary>
		/// 项字符串
		/// </summary>
		string ID
		{
			// String identifier of the note item, separate from Tag, which holds arbitrary data.
			get;
			set;
		}

		/// <summary>
		/// 标题
		/// </summary>
		string Title
		{
			get;
			set;
		}

	} 
	#endregion

}
