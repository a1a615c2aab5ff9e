/*
 * Supplies fixed RGB colors through static read-only properties; each getter builds a new Color
 * value on every call, so there is no shared state to change.
 */
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 定义颜色常数
	/// </summary>
	public class ColorConst
	{
		public static Color LightColor
		{
			get{return Color.FromArgb(203,221,239);}
		}

		public static Color DarkColor
		{
			get{return Color.FromArgb(177,201,249);}
		}

		public static Color HeavyColor
		{
			get{return Color.FromArgb(153,170,189);}
		}

		public static Color WeakColor
		{
			get{return Color.FromArgb(204,224,184);}
		}
		public static Color HotColor
		{
			get{return Color.White;}
		}
		public static Color TitleColor
		{
			get{return Color.FromArgb(242,249,255);}
		}
		public static Color BorderColor
		{
			get{return Color.FromArgb(120,140,159);}
		}
}
}
