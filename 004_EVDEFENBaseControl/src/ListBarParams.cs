using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 列表栏项目的测量参数
	/// </summary>
	public class ListBarItemMeasureParams
	{
		private Graphics graphics;
		private ImageList titleImageList;
		private ImageList itemImageList;
		private Font defaultFont;
		private int width;
		private int clientWidth;

		/// <summary>
		/// 构造测量参数; width 为不显示滚动条时的宽度, clientWidth 为显示滚动条时的宽度
		/// </summary>
		public ListBarItemMeasureParams(Graphics g, ImageList titleImageList, ImageList itemImageList,
			Font font, int width, int clientWidth, ListBarViewStyle style)
		{
			this.graphics = g;
			this.titleImageList = titleImageList;
			this.itemImageList = itemImageList;
			this.defaultFont = font;
			this.width = width;
			this.clientWidth = clientWidth;
		}

		/// <summary>
		/// 用于测量的绘图对象
		/// </summary>
		public Graphics Graphics
		{
			get { return graphics; }
		}

		/// <summary>
		/// 项目的图片列表
		/// </summary>
		public ImageList ImageList
		{
			get { return itemImageList; }
		}

		/// <summary>
		/// 标题栏的图片列表
		/// </summary>
		internal ImageList TitleImageList
		{
			get { return titleImageList; }
		}

		/// <summary>
		/// 默认字体
		/// </summary>
		public Font DefaultFont
		{
			get { return defaultFont; }
		}

		/// <summary>
		/// 显示滚动条时可用的宽度
		/// </summary>
		public int WidthWithScroll
		{
			get { return clientWidth; }
		}

		/// <summary>
		/// 不显示滚动条时可用的宽度
		/// </summary>
		public int WidthWithoutScroll
		{
			get { return width; }
		}
	}

	/// <summary>
	/// 列表栏项目的绘制参数
	/// </summary>
	public class ListBarItemDrawParams
	{
		private Graphics graphics;
		private ImageList imageList;
		private ImageList titleImageList;
		private ImageList itemImageList;
		private Font defaultFont;
		private int width;
		private int clientWidth;
		private bool scrollShowing;
		private ListBarViewStyle style;
		private bool rightToLeft;
		private int top;
		private int left = 0;
		private Bitmap animBitmap;
		private bool showFocusCues;

		/// <summary>
		/// 构造绘制参数; width 为不显示滚动条时的宽度, clientWidth 为显示滚动条时的宽度,
		/// animBitmap 为组展开/折叠动画时使用的位图
		/// </summary>
		public ListBarItemDrawParams(Graphics g, ImageList titleImageList, ImageList itemImageList,
			Font font, int width, int clientWidth, bool scrollShowing, ListBarViewStyle style,
			bool rightToLeft, int top, Bitmap animBitmap, bool showFocusCues, bool showKeyboardCues)
		{
			this.graphics = g;
			this.titleImageList = titleImageList;
			this.itemImageList = itemImageList;
			this.imageList = itemImageList;
			this.defaultFont = font;
			this.width = width;
			this.clientWidth = clientWidth;
			this.scrollShowing = scrollShowing;
			this.style = style;
			this.rightToLeft = rightToLeft;
			this.top = top;
			this.animBitmap = animBitmap;
			this.showFocusCues = showFocusCues;
		}

		/// <summary>
		/// 复制一份参数, 绘制到另一个绘图对象上 (动画位图)
		/// </summary>
		internal ListBarItemDrawParams Copy(Graphics g, int top)
		{
			ListBarItemDrawParams param = new ListBarItemDrawParams(g, titleImageList, itemImageList,
				defaultFont, width, clientWidth, scrollShowing, style, rightToLeft, top, null,
				showFocusCues, false);
			param.imageList = imageList;
			param.left = left;
			return param;
		}

		/// <summary>
		/// 绘图对象
		/// </summary>
		public Graphics Graphics
		{
			get { return graphics; }
		}

		/// <summary>
		/// 当前绘制使用的图片列表
		/// </summary>
		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; }
		}

		/// <summary>
		/// 标题栏的图片列表
		/// </summary>
		internal ImageList TitleImageList
		{
			get { return titleImageList; }
		}

		/// <summary>
		/// 默认字体
		/// </summary>
		public Font DefaultFont
		{
			get { return defaultFont; }
		}

		/// <summary>
		/// 显示滚动条时可用的宽度
		/// </summary>
		public int WidthWithScroll
		{
			get { return clientWidth; }
		}

		/// <summary>
		/// 不显示滚动条时可用的宽度
		/// </summary>
		public int WidthWithoutScroll
		{
			get { return width; }
		}

		/// <summary>
		/// 是否显示了滚动条
		/// </summary>
		public bool ScrollShowing
		{
			get { return scrollShowing; }
		}

		/// <summary>
		/// 绘制风格
		/// </summary>
		public ListBarViewStyle Style
		{
			get { return style; }
		}

		/// <summary>
		/// 是否从右向左绘制
		/// </summary>
		public bool RightToLeft
		{
			get { return rightToLeft; }
		}

		/// <summary>
		/// 当前绘制的顶端位置
		/// </summary>
		public int Top
		{
			get { return top; }
			set { top = value; }
		}

		/// <summary>
		/// 当前绘制的左端位置, 0 表示顶层项目
		/// </summary>
		public int Left
		{
			get { return left; }
			set { left = value; }
		}

		/// <summary>
		/// 动画位图, 不在动画中时为 null
		/// </summary>
		internal Bitmap AnimBitmap
		{
			get { return animBitmap; }
		}

		/// <summary>
		/// 是否显示焦点框
		/// </summary>
		internal bool ShowFocusCues
		{
			get { return showFocusCues; }
		}
	}

	/// <summary>
	/// 列表栏(组)单击参数
	/// </summary>
	public class ListBarClickEventArgs : ListItemClickEventArgs
	{
		private ListBar bar;

		/// <summary>
		/// 构造单击参数
		/// </summary>
		public ListBarClickEventArgs(ListBar bar, MouseButtons button, Point location)
			: base(button, location)
		{
			this.bar = bar;
		}

		/// <summary>
		/// 被单击的组
		/// </summary>
		public ListBar Bar
		{
			get { return bar; }
		}
	}

	/// <summary>
	/// 列表栏项目单击参数
	/// </summary>
	public class ListBarItemClickEventArgs : ListItemClickEventArgs
	{
		private ListBarItem item;

		/// <summary>
		/// 构造单击参数
		/// </summary>
		public ListBarItemClickEventArgs(ListBarItem item, MouseButtons button, Point location)
			: base(button, location)
		{
			this.item = item;
		}

		/// <summary>
		/// 被单击的项目
		/// </summary>
		public ListBarItem Item
		{
			get { return item; }
		}
	}
}
