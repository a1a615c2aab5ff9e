using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 带有自己的垂直滚动条的用户视图控件; 滚动时调用 OnScroll
	/// </summary>
	public class UserViewControl : UserControl
	{
		private UserViewScrollBar verticalScrollBar;

		/// <summary>
		/// 构造, 垂直滚动条停靠在右边, 初始隐藏
		/// </summary>
		public UserViewControl()
		{
			verticalScrollBar = new UserViewScrollBar(this);
		}

		/// <summary>
		/// 垂直滚动条
		/// </summary>
		[Browsable(false)]
		public UserViewScrollBar VerticalScrollBar
		{
			get { return verticalScrollBar; }
		}

		/// <summary>
		/// 滚动条被用户滚动; 引发 Scroll 事件
		/// </summary>
		protected virtual void OnScroll(ViewScrollEventArgs e)
		{
			base.OnScroll(e);
		}

		internal void InternalOnScroll(ViewScrollEventArgs e)
		{
			OnScroll(e);
		}
	}

	/// <summary>
	/// 用户视图控件的滚动条; Value 在 0 到 Max 之间, Max 是最大的滚动位置
	/// </summary>
	public class UserViewScrollBar
	{
		private UserViewControl owner;
		private VScrollBar scrollBar;
		private bool visible = false;
		private int max = 0;
		private int largeChange = 1;

		internal UserViewScrollBar(UserViewControl owner)
		{
			this.owner = owner;
			scrollBar = new VScrollBar();
			scrollBar.Dock = DockStyle.Right;
			scrollBar.Visible = false;
			scrollBar.Minimum = 0;
			scrollBar.Scroll += new ScrollEventHandler(scrollBar_Scroll);
			owner.Controls.Add(scrollBar);
		}

		private void scrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			owner.InternalOnScroll(new ViewScrollEventArgs(ScrollBarStyle.Vertical, e.Type, e.NewValue));
		}

		/// <summary>
		/// 滚动条是否显示 (与父控件是否显示无关)
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				scrollBar.Visible = value;
			}
		}

		/// <summary>
		/// 滚动位置, 限制在 0 到 Max 之间
		/// </summary>
		public int Value
		{
			get { return scrollBar.Value; }
			set
			{
				if (value > max)
					value = max;
				if (value < 0)
					value = 0;
				scrollBar.Value = value;
			}
		}

		/// <summary>
		/// 最大的滚动位置
		/// </summary>
		public int Max
		{
			set
			{
				max = value < 0 ? 0 : value;
				SetRange();
			}
		}

		/// <summary>
		/// 翻页的距离 (可见的高度)
		/// </summary>
		public int LargeChange
		{
			set
			{
				largeChange = value < 1 ? 1 : value;
				SetRange();
			}
		}

		/// <summary>
		/// 单步滚动的距离
		/// </summary>
		public int SmallChange
		{
			set { scrollBar.SmallChange = value; }
		}

		/// <summary>
		/// 滚动条能到达的最大值是 Maximum - LargeChange + 1, 所以 Maximum 取 Max + LargeChange - 1
		/// </summary>
		private void SetRange()
		{
			if (scrollBar.Value > max)
				scrollBar.Value = max;
			scrollBar.Maximum = max + largeChange - 1;
			scrollBar.LargeChange = largeChange;
		}
	}
}
