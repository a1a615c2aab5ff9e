namespace EVDEFEN.BaseControl
{
	#region 委托
	/// <summary>
	/// 组按键
	/// </summary>
	public delegate void GroupButtonHandler(object sender,GroupButtonArgs e);
	/// <summary>
	/// 组事件
	/// </summary>
	public delegate void ContextGroupHandler(object sender,ContextGroupArgs e);
	/// <summary>
	/// 组列表单击
	/// </summary>
	public delegate void ContextGroupListHandler(object sender,ContextGroupListArgs e);

	/// <summary>
	/// 关闭窗体
	/// </summary>
	public delegate void CloseFormHandler(object sender,CloseFormEventArgs e);

	/// <summary>
	/// 底部边框事件
	/// </summary>
	public delegate void BottomBorderEventHandler(BottomBorderRoot sender);

	/// <summary>
	/// 图符菜单项单击事件
	/// </summary>
	public delegate void ImgSymMenutItemClickEvent(object sender,System.EventArgs e);

	/// <summary>
	/// 添加事件
	/// </summary>
	public delegate void AddedEventHandler();

	/// <summary>
	/// 数据按键单击
	/// </summary>
	public delegate void DataButtonClick(BottomInputDataBox inputTextBox);

	/// <summary>
	/// 插入事件
	/// </summary>
	public delegate void InsertEventHandler(int index);

	/// <summary>
	/// 列表栏单击
	/// </summary>
	public delegate void ListBarClickEventHandler(object sender,ListBarClickEventArgs args);

	/// <summary>
	/// 列表栏项目单击
	/// </summary>
	public delegate void ListBarItemClickEventHandler(object sender,ListBarItemClickEventArgs args);

	/// <summary>
	/// 列表项单击
	/// </summary>
	public delegate void ListItemClickEventHandler(object sender,ListItemClickEventArgs args);

	/// <summary>
	/// 列表视图图像变换
	/// </summary>
	public delegate void ListViewGraphicChangeHandler(object sender,ListViewGraphicChangedArgs e);

	/// <summary>
	/// 列表视图文本改变
	/// </summary>
	public delegate void ListViewTextChangedHandle(object sender,TextChangedItemEventArgs e);

	/// <summary>
	/// 受限的鼠标移动
	/// </summary>
	public delegate void MouseMoveLimitedHandler(object sender,MouseMoveLimitedArgs e);

	/// <summary>
	/// 选择改变
	/// </summary>
	public delegate void SelectChangedHandler(object sender,SelectChangedArgs e);

	/// <summary>
	/// 视图滚动
	/// </summary>
	public delegate void ViewScrollEventHandler(object sender,ViewScrollEventArgs e);

	#endregion
}
