/*
 * Tests for the maintenance window (SimpleDataFrm) and the data grid (CpDataGrid). Each test
 * builds its own schema in a fresh temp directory. NewData writes schema.xml there, points the
 * environment variables at it, initializes Current and then reads the user and the grid styles, so
 * it must run before any form or grid is created. ShowGrid places a grid on a shown form and binds
 * it to table 2. The tests then check its columns, check-box column, current row, Append/Remove
 * and saved column styles. Environment variables and ProjectInfo settings are process-wide, which
 * is why the class joins the non-parallel "Data" collection.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// "Data" 集合不与其它测试并行：Mono 的 WinForms/GDI+ 不能在几个线程上同时开窗体（会卡住或崩溃）
    /// </summary>
    [CollectionDefinition("Data", DisableParallelization = true)]
    public class DataCollection
    {
    }

    /// <summary>
    /// 006 的作业：维护表窗口（SimpleDataFrm）与数据列表（CpDataGrid）。数据目录由环境变量指定，放进 "Data" 集合
    /// </summary>
    [Collection("Data")]
    public class ProjectControlTests
    {
        /// <summary>
        /// Table 2 (emp) has three rows, and the tests count on that throughout: E0001 and E0002
        /// are in dept 01 and E0003 is in dept 02. Its five columns include a money column and an
        /// image column, and its fk to dept has showInQuery set. Table 30 is the userTable and
        /// holds the single user u1.
        /// </summary>
        const string Schema = @"<schema userTable='users' userIdColumn='id' userNameColumn='name'>
  <table id='1' name='dept' caption='部门' key='code' grade='22'>
    <column code='code' caption='编码' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='名称' type='varchar' len='40' keyKind='4' row='1' pos='2'/>
    <row code='01' name='研发部'/><row code='02' name='销售部'/>
  </table>
  <table id='2' name='emp' caption='职员' key='id'>
    <column code='id' caption='工号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='姓名' type='varchar' len='20' keyKind='4' row='1' pos='2'/>
    <column code='dept' caption='部门' type='varchar' len='10' row='2'/>
    <column code='salary' caption='工资' type='money' row='2' pos='2'/>
    <column code='photo' caption='照片' type='image' keyKind='6' editKind='190' row='3'/>
    <fk column='dept' parent='dept' parentCaption='部门' referid='code' refercode='name' showInQuery='1'/>
    <row id='E0001' name='张三' dept='01' salary='8000'/>
    <row id='E0002' name='李四' dept='01' salary='7500'/>
    <row id='E0003' name='王五' dept='02' salary='6800'/>
  </table>
  <table id='30' name='users' key='id'><column code='id'/><column code='name'/><row id='u1' name='用户一'/></table>
</schema>";

        /// <summary>
        /// 每个测试自己的数据目录与数据定义，并以替代后台的业务对象初始化、读入当前用户与（新目录中没有的）列样式，
        /// 不带上别的测试保存的列样式
        /// </summary>
        internal static string NewData(string schema = Schema)
        {
            // The "N" GUID format gives 32 hex digits without hyphens, so every call gets a new
            // empty directory and never sees a DataGridStyles.xml saved by another test.
            string dir = Path.Combine(Path.GetTempPath(), "evdefen-006-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "schema.xml"), schema);
            // EVDEFEN_USER is set to u1, the id of the only row in the users table that the schema
            // names as userTable.
            Environment.SetEnvironmentVariable("EVDEFEN_APPDATA", dir);
            Environment.SetEnvironmentVariable("EVDEFEN_USERDATA", null);
            Environment.SetEnvironmentVariable("EVDEFEN_USER", "u1");
            // Current.Init runs before GetUserInfo and LoadDataGridStyles, because both are called
            // only after the business object is in place.
            Current.Init(new TSchema.AppBusObjectClass());
            Current.GetUserInfo();
            ProjectInfo.LoadDataGridStyles();
            // The directory is returned so a test can check the files written there, as
            // UserColumnStylesAreSavedAndReadBack does with DataGridStyles.xml.
            return dir;
        }

        /// <summary>
        /// 放在窗体上的列表，绑定职员表（标题“职员”）
        /// </summary>
        internal static CpDataGrid ShowGrid(Form form, bool checkBox = false)
        {
            CpDataGrid grid = new CpDataGrid();
            grid.Dock = DockStyle.Fill;
            grid.CaptionText = "职员";
            // CheckBox is set before DataSource and SetDataGridStyle, so the style built on the
            // last line already has the check-box column at index 0.
            grid.CheckBox = checkBox;
            form.Controls.Add(grid);
            form.Show();
            // DataID 2 matches the table loaded on the next line. SetDataGridStyle is called after
            // binding, so the columns come from both the schema and the loaded table.
            grid.DataID = 2;
            grid.DataSource = DataGet.Load(2);
            grid.SetDataGridStyle();
            return grid;
        }

        /// <summary>
        /// 鼠标在第 row 行的选择列上按下并松开 (Edit 比较屏幕上的鼠标位置与格子)
        /// </summary>
        internal static void ClickCheck(CpDataGrid grid, int row)
        {
            // Column 0 is the check-box column when ShowGrid was called with checkBox true. The
            // center point is taken in grid coordinates: a cell at X 0, Y 20, width 16 and height
            // 18 gives (8, 29).
            Rectangle cell = grid.GetCellBounds(row, 0);
            Point at = new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
            // The real cursor is moved to the same point in screen coordinates, because Edit
            // compares the screen mouse position with the cell. DoEvents lets the move be
            // processed before the mouse events are raised.
            Cursor.Position = grid.PointToScreen(at);
            Application.DoEvents();
            // A down and an up at the same point make one click. Both events use the grid-relative
            // point, not the screen point.
            Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            Ui.Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
        }

        /// <summary>
        /// Collects the header texts in display order into an ArrayList, so xUnit can compare them
        /// element by element with an ArrayList literal.
        /// </summary>
        internal static ArrayList Headers(GridColumnStylesCollection columns)
        {
            ArrayList list = new ArrayList();
            foreach (DataGridColumnStyle c in columns) list.Add(c.HeaderText);
            return list;
        }

        /// <summary>
        /// The schema is extended by inserting a proj column and an fk to a new table 3 before the
        /// first emp row, then appending that table with no rows, so only the dept category has
        /// data.
        /// </summary>
        [Fact]
        public void SimpleDataFrmListsEditsAndDeletes()
        {
            // 第二个类别 (项目) 的表是空的: 它不加入类别栏, 部门那一栏仍然显示
            NewData(Schema.Replace("<row id='E0001'", "<column code='proj' type='varchar' len='10'/><fk column='proj' parent='proj' referid='code' refercode='name' showInQuery='1'/><row id='E0001'")
                .Replace("</schema>", "<table id='3' name='proj' key='code'><column code='code'/><column code='name'/></table></schema>"));
            // Deleting must not show a confirmation box, because no handler answers one in this
            // test.
            ProjectInfo.AlertBeforeDelete = false;
            using (EVDEFEN.Project.Forms.SimpleDataFrm frm = new EVDEFEN.Project.Forms.SimpleDataFrm())
            {
                // CurrTable and Text are set before ShowSheet builds the sheet.
                frm.CurrTable = 2;
                frm.Text = "职员";
                frm.ShowSheet();
                frm.Show();
                BarQueryDetail qe = (BarQueryDetail)frm.Controls[0];
                // Only one bar is expected: dept has rows, while the proj table is empty.
                Assert.Equal(1, qe.AccDataBar.Bars.Count);
                Assert.True(qe.AccDataBar.Visible && qe.VerSplitter.Visible);
                qe.QueryData(true);
                CpDataGrid grid = qe.DataGrid;
                Assert.Equal(3, grid.Table.Rows.Count);

                // 双击打开当前行的修改窗体
                grid.CurrentRowIndex = 1;
                string title = null, id = null;
                // The handler is registered before the double-click that opens EditFrm. It records
                // the title and the first data control value, then closes the form.
                Ui.When(f => f.Name == "EditFrm", f =>
                {
                    title = f.Text;
                    id = ((EVDEFEN.Project.Forms.EditFrm)f).Sheet.DataControls[0].Value;
                    f.Close();
                });
                Ui.Raise(grid, "OnDoubleClick", EventArgs.Empty);
                // The title is "修改" followed by the window text. Row index 1 is E0002.
                Assert.Equal("修改职员", title);
                Assert.Equal("E0002", id);

                // 删除选中的行：从存储中删去，列表中也去掉
                grid.CurrentRowIndex = 2;
                // Removes the current row, index 2, which is E0003. The next asserts check both
                // the grid and storage, by filter and by full count.
                qe.DeleteSeletedQueryData();
                Assert.Equal(2, grid.Table.Rows.Count);
                Assert.Equal(0, DataGet.Load(2, "id='E0003'").Rows.Count);
                Assert.Equal(2, DataGet.Load(2).Rows.Count);
            }
        }

        [Fact]
        public void GridTakesColumnsAndCaptionsFromTheSchema()
        {
            NewData();
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form);
                // 文件列（照片）也显示（替代后台把文件列读作它的下载名）；数字列右对齐
                Assert.Equal(new ArrayList { "工号", "姓名", "部门", "工资", "照片" }, Headers(grid.TableStyles[0].GridColumnStyles));
                // The money column salary is right aligned.
                Assert.Equal(HorizontalAlignment.Right, grid.TableStyles[0].GridColumnStyles["salary"].Alignment);
                // There is one user style column per schema column (five here), and each
                // implements IUserStyle.
                Assert.Equal(5, grid.UserStyleColumns.Count);
                Assert.True(grid.UserStyleColumns[0] is IUserStyle);
            }
        }

        [Fact]
        public void CheckBoxColumnChecksRows()
        {
            NewData();
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form, true);
                // With CheckBox set, column 0 is a bool column with an empty header, placed before
                // the schema columns.
                Assert.True(grid.TableStyles[0].GridColumnStyles[0] is CpDataGridBoolColumn);
                Assert.Equal("", grid.TableStyles[0].GridColumnStyles[0].HeaderText);
                // With nothing checked, CheckedRows is null, not an empty array, and the later
                // asserts rely on that.
                Assert.Null(grid.CheckedRows);

                // Checks every row whose dept is 01, which is E0001 and E0002, giving 2.
                grid.Check("dept", "01");
                Assert.Equal(2, grid.CheckedRows.Length);
                // Unchecks the row whose id is E0001, so only E0002 is left checked.
                grid.ChangeCheckState("E0001", "id", false);
                Assert.Equal("E0002", grid.CheckedRows[0]["id"]);

                DataTable picked = DataGet.Load(2, "id='E0003'");
                // Checks the grid rows whose id matches an id in picked (E0003), giving E0002 and
                // E0003.
                grid.ChangeCheckState("id", "id", picked, true);
                Assert.Equal(2, grid.CheckedRows.Length);

                int allChanged = 0;
                // Setting Checked to true and then to false raises CheckedChanged once each, so
                // the count is 2.
                grid.CheckedChanged += delegate { allChanged++; };
                grid.Checked = true;
                Assert.Equal(3, grid.CheckedRows.Length);
                grid.Checked = false;
                Assert.Null(grid.CheckedRows);
                Assert.Equal(2, allChanged);

                // 点第 0 行 (开始时的当前格) 的选择框选中它, 再点同一格清除, 每次点击报告一次
                string clicks = "";
                // Each click is recorded as id=state, which makes both the order and the count of
                // events visible.
                grid.RowCheckedChanged += delegate(object sender, RowCheckedChangedArgs e) { clicks += e.RowID + "=" + e.Checked + ";"; };
                grid.Focus();
                ClickCheck(grid, 0);
                Assert.Equal("E0001", grid.CheckedRows[0]["id"]);
                ClickCheck(grid, 0);
                Assert.Null(grid.CheckedRows);
                Assert.Equal("E0001=True;E0001=False;", clicks);
                // 数据重新载入后选择列随之重建
                grid.DataSource = DataGet.Load(2);
                grid.SetDataGridStyle();
                grid.Checked = true;
                Assert.Equal(3, grid.CheckedRows.Length);
            }
        }

        [Fact]
        public void CurrentRowFollowsTheGridAndSelectsTheRow()
        {
            NewData();
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form);
                int changes = 0;
                // Setting the same index a second time raises no further CurrentRowChanged, so
                // changes stays 1.
                grid.CurrentRowChanged += delegate { changes++; };
                grid.CurrentRowIndex = 2;
                Assert.Equal(1, changes);
                Assert.Equal("王五", grid.CurrentRow["name"]);
                Assert.Equal("E0003", grid.RowID);
                // Moving the current row also selects it, so SelectedRows holds E0003.
                Assert.True(grid.IsSelected(2));
                Assert.Equal("E0003", grid.SelectedRows[0]["id"]);
                grid.CurrentRowIndex = 2;
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void AppendMergesByKeyAndRemoveDropsRows()
        {
            NewData();
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form);
                // The loaded table holds E0002 with a changed name and gains a new row E0009.
                // Append merges by key, so 3 rows become 4 rather than 5.
                DataTable changed = DataGet.Load(2, "id='E0002'");
                changed.Rows[0]["name"] = "李四改";
                DataRow added = changed.NewRow();
                added["id"] = "E0009";
                added["name"] = "新人";
                changed.Rows.Add(added);

                grid.Append(changed);
                Assert.Equal(4, grid.Table.Rows.Count);
                // Rows.Find works because the grid table has the key column as its primary key.
                Assert.Equal("李四改", grid.Table.Rows.Find("E0002")["name"]);
                // The appended row is left Unchanged in the grid table, not Added.
                Assert.Equal(DataRowState.Unchanged, grid.Table.Rows.Find("E0009").RowState);

                grid.Remove("E0001");
                // E0404 is not in the table and is skipped. Removing E0001 and E0009 leaves 4 - 2
                // = 2 rows.
                grid.Remove(new string[] { "E0009", "E0404" });
                Assert.Equal(2, grid.Table.Rows.Count);
                Assert.Null(grid.Table.Rows.Find("E0001"));
                // The cast picks the string[] overload. A null array leaves the table unchanged.
                grid.Remove((string[])null);
                Assert.Equal(2, grid.Table.Rows.Count);
            }
        }

        [Fact]
        public void UserColumnStylesAreSavedAndReadBack()
        {
            string dir = NewData();
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form);
                // 右键菜单的“列样式...”：改“姓名”的标题、隐藏“部门”，“工资”改颜色与格式，确定
                Ui.When(f => f.Name == "DataGridStyleForm", f =>
                {
                    // List items follow the column order: 0 id, 1 name, 2 dept, 3 salary. Sub-item
                    // 0 is the header, sub-items 1 and 2 are the back and fore colors, and
                    // sub-item 3 is the format, as the later asserts read back.
                    ListView lv = (ListView)f.Controls["lvStyles"];
                    lv.Items[1].SubItems[0].Text = "员工姓名";
                    lv.Items[2].Checked = false;
                    lv.Items[3].SubItems[1].Text = "#FFFF00";
                    lv.Items[3].SubItems[2].Text = "#0000FF";
                    lv.Items[3].SubItems[3].Text = "#,##0.00";
                    ((Button)f.Controls["btnOK"]).PerformClick();
                });
                // The column style entry is the last item of the grid's context menu.
                MenuItem styleItem = grid.ContextMenu.MenuItems[grid.ContextMenu.MenuItems.Count - 1];
                styleItem.PerformClick();
                // The unchecked dept column drops out of the visible columns, and name shows its
                // new header.
                Assert.Equal(new ArrayList { "工号", "员工姓名", "工资", "照片" }, Headers(grid.TableStyles[0].GridColumnStyles));
                // Saving writes into the directory set by NewData, where the assert after the
                // using block looks for the file.
                ProjectInfo.SaveDataGridStyles();
            }
            Assert.True(File.Exists(Path.Combine(dir, "DataGridStyles.xml")));

            // 重新读入后，新的列表按保存的样式显示
            ProjectInfo.LoadDataGridStyles();
            // LoadDataGridStyles has just read the saved file back from the same directory, so
            // this new grid starts from the saved styles.
            using (Form form = new Form())
            {
                CpDataGrid grid = ShowGrid(form);
                Assert.Equal(new ArrayList { "工号", "员工姓名", "工资", "照片" }, Headers(grid.TableStyles[0].GridColumnStyles));
                // The hidden column is still counted among the five user style columns. Its Visual
                // value marks it hidden.
                Assert.Equal(5, grid.UserStyleColumns.Count);
                Assert.Equal("normal.hide", ((IUserStyle)grid.UserStyleColumns[2]).Visual);
                IUserStyle salary = (IUserStyle)grid.TableStyles[0].GridColumnStyles["salary"];
                Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), salary.BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), salary.ForeColor.ToArgb());
                Assert.Equal("#,##0.00", ((DataGridTextBoxColumn)salary).Format);
                // Only the name header was renamed, so salary keeps its schema caption.
                Assert.Equal("工资", salary.Text);
            }
        }
    }
}
