using System;
using System.Windows.Forms.Design;

namespace EVDEFEN.BaseControl.Designer
{
	/// <summary>
	/// 数据输入框的设计器
	/// </summary>
	public class BottomInputDataBoxDesigner : ControlDesigner
	{
	}

	/// <summary>
	/// 数据源接口的设计器
	/// </summary>
	public class InterfaceDataSourceDesigner : ControlDesigner
	{
	}
}
