using System;
using System.Windows.Forms;
using TSchema;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
	#region TGCreateControlArgs 类的说明

	// 这是一个事件参数类,用于设置当一个控件被创建时触发的事件接口,当该事件提供了几个与控件有关的基础
	// 信息,包括被创建的控件本身,而使设置该控件的许多附加属性成为可能,例如给Text属性赋值,而不必从数
	// 据库中取该数据.
	// 注:Index属性是废弃的属性

	// 参数类型	m_type	控件类型，ColumnInfo的类型定义为枚举(EnumTypeColumn)，DataGrid、Combox、Datetimepicker、CheckBox、Editbox、MutiCheckbox
	// 参数类型	m_editorType	控件外观类型，ColumnInfo的类型定义为枚举(EnumEditorTypeColumn)，Label、Edit(菜单无确定按钮)、TableDropDown(菜单含确定按钮)
	// 参数类型	m_montycolumn	是否金额类型，True为金额类型(默认)。False控件无金额信息 (只能否适用于Editbox，其他类型为false无效)
	// 参数类型	m_refTableColumn	关联表id(仅对editorType为tableDropDown生效)
	// 参数类型	m_mainColumn	指示是否为双表关联的关键字段
	// 参数类型	m_editFormator	Editor显示格式化字符串，DateTimepick：当表示格式为yyyy:年年年年 MM:年月 yyyyMM 年年年年年月 yyyyMMdd 0000年0月0日  yyyy年M月d日 D 格式为Datetimepick的格式
	// 参数类型	m_displayFormator	Label：格式化显示值,
	// 参数类型	m_required	是否要检查为空的判据
	// 参数类型	m_readOnly	只读控制
	// 参数类型	m_multi	”多选“类型标识，即控件类型为MultiCheckbox
	// 参数类型	m_precision	精度，当Editor格式为EditBox时起作用
	// 参数类型	m_validator	控件错误信息提示，暂时改为输入提示，表明输入格式等信息
	// 参数类型	m_description	字段描述信息
	// 参数类型	m_widthSec	intd列显示的宽度
	// 参数类型	m_columnName	字段名称
	// 参数类型	m_offsetLeft	控件和标签之间的距离
	// 参数类型	m_labelWidthDataGrid	标签显示的宽度
	// 参数类型	m_columnDataType	字段数据类型

	#endregion
	
	/// <summary>
	/// 设置当一个控件被创建时应触发的事件的参数类
	/// <b>注:[Index]属性是废用的属性</b>
	/// </summary>
	public class CreateControlArgs : EventArgs
	{
		/// <summary>
		/// 特定标识，Inof类填充时使用，得到初始化数据。
		/// </summary>
		public int Index = -1;
		/// <summary>
		/// 数据
		/// </summary>
		public TSchema.ColumnInfo Column = null;
		/// <summary>
		/// 数据呈现控件
		/// </summary>
		public BottomBorderRoot CreatedControl = null;
		/// <summary>
		/// 数据呈现标签
		/// </summary>
		public Label CreatedLabel = null;

		/// <summary>
		/// 类构造函数,用于在基础编辑控件内部激发该事件以提供外部设置其它数据功能
		/// </summary>
		public CreateControlArgs()
		{
		}

	}

	//TGCreateControlArgs 类用于TGQuerySheetBase控件 Parse函数执行后返回的事件参数,当TGQuerySheetBase
	// 的窗体属性中指定的表列信息参数属性拥有属性value或name字符串且其表示特定的NameTable ID或NameField
	// ID (特定的字符串表示)时，TGQuerySheetBase 控件将在该基表Pares事件中触发此事件.
	
	// 使用此事件的方法:
	// (1) 定义PARSE事件类型的成员.
	// (2) 编写触发事件后想要实现的功能
	// (3) 编辑触发事件的子类,包括构造函数
	// (4) 调用给列表赋初始值的操作
	// (5) 基础设计控件中的触发时间实现部分.
}
