/*
 * Builds a form around a ListBarView with four bars of sample items and wires its click events to
 * a status label. Icons and Watermark draw the small images that the bars and items use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace Example
{
	/// <summary>
	/// 004 列表栏的作业
	/// </summary>
	public static class ListBarJob
	{
		/// <summary>
		/// listbar: 多个组的列表栏; 单击标题展开/折叠, 单击项目选中它, 项目放不下时出现滚动条
		/// </summary>
		public static Form ListBar()
		{
			Form host = new Form();
			host.Text = "ListBarView";
			host.Size = new Size(320, 520);
			ListBarView view = new ListBarView();
			view.Dock = DockStyle.Fill;
			// Items use indices 0 to 2 (i % 3) into the three item icons, and bars use 0 to 1 (b %
			// 2) into the two title icons, so both stay in range.
			view.ImageList = Icons(16, Color.SteelBlue, Color.SeaGreen, Color.Peru);
			view.TitleImageList = Icons(24, Color.RoyalBlue, Color.DarkOrange);
			Label status = new Label() { Dock = DockStyle.Bottom, Height = 24, Text = "单击一个项目" };
			ComboBox styles = new ComboBox() { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			styles.Items.AddRange(new object[] { ListBarViewStyle.System, ListBarViewStyle.Classic, ListBarViewStyle.Custom, ListBarViewStyle.Plaintext });
			styles.SelectedIndexChanged += (s, e) => view.DrawingStyle = (ListBarViewStyle)styles.SelectedItem;
			Button add = new Button() { Dock = DockStyle.Bottom, Text = "添加项目" };
			Button remove = new Button() { Dock = DockStyle.Bottom, Text = "移除选中的项目" };
			// Docking follows the reverse of add order. The status label is laid out at the bottom
			// edge first, then remove and add above it, and the view fills what is left.
			host.Controls.AddRange(new Control[] { view, styles, add, remove, status });

			string[] titles = { "邮件", "日历", "联系人", "任务" };
			for (int b = 0; b < titles.Length; b++)
			{
				EVDEFEN.BaseControl.ListBar bar = new EVDEFEN.BaseControl.ListBar();
				bar.Text = titles[b];
				bar.ImageIndex = b % 2;
				bar.IsSpecial = b == 0;
				if (b == 0)
					bar.Watermark = Watermark();
				// Bar b gets 6 + b items, so the four bars hold 6, 7, 8 and 9. Each ID is
				// "bar.item", for example "2.3".
				for (int i = 1; i <= 6 + b; i++)
					bar.Items.Add(new ListBarItem() { Text = titles[b] + " 项目 " + i, ID = b + "." + i, ImageIndex = i % 3, ToolTipText = "第 " + i + " 项" });
				bar.State = b < 2 ? ListState.Expanded : ListState.Collapsed;
				view.Bars.Add(bar);
			}
			// Set after the bars exist, so the change handler applies the System style to the
			// filled view.
			styles.SelectedIndex = 0;

			view.ItemClick += (s, e) => status.Text = "单击: " + e.Item.Text + " (" + e.Item.Bar.Text + ")";
			view.BarClick += (s, e) => status.Text = "组: " + e.Bar.Text + " " + e.Bar.State;
			view.NonBarClick += (s, e) => status.Text = "没有点中项目";
			// Appends to the first bar. With 6 items there, the new one is named "新项目 7".
			add.Click += (s, e) => view.Bars[0].Items.Add(new ListBarItem() { Text = "新项目 " + (view.Bars[0].Items.Count + 1), ImageIndex = 0 });
			remove.Click += (s, e) =>
			{
				// Does nothing when no item is selected. Otherwise it removes the item from
				// whichever bar holds it.
				ListBarItem item = view.SelectedItem;
				if (item != null)
					item.Bar.Items.Remove(item);
			};
			return host;
		}

		/// <summary>
		/// 示例用的图标 (列表栏与 toolbar 作业的菜单): 每种颜色一个方块
		/// </summary>
		internal static ImageList Icons(int size, params Color[] colors)
		{
			ImageList list = new ImageList() { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
			foreach (Color color in colors)
			{
				Bitmap bitmap = new Bitmap(size, size);
				using (Graphics g = Graphics.FromImage(bitmap))
				using (SolidBrush brush = new SolidBrush(color))
					g.FillRectangle(brush, 2, 2, size - 4, size - 4);
				list.Images.Add(bitmap);
			}
			return list;
		}

		/// <summary>
		/// 示例用的水印: 一个深色的圆
		/// </summary>
		private static Bitmap Watermark()
		{
			Bitmap bitmap = new Bitmap(64, 64);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.FillEllipse(Brushes.DimGray, 0, 0, 63, 63);
			return bitmap;
		}
	}
}
