using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	#region 关于容器的枚举
	/// <summary>
	/// 底部边缘 样式
	/// </summary>
	public enum BodyBorderStyle
	{
		/// <summary>
		///无之类边缘
		/// </summary>
		None=0,
		/// <summary>
		///普通
		/// </summary>
		Normal=1,
		/// <summary>
		/// 透明底色
		/// </summary>
		TransparentBottom=2,
		/// <summary>
		/// 网格
		/// </summary>
		Grid=3,
		/// <summary>
		/// 凹陷
		/// </summary>
		Sunken=4,
		/// <summary>
		/// 单选按钮
		/// </summary>
		RadioButton=5,
		/// <summary>
		/// 白色圆角矩形
		/// </summary>
		RoundRectWhite=6,
		/// <summary>
		/// 平面 (同 Normal)
		/// </summary>
		Flat=Normal,
		/// <summary>
		/// 单线边框 (同 Normal)
		/// </summary>
		FixedSingle=Normal,
		/// <summary>
		/// 只有底线 (同 TransparentBottom)
		/// </summary>
		Bottom=TransparentBottom,
		/// <summary>
		/// 只有底线 (同 TransparentBottom)
		/// </summary>
		BottomBorder=TransparentBottom,
		/// <summary>
		/// 只有底线 (同 TransparentBottom)
		/// </summary>
		OnlyBottomBorder=TransparentBottom
	}

	/// <summary>
	/// 上下文客户端底部样式
	/// </summary>
	public enum ContextBorderStyle
	{
		/// <summary>
		///固定大小的窗体
		/// </summary>
		FixedSingle=0,
		/// <summary>
		///3D绘制的窗体
		/// </summary>
		Sizable3D=1
	}

	/// <summary>
	/// 浮动状态
	/// </summary>
	public enum FloatState
	{
		/// <summary>
		/// 无
		/// </summary>
		None,
		/// <summary>
		/// 固定
		/// </summary>
		Fix,
		/// <summary>
		/// 浮动
		/// </summary>
		Float,
		/// <summary>
		/// 自动隐藏
		/// </summary>
		AutoHidden,
		/// <summary>
		/// 浮动中 (同 Float)
		/// </summary>
		Floating = Float,
		/// <summary>
		/// 未浮动 (同 Fix)
		/// </summary>
		UnFloating = Fix
	}
	#endregion

	#region 关于列表控件
	/// <summary>
	/// 组工具条图像的类型
	/// </summary>
	enum BarImageType
	{
		/// <summary>
		/// 一般组折叠状态
		/// </summary>
		NORMAL_GROUPCOLLAPSE,
		/// <summary>
		/// 一般组折叠状态
		/// </summary>
		NORMAL_GROUPCOLLAPSE_MOUSEOVER,
		/// <summary>
		/// 一般组扩展状态
		/// </summary>
		NORMAL_GROUPEXPAND,
		/// <summary>
		/// 一般组扩展状态
		/// </summary>
		NORMAL_GROUPEXPAND_MOUSEOVER,

		/// <summary>
		/// 特殊组折叠状态
		/// </summary>
		SPECIAL_GROUPCOLLAPSE,
		/// <summary>
		/// 特殊组折叠状态
		/// </summary>
		SPECIAL_GROUPCOLLAPSE_MOUSEOVER,
		/// <summary>
		/// 特殊组扩展状态
		/// </summary>
		SPECIAL_GROUPEXPAND,
		/// <summary>
		/// 特殊组扩展状态
		/// </summary>
		SPECIAL_GROUPEXPAND_MOUSEOVER,
		/// <summary>
		/// 特殊组标头
		/// </summary>
		SPECIAL_GROUPHEAD,
		/// <summary>
		/// 一般组标头
		/// </summary>
		NORMAL_GROUPHEAD

	}
	/// <summary>
	/// 表示列表栏可能会显示的风格
	/// </summary>
	public enum ListBarViewStyle
    {
		/// <summary>
		/// 采用系统默认的模式
		/// </summary>
		System,
		/// <summary>
		/// 采用经典的模式
		/// </summary>
		Classic,
		/// <summary>
		/// 允许用户自定义
		/// </summary>
		Custom,
		/// <summary>
		/// 纯文本
		/// </summary>
		Plaintext
    }

	/// <summary>
	/// 表示背景图片如何跟随组的展开/折叠改变而改变
	/// </summary>
	public enum ListBarWatermarkMode
	{
		/// <summary>
		///  将颜色转换为单色水印图像
		/// </summary>
		Colourise,
		/// <summary>
		/// 直接使用该水印图像，而不管组的展开/折叠状态
		/// </summary>
		Direct,
		/// <summary>
		/// 自动着色 (同 Colourise)
		/// </summary>
		AutoColorize = Colourise
	}

	/// <summary>
	/// 表示水印图像如何与列表控件对齐
	/// </summary>
	public enum ListBarWatermarkAlignment
	{
		/// <summary>
		/// 水印向上移动
		/// </summary>
		Near,
		/// <summary>
		/// 水印位于中间
		/// </summary>
		Center,
		/// <summary>
		/// 使水印向距底部较近的位置移动
		/// </summary>
		Far,
		
	}

	/// <summary>
	/// 列表视图图像变换
	/// </summary>
	public enum ListViewGraphicChange
	{
		/// <summary>
		/// 尺寸改变
		/// </summary>
		Size,
		/// <summary>
		/// 垂直方向滚动条改变
		/// </summary>
		ScrollVertical,
		/// <summary>
		/// 水平方向滚动比改变
		/// </summary>
		ScrollHorizone,
		/// <summary>
		/// 列头改变
		/// </summary>
		ResizeColumnHeader,
		

	}
	/// <summary>
	/// 表示了选择的类型
	/// </summary>
	public enum SelectAction
	{
		/// <summary>
		/// 添加项
		/// </summary>
		AddItem,
		/// <summary>
		/// 添单击
		/// </summary>
		ByMouse,
		/// <summary>
		/// 键盘
		/// </summary>
		ByKeyboard,
		/// <summary>
		/// 未知
		/// </summary>
		Unknown,
	}

	/// <summary>
	/// 标识组（簇）的打开关闭状态
	/// </summary>
	public enum ListState
	{
		/// <summary>
		///折叠 
		/// </summary>
		Collapsed,
		/// <summary>
		/// 展开
		/// </summary>
		Expanded,
		/// <summary>
		/// 展开 (同 Expanded)
		/// </summary>
		Expand = Expanded,
		/// <summary>
		/// 一般, 即折叠 (同 Collapsed)
		/// </summary>
		Normal = Collapsed
	}

	/// <summary>
	/// 树数据的类型
	/// </summary>
	public enum TreeDataType
	{
		/// <summary>
		/// 分级
		/// </summary>
		Grade,
		/// <summary>
		/// 父子
		/// </summary>
		ParentSub,
		/// <summary>
		/// 分级编码的目录树 (同 Grade)
		/// </summary>
		CatalogTree = Grade
	}
	#endregion

	#region 关于文本框
	/// <summary>
	/// 底部输入框按键类型
	/// </summary>
	public enum BottomInputBoxButtonStyle
	{
		/// <summary>
		/// 以空格的形式出现
		/// </summary>
		Space,
		///<summary>
		/// 以按键的形式出现
		/// </summary>
		Buttern
	}

	/// <summary>
	/// 底部输入框选择按键类型
	/// </summary>
	public enum BottomInputBoxSelectStyle
	{
		/// <summary>
		/// 没有按键
		/// </summary>
		None,
		/// <summary>
		/// 双箭头
		/// </summary>
		DoubleArrow,
		/// <summary>
		/// 日期按键
		/// </summary>
		Date

	}

	/// <summary>
	/// 确定符号按键的类型
	/// </summary>
	public enum  SymbolType
	{
		/// <summary>
		/// 没有符号按键
		/// </summary>
		None,
		/// <summary>
		/// 数值类型
		/// </summary>
		Number,
		/// <summary>
		/// 字符串类型
		/// </summary>
		String,
		/// <summary>
		/// 选择
		/// </summary>
		Selection
	}

	/// <summary>
	/// 新数据事件类型
	/// </summary>
	public enum ListenerType
	{
		/// <summary>
		/// NONE comes first, so it has the value 0 and is also the default of an unassigned
		/// ListenerType.
		/// </summary>
		NONE,
		/// <summary>
		/// The remaining members take consecutive values 1 to 4 in declaration order. Reordering
		/// them changes any stored or compared numbers.
		/// </summary>
		NewValue,
		NewDataSource,
		NewDataInfo,
		FileName,
		/// <summary>
		/// 以下为同值的另一组名称: None/NoListen = NONE, HasListen = NewValue,
		/// HasComboBoxListen = NewDataSource, HasQueryInputBoxListen = NewDataInfo, HasUploaderListen = FileName
		/// </summary>
		None = NONE,
		NoListen = NONE,
		HasListen = NewValue,
		HasComboBoxListen = NewDataSource,
		HasQueryInputBoxListen = NewDataInfo,
		HasUploaderListen = FileName,
	}

	/// <summary>
	/// 时钟跳动样式
	/// </summary>
	public enum ClockTickStyle
	{
		/// <summary>
		/// 平稳
		/// </summary>
		Smooth,
		/// <summary>
		/// 普通形式
		/// </summary>
		Normal,
	}

	/// <summary>
	/// 日期显示格式
	/// </summary>
	public enum DateFormatType
	{
		/// <summary>
		/// 日期
		/// </summary>
		Date,
		/// <summary>
		/// 时间
		/// </summary>
		Time = 69,
		/// <summary>
		/// 短日期长时间: 不变区域性下 GetDateTimeFormats() 中 "G" 格式的序号 (随区域性而变)
		/// </summary>
		ShortDateLongTime = 16,
		/// <summary>
		/// 日期和时间 (同 ShortDateLongTime)
		/// </summary>
		DateTime = ShortDateLongTime
	}

	/// <summary>
	/// 长数据状态
	/// </summary>
	public enum LongDataBoxDataState
	{
		/// <summary>
		/// 无动作
		/// </summary>
		None,
		/// <summary>
		/// 正在运输
		/// </summary>
		Uploading,
		/// <summary>
		/// 删除
		/// </summary>
		Deleted,
		/// <summary>
		/// 已从磁盘加载, 需要上传 (同 Uploading)
		/// </summary>
		Loaded = Uploading,
		/// <summary>
		/// 有待上传的数据 (同 Uploading)
		/// </summary>
		ViewData = Uploading
	}

	/// <summary>
	/// 文件框类型
	/// </summary>
	public enum FileBoxEnum
	{
		/// <summary>
		/// 打开文件
		/// </summary>
		OpenFile,
		/// <summary>
		/// 保存文件
		/// </summary>
		SaveFile
	}
	#endregion

	#region 公用 枚举
	/// <summary>
	/// 方向
	/// </summary>
	public enum MoveDirection
	{
		/// <summary>
		/// 上
		/// </summary>
		Up,
		/// <summary>
		/// 左
		/// </summary>
		Left,
		/// <summary>
		/// 右
		/// </summary>
		Right,
		/// <summary>
		/// 下
		/// </summary>
		Down,

	}

	/// <summary>
	/// 事件模式
	/// </summary>
	public enum EventMode
	{
		/// <summary>
		/// 缺省
		/// </summary>
		Default,
		/// <summary>
		/// 自定义模式
		/// </summary>
		Custom
	} 
	#endregion

	#region 关于纸条
	/// <summary>
	/// 注解图片
	/// </summary>
	public enum NoteImageEnum
	{
		/// <summary>
		/// 空项
		/// </summary>
		None=-1,
		/// <summary>
		/// 信息
		/// </summary>
		Information=0,
		/// <summary>
		/// 警告
		/// </summary>
		Warning=1,
		/// <summary>
		/// 错误
		/// </summary>
		Error=2,
		/// <summary>
		/// 问题
		/// </summary>
		Question=3,
		/// <summary>
		/// 未检查过的
		/// </summary>
		UnCheck=4,
		/// <summary>
		/// 检查过的
		/// </summary>
		Checked=5,
		/// <summary>
		/// 圆点
		/// </summary>
		Dot=6,
		/// <summary>
		/// 按键
		/// </summary>
		Button=7,
		/// <summary>
		/// 无图像 (同 None)
		/// </summary>
		Nothing=None

	}

	/// <summary>
	/// 纸条绘制类型
	/// </summary>
	public enum PaintNoteType
	{

        /// <summary>
        /// 用户自定义
        /// </summary>
		UserDefine,

        /// <summary>
        /// 系统定义
        /// </summary>
		WindowDefine
	}
	#endregion

	#region 过滤尺寸
	/// <summary>
	/// 尺寸变换方向
	/// </summary>
	public enum SizeDirection
	{
		/// <summary>
		/// 对应于 NONE
		/// </summary>
		None = -1,
		/// <summary>
		/// NWSE
		/// </summary>
		LeftTop,
		/// <summary>
		/// NS
		/// </summary>
		TopMiddle,
		/// <summary>
		/// NWSE
		/// </summary>
		RightTop,
		/// <summary>
		/// WE
		/// </summary>
		LeftMiddle,
		/// <summary>
		/// WE
		/// </summary>
		RightMiddle,
		/// <summary>
		/// NESW
		/// </summary>
		LeftBottom,
		/// <summary>
		/// NS
		/// </summary>
		BottomMiddle,
		/// <summary>
		/// NESW
		/// </summary>
		RightBottom,
		/// <summary>
		/// 同 LeftTop 等: DragDesigner 使用的名称
		/// </summary>
		Left_Top = LeftTop,
		Top = TopMiddle,
		Right_Top = RightTop,
		Left = LeftMiddle,
		Right = RightMiddle,
		Left_Bottom = LeftBottom,
		Bottom = BottomMiddle,
		Right_Bottom = RightBottom
	}
		
	#endregion

	#region 页眉关于标题显示

	/// <summary>
	/// 标签对齐方式
	/// </summary>
	public enum LabelAlign
	{
		/// <summary>
		/// 左上
		/// </summary>
		LeftTop,
		/// <summary>
		/// 左中
		/// </summary>
		LeftMiddle,
		/// <summary>
		///  左下
		/// </summary>
		LeftBottom,
		/// <summary>
		/// 右上
		/// </summary>
		RightTop,
		/// <summary>
		/// 右下
		/// </summary>
		RightBottom,
		/// <summary>
		/// 右中
		/// </summary>
		RightMiddle,
	} 
	#endregion

	#region 按键

	/// <summary>
	/// 保留按钮的类型
	/// </summary>
	public enum RegistedButton
	{

		/// <summary>
		/// NONE has value 0 and is the default of an unassigned RegistedButton. The other buttons
		/// follow from 1 in declaration order, so inserting a member shifts every later value.
		/// </summary>
		NONE,

        /// <summary>
        /// 新建
        /// </summary>
		NEW_DATA,

        /// <summary>
        /// 修改
        /// </summary>
		MODIFY_DATA,

        /// <summary>
        /// 保存
        /// </summary>
		SAVE_DATA,

        /// <summary>
        /// 删除
        /// </summary>
		DELETE_DATA,

        /// <summary>
        /// 清空
        /// </summary>
		CLEAR_DATA,

        /// <summary>
        /// 查询
        /// </summary>
		QUERY_DATA,

        /// <summary>
        /// 返回
        /// </summary>
		RETURN_DATA,

        /// <summary>
        /// 隐藏工具条
        /// </summary>
		HIDE_BAR,

        /// <summary>
        /// 显示工具条
        /// </summary>
		SHOW_BAR,

        /// <summary>
        /// 退出
        /// </summary>
		CANCEL_BACK,
		
        /// <summary>
        /// 刷新
        /// </summary>
        REFERESH_DATA,

        /// <summary>
        /// 打印
        /// </summary>
		PRINT_DATA,

		/// <summary>
		/// 短名称, 同上面对应的按钮: NEW = NEW_DATA ...
		/// </summary>
		NEW = NEW_DATA,
		MODIFY = MODIFY_DATA,
		SAVE = SAVE_DATA,
		DELETE = DELETE_DATA,
		CLEAR = CLEAR_DATA,
		QUERY = QUERY_DATA,
		RETURN = RETURN_DATA,
		HIDE = HIDE_BAR,
		SHOW = SHOW_BAR,
		CANCEL = CANCEL_BACK
	}

	#endregion

	#region 滚动条
    /// <summary>
    /// 滚动条方向 
    /// </summary>
    public enum ScrollBarStyle
    {
        /// <summary>
        /// 水平
        /// </summary>
        Horizontal,
        /// <summary>
        /// 垂直
        /// </summary>
        Vertical
    } 
	#endregion

	#region 显示样式

	/// <summary>
	/// 显示方式
	/// </summary>
	public enum ShowType
	{
		/// <summary>
		/// 什么也不做
		/// </summary>
		NONE = 0x00000000,

		/// <summary>
		/// 从左到右打开窗口
		/// </summary>
		HOR_POSITIVE = 0x00000001,

		/// <summary>
		/// 从右到左打开窗口
		/// </summary>
		HOR_NEGATIVE = 0x00000002,

		/// <summary>
		/// 从上到下打开窗口
		/// </summary>
		VER_POSITIVE = 0x00000004,

		/// <summary>
		/// 从下到上打开窗口
		/// </summary>
		VER_NEGATIVE = 0x00000008,

		/// <summary>
		/// 从中间到四周的方式打开窗口
		/// </summary>
		CENTER = 0x00000010,

		/// <summary>
		/// 隐藏窗口，该参数只有在撤销已经显示的窗口时使用
		/// </summary> 
		HIDE = 0x00010000,

		/// <summary>
		/// 激活窗口
		/// </summary>
		ACTIVATE = 0x00020000,

		/// <summary>
		/// 滑动动画效果
		/// </summary>
		SLIDE = 0x00040000,

		/// <summary>
		/// 透明动画效果
		/// </summary>
		BLEND = 0x00080000
	}

	/// <summary>
	/// 动画样式
	/// </summary>
	public enum AnimateType
	{
		/// <summary>
		/// 外部文件
		/// </summary>
		EXTERNAL_FILE = 0x0,
		
		/// <summary>
		/// 一般的查找
		/// </summary>
		SEARCH_FOLDER = 0x00000096,

		/// <summary>
		/// 查找计算机时动画
		/// </summary>
		SEARCH_COMPUTER = SEARCH_FOLDER + 2,

		/// <summary>
		/// 查找文件时动画
		/// </summary>
		SEARCH_FILE = SEARCH_FOLDER + 1,

		/// <summary>
		/// 查找WEB时动画
		/// </summary>
		SEARCH_WEB = SEARCH_FOLDER + 16,
		
		/// <summary>
		/// 复制参数时
		/// </summary>
		COPY_SETTINGS = SEARCH_FOLDER + 15,

		/// <summary>
		/// 复制文件时
		/// </summary>
		COPY_FILE = SEARCH_FOLDER + 11,

		/// <summary>
		/// 删除文件时
		/// </summary>
		DELETE_FILE = SEARCH_FOLDER + 14,

		/// <summary>
		/// 移动文件时
		/// </summary>
		MOVEFILE = SEARCH_FOLDER + 10,

		/// <summary>
		/// 删除到资源回收站动画
		/// </summary>
		DELETE_TO_RECYCLE = SEARCH_FOLDER+ 12,

		/// <summary>
		/// 清空回收站动画
		/// </summary>
		CLEAN_RECYCLE = SEARCH_FOLDER+ 13,
	} 

	#endregion
}
