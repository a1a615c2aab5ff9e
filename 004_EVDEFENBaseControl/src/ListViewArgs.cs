using System;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 列表视图图像变换参数
	/// </summary>
	public class ListViewGraphicChangedArgs : EventArgs
	{
	}

	/// <summary>
	/// 列表视图文本改变参数
	/// </summary>
	public class TextChangedItemEventArgs : EventArgs
	{
	}
}
