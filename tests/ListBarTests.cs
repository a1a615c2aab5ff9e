/*
 * Tests for ListBarView: a view filled with bars and items is put on a shown form and clicked
 * through simulated mouse events. The checks cover bar and item click events, selection, the
 * expanded state, whether the vertical scroll bar is visible, hit testing after scrolling, and
 * selecting an item by its ID.
 */
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 004 list bar (Example.exe listbar): ListBarView with bars of items, clicked the way the user
    /// clicks it, on a shown form.
    /// </summary>
    public class ListBarTests
    {
        // A user's mouse press and release at a point of the view.
        class ClickView : ListBarView
        {
            public void ClickAt(int x, int y)
            {
                // The same arguments are passed to the press and the release, so both happen at
                // one point; Refresh then updates the layout and scroll bar before the asserts.
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                OnMouseDown(e);
                OnMouseUp(e);
                Refresh();
            }
        }

        /// <summary>
        /// Only bar 0 is set Expanded here. Item IDs have the form "bar.item", which SelectItem
        /// uses, and all items share one blank 16 by 16 image.
        /// </summary>
        static ClickView Open(out Form form, int bars, int items)
        {
            ClickView view = new ClickView() { Dock = DockStyle.Fill };
            view.ImageList = new ImageList() { ImageSize = new Size(16, 16) };
            view.ImageList.Images.Add(new Bitmap(16, 16));
            for (int b = 0; b < bars; b++)
            {
                ListBar bar = new ListBar() { Text = "组 " + b };
                for (int i = 0; i < items; i++)
                    bar.Items.Add(new ListBarItem() { Text = "项目 " + b + "." + i, ID = b + "." + i, ImageIndex = 0 });
                if (b == 0)
                    bar.State = ListState.Expanded;
                view.Bars.Add(bar);
            }
            form = Ui.Shown(220, 300, view);
            view.Refresh();
            return view;
        }

        [Fact]
        public void BarsOpenItemsSelectAndTheViewScrolls()
        {
            Form form;
            ClickView view = Open(out form, 3, 6);
            using (form)
            {
                ListBar clickedBar = null;
                ListBarItem clickedItem = null;
                int nonBarClicks = 0;
                view.BarClick += (s, e) => clickedBar = e.Bar;
                view.ItemClick += (s, e) => clickedItem = e.Item;
                view.NonBarClick += (s, e) => nonBarClicks++;
                ListBar second = view.Bars[1];
                // With only the first bar open, its six items fit in the 300-pixel-high form.
                Assert.False(view.VerticalScrollBar.Visible);

                // a bar's header opens it; two open bars no longer fit, so the scroll bar shows
                view.ClickAt(100, second.Top + 5);
                Assert.Same(second, clickedBar);
                Assert.Equal(ListState.Expanded, second.State);
                Assert.True(view.VerticalScrollBar.Visible);

                // an item: selected, click event
                ListBarItem item = null;
                // The loop leaves item on the second bar's last item, which lies lowest in the
                // view.
                foreach (ListBarItem each in second.Items) item = each;
                view.ClickAt(item.Left + 30, item.Top + 5);
                Assert.Same(item, clickedItem);
                Assert.Same(item, view.SelectedItem);

                // left of every item and header: nothing is hit
                clickedItem = null;
                // x = 3 lies left of every item, so no ItemClick fires; the count of 1 shows that
                // the earlier header and item clicks were not NonBarClicks.
                view.ClickAt(3, item.Top + 5);
                Assert.Null(clickedItem);
                Assert.Equal(1, nonBarClicks);

                // items removed until everything fits again, then one added back
                second.Items.Remove(item);
                // Removing the selected item also clears the view's selection.
                Assert.Null(view.SelectedItem);
                view.Bars[0].State = ListState.Collapsed;
                Assert.False(view.VerticalScrollBar.Visible);
                // Twelve new items make the second bar tall enough that the scroll bar is needed
                // again.
                for (int i = 0; i < 12; i++)
                    second.Items.Add(new ListBarItem() { Text = "新项目 " + i });
                Assert.True(view.VerticalScrollBar.Visible);

                // every style draws, with a watermark on an open bar
                second.Watermark = new Bitmap(40, 40);
                Assert.NotNull(second.ProcessedWatermark);
                // Each drawing style is rendered to a bitmap; the test only requires that none of
                // them throws.
                foreach (ListBarViewStyle style in new[] { ListBarViewStyle.Classic, ListBarViewStyle.Custom, ListBarViewStyle.Plaintext, ListBarViewStyle.System })
                {
                    view.DrawingStyle = style;
                    using (Bitmap shot = new Bitmap(view.Width, view.Height))
                        view.DrawToBitmap(shot, new Rectangle(0, 0, view.Width, view.Height));
                }
            }
        }

        [Fact]
        public void AfterScrollingTheItemUnderTheMouseIsHitNotOneScrolledAway()
        {
            Form form;
            ClickView view = Open(out form, 3, 12);
            using (form)
            {
                ListBarItem clicked = null;
                view.ItemClick += (s, e) => clicked = e.Item;
                view.Bars[1].State = ListState.Expanded;
                view.Refresh();
                ListBarItem first = null;
                foreach (ListBarItem each in view.Bars[0].Items) { first = each; break; }
                // y is taken before scrolling; afterwards the same point on screen lies over the
                // second bar's items.
                int y = first.Top + 5;

                // scroll until the first bar is wholly above the view (one pixel above the top)
                view.VerticalScrollBar.Value = 12 + view.Bars[0].HeightWithScroll + 1;
                view.Refresh();
                view.ClickAt(first.Left + 30, y);
                Assert.NotNull(clicked);
                Assert.NotSame(first, clicked);
                Assert.Same(view.Bars[1], clicked.Bar);
            }
        }

        [Fact]
        public void SelectItemByIdOpensItsBar()
        {
            Form form;
            ClickView view = Open(out form, 3, 3);
            using (form)
            {
                // Bar 2 starts collapsed, so selecting its item "2.1" by ID has to expand it.
                view.SelectItem("2.1");
                Assert.Equal(ListState.Expanded, view.Bars[2].State);
                Assert.Equal("2.1", view.SelectedItem.ID);
            }
        }
    }
}
