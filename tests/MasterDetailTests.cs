/*
 * Drives the master-detail windows and embedded query views through their controls, then checks
 * both the grids and the stored rows. NewData gives each test a fresh schema of employees, orders
 * with items, a region tree, customers and an employee-project link table, and turns off the
 * delete prompt. Enter fills a named sheet field, Call runs a private click handler by reflection,
 * and DetailPage describes the order-item page keyed by orderid. The two tests that save through
 * sheet toolbars run inside Ui.CloseMessages. The class is in the "Data" collection, so it never
 * runs alongside the other data tests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.Forms;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 006 的主从窗口与嵌入式查询视图：订单与明细、分级与上下级关联的树、便笺、选择篮、连接表、查询与编辑同窗
    /// </summary>
    [Collection("Data")]
    public class MasterDetailTests
    {
        /// <summary>
        /// The series '4,D' and '5,I' give the next order and item ids. row and pos place fields on
        /// the sheet. region.upper points each region at its parent for the tree test. empproject
        /// links employees to projects for the index query.
        /// </summary>
        const string Schema = @"<schema userTable='users' userIdColumn='id' userNameColumn='name'>
  <table id='2' name='emp' caption='职员' key='id'>
    <column code='id' caption='工号' type='varchar' len='10' null='NO' keyKind='1' editKind='4' series='4,E' row='1'/>
    <column code='name' caption='姓名' type='varchar' len='20' null='NO' keyKind='4' row='1' pos='2'/>
    <column code='salary' caption='工资' type='money' row='2'/>
    <column code='hired' caption='入职' type='datetime' row='3'/>
    <row id='E0001' name='张三' salary='8000'/><row id='E0002' name='李四' salary='7500'/><row id='E0003' name='王五' salary='6800'/>
  </table>
  <table id='3' name='orders' caption='订单' key='id'>
    <column code='id' caption='订单号' type='varchar' len='10' null='NO' keyKind='1' editKind='4' series='4,D' row='1'/>
    <column code='customer' caption='客户' type='varchar' len='40' null='NO' keyKind='4' row='1' pos='2'/>
    <row id='D0001' customer='东方公司'/><row id='D0002' customer='西湖商行'/>
  </table>
  <table id='4' name='orderitem' caption='订单明细' key='id' valueKey='orderid'>
    <column code='id' caption='序号' type='varchar' len='10' null='NO' keyKind='1' editKind='4' series='5,I' row='1'/>
    <column code='orderid' caption='订单号' type='varchar' len='10' null='NO' row='1' pos='2'/>
    <column code='product' caption='产品' type='varchar' len='40' null='NO' keyKind='4' row='2'/>
    <column code='qty' caption='数量' type='int' row='2' pos='2'/>
    <fk column='orderid' parent='orders' parentCaption='订单' referid='id' refercode='customer'/>
    <row id='I00001' orderid='D0001' product='服务器' qty='2'/><row id='I00002' orderid='D0001' product='显示器' qty='5'/>
    <row id='I00003' orderid='D0002' product='键盘' qty='1'/>
  </table>
  <table id='50' name='region' caption='地区' key='id'>
    <column code='id' caption='编号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='名称' type='varchar' len='40' keyKind='4' row='1' pos='2'/>
    <column code='upper' caption='上级' type='varchar' len='10' row='2'/>
    <row id='R1' name='华东'/><row id='R11' name='上海' upper='R1'/><row id='R2' name='华北'/>
  </table>
  <table id='51' name='customer' caption='客户' key='id'>
    <column code='id' caption='编号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='名称' type='varchar' len='40' keyKind='4' row='1' pos='2'/>
    <column code='region' caption='地区' type='varchar' len='10' row='2'/>
    <column code='contact' caption='联系人' type='varchar' len='20' row='2' pos='2'/>
    <row id='C1' name='东方公司' region='R11' contact='刘一'/><row id='C2' name='北方贸易' region='R2' contact='孙七'/>
  </table>
  <table id='52' name='project' caption='项目' key='id'>
    <column code='id' type='varchar' len='10' null='NO' keyKind='1' row='1'/><column code='name' type='varchar' len='40' row='1' pos='2'/>
    <row id='P1' name='新系统'/><row id='P2' name='展会'/>
  </table>
  <table id='53' name='empproject' caption='项目成员' key='id'>
    <column code='id' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='empid' type='varchar' len='10' row='1' pos='2'/><column code='projectid' type='varchar' len='10' row='2'/>
    <fk column='empid' parent='emp' referid='id' refercode='name'/><fk column='projectid' parent='project' referid='id' refercode='name'/>
    <row id='M1' empid='E0001' projectid='P1'/><row id='M2' empid='E0003' projectid='P1'/><row id='M3' empid='E0002' projectid='P2'/>
  </table>
  <table id='30' name='users' key='id'><column code='id'/><column code='name'/><row id='u1' name='用户一'/></table>
</schema>";

        /// <summary>
        /// 每个测试自己的数据目录，以替代后台的业务对象初始化；删除不再询问
        /// </summary>
        static string NewData()
        {
            string dir = ProjectControlTests.NewData(Schema);
            // This static setting stays false for the rest of the process once any test here has
            // run.
            ProjectInfo.AlertBeforeDelete = false;
            return dir;
        }

        static void Enter(Editor sheet, string name, string value)
        {
            BottomBorderRoot c = sheet[name];
            // Value and Text are both set, so the field holds the same entry in both properties.
            c.Value = value;
            c.Text = value;
        }

        static object Call(object target, Type type, string method)
        {
            // The handlers take (sender, EventArgs); a null sender is passed, so they must not
            // depend on it.
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        static SubPageInfo DetailPage(PageType type)
        {
            // SubPageInfo is a struct assigned field by field. Every field must be set before the
            // value is returned, so a new field needs a line here.
            SubPageInfo page;
            page.PageType = type;
            // orderid is the detail column that takes the master key. Table 4 is both the page's
            // table and its association.
            page.PageCode = "orderid";
            page.PageTitle = "订单明细";
            page.PageTable = 4;
            page.PageAssociation = 4;
            page.PageGridCaption = "订单明细";
            page.AfterCreateControl = null;
            page.ShowQuery = false;
            return page;
        }

        [Fact]
        public void EditGroupSavesTheMasterAndItsDetailWithTheLockedKey()
        {
            NewData();
            Ui.CloseMessages(() =>
            {
                using (EditGroupForm form = new EditGroupForm())
                {
                    form.EditGroup.Init(3, "订单", DetailPage(PageType.Sheet));
                    form.ShowSheet();
                    form.Show();
                    Application.DoEvents();
                    EditSheet master = form.EditGroup.ItemSheet;
                    // Orders D0001 and D0002 exist, so a new master sheet starts at D0003.
                    Assert.Equal("D0003", master["id"].Value);
                    Enter(master, "customer", "南方公司");
                    master.ToolBar.SelectButton("SAVE");

                    // 明细页在选中时才建立，其订单号取主表的键并锁定
                    SubSheetPage page = (SubSheetPage)form.EditGroup.GroupTab.TabPages[1];
                    Assert.Null(page.PageSheet);
                    form.EditGroup.GroupTab.SelectedIndex = 1;
                    // The new order has no items yet, so the detail grid starts empty.
                    Assert.Equal(0, page.DataGrid.Table.Rows.Count);
                    page.PageSheet.ToolBar.SelectButton("NEW");
                    BottomBorderRoot key = page.PageSheet["orderid"];
                    Assert.Equal("D0003", key.Value);
                    // The key is disabled on the detail sheet, so the item cannot be moved to
                    // another order.
                    Assert.False(key.Enabled);
                    Enter(page.PageSheet, "product", "鼠标");
                    Enter(page.PageSheet, "qty", "4");
                    page.PageSheet.ToolBar.SelectButton("SAVE");

                    Assert.Equal("南方公司", DataGet.Load(3, "id='D0003'").Rows[0]["customer"]);
                    DataRow item = DataGet.Load(4, "orderid='D0003'").Rows[0];
                    Assert.Equal("鼠标", item["product"]);
                    Assert.Equal(4, Convert.ToInt32(item["qty"]));
                    // After saving, the detail grid shows the new item.
                    Assert.Equal(1, page.DataGrid.Table.Rows.Count);
                }
            });
        }

        [Fact]
        public void EditGroupModifyLoadsTheDetailOfTheRecord()
        {
            NewData();
            using (EditGroupForm form = new EditGroupForm())
            {
                form.EditGroup.Init(3, "订单", DetailPage(PageType.RichSheet));
                // Passing a row opens the sheet for that record instead of a new one.
                form.ShowSheet(DataGet.Load(3, "id='D0001'").Rows[0]);
                form.Show();
                Assert.Equal("东方公司", form.EditGroup.ItemSheet["customer"].Value);
                form.EditGroup.GroupTab.SelectedIndex = 1;
                SubSheetPage page = (SubSheetPage)form.EditGroup.GroupTab.TabPages[1];
                // D0001 has two items, and selecting the tab loads them.
                Assert.Equal(2, page.DataGrid.Table.Rows.Count);
            }
        }

        [Fact]
        public void EditGroupSimpleDetailShowsTheRecordAndItsDetail()
        {
            NewData();
            using (Form form = new Form())
            {
                EVDEFEN.Project.BaseControl.EditGroup.EditGroupSimpleDetail view = new EVDEFEN.Project.BaseControl.EditGroup.EditGroupSimpleDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                form.Show();
                // The arguments are the master table 3, detail table 4, association 4, two titles
                // and the link column orderid.
                view.Init(3, 4, 4, "订单", "订单明细", "orderid");
                view.ShowSheet(DataGet.Load(3, "id='D0001'").Rows[0]);
                Application.DoEvents();
                Assert.Equal("东方公司", view.ItemSheet["customer"].Value);
                Assert.Equal(2, view.SubItemSheet.DataGrid.Table.Rows.Count);
            }
        }

        [Fact]
        public void SimpleDataEditFrmAddsSavesAndDeletesInOneWindow()
        {
            NewData();
            Ui.CloseMessages(() =>
            {
                using (SimpleDataEditFrm form = new SimpleDataEditFrm())
                {
                    form.CurrTable = 2;
                    form.Text = "职员";
                    form.ShowSheet();
                    form.Show();
                    Application.DoEvents();
                    EditDetail detail = (EditDetail)form.Controls[0];
                    RichQueryEdit sheet = detail.Sheet;
                    // The list starts with all three seeded employees.
                    Assert.Equal(3, detail.DataGrid.Table.Rows.Count);

                    // 查询模式：按条件查询
                    sheet.ToolBar.SelectButton("SHOW");
                    // SHOW leaves edit mode, so QUERY filters by what is typed into the sheet.
                    Assert.False(sheet.IsEditMode);
                    Enter(sheet, "name", "李");
                    sheet.ToolBar.SelectButton("QUERY");
                    // '李' matches only E0002's name, so it comes first.
                    Assert.Equal("E0002", detail.DataGrid.Table.Rows[0]["id"]);

                    // 编辑模式：添加并保存，列表随之刷新
                    sheet.ToolBar.SelectButton("NEW");
                    Assert.True(sheet.IsEditMode);
                    // The next id after E0003 is E0004.
                    Assert.Equal("E0004", sheet["id"].Value);
                    Enter(sheet, "name", "赵六");
                    sheet.ToolBar.SelectButton("SAVE");
                    Assert.Equal("赵六", DataGet.Load(2, "id='E0004'").Rows[0]["name"]);
                    // Any row that matches the id is enough; the grid has been refreshed with the
                    // saved employee.
                    Assert.Contains(detail.DataGrid.Table.Select("id='E0004'"), r => true);

                    // 行改变时填入表单，修改后保存
                    detail.DataGrid.CurrentRowIndex = 1;
                    // Moving to row 1 and then back to 0 forces a row change, even if row 0 was
                    // already current.
                    detail.DataGrid.CurrentRowIndex = 0;
                    Application.DoEvents();
                    // The sheet now holds the current grid row, and the id taken from it says
                    // which record the save updates.
                    Assert.Equal(detail.DataGrid.RowID, sheet["id"].Value);
                    string id = (string)detail.DataGrid.RowID;
                    Enter(sheet, "salary", "9999");
                    Enter(sheet, "hired", "2024-03-01");
                    sheet.ToolBar.SelectButton("SAVE");
                    Assert.Equal(9999m, Convert.ToDecimal(DataGet.Load(2, "id='" + id + "'").Rows[0]["salary"]));

                    // 编辑模式中 (日期项是单个日期框) 按表单上的值查询
                    sheet.ToolBar.SelectButton("QUERY");
                    // Only the edited row matches both the new salary and the new hire date, so
                    // the query returns just that id.
                    Assert.Equal(new object[] { id }, detail.DataGrid.Table.Rows.Cast<DataRow>().Select(r => r["id"]).ToArray());

                    // 删除选中的行
                    detail.DataGrid.Select(detail.DataGrid.CurrentRowIndex);
                    // DELETE removes the selected grid row from the table and from the grid.
                    sheet.ToolBar.SelectButton("DELETE");
                    Assert.Equal(0, DataGet.Load(2, "id='" + id + "'").Rows.Count);
                    Assert.Empty(detail.DataGrid.Table.Select("id='" + id + "'"));
                }
            });
        }

        [Fact]
        public void QueryMoreDetailFollowsTheMasterRow()
        {
            NewData();
            using (Form form = new Form())
            {
                QueryMoreDetail view = new QueryMoreDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                view.QueryTable = 3;
                view.AssociateTable = 4;
                view.AssociateReference = 4;
                view.ShowSheet();
                form.Show();
                Application.DoEvents();
                // 显示时明细已随第一张订单
                Assert.Equal(2, view.AssociateDataGrid.Table.Rows.Count);
                view.DataGrid.CurrentRowIndex = 1;
                // The second order, D0002, has one item, and the detail grid follows the row
                // change.
                Assert.Equal(1, view.AssociateDataGrid.Table.Rows.Count);
                Assert.Equal("键盘", view.AssociateDataGrid.Table.Rows[0]["product"]);
                view.DataGrid.CurrentRowIndex = 0;
                Assert.Equal(2, view.AssociateDataGrid.Table.Rows.Count);

                // 查询表单的键框不预填下一个编号：空条件查询列出全部
                Assert.Equal("", view.Sheet["id"].Value);
                view.QueryData(true);
                Assert.Equal(2, view.DataGrid.Table.Rows.Count);
            }
        }

        [Fact]
        public void QueryListDetailShowsCardsAndTheDetailOfTheChosenOne()
        {
            NewData();
            using (Form form = new Form())
            {
                QueryListDetail view = new QueryListDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                view.QueryTable = 3;
                view.AssociateTable = 4;
                view.AssociateReference = 4;
                // With InitListData set, ShowSheet also fills the card list with both orders.
                view.InitListData = true;
                view.ShowSheet();
                form.Show();
                Assert.Equal(2, view.ListBox.Items.Count);
                view.ListBox.SelectedIndex = 1;
                Application.DoEvents();
                // Selecting the second card loads D0002's only item.
                Assert.Equal("键盘", view.AssociateDataGrid.Table.Rows[0]["product"]);
            }
        }

        [Fact]
        public void TreeQueryDetailFiltersByTheParentLinkedTree()
        {
            NewData();
            using (Form form = new Form())
            {
                TreeQueryDetail view = new TreeQueryDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                view.QueryTable = 51;
                // The tree comes from the table passed to ShowTree, and its key filters customers
                // on their region column.
                view.ReferenceCode = "region";
                // ParentSub builds the tree from the upper column, so R11 sits under R1.
                view.TreeType = TreeDataType.ParentSub;
                view.ShowSheet();
                // 先取到没有行的数据 (树隐去), 再取到有行的数据: 树又显示
                DataPost.Delete(52, "P1");
                DataPost.Delete(52, "P2");
                // Both projects were deleted, so table 52 gives no rows and the tree is hidden.
                view.ShowTree(52);
                view.ShowTree(50);
                form.Show();
                Assert.True(view.Tree.Visible);
                // The roots are R1 and R2; R11 is the only child of R1.
                Assert.Equal(2, view.Tree.Nodes.Count);
                TreeNode shanghai = view.Tree.Nodes[0].Nodes[0];
                // Each node's Tag holds its region key, which is the value used to filter the
                // grid.
                Assert.Equal("R11", shanghai.Tag);
                view.Tree.SelectedNode = shanghai;
                // Only C1 has region R11.
                Assert.Equal(1, view.DataGrid.Table.Rows.Count);
                Assert.Equal("东方公司", view.DataGrid.Table.Rows[0]["name"]);
            }
        }

        [Fact]
        public void QueryMemoDetailKeepsTheMemoMapOfTheTable()
        {
            string dir = NewData();
            // 设置存于 AppDataPath + "\\memo.map"；测试进程没有 MONO_IOMAP：文件操作把反斜杠当作文件名的一部分，
            // XmlReader 却当作目录分隔符，故读回之前把文件也放到数据目录中 (MONO_IOMAP=all 时两者为同一文件)
            string map = Current.AppDataPath.TrimEnd('\\') + @"\memo.map";
            try
            {
                using (Form form = new Form())
                {
                    QueryMemoDetail view = NewMemoView(form);
                    // 设置窗：标题取名称列，内容取全部列
                    Ui.When(f => f.Name == "MemoMapForm", f =>
                    {
                        // The settings form keeps its title field private, so it is reached
                        // through reflection by field name.
                        BottomBorderRoot title = (BottomBorderRoot)f.GetType().GetField("cbTitle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        title.Value = "name";
                        Call(f, f.GetType(), "btnAllSelect_Click");
                        Call(f, f.GetType(), "btnOK_Click");
                    });
                    // SetDetailMap opens the settings form that the handler above fills in, then
                    // applies the result to the cards.
                    typeof(QueryMemoDetail).GetMethod("SetDetailMap", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
                    Assert.Equal("东方公司", ((NoteItem)view.ListBox.Items[0]).Title);
                }
                // The paths differ only when backslashes are taken literally. Copying both files
                // lets the second view's reader find them.
                if (map != Path.Combine(dir, "memo.map"))
                {
                    File.Copy(map, Path.Combine(dir, "memo.map"));
                    File.Copy(map + ".xml", Path.Combine(dir, "memo.map.xml"));
                }
                // 另一个视图读回该表的设置
                using (Form form = new Form())
                {
                    QueryMemoDetail view = NewMemoView(form);
                    // A new view of table 51 reads back the title column saved by the first view.
                    Assert.Equal("name", view.TitleColumn);
                    NoteItem card = (NoteItem)view.ListBox.Items[1];
                    Assert.Equal("北方贸易", card.Title);
                    // The second card is C2. Its body includes the contact because all columns
                    // were chosen.
                    Assert.Contains("孙七", card.Body);
                }
            }
            finally
            {
                // The finally block removes both settings files, so later tests and runs start
                // without a map.
                File.Delete(map);
                File.Delete(map + ".xml");
            }
        }

        static QueryMemoDetail NewMemoView(Form form)
        {
            QueryMemoDetail view = new QueryMemoDetail();
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            // Table 51 is the customers; both views in this test use the same table, so they share
            // its map.
            view.QueryTable = 51;
            view.ShowSheet();
            form.Show();
            return view;
        }

        [Fact]
        public void GridQueryDetailPutsTheRowsOfAnOrderInTheBasket()
        {
            NewData();
            using (Form form = new Form())
            {
                GridQueryDetail view = new GridQueryDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                view.QueryTable = 3;
                view.SelectionTable = 4;
                view.RelateKey = "orderid";
                view.ShowSheet();
                form.Show();
                // The basket starts empty until rows are moved in.
                Assert.Equal(0, view.SelectionGrid.Table.Rows.Count);
                view.DataGrid.CurrentRowIndex = 0;
                view.SelectionToolBar.SelectButton("MOVE_IN");
                // Moving the same order in twice still gives its two items, not four, so repeated
                // items are not added again.
                view.SelectionToolBar.SelectButton("MOVE_IN");
                Assert.Equal(2, view.SelectionGrid.Table.Rows.Count);
                view.DataGrid.CurrentRowIndex = 1;
                view.SelectionToolBar.SelectButton("MOVE_IN");
                // D0002 adds its one item: 2 + 1 = 3.
                Assert.Equal(3, view.SelectionGrid.Table.Rows.Count);
                view.SelectionToolBar.SelectButton("CLEAR");
                Assert.Equal(0, view.SelectionGrid.Table.Rows.Count);

                // 双击订单加入它的明细; 选中订单的行, 明细中它的行随之选中; 全选装入选中订单的全部明细
                view.DataGrid.CurrentRowIndex = 0;
                // Ui.Raise calls the protected OnDoubleClick, which moves the current order's
                // items in as MOVE_IN does.
                Ui.Raise(view.DataGrid, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal(2, view.SelectionGrid.Table.Rows.Count);
                view.DataGrid.Focus();
                ProjectControlTests.ClickCheck(view.DataGrid, 0);
                // Checking order row 0 checks its two items in the basket.
                Assert.Equal(2, view.SelectionGrid.CheckedRows.Length);
                view.DataGrid.Checked = true;
                // Checking the whole order grid loads the items of every order: 2 + 1 = 3.
                Assert.Equal(3, view.SelectionGrid.Table.Rows.Count);
            }

            // 宿主直接查询 (选择列表还没有表) 后加入: 明细成为选择列表的表
            using (Form form = new Form())
            {
                GridQueryDetail view = new GridQueryDetail();
                form.Controls.Add(view);
                view.QueryTable = 3;
                view.SelectionTable = 4;
                view.RelateKey = "orderid";
                form.Show();
                // The grid is queried directly, without ShowSheet, so the selection grid has no
                // table yet when MOVE_IN runs.
                view.QueryData(false);
                view.DataGrid.CurrentRowIndex = 0;
                view.SelectionToolBar.SelectButton("MOVE_IN");
                Assert.Equal(2, view.SelectionGrid.Table.Rows.Count);
            }
        }

        [Fact]
        public void QueryIndexDetailQueriesThroughTheLinkTable()
        {
            NewData();
            using (Form form = new Form())
            {
                QueryIndexDetail view = new QueryIndexDetail();
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                view.QueryTable = 2;
                view.IndexTable = 53;
                // LoadColumns sets up the grid columns without loading rows; the rows come from
                // QueryData below.
                view.ShowSheet(LoadDataAction.LoadColumns);
                form.Show();
                // P1 is linked through M1 and M2, so the result is E0001 and E0003, in that order.
                view.QueryData(52, "P1");
                Assert.Equal(new[] { "E0001", "E0003" }, new[] { view.DataGrid.Table.Rows[0]["id"], view.DataGrid.Table.Rows[1]["id"] });
            }
        }

        /// <summary>
        /// 为 EditDataGrid 的数量列提供编辑框的宿主：改动写入行并保存
        /// </summary>
        class EditGridHost : Form, IColumnStyleProvider
        {
            public EditDataGrid Grid = new EditDataGrid();
            public BottomBorderTextBox Box;

            /// <summary>
            /// The grid asks for a column style per column. Only qty gets an editor; other columns
            /// get null and keep the default.
            /// </summary>
            public object ColumnStyle(object sender, IColumnStyleArgs e)
            {
                if (e.ColumnMappingName != "qty")
                    return null;
                // The row is captured when the editor is made. Later edits go to that row even if
                // the current row changes afterwards.
                DataRow row = Grid.CurrentRow;
                Box = new BottomBorderTextBox();
                Box.Value = row["qty"].ToString();
                Box.ValueChanged += delegate(BottomBorderRoot b)
                {
                    // int.Parse throws on text that is not a number, so the box must hold an
                    // integer before a change is raised.
                    row["qty"] = int.Parse(b.Value);
                    DataPost.Update(4, "qty=" + b.Value, "id='" + row["id"] + "'");
                };
                return Box;
            }
        }

        [Fact]
        public void EditDataGridSavesTheCellChangedInTheHostsEditor()
        {
            NewData();
            using (EditGridHost host = new EditGridHost())
            {
                host.Grid.Dock = DockStyle.Fill;
                host.Grid.DataID = 4;
                host.Grid.DataSource = DataGet.Load(4);
                host.Grid.SetDataGridStyle();
                host.Controls.Add(host.Grid);
                host.Show();
                // Moving to row 1 (I00002, qty 5) makes the grid request the qty editor for that
                // row.
                host.Grid.CurrentRowIndex = 1;
                // 编辑框放在当前行的数量格上
                Assert.Same(host.Grid, host.Box.Parent);
                // Column 3 is qty: id, orderid, product, qty.
                Assert.Equal(host.Grid.GetCellBounds(1, 3).Location, host.Box.Location);
                Assert.Equal("5", host.Box.Value);
                // Setting Value raises ValueChanged, which writes 7 to both the grid row and the
                // database.
                host.Box.Value = "7";
                Assert.Equal(7, Convert.ToInt32(DataGet.Load(4, "id='I00002'").Rows[0]["qty"]));
                Assert.Equal(7, host.Grid.CurrentRow["qty"]);
            }
            // 先显示后给数据: 列样式还没有时的第一个当前行不出错
            using (EditGridHost host = new EditGridHost())
            {
                host.Controls.Add(host.Grid);
                host.Show();
                // Data arrives after the form is shown. The first current-row change happens
                // before the column styles exist.
                host.Grid.DataSource = DataGet.Load(4);
                host.Grid.SetDataGridStyle();
                host.Grid.CurrentRowIndex = 1;
                // No new data directory was made between the two hosts, so I00002 still has the 7
                // saved above.
                Assert.Equal("7", host.Box.Value);
            }
        }
    }
}
