/*
 * These tests host a note-card list, a float panel manager and a toolbox list in forms shown by
 * Ui.Shown. Small subclasses call the protected OnMouseDown so that clicks go through the
 * controls' own hit-testing. Drawing is checked by rendering to a bitmap and counting rows that
 * are not white. Pump runs the message loop until timer-driven animations finish. The note list
 * tests bind a table built by Notes and expect edits, additions and deletions to flow into Items
 * and the selection, and Remove and Append to accept null.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using GarmeNix.IDE.Controls;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 004 note card list (NoteListBox on NoteListBoxBase) and the 002 IDE controls
    /// (FloatPanelManager / FloatHostPanel, ControlListBox), used the way the example hosts them.
    /// </summary>
    public class NoteAndIdeTests
    {
        // A user's mouse click on the list.
        class ClickNoteList : NoteListBox
        {
            /// <summary>
            /// Sends a single left-button press at client coordinates with a wheel delta of 0, as a
            /// real click would.
            /// </summary>
            public void ClickAt(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        class ClickControlList : ControlListBox
        {
            public void ClickAt(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        /// <summary>
        /// Row i gets the id "n"+i, the title "Note "+i and a two-line body. For example, n=3 gives
        /// the ids n0, n1 and n2.
        /// </summary>
        static DataTable Notes(int n)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id");
            dt.Columns.Add("title");
            dt.Columns.Add("text");
            for (int i = 0; i < n; i++)
                dt.Rows.Add("n" + i, "Note " + i, "body of note " + i + "\nsecond line");
            return dt;
        }

        // Rows of the bitmap that hold any pixel other than the white background.
        static int InkedRows(Bitmap b, int top, int bottom)
        {
            // The break leaves the x loop at the first non-white pixel, so each row counts at most
            // once. The colors are compared as ARGB integers because Color equality also compares
            // the known-color name, which a pixel read back from a bitmap does not carry.
            int rows = 0;
            for (int y = top; y < bottom; y++)
                for (int x = 0; x < b.Width; x++)
                    if (b.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) { rows++; break; }
            return rows;
        }

        [Fact]
        public void NoteList_DrawsCards_ReportsTheClickedOne_AndScrolls()
        {
            // The white background matters because InkedRows treats white as empty. UnCheck is the
            // starting image that the click later turns into Checked.
            ClickNoteList list = new ClickNoteList() { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White, Image = NoteImageEnum.UnCheck,
                TitleForeColor = Color.Black, BodyForeColor = Color.Gray };
            using (Ui.Shown(300, 300, list))
            {
                list.DataSource = Notes(20);
                Assert.Equal(20, list.Items.Count);
                list.Refresh();
                // Twenty cards need more height than the 300-pixel client area, so the list can
                // scroll, which ScrollToItem below relies on.
                Assert.True(list.AutoScrollMinSize.Height > list.ClientSize.Height);

                using (Bitmap b = new Bitmap(list.Width, list.Height))
                {
                    list.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                    Assert.True(InkedRows(b, 0, 40) > 10, "title and body of the first card drawn");
                }

                string reported = null;
                list.SelectedIndexChanged += (s, e) => reported = ((NoteItem)list.SelectedItem).Title;
                // Before any scrolling, the point (40,5) lies on the first card.
                list.ClickAt(40, 5);
                Assert.Equal("Note 0", reported);
                Assert.Same(list.Items[0], list.SelectedItems[0]);
                list.Refresh();
                Assert.Equal(NoteImageEnum.Checked, ((NoteItem)list.Items[0]).Image);

                // A scrolled offset shows up as a negative AutoScrollPosition.Y, and the same
                // point (40,5) should then hit card 5.
                list.ScrollToItem(5);
                Assert.True(list.AutoScrollPosition.Y < 0);
                list.ClickAt(40, 5);
                Assert.Equal("Note 5", reported);
                Assert.Equal(5, list.SelectedIndex);
            }
        }

        [Fact]
        public void NoteList_FollowsItsTable_AndTheRefreshCalls()
        {
            NoteListBox list = new NoteListBox();
            DataTable dt = Notes(3);
            list.DataSource = dt;
            // Binding is expected to fill ValueMember and TextMember from the column names and to
            // keep each DataRow in its item's Tag.
            Assert.Equal("id", list.ValueMember);
            Assert.Equal("text", list.TextMember);
            Assert.Same(dt.Rows[1], list.Items[1].Tag);
            list.SelectedIndex = 1;
            int changed = 0;
            // The handler is attached after selecting index 1, so only changes caused by the table
            // edits are counted.
            list.SelectedIndexChanged += (s, e) => changed++;

            dt.Rows[1]["title"] = "renamed";
            Assert.Equal("renamed", list.Items[1].Title);
            Assert.Equal(1, list.SelectedIndex);
            dt.Rows.Add("n9", "added", "");
            Assert.Equal("n9", list.Items[3].ID);
            // After the added row and this deletion the count is 3+1-1=3. Deleting the selected
            // row should clear the selection to -1 and raise the event exactly once.
            dt.Rows[1].Delete();
            Assert.Equal(3, list.Items.Count);
            Assert.Equal(-1, list.SelectedIndex);
            Assert.Equal(1, changed);

            // An IFereshArgs without deletions or changed data hands in nulls.
            list.Remove((string[])null);
            list.Append(null);
            // The remaining ids are n0, n2 and n9, so removing n0 and n9 leaves n2. Appending
            // Notes(2) then adds n0 and n1, giving 3 items with "Note 1" last.
            list.Remove(new string[] { "n0", "n9" });
            Assert.Equal(new[] { "n2" }, new[] { list.Items[0].ID });
            list.Append(Notes(2));
            Assert.Equal(3, list.Items.Count);
            Assert.Equal("Note 1", list.Items[2].Title);
        }

        /// <summary>
        /// Returns when done is true or after 5 seconds. A timeout gives no error of its own, so
        /// the asserts that follow fail instead.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!done() && w.ElapsedMilliseconds < 5000)
                Application.DoEvents();
        }

        [Fact]
        public void FloatPanel_Floats_Pins_AndAutoHides()
        {
            Panel fix = new Panel() { Dock = DockStyle.Right, Visible = false };
            Splitter split = new Splitter() { Dock = DockStyle.Right };
            FloatPanelManager manager = new FloatPanelManager() { Dock = DockStyle.Right, FixPanel = fix, FloatSplit = split };
            // NomalSize is the size the page takes when shown, and its width of 150 is what
            // AnimatePanel is expected to take.
            FloatHostPanel page = new FloatHostPanel() { Text = "tools", NomalSize = new Size(150, 250) };
            page.HostedControl = new TreeView();
            page.PageSizeState = SizeState.Min;
            manager.Controls.Add(page);
            using (Ui.Shown(500, 300, split, fix, manager))
            {
                Assert.Same(manager, page.HostManager);
                int shown = 0;
                manager.FloatSelectChanged += (s, e) => shown++;

                // Opening the page moves it into AnimatePanel, and FloatSelectChanged must fire
                // exactly once.
                manager.Select(page);
                Pump(() => shown > 0);
                Assert.Equal(1, shown);
                Assert.Same(manager.AnimatePanel, page.Parent);
                Assert.True(page.Visible);
                Assert.Equal(150, manager.AnimatePanel.Width);

                // The pin docks the page into the fixed panel, and pins it back to floating.
                page.PageFloatState = FloatState.UnFloating;
                manager.FixHostPanel(page);
                Assert.Same(fix, page.Parent);
                Assert.True(fix.Visible);
                Assert.Equal(SizeState.Normal, page.PageSizeState);
                page.PageFloatState = FloatState.Floating;
                manager.UnFixHostPanel(page);
                Assert.Same(manager.AnimatePanel, page.Parent);

                // Hiding is animated, so Pump waits until the page is detached. The page should
                // then be minimized with an empty size, and no page should be current.
                manager.HideHostPanelAnimate();
                Pump(() => page.Parent == null);
                Assert.Null(page.Parent);
                Assert.Equal(SizeState.Min, page.PageSizeState);
                Assert.Equal(Size.Empty, page.Size);
                Assert.Equal(-1, manager.CurrentIndex);

                page.PageSizeState = SizeState.Normal;
                Assert.Equal(page.NomalSize, page.Size);
                Assert.Equal(150, page.Width);
            }
        }

        [Fact]
        public void Toolbox_ListsEachControlTypeWithItsIcon_AndReportsTheChosen()
        {
            ClickControlList list = new ClickControlList() { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White, TitleForeColor = Color.Black };
            using (Ui.Shown(300, 480, list))
            {
                // Enum.GetValues returns the values in ascending order, and item 2 is expected to
                // carry the ID "2".
                foreach (ControlType type in Enum.GetValues(typeof(ControlType)))
                    list.Items.Add(new ListControlItem(type));
                Assert.Equal("Cursor", list.Items[0].Title);
                Assert.Equal("2", list.Items[2].ID);
                list.Refresh();

                // Every row draws the icon of its ControlType value; a missing icon would throw.
                using (Bitmap b = new Bitmap(list.Width, list.AutoScrollMinSize.Height))
                {
                    // The bitmap takes the full scroll height, and that height must fit in the
                    // client area so every row is drawn without scrolling.
                    Assert.True(b.Height <= list.ClientSize.Height);
                    list.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                    Assert.True(InkedRows(b, 0, b.Height) > 30);
                }

                ControlType chosen = ControlType.Cursor;
                list.SelectedIndexChanged += (s, e) => chosen = ((ListControlItem)list.SelectedItem).ListControlType;
                // This assumes equal row heights. A 400-pixel total over 10 items gives 40, and
                // y=3*40+2=122 falls just inside row 3, which is expected to be TextBox.
                int rowHeight = list.AutoScrollMinSize.Height / list.Items.Count;
                list.ClickAt(30, rowHeight * 3 + 2);
                Assert.Equal(ControlType.TextBox, chosen);
            }
        }
    }
}
