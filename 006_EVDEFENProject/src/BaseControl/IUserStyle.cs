using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 用户可调整的列样式（列标题、宽度、显示、格式、颜色、对齐），由 CpDataGrid 按数据对象保存
	/// </summary>
	public interface IUserStyle
	{
		/// <summary>
		/// 列标题
		/// </summary>
		string Text { get; set; }
		/// <summary>
		/// 列代码（对应的字段名）
		/// </summary>
		string Code { get; set; }
		/// <summary>
		/// 列宽，-1 为未设定
		/// </summary>
		int Width { get; set; }
		/// <summary>
		/// 显示方式：""为显示，"normal.hide"为隐藏
		/// </summary>
		string Visual { get; set; }
		/// <summary>
		/// 格式字符串
		/// </summary>
		string Format { get; set; }
		/// <summary>
		/// 背景色
		/// </summary>
		Color BackColor { get; set; }
		/// <summary>
		/// 前景色
		/// </summary>
		Color ForeColor { get; set; }
		/// <summary>
		/// 对齐方式
		/// </summary>
		HorizontalAlignment Alignment { get; set; }
	}
}
