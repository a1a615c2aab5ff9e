/*
 * Drives the base controls and the file and XML helpers through scripted user actions, one test
 * per area: tabbed forms, bottom-border input boxes, group bars, data-bound trees, toolbars and
 * image menus, the drag designer, undo and the object clipboard, painted panels, and line files.
 * Small subclasses call protected methods such as OnClick, OnAfterCheck and the mouse handlers, so
 * a test can act like a user without real input. Shown puts the controls on a form, and using
 * disposes that form when the test ends. Table builds the small DataTables that the binding tests
 * read.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Collection;
using Xunit;
using static EVDEFEN.Tests.Ui;

// WinForms under Mono is not safe from several threads: test classes running side by side hang the
// run, so the whole test assembly runs one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 004 EVDEFEN.BaseControl (and the file classes of 003), one test per job of the example
    /// (Example.exe mdi | borderboxes | groupbar | tree | toolbar | designer | undo | panels |
    /// devfile), through the real controls on a shown form, plus the messages the boxes give for a
    /// harmless mistake.
    /// </summary>
    public class BaseControlTests
    {
        // A user's click on a button of a button group.
        class ClickButton : PopButton
        {
            /// <summary>
            /// Calls the protected OnClick directly, so everything subscribed to the button's Click
            /// runs as it would on a user's click, with no mouse input.
            /// </summary>
            public void ClickIt() { OnClick(EventArgs.Empty); }
        }

        // A user's mouse on the tree's check boxes and on the designer's frame.
        class UserTree : CpTree
        {
            /// <summary>
            /// Sets Checked before raising AfterCheck, so a handler that reads the node sees its
            /// new state; the ByMouse action marks the change as the user's, not the code's.
            /// </summary>
            public void UserCheck(TreeNode node, bool state)
            {
                node.Checked = state;
                OnAfterCheck(new TreeViewEventArgs(node, TreeViewAction.ByMouse));
            }
        }

        class UserDesigner : DragDesigner
        {
            /// <summary>
            /// Replays one drag. A move with no button held first places the pointer at from, as a
            /// hover would. Then it presses at from, moves to to with the left button held, sends
            /// an optional key while still held, and releases at to. The default '\0' sends no key.
            /// </summary>
            public void Drag(Point from, Point to, char key = '\0')
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, from.X, from.Y, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                if (key != '\0') OnKeyPress(new KeyPressEventArgs(key));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        /// <summary>
        /// Builds a string table from one flat list: the first entry is the column count n, the
        /// next n entries are column names, and the rest fill rows n at a time. Table("2", "ID",
        /// "NAME", "R", "红", "G", "绿") gives columns ID and NAME and the rows (R, 红) and (G, 绿);
        /// empty strings stay empty strings, not DBNull.
        /// </summary>
        static DataTable Table(params string[] columnsThenRows)
        {
            DataTable dt = new DataTable();
            int n = int.Parse(columnsThenRows[0]);
            for (int i = 1; i <= n; i++) dt.Columns.Add(columnsThenRows[i]);
            // Rows start at n + 1 and step by n, so for n = 2 the loop reads from indexes 3 and 5;
            // a trailing partial row makes Array.Copy throw ArgumentException.
            for (int i = n + 1; i < columnsThenRows.Length; i += n)
            {
                object[] row = new object[n];
                Array.Copy(columnsThenRows, i, row, 0, n);
                dt.Rows.Add(row);
            }
            return dt;
        }

        [Fact]
        public void Mdi_AddsSwitchesAndClosesTabs()
        {
            AppMdiManager mdi = new AppMdiManager();
            using (Form host = Shown(600, 400, mdi))
            {
                int changes = 0;
                mdi.SelectedIndexChanged += delegate { changes++; };
                // Each added form becomes the selected tab, so after three adds the selection is
                // index 2 and the active form is the last one, 文档2.
                for (int i = 0; i < 3; i++) mdi.AddForm(new BaseForm() { Text = "文档" + i });
                Assert.Equal(3, mdi.TabCount);
                Assert.Equal(2, mdi.SelectedIndex);
                Assert.Equal("文档2", mdi.ActiveForm.Text);
                Assert.True(mdi.FormExists("1"));

                // Active takes the same string key that FormExists checks, and the chosen form
                // must also become visible.
                mdi.Active("0");
                Assert.Equal("文档0", mdi.ActiveForm.Text);
                Assert.True(mdi.ActiveForm.Visible);

                // Closing the active form removes its tab: three tabs become two, and key "0" is
                // gone.
                mdi.ActiveForm.Close();
                Assert.Equal(2, mdi.TabCount);
                Assert.False(mdi.FormExists("0"));
                // The handler counted every SelectedIndexChanged; exactly four are expected across
                // the three adds, the switch and the close together.
                Assert.Equal(4, changes);
            }
        }

        [Fact]
        public void BorderBoxes_TakeAValueAndGiveItBack()
        {
            // Each entry pairs a shown title with a stored value, so a combo whose Value is set to
            // "G" must show 绿.
            ItemObjectList colors = new ItemObjectList();
            colors.Add("红", "R", null);
            colors.Add("绿", "G", null);
            BottomBorderTextBox text = new BottomBorderTextBox() { FieldName = "name" };
            BottomBorderComboBox combo = new BottomBorderComboBox(colors) { FieldName = "color", Top = 30 };
            DateTimeTextBox date = new DateTimeTextBox() { DataType = "smalldatetime", Top = 60 };
            BottomBorderTreeBox tree = new BottomBorderTreeBox() { Top = 90 };
            BottomBorderRadios radios = new BottomBorderRadios() { Top = 120 };
            BottomBorderCheckBox check = new BottomBorderCheckBox("已审核") { Top = 150 };
            BottomBorderFileUploadBox upload = new BottomBorderFileUploadBox() { Top = 210 };
            ArrayList sexes = new ArrayList();
            sexes.Add(new ArrayItem("男", "M"));
            sexes.Add(new ArrayItem("女", "F"));
            // Each ArrayItem becomes one radio button, which the later check of exactly two
            // controls relies on.
            radios.ListNames = sexes;
            using (Shown(600, 400, text, combo, date, tree, radios, check, upload))
            {
                string changed = "";
                // Both handlers append FieldName=Value and a semicolon, so the string records
                // which boxes reported, in what order and how often.
                text.ValueChanged += delegate(BottomBorderRoot s) { changed += s.FieldName + "=" + s.Value + ";"; };
                combo.ValueChanged += delegate(BottomBorderRoot s) { changed += s.FieldName + "=" + s.Value + ";"; };

                // Typing into the inner TextBox and setting the combo's Value must each raise
                // ValueChanged exactly once.
                text.TextBox.Text = "张三";
                combo.Value = "G";
                Assert.Equal("name=张三;color=G;", changed);
                Assert.Equal("张三", text.Value);
                Assert.Equal("绿", combo.Text);
                // 可输入的下拉框: 打出项的文字, 值取该项的值, 只报一次
                combo.DropDownStyle = ComboBoxStyle.DropDown;
                // Cleared so that only the report caused by typing the title is counted.
                changed = "";
                combo.TextBox.Text = "红";
                Assert.Equal("color=R;", changed);
                // 字符串项: 值选中与它相同的项, 不是以它开头的项
                BottomBorderComboBox plain = new BottomBorderComboBox() { Top = 180 };
                plain.Items.AddRange(new object[] { "大于等于", "大于" });
                plain.Value = "大于";
                Assert.Equal("大于", plain.Text);

                // The chained assignment sets Text and then Value to the same string; Value reads
                // back with dots, and the inner box shows the long form with 年, 月 and 日.
                date.Value = date.Text = "2026-12-14";
                Assert.Equal("2026.12.14", date.Value);
                Assert.Equal("2026年12月14日", date.TextBox.Text);
                // 粘贴到只读的日期框: 文字不变
                Clipboard.SetDataObject("abc");
                // Raise hands a message built for the inner box's handle to its WndProc; 0x302 is
                // the number that Msgs.WM_PASTE holds.
                Raise(date.TextBox, "WndProc", System.Windows.Forms.Message.Create(date.TextBox.Handle, 0x302 /* WM_PASTE */, IntPtr.Zero, IntPtr.Zero));
                Assert.Equal("2026年12月14日", date.TextBox.Text);

                // The 华北 row has an empty PID and becomes a root; 北京 has PID 1 and is placed under
                // it.
                tree.DataSource = Table("3", "ID", "NAME", "PID", "1", "华北", "", "11", "北京", "1");
                Assert.Equal("北京", tree.Tree.Nodes[0].Nodes[0].Text);

                radios.Value = "F";
                Assert.Equal("F", radios.Value);
                Assert.Equal(2, radios.Controls.Count);

                check.Value = "1";
                Assert.Equal("1", check.Value);

                // 删除按钮: 值清空, 状态为已删除
                upload.Value = "/tmp/a.txt";
                // The delete button is found by its Name as that name stands, then clicked through
                // PerformClick.
                Find<Button>(upload, b => b.Name == "this.btnDelete").PerformClick();
                Assert.Equal("", upload.Value);
                Assert.Equal(LongDataBoxDataState.Deleted, upload.DataState);
            }
        }

        [Fact]
        public void BorderBoxes_BadNumberTooLongTextOrNoImage_ShowTheCodesMessage()
        {
            BottomBorderTextBox number = new BottomBorderTextBox() { DataType = "int" };
            BottomBorderTextBox money = new BottomBorderTextBox() { DataType = "money", Top = 30 };
            BottomBorderTextBox name = new BottomBorderTextBox() { DataType = "varchar", MaxTextLen = 3, Top = 60 };
            BottomBorderTextBox negative = new BottomBorderTextBox() { DataType = "int", LowerSymbol = true, Top = 90 };
            using (Shown(600, 400, number, money, name, negative))
            {
                // Each expected string is the caption, a bar, the text and a semicolon for each
                // message box the action raised; the bad character is dropped and 12 stays.
                Assert.Equal("提示|请输入数字;", CloseMessages(() => number.TextBox.Text = "12a"));
                Assert.Equal("12", number.TextBox.Text);
                Assert.Equal("提示|请输入数字;", CloseMessages(() => money.TextBox.Text = "1.5x"));
                Assert.Equal("1.5", money.TextBox.Text);
                // MaxTextLen 3 cuts abcd to abc and shows one message.
                Assert.Equal("提示|你输入的字符数超过了数据库可以容纳的数目;", CloseMessages(() => name.TextBox.Text = "abcd"));
                Assert.Equal("abc", name.TextBox.Text);
                // 粘贴超长几个字符: 只提示一次
                Assert.Equal("提示|你输入的字符数超过了数据库可以容纳的数目;", CloseMessages(() => name.TextBox.Text = "abcdef"));
                Assert.Equal("abc", name.TextBox.Text);
                // Valid digits raise no message box, so the result is empty.
                Assert.Equal("", CloseMessages(() => number.TextBox.Text = "345"));
                // 负数框里打字母: 提示一次, 只留下负号
                Assert.Equal("提示|请输入数字;", CloseMessages(() => negative.TextBox.Text = "a"));
                Assert.Equal("-", negative.TextBox.Text);
            }

            // a picture box handed a file that is no image says so and keeps no picture
            BottomBorderPictureBox picture = new BottomBorderPictureBox();
            // GetTempFileName creates an empty file; overwriting it with plain text gives a file
            // that is not an image.
            string notImage = Path.GetTempFileName();
            try
            {
                File.WriteAllText(notImage, "not an image");
                using (Shown(600, 400, picture))
                {
                    // A failed load shows a message whose caption starts with 错误, and it leaves no
                    // picture and a DataState of None.
                    Assert.StartsWith("错误|", CloseMessages(() => picture.LoadLongData(notImage)));
                    Assert.Null(picture.Picture);
                    Assert.Equal(LongDataBoxDataState.None, picture.DataState);
                    // 已显示一张图时再给坏文件: 不留下已释放的图, 重画不出错
                    using (Bitmap bmp = new Bitmap(4, 4)) bmp.Save(notImage + ".png");
                    // A real 4 by 4 PNG loads first, so the later bad file has to clear a picture
                    // that is already shown.
                    picture.LoadLongData(notImage + ".png");
                    Assert.NotNull(picture.Picture);
                    Assert.StartsWith("错误|", CloseMessages(() => picture.LoadLongData(notImage)));
                    Assert.Null(picture.Picture);
                    // Refresh forces a paint while the box has no picture.
                    picture.Refresh();
                }
            }
            finally { File.Delete(notImage); File.Delete(notImage + ".png"); }
        }

        [Fact]
        public void GroupBar_ButtonClickReportsItsButton_AndPopsItsGroup()
        {
            Panel panel = new Panel() { Dock = DockStyle.Fill };
            // The bar sits on the panel at (8, 8), and the box stays hidden until its owner button
            // pops it.
            ContextGroupBar bar = new ContextGroupBar() { X = 8, Y = 8 };
            bar.Parent = panel;
            ClickButton filter = new ClickButton() { Text = "筛选" };
            bar.Buttons.Add(filter);
            ContextGroupBox box = new ContextGroupBox() { Size = new Size(200, 80), Visible = false };
            // GroupOwner ties the box to the filter button; clicking that button pops the box, and
            // the events name the button.
            box.GroupOwner = filter;
            bar.Groups.Add(box);
            using (Shown(600, 400, panel))
            {
                string events = "";
                bar.ButtonClick += delegate(object s, GroupButtonArgs e) { events += "click " + e.Button.Text + ";"; };
                bar.Popup += delegate(object s, ContextGroupArgs e) { events += "popup " + e.GroupOwner.Text + ";"; };
                bar.Closed += delegate(object s, ContextGroupArgs e) { events += "closed " + e.GroupOwner.Text + ";"; };

                // The expected order is popup before click, then closed once code closes the box.
                filter.ClickIt();
                // the bar's default 3D border style pops the group up in a small form of its own
                Form popup = box.FindForm();
                Assert.True(box.Visible && popup.Visible && popup != panel.FindForm(), "popped up");
                // The popup form's top left corner lies one pixel below the button's lower left
                // corner, in screen coordinates.
                Assert.Equal(panel.PointToScreen(new Point(filter.Left, filter.Bottom + 1)), popup.Location);
                box.Close();
                Assert.False(box.Visible);
                Assert.Equal("popup 筛选;click 筛选;closed 筛选;", events);
                // 窗口显示后再加的按钮也报单击; 移除的按钮离开窗口
                ClickButton sort = new ClickButton() { Text = "排序" };
                bar.Buttons.Add(sort);
                events = "";
                sort.ClickIt();
                Assert.Equal("click 排序;", events);
                bar.Buttons.Remove(sort);
                Assert.Equal(1, bar.Buttons.Count);
                Assert.Null(sort.Parent);
            }

            // 列表组: 值选中与它相同的项; 绑定的列表取选中行的值
            ContextGroupListBox plain = new ContextGroupListBox() { Size = new Size(160, 100) };
            ContextGroupListBox bound = new ContextGroupListBox() { Size = new Size(160, 100), Left = 200 };
            using (Shown(600, 400, plain, bound))
            {
                plain.Items.AddRange(new object[] { "红色", "红" });
                int changes = 0;
                plain.ValueChanged += delegate { changes++; };
                // Value picks the item equal to 红, not 红色 that begins with it, and raises
                // ValueChanged once.
                plain.Value = "红";
                Assert.Equal("红", plain.ListBox.SelectedItem);
                Assert.Equal(1, changes);

                bound.DataSource = Table("2", "ID", "NAME", "R", "红", "G", "绿");
                bound.ListBox.DisplayMember = "NAME";
                bound.ListBox.ValueMember = "ID";
                // With ValueMember set to ID, selecting row 1 makes Value read G.
                bound.ListBox.SelectedIndex = 1;
                Assert.Equal("G", bound.Value);
            }
        }

        [Fact]
        public void Tree_BindsByParentLinkAndByGradeCode_AndChecksCascade()
        {
            UserTree byParent = new UserTree() { CheckBoxes = true };
            CpTree byGrade = new CpTree() { Left = 200 };
            CpTree byCatalog = new CpTree() { Left = 400 };
            using (Shown(600, 400, byParent, byGrade, byCatalog))
            {
                // The arguments after the table name the ID, text and parent columns. Rows with an
                // empty PID become the roots 华北 and 华东, and children keep table order, so 天津 is
                // the second child of 华北 and keeps ID 12.
                byParent.BindTreeCatalog(Table("3", "ID", "NAME", "PID", "1", "华北", "", "11", "北京", "1", "12", "天津", "1", "2", "华东", ""), "ID", "NAME", "PID");
                Assert.Equal(2, byParent.Nodes.Count);
                Assert.Equal("天津", byParent.Nodes[0].Nodes[1].Text);
                Assert.Equal("12", ((DataTreeNode)byParent.Nodes[0].Nodes[1]).ID);

                // The expected tree nests by code: 011 starts with 01, and 011001 starts with 011.
                // So 复印纸 ends three levels deep under 办公用品 and 纸张, and 02 becomes the second root.
                byGrade.BindTreeCatalog(Table("2", "CODE", "NAME", "01", "办公用品", "011", "纸张", "011001", "复印纸", "02", "电脑"), "213", "CODE", "NAME", true);
                Assert.Equal(2, byGrade.Nodes.Count);
                TreeNode paper = byGrade.Nodes[0].Nodes[0].Nodes[0];
                Assert.Equal("011001", ((DataTreeNode)paper).Code);
                // GetNodeOf returns that same node object when asked for its code.
                Assert.Same(paper, byGrade.GetNodeOf("011001", false));

                // Checking one child checks its parent, and unchecking the parent clears its
                // children. Checking the parent again checks every child and leaves the other root
                // alone.
                byParent.UserCheck(byParent.Nodes[0].Nodes[0], true);
                Assert.True(byParent.Nodes[0].Checked);
                byParent.UserCheck(byParent.Nodes[0], false);
                Assert.False(byParent.Nodes[0].Nodes[0].Checked);
                byParent.UserCheck(byParent.Nodes[0], true);
                Assert.True(byParent.Nodes[0].Nodes[1].Checked);
                Assert.False(byParent.Nodes[1].Checked);

                // 按类别: 每个类别码一个节点
                DataTable dt = Table("4", "CAT", "CATNAME", "CODE", "NAME", "A", "文具", "01", "纸", "B", "电脑", "02", "主机", "A", "文具", "03", "笔");
                // Catalogue A appears on two rows, so binding yields one node for A that holds two
                // items and one node for B.
                byCatalog.BindTreeCatalog(dt, "2", "CAT", "CATNAME", "CODE", "NAME", false);
                Assert.Equal(2, byCatalog.Nodes.Count);
                Assert.Equal(2, byCatalog.Nodes[0].Nodes.Count);
                // 同一深度的两个节点的共有节点: 同一父节点下是它, 不同根下没有
                TreeNode paperNode = byCatalog.Nodes[0].Nodes[0], pen = byCatalog.Nodes[0].Nodes[1], host = byCatalog.Nodes[1].Nodes[0];
                // For two nodes at the same depth, GetShareStart gives their shared parent; nodes
                // under different roots share none and give null.
                Assert.Same(byCatalog.Nodes[0], byCatalog.GetShareStart(paperNode, pen));
                Assert.Null(byCatalog.GetShareStart(paperNode, host));
                // The out overload also returns null here but hands back the root on each side;
                // side2 is the root above 主机.
                Assert.Null(byCatalog.GetShareStart(paperNode, host, out TreeNode side1, out TreeNode side2));
                Assert.Same(byCatalog.Nodes[1], side2);
                // Nodes are cleared before each rebind, and both other overloads also give two
                // catalogue nodes.
                byCatalog.Nodes.Clear();
                byCatalog.BindTreeCatalog(dt, "2", "CAT", "CATNAME", "CODE", "NAME", false, true);
                Assert.Equal(2, byCatalog.Nodes.Count);
                byCatalog.Nodes.Clear();
                byCatalog.BindTreeCatalog(dt, "2", "CAT", "CATNAME", "CODE", "CODE", "NAME", false, false, true);
                Assert.Equal(2, byCatalog.Nodes.Count);
            }
        }

        [Fact]
        public void Toolbar_RegisteredButtonsFindTheirTags_AndMenusGetIcons()
        {
            ButtonList list = new ButtonList();
            // A registered button brings its own title, 添加 for NEW_DATA, and the separator has
            // empty text.
            list.AddRegisted(RegistedButton.NEW_DATA);
            list.AddSeparate();
            list.AddRegisted(RegistedButton.SAVE);
            list.Add("EXPORT", "导出");
            CpToolBar bar = new CpToolBar();
            // Each ToolBarButton carries its list ID in Tag, which IndexOf and OfButton search;
            // SAVE is at 2 because the separator takes index 1.
            for (int i = 0; i < list.Count; i++) bar.Buttons.Add(new ToolBarButton(list[i].Text) { Tag = list[i].ID });
            ContextMenu menu = new ContextMenu();
            // Update strips the braced prefix from a title and gives the item an icon from the
            // list.
            menu.MenuItems.Add(new SymMenutItem("{1}复制") { ID = "COPY" });
            MenuItem parent = menu.MenuItems.Add("更多");
            parent.MenuItems.Add("{0}属性");
            ImageList icons = new ImageList();
            icons.Images.Add(new Bitmap(16, 16));
            icons.Images.Add(new Bitmap(16, 16));
            using (Shown(600, 400, bar))
            {
                Assert.Equal("添加,,保存,导出", string.Join(",", new string[] { bar.Buttons[0].Text, bar.Buttons[1].Text, bar.Buttons[2].Text, bar.Buttons[3].Text }));
                Assert.Equal(2, bar.IndexOf("SAVE"));
                Assert.Equal("导出", bar.OfButton("EXPORT").Text);

                string clicked = null;
                // Update replaces the item with an ImgSymMenutItem that keeps its ID and strips
                // titles inside submenus too. The delegate records the ID of the clicked item.
                ImgMenuContainer.Update(menu, icons, delegate(object s, EventArgs e) { clicked = ((SymMenutItem)s).ID; });
                Assert.Equal(2, menu.MenuItems.Count);
                ImgSymMenutItem copy = Assert.IsType<ImgSymMenutItem>(menu.MenuItems[0]);
                Assert.Equal("复制", copy.Text);
                Assert.NotNull(copy.Icon);
                Assert.Equal("属性", menu.MenuItems[1].MenuItems[0].Text);
                copy.PerformClick();
                Assert.Equal("COPY", clicked);

                // the overload without a click handler, with the same icons again: a disabled item stays disabled
                ContextMenu edit = new ContextMenu();
                edit.MenuItems.Add(new MenuItem("{0}粘贴") { Enabled = false });
                ImgMenuContainer.Update(edit, icons);
                Assert.False(edit.MenuItems[0].Enabled);
                Assert.NotNull(((ImgSymMenutItem)edit.MenuItems[0]).Icon);
            }
        }

        [Fact]
        public void Designer_MovesAndResizesTheControlByItsFrameAndHandles()
        {
            Button button = new Button() { Location = new Point(60, 60), Size = new Size(100, 30) };
            using (Shown(600, 400, button))
            {
                UserDesigner designer = new UserDesigner();
                designer.Design(button);
                // Design frames the control 6 pixels out on each side: a 100 by 30 control at (60,
                // 60) gives a frame at (54, 54) that is 112 by 42.
                Assert.Equal(new Rectangle(54, 54, 112, 42), designer.Bounds);

                // the right-bottom handle sits in the frame's corner: drag it by (20, 10)
                designer.Drag(new Point(108, 38), new Point(128, 48));
                // The pick sets SizeDirection to Right_Bottom, and the drag adds (20, 10), so 100
                // by 30 becomes 120 by 40.
                Assert.Equal(SizeDirection.Right_Bottom, designer.SizeDirection);
                Assert.Equal(new Size(120, 40), button.Size);

                // the frame between the handles moves the control
                designer.Drag(new Point(30, 2), new Point(40, 7));
                // The drag of (10, 5) moves the control from (60, 60) to (70, 65) and leaves its
                // size alone.
                Assert.Equal(new Point(70, 65), button.Location);
                Assert.Equal(new Size(120, 40), button.Size);

                // a key during a move leaves the control where it was, framed again
                designer.Drag(new Point(30, 2), new Point(40, 7), '\u001b');
                Assert.Equal(new Point(70, 65), button.Location);
                Assert.Equal(new Rectangle(64, 59, 132, 52), designer.Bounds);
            }
        }

        /// <summary>
        /// Undo and Redo both set the text stored at creation, and Data returns that text, which
        /// GetRedoData reads back.
        /// </summary>
        class TextCommand : IUndo
        {
            readonly Control target;
            readonly string text;
            public TextCommand(Control target, string text) { this.target = target; this.text = text; }
            public object Data { get { return text; } }
            public void Undo() { target.Text = text; }
            public void Redo() { target.Text = text; }
        }

        [Fact]
        public void Undo_StepsBackAndForth_AndClipboardCopiesAControl()
        {
            TextBox box = new TextBox();
            Label source = new Label() { Text = "源标签", BorderStyle = BorderStyle.FixedSingle, Top = 40 };
            using (Shown(600, 400, box, source))
            {
                UndoManager undo = new UndoManager();
                // Each text is set and then recorded, so the history holds "", A and B. The first
                // Undo shows A; the second shows the empty text and leaves nothing to undo. Redo
                // shows A again, with B next to redo.
                foreach (string s in new[] { "", "A", "B" }) { box.Text = s; undo.AddUndoCommand(new TextCommand(box, s)); }
                undo.Undo();
                Assert.Equal("A", box.Text);
                undo.Undo();
                Assert.Equal("", box.Text);
                Assert.False(undo.CanUndo);
                undo.Redo();
                Assert.Equal("A", box.Text);
                Assert.Equal("B", undo.GetRedoData());
                // 重做栈不空时再加一条命令: 新命令留在历史中, 撤销后可以重做回它
                box.Text = "C";
                undo.AddUndoCommand(new TextCommand(box, "C"));
                Assert.False(undo.CanRedo);
                undo.Undo();
                Assert.Equal("A", box.Text);
                undo.Redo();
                Assert.Equal("C", box.Text);

                // 剪贴板空时 (Mono 的 GetDataObject 给 null) 不可用, 粘贴得不到控件
                Clipboard.Clear();
                Assert.False(ObjectClipboard.Useful);
                Assert.IsNotAssignableFrom<Control>(ObjectClipboard.GetObject());
                // Copy followed by GetObject gives a new Label, not the source, with the same Text
                // and BorderStyle.
                ObjectClipboard.Copy(source);
                Assert.True(ObjectClipboard.Useful);
                Label copy = Assert.IsType<Label>(ObjectClipboard.GetObject());
                Assert.NotSame(source, copy);
                Assert.Equal("源标签", copy.Text);
                Assert.Equal(BorderStyle.FixedSingle, copy.BorderStyle);
            }
        }

        [Fact]
        public void Panels_ShowAndTheSelectorAndShapeWork()
        {
            DomainLeftRight domain = new DomainLeftRight();
            domain.Items.AddRange(new string[] { "低", "中", "高" });
            Control[] widgets =
            {
                new GradientPanel() { Gradient = true, StartColor = Color.White, EndColor = Color.Blue, Size = new Size(50, 40) },
                new BorderableGradientPanel() { TopBorderVisible = true, BorderColor = Color.Red },
                new GradientLabel() { Gradient = true, StartColor = Color.White, EndColor = Color.Red, Text = "标签" },
                new GradientTabControl(), new CpPanel(), new PopButton() { Text = "按钮" }, new Separator(), domain
            };
            using (Shown(600, 400, widgets))
            {
                // Each widget must have a handle and be visible; the type name labels any failure.
                foreach (Control c in widgets) Assert.True(c.IsHandleCreated && c.Visible, c.GetType().Name);
                // With Gradient on, the panel holds a background image; switching Gradient off
                // removes it.
                Assert.NotNull(widgets[0].BackgroundImage);
                ((GradientPanel)widgets[0]).Gradient = false;
                Assert.Null(widgets[0].BackgroundImage);
                using (Bitmap b = new Bitmap(200, 100)) widgets[4].DrawToBitmap(b, new Rectangle(0, 0, 200, 100));
                // 阴影绘制器读入自己的阴影图, 画在它的控件上
                Type drawerType = typeof(CpPanel).Assembly.GetType("EVDEFEN.BaseControl.ShadowDrawer");
                // ShadowDrawer is reached by name through reflection, and the true argument lets
                // CreateInstance use a nonpublic constructor. Its OwnerControl is the bordered
                // panel, which the next DrawToBitmap paints.
                object drawer = Activator.CreateInstance(drawerType, true);
                drawerType.GetProperty("OwnerControl").SetValue(drawer, widgets[1]);
                using (Bitmap b = new Bitmap(200, 100)) widgets[1].DrawToBitmap(b, new Rectangle(0, 0, 200, 100));

                string picked = null;
                domain.SelectedIndexChanged += delegate { picked = domain.Text; };
                // Setting SelectedIndex to 2 reports 高, and setting Text to 低 selects index 0.
                domain.SelectedIndex = 2;
                Assert.Equal("高", picked);
                domain.Text = "低";
                Assert.Equal(0, domain.SelectedIndex);

                Bitmap round = new Bitmap(40, 40);
                // A white square with a blue disc. DrawBitmap must size the panel to 40 by 40 and
                // give it a region that holds the disc's centre (20, 20) but not the white corner
                // (1, 1).
                using (Graphics g = Graphics.FromImage(round)) { g.Clear(Color.White); g.FillEllipse(Brushes.Blue, 0, 0, 39, 39); }
                Panel shaped = new Panel();
                OpacityShap.DrawBitmap(shaped, round);
                Assert.Equal(new Size(40, 40), shaped.Size);
                using (Graphics g = Graphics.FromImage(round))
                {
                    Assert.True(shaped.Region.IsVisible(20, 20, g));
                    Assert.False(shaped.Region.IsVisible(1, 1, g));
                }
            }
        }

        [Fact]
        public void DevFile_WritesAndReadsLines_AndXmlKeepsOneAttributePerLine()
        {
            // A unique folder for each run; the finally block deletes it and everything in it.
            string dir = Path.Combine(Path.GetTempPath(), "bct" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string txt = Path.Combine(dir, "a.txt");
                // WriteFile writes the two lines; ReadAllLines loads them into Lines and reports
                // success.
                EVDEFEN.IO.DevFile.WriteFile(txt, new string[] { "一", "二" });
                EVDEFEN.IO.DevFile file = new EVDEFEN.IO.DevFile(txt);
                Assert.True(file.ReadAllLines());
                Assert.Equal("一", file.Lines[0]);
                Assert.Equal("二", file.Lines[1]);
                // 关闭后重新打开, 查找读到每一行, 不只第一行
                file.Close();
                // The int overload gives the first match, index 1, and the array overload gives
                // every match.
                Assert.True(file.IndexLineOf("二", out int at));
                Assert.Equal(1, at);
                Assert.True(file.IndexLineOf("二", out int[] all));
                Assert.Equal(new[] { 1 }, all);
                file.Close();
                // 读过一行后再读全部行, 行不重复
                Assert.Equal("一", file.ReadLine());
                Assert.True(file.ReadAllLines());
                // Lines ends with an empty entry after the final line break.
                Assert.Equal(new[] { "一", "二", "" }, file.Lines);
                file.Close();
                // 先取大小不读掉第一个字; 按字节逐行读到文件尾为止 (CanRead 变为 false)
                File.WriteAllText(txt, "一\r\n二\r\n");
                // WriteAllText writes UTF-8 without a byte order mark: 3 bytes for each character
                // and 2 for each CR LF, so 3 + 2 + 3 + 2 = 10.
                Assert.Equal("10Bytes", file.SizeString());
                Assert.Equal("一", file.ReadLine());
                file.Close();
                file.Size();
                string read = "";
                // At most five reads while CanRead holds: three come back, the last one empty,
                // before CanRead turns false.
                for (int n = 0; n < 5 && file.CanRead; n++) read += System.Text.Encoding.Default.GetString(file.ReadLineBytes()) + "|";
                Assert.Equal("一|二||", read);
                // 从文件流逐行读: 行尾的 CR LF 不带进下一行
                file.Close();
                // A second DevFile reads the same lines from a separately opened FileStream and
                // must give the same result as the byte reads above.
                EVDEFEN.IO.DevFile byStream = new EVDEFEN.IO.DevFile(txt);
                read = "";
                using (FileStream fs = File.OpenRead(txt))
                    for (int n = 0; n < 5 && byStream.CanRead; n++) read += byStream.ReadLine(fs) + "|";
                Assert.Equal("一|二||", read);
                // 覆盖一行: 新行写在该行, 旧行不再留下
                File.WriteAllText(txt, "一\r\n二\r\n三\r\n");
                // The expected text keeps 一, puts 二二 where 二 was and keeps 三; only the start of
                // the file is checked.
                Assert.True(file.OverWriteLine(0, "二二", file.Writter));
                file.Close();
                Assert.StartsWith("一\r\n二二\r\n三\r\n", File.ReadAllText(txt));

                string xml = Path.Combine(dir, "a.xml");
                // Create starts a document with a root element; the item gets three attributes,
                // one of them with the xml prefix.
                EVDEFEN.Xml.TextXmlDocument doc = EVDEFEN.Xml.TextXmlDocument.Create("root");
                System.Xml.XmlElement item = doc.CreateElement("item");
                item.SetAttribute("id", "1");
                item.SetAttribute("name", "示例");
                item.SetAttribute("xml:lang", "zh");
                doc.DocumentElement.AppendChild(item);
                // After Save with true, one trimmed line reads exactly id="1", and reloading
                // through the constructor returns the attribute values.
                doc.Save(xml, true);
                string[] lines = File.ReadAllLines(xml);
                Assert.Contains(lines, l => l.Trim() == "id=\"1\"");
                Assert.Equal("示例", ((System.Xml.XmlElement)new EVDEFEN.Xml.TextXmlDocument(xml).DocumentElement.FirstChild).GetAttribute("name"));
                // 带前缀的属性保存后能读回
                Assert.Equal("zh", ((System.Xml.XmlElement)new EVDEFEN.Xml.TextXmlDocument(xml).DocumentElement.FirstChild).GetAttribute("xml:lang"));
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
