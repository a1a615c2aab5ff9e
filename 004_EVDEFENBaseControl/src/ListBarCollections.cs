using System.Collections;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 列表栏中组的集合
	/// </summary>
	public class ListBarCollection : IEnumerable
	{
		private ArrayList list = new ArrayList();
		private ListBarView owner;

		/// <summary>
		/// 构造属于 owner 的组集合
		/// </summary>
		public ListBarCollection(ListBarView owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// 组的个数
		/// </summary>
		public int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// 按索引获取组
		/// </summary>
		public ListBar this[int i]
		{
			get { return (ListBar)list[i]; }
		}

		/// <summary>
		/// 添加组; 组先进入集合, 再交给列表栏, 列表栏随即测量它
		/// </summary>
		public int Add(ListBar bar)
		{
			int index = list.Add(bar);
			bar.SetOwner(owner);
			return index;
		}

		/// <summary>
		/// 移除组; 组先离开集合, 列表栏再放开对它的引用并重新布局
		/// </summary>
		public void Remove(ListBar bar)
		{
			if (!list.Contains(bar))
				return;
			list.Remove(bar);
			bar.SetOwner(null);
		}

		/// <summary>
		/// 获取项目所在的组: 沿父项目上溯到顶层, 顶层是组本身或组中的项目
		/// </summary>
		public ListBar BarForItem(ListBarItem item)
		{
			while (item != null && item.Parent != null)
				item = item.Parent;

			foreach (ListBar bar in list)
			{
				if (bar == item || bar.Items.Contains(item))
					return bar;
			}
			return null;
		}

		/// <summary>
		/// 枚举组
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	/// <summary>
	/// 列表栏项目的集合
	/// </summary>
	public class ListBarItemCollection : IEnumerable
	{
		private ArrayList list = new ArrayList();
		private ListBarView owner;
		private ListBarItem itemOwner;

		/// <summary>
		/// 项目的个数
		/// </summary>
		public int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// 设置所属的列表栏, 集合中的项目随之改属
		/// </summary>
		public void SetOwner(ListBarView owner)
		{
			this.owner = owner;
			foreach (ListBarItem item in list)
				item.SetOwner(owner);
		}

		/// <summary>
		/// 设置集合所属的项目(组或父项目), 它是集合中项目的父项目
		/// </summary>
		public void SetItemOwner(ListBarItem item)
		{
			this.itemOwner = item;
			foreach (ListBarItem subItem in list)
				subItem.Parent = item;
		}

		/// <summary>
		/// 添加项目
		/// </summary>
		public int Add(ListBarItem item)
		{
			int index = list.Add(item);
			item.Parent = itemOwner;
			item.SetOwner(owner);
			return index;
		}

		/// <summary>
		/// 移除项目; 项目先离开集合, 列表栏再放开对它的引用并重新布局
		/// </summary>
		public void Remove(ListBarItem item)
		{
			if (!list.Contains(item))
				return;
			list.Remove(item);
			item.SetOwner(null);
			item.Parent = null;
		}

		/// <summary>
		/// 是否包含项目
		/// </summary>
		public bool Contains(ListBarItem item)
		{
			return list.Contains(item);
		}

		/// <summary>
		/// 枚举项目
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
