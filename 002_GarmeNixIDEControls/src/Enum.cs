namespace GarmeNix.IDE.Controls
{
	/// <summary>
	/// 浮动面板的尺寸状态
	/// </summary>
	public enum SizeState
	{
		/// <summary>
		/// 最小化 (收起)
		/// </summary>
		Min,
		/// <summary>
		/// 正常
		/// </summary>
		Normal,
		/// <summary>
		/// 最大化
		/// </summary>
		Max
	}

	/// <summary>
	/// 控件工具箱中的控件类型; 值同时是图标序号和项标识, 名称是项标题
	/// </summary>
	public enum ControlType
	{
		/// <summary>
		/// 指针
		/// </summary>
		Cursor = 0,
		/// <summary>
		/// 标签
		/// </summary>
		Label = 1,
		/// <summary>
		/// 按钮
		/// </summary>
		Button = 2,
		/// <summary>
		/// 文本框
		/// </summary>
		TextBox = 3,
		/// <summary>
		/// 复选框
		/// </summary>
		CheckBox = 4,
		/// <summary>
		/// 单选按钮
		/// </summary>
		RadioButton = 5,
		/// <summary>
		/// 组合框
		/// </summary>
		ComboBox = 6,
		/// <summary>
		/// 列表框
		/// </summary>
		ListBox = 7,
		/// <summary>
		/// 分组框
		/// </summary>
		GroupBox = 8,
		/// <summary>
		/// 面板
		/// </summary>
		Panel = 9,
		/// <summary>
		/// 图片框
		/// </summary>
		PictureBox = 10,
		/// <summary>
		/// 日期时间
		/// </summary>
		DateTimePicker = 11,
		/// <summary>
		/// 选项卡
		/// </summary>
		TabControl = 12,
		/// <summary>
		/// 树
		/// </summary>
		TreeView = 13,
		/// <summary>
		/// 列表视图
		/// </summary>
		ListView = 14,
		/// <summary>
		/// 数据网格
		/// </summary>
		DataGrid = 15
	}
}
