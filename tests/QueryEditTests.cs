/*
 * Tests for the query window, adding, changing, deleting, lookup, multi-choice and printing, each
 * run through the project's own forms against a fresh data directory. NewData reuses the directory
 * setup in ProjectControlTests with this schema and resets the static ProjectInfo switches that
 * some tests change. Dialogs are driven by handlers registered with WhenOpen and by answers preset
 * with Answer, always before the call that opens the form. Click presses a toolbar button and
 * turns an exception into its message. The outcome is checked in storage with DataGet.Load, in the
 * Caller and ValuesCaller objects, or in values captured by the handlers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using EVDEFEN.Project;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.Project.Forms;
using Xunit;
using static EVDEFEN.Tests.Ui;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 006 的查询窗口、添加、修改、删除、参照与多选窗口：每个作业走 006 自己的类，结果落在存储或调用者中
    /// </summary>
    [Collection("Data")]
    public class QueryEditTests
    {
        /// <summary>
        /// emp numbers ids with series '4,E' and has three rows, so the next new id is E0004. Its
        /// four stamp columns use editKind -1 to -4 and take names from users, where u2 is the
        /// manager set as modifyman on E0001. item has one row A1, task starts empty with owner
        /// looked up in emp, and price has four rows priced 5, 10, 15 and 20.
        /// </summary>
        const string Schema = @"<schema userTable='users' userIdColumn='id' userNameColumn='name'>
  <table id='2' name='emp' caption='职员' key='id'>
    <column code='id' caption='工号' type='varchar' len='10' null='NO' keyKind='1' editKind='4' series='4,E' row='1'/>
    <column code='name' caption='姓名' type='varchar' len='20' null='NO' keyKind='4' row='1' pos='2'/>
    <column code='salary' caption='工资' type='money' row='2'/>
    <column code='createman' caption='创建人' type='varchar' len='10' editKind='-1' nameTable='users' nameID='id' nameCode='name'/>
    <column code='createdate' caption='创建日期' type='datetime' editKind='-2'/>
    <column code='modifyman' caption='修改人' type='varchar' len='10' editKind='-3' nameTable='users' nameID='id' nameCode='name'/>
    <column code='modifydate' caption='修改日期' type='datetime' editKind='-4'/>
    <row id='E0001' name='张三' salary='8000' modifyman='u2'/>
    <row id='E0002' name='李四' salary='7500'/>
    <row id='E0003' name='王五' salary='6800'/>
  </table>
  <table id='5' name='item' caption='物品' key='code'>
    <column code='code' caption='编码' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='名称' type='varchar' len='20' null='NO' keyKind='4' row='1' pos='2'/>
    <row code='A1' name='螺丝'/>
  </table>
  <table id='60' name='task' caption='任务' key='id'>
    <column code='id' caption='任务号' type='varchar' len='10' null='NO' keyKind='1' editKind='4' series='4,T' row='1'/>
    <column code='title' caption='任务' type='varchar' len='40' null='NO' keyKind='4' row='1' pos='2'/>
    <column code='owner' caption='负责人' type='varchar' len='10' editKind='100' nameTable='emp' nameID='id' nameCode='name' row='2'/>
  </table>
  <table id='6' name='price' caption='价目' key='id'>
    <column code='id' caption='编号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='price' caption='单价' type='smallmoney' row='2'/>
    <row id='P1' price='5'/><row id='P2' price='10'/><row id='P3' price='15'/><row id='P4' price='20'/>
  </table>
  <table id='30' name='users' key='id'><column code='id'/><column code='name'/><row id='u1' name='用户一'/><row id='u2' name='经理'/></table>
</schema>";

        /// <summary>
        /// 每个测试自己的数据目录，替代后台以它初始化、读入当前用户；删除前不确认，按关闭时一起刷新调用者
        /// </summary>
        static void NewData()
        {
            ProjectControlTests.NewData(Schema);
            // These switches are static and shared by every test, so each test resets them here.
            // DeleteRemovesSelectedRowsAfterConfirmation changes two of them after calling
            // NewData.
            ProjectInfo.AlertBeforeDelete = false;
            ProjectInfo.AllowDataGridMultiDelete = false;
            ProjectInfo.FereshAction = FereshAction.Togather;
        }

        /// <summary>
        /// 类型名为 typeName 的窗体（Mono 的消息框是 MessageBoxForm）可见后，在模态消息循环中执行 action
        /// </summary>
        static void WhenOpen(string typeName, Action<Form> action)
        {
            // A form matches by type name or by its Name property, so either a message box type or
            // a designer name such as EditFrm can be used.
            Ui.When(f => f.GetType().Name == typeName || f.Name == typeName, action);
        }

        /// <summary>
        /// 按下表单工具条上标记为 tag 的按钮（如同用户点击）；异常以其消息返回（宿主会显示它）
        /// </summary>
        static string Click(EditSheet sheet, string tag)
        {
            try
            {
                // A null return means the button ran without an exception. A failing check such as
                // a required field comes back as its message text.
                sheet.ToolBar.SelectButton(tag);
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 调用者：收到刷新时记下刷新的数据
        /// </summary>
        class Caller : Form, IFereshData
        {
            /// <summary>
            /// Only table 2 is asked for, so Changed holds the emp rows reported by the refresh.
            /// </summary>
            public DataTable Changed;
            public string[] Deleted;

            public void Feresh(object sender, IFereshArgs e)
            {
                Changed = e.LoadChangedData(2) as DataTable;
                Deleted = e.Deleted;
            }
        }

        [Fact]
        public void QueryFrmFiltersByTheBarAndReturnsTheDoubleClickedRow()
        {
            NewData();
            using (QueryFrm frm = new QueryFrm())
            {
                object returned = null;
                frm.DataID = 2;
                frm.QueryCaption = "职员";
                // The double-clicked row reaches the caller through ReturnData. The handler keeps
                // it for the assert.
                frm.ReturnData += (id, row) => returned = row;
                frm.ShowSheet();
                frm.Show();
                // The window title is "查询" followed by QueryCaption.
                Assert.Equal("查询职员", frm.Text);
                BarQueryDetail detail = (BarQueryDetail)frm.Controls[0];
                Assert.Equal(3, detail.DataGrid.Table.Rows.Count);

                // 显示填写栏，清空后按姓名查询（文本框的运算符为“包含”）
                Click(detail.Sheet, "SHOW");
                // Clearing the sheet before querying drops any field values, so only the name
                // condition applies. A text box matches with "contains", so "李" finds one row.
                detail.Sheet.Clear();
                detail.Sheet["name"].Value = "李";
                detail.QueryData(true);
                Assert.Equal(1, detail.DataGrid.Table.Rows.Count);
                detail.Sheet.Clear();
                detail.QueryData(true);
                Assert.Equal(3, detail.DataGrid.Table.Rows.Count);

                // 双击行把它交回调用者并关闭窗口
                detail.DataGrid.CurrentRowIndex = 2;
                // Double-clicking row index 2 returns that row and hides the window, so Visible is
                // false.
                Raise(detail.DataGrid, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal("王五", ((DataRow)returned)["name"]);
                Assert.False(frm.Visible);
            }

            // smallmoney 列的起止两值给出范围
            using (QueryFrm frm = new QueryFrm())
            {
                // Table 6 has a smallmoney column, which the sheet shows as a two-value box.
                frm.DataID = 6;
                frm.ShowSheet();
                frm.Show();
                BarQueryDetail detail = (BarQueryDetail)frm.Controls[0];
                Click(detail.Sheet, "SHOW");
                DoubleNumberTextBox price = (DoubleNumberTextBox)detail.Sheet["price"];
                price.FirstValue = "10";
                price.NextValue = "20";
                detail.QueryData(true);
                // Both ends of the range are inclusive: 10 to 20 keeps the rows priced 10, 15 and
                // 20, which is three rows.
                Assert.Equal(3, detail.DataGrid.Table.Rows.Count);
            }
        }

        [Fact]
        public void NewDataInsertsTheRowAndRefreshesTheCaller()
        {
            NewData();
            using (Caller caller = new Caller())
            {
                DataChangedArgs changed = null;
                string message = "";
                // The handler is registered first because EditFrm.NewData below returns only after
                // the form has been closed inside this handler.
                WhenOpen("EditFrm", f =>
                {
                    EditSheet sheet = ((EditFrm)f).Sheet;
                    Assert.Equal("E0004", sheet["id"].Value);
                    sheet["name"].Value = "赵六";
                    sheet["salary"].Value = "5000";
                    // The preset OK answers the message shown after saving, and its text is
                    // collected for the "保存成功" check.
                    Answer(DialogResult.OK, t => message += t);
                    Assert.Null(Click(sheet, "SAVE"));
                    f.Close();
                });
                EditFrm.NewData(caller, 2, "职员", (s, e) => changed = e);

                Assert.Contains("保存成功", message);
                // The callback receives an INSERT change, and the Caller is refreshed with the new
                // row, because FereshAction is Togather.
                Assert.Equal(DataChangedType.INSERT, changed.ChangedType);
                Assert.Equal("赵六", DataGet.Load(2, "id='E0004'").Rows[0]["name"]);
                Assert.Equal("赵六", caller.Changed.Rows[0]["name"]);
            }
        }

        [Fact]
        public void SavingChecksRequiredFieldsAndAsksBeforeOverwritingAKey()
        {
            NewData();
            string empty = null, asked = "";
            WhenOpen("EditFrm", f =>
            {
                EditSheet sheet = ((EditFrm)f).Sheet;
                // 必填的名称为空：给出代码自己的消息，不插入
                sheet["code"].Value = "B1";
                // The name is empty, so saving fails with the code's own message and nothing is
                // inserted.
                empty = Click(sheet, "SAVE");
                // 已有的编码：问是否覆盖，取消时不写、仍是新数据 (再保存时再问)，确定后改写那一行
                sheet["code"].Value = "A1";
                // A1 already exists, so saving asks whether to overwrite. Cancel writes nothing
                // and the form stays new, so the next save asks again.
                sheet["name"].Value = "垫片";
                Answer(DialogResult.Cancel, t => asked += t);
                Click(sheet, "SAVE");
                // The first OK answers the overwrite question. It then presets another OK for the
                // message that follows the save.
                Answer(DialogResult.OK, t => { asked += t; Answer(DialogResult.OK, u => { }); });
                Click(sheet, "SAVE");
                f.Close();
            });
            EditFrm.NewData(null, 5, "物品");

            Assert.Equal("名称不能为空！", empty);
            Assert.Equal(0, DataGet.Load(5, "code='B1'").Rows.Count);
            Assert.Contains("覆盖已有数据", asked);
            // Splitting on the question text and subtracting one counts how many times it was
            // asked: once per save, so 2.
            Assert.Equal(2, asked.Split(new[] { "覆盖已有数据" }, StringSplitOptions.None).Length - 1);
            DataTable rows = DataGet.Load(5);
            // Overwriting changed the existing row A1 instead of adding one, so there is still a
            // single row.
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal("垫片", rows.Rows[0]["name"]);
        }

        [Fact]
        public void ModifyDataStepsThroughTheCallersRowsAndUpdates()
        {
            NewData();
            using (Caller caller = new Caller())
            {
                DataTable table = DataGet.Load(2);
                // The caller's CurrencyManager over the loaded table gives ModifyData the rows and
                // position it steps through. It starts at the first row, E0001.
                CurrencyManager cm = (CurrencyManager)caller.BindingContext[table];
                string first = null, next = null, firstStamps = null, nextStamps = null, notDate = null, usDate = null;
                Exception dateError = null;
                WhenOpen("EditFrm", f =>
                {
                    EditSheet sheet = ((EditFrm)f).Sheet;
                    // The stamp label is found by its type name. Its text is read after DoEvents,
                    // because the label takes its text when it is painted.
                    Label stamps = Find<Label>(f, l => l.GetType().Name == "StampLabel");
                    first = sheet["id"].Value;
                    Application.DoEvents();
                    firstStamps = stamps.Text;
                    // NEXTROW moves the form to the caller's next row, E0002, whose stamps have no
                    // modifier.
                    Click(sheet, "NEXTROW");
                    next = sheet["id"].Value;
                    // 印章行 (画出时取文字) 显示这一行的印章, 不是上一行的
                    Application.DoEvents();
                    nextStamps = stamps.Text;
                    // 修改日期框: 不是日期的文字留着; en-US 的第五种格式 (yy/MM/dd) 读回是别的日期, 只写一次
                    BottomBorderRoot modified = sheet["modifydate"];
                    System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    dateError = Record.Exception(() =>
                    {
                        modified.Text = "不是日期";
                        notDate = modified.Text;
                        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        modified.Text = "2011-05-03";
                        usDate = modified.Text;
                    });
                    // The culture is restored outside Record.Exception, so it is reset even when
                    // the lambda threw. The date box is emptied so nothing from it is saved.
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    modified.Text = "";
                    sheet["name"].Value = "李四改";
                    Answer(DialogResult.OK, t => { });
                    Click(sheet, "SAVE");
                    f.Close();
                });
                // ModifyData returns after the handler closes the form. The saved name is then in
                // storage and in the Caller's refresh.
                EditFrm.ModifyData(caller, 2, "职员", cm);

                Assert.Equal("E0001", first);
                Assert.Equal("E0002", next);
                Assert.Contains("修改人:经理", firstStamps);
                Assert.Contains("修改人:无", nextStamps);
                Assert.Null(dateError);
                Assert.Equal("不是日期", notDate);
                Assert.Equal("11/05/03", usDate);
                Assert.Equal("李四改", DataGet.Load(2, "id='E0002'").Rows[0]["name"]);
                Assert.Equal("李四改", caller.Changed.Rows[0]["name"]);
            }
        }

        [Fact]
        public void DeleteRemovesSelectedRowsAfterConfirmation()
        {
            NewData();
            ProjectInfo.AllowDataGridMultiDelete = true;
            ProjectInfo.AlertBeforeDelete = true;
            using (QueryFrm frm = new QueryFrm())
            {
                frm.DataID = 2;
                frm.ShowSheet();
                frm.Show();
                BarQueryDetail detail = (BarQueryDetail)frm.Controls[0];
                CpDataGrid grid = detail.DataGrid;
                // The current row 2 and the extra selection of row 1 give two selected rows.
                // Multiple delete is allowed for this test.
                grid.CurrentRowIndex = 2;
                grid.Select(1);
                // 否: 什么也不删, Delete 键仍然有效 (列表得回焦点)
                string asked = "";
                // No is preset for the first confirmation, so nothing is deleted. The same key
                // message is reused for the second attempt.
                Answer(DialogResult.No, t => asked += t);
                grid.Focus();
                // A WM_KEYDOWN for the Delete key is passed through PreProcessMessage, the grid's
                // own key handling, as a key press would be.
                System.Windows.Forms.Message key = System.Windows.Forms.Message.Create(grid.Handle, (int)Msgs.WM_KEYDOWN, (IntPtr)Keys.Delete, IntPtr.Zero);
                grid.PreProcessMessage(ref key);
                Assert.Equal(3, grid.Table.Rows.Count);
                Answer(DialogResult.Yes, t => asked += t);
                grid.PreProcessMessage(ref key);

                Assert.Contains("你要删除选中的数据吗", asked);
                Assert.Equal(1, grid.Table.Rows.Count);
                // 删去最后两行后当前行仍在表中
                Assert.Equal(0, grid.CurrentRowIndex);
                DataTable rows = DataGet.Load(2);
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal("E0001", rows.Rows[0]["id"]);
            }
        }

        [Fact]
        public void LookupButtonFillsTheFieldFromTheQueryWindow()
        {
            NewData();
            WhenOpen("EditFrm", f =>
            {
                EditSheet sheet = ((EditFrm)f).Sheet;
                BottomInputDataBox owner = (BottomInputDataBox)sheet["owner"];
                // The handler for the lookup window is nested inside the EditFrm handler. It is
                // registered before the button click that opens that window.
                WhenOpen("QueryFrm", q =>
                {
                    CpDataGrid grid = ((BarQueryDetail)q.Controls[0]).DataGrid;
                    // Row index 1 is E0002. The box stores the id as Value and shows the name from
                    // nameCode as Text.
                    grid.CurrentRowIndex = 1;
                    Raise(grid, "OnDoubleClick", EventArgs.Empty);
                });
                Raise(owner, "OnButtonClick");
                Assert.Equal("E0002", owner.Value);
                Assert.Equal("李四", owner.Text);
                sheet["title"].Value = "盘点";
                Answer(DialogResult.OK, t => { });
                Click(sheet, "SAVE");
                f.Close();
            });
            EditFrm.NewData(null, 60, "任务");

            // Table 60 starts with no rows, so row 0 is the task just saved.
            Assert.Equal("E0002", DataGet.Load(60).Rows[0]["owner"]);
        }

        /// <summary>
        /// 多选窗口的调用者：值列 id，当前值 E0001,E0002
        /// </summary>
        class ValuesCaller : IInputCaller
        {
            public DataRow[] Accepted;

            /// <summary>
            /// The id column holds the values to pre-check. GetCurrentValue gives them as a
            /// comma-separated list, so two rows start checked.
            /// </summary>
            public string GetInputName(object dataID) { return "id"; }

            public object GetCurrentValue(object dataID) { return "E0001,E0002"; }

            /// <summary>
            /// The chosen rows arrive as a DataRow array.
            /// </summary>
            public void AcceptData(object dataID, object obj) { Accepted = (DataRow[])obj; }
        }

        [Fact]
        public void ChooseValuesFrmPreChecksCurrentValuesAndReturnsTheCheckedRows()
        {
            NewData();
            ValuesCaller caller = new ValuesCaller();
            int preChecked = 0;
            WhenOpen("ChooseValuesFrm", f =>
            {
                CpDataGrid grid = (CpDataGrid)f.Controls["dgData"];
                QuerySheet sheet = (QuerySheet)f.Controls["qeSheet"];
                // 列表得到焦点再离开（如同点工具条）不改动选中
                grid.Focus();
                sheet.ToolBar.Select();
                preChecked = grid.CheckedRows.Length;
                grid.Check("id", "E0003");
                // With E0003 checked as well, OK hands three rows to AcceptData.
                Click(sheet, "OK");
            });
            ChooseValuesFrm frm = new ChooseValuesFrm();
            frm.DataID = 2;
            frm.Show(caller);

            Assert.Equal(2, preChecked);
            Assert.Equal(3, caller.Accepted.Length);
        }

        [Fact]
        public void PrintButtonPreviewsTheFieldsAndValues()
        {
            NewData();
            int pages = 0, inked = 0, shown = 0;
            WhenOpen("EditFrm", f =>
            {
                // 打印对话框 (要装有打印机, 见 README) 按确定, 然后在预览中再画一遍各页, 数出墨迹
                WhenOpen("DialogForm", d => Ui.Find<Button>(d, b => b.Text == "OK").PerformClick());
                WhenOpen("PrintPreviewDialog", p =>
                {
                    // 预览窗口自己画出的页 (原样大小) 上已有字, 不只是再画一遍的页上
                    PrintPreviewControl view = ((PrintPreviewDialog)p).PrintPreviewControl;
                    // At zoom 1, pixels with brightness below 0.3 on the preview control's own
                    // rendering are counted as ink. More than 100 shows that text was drawn.
                    view.Zoom = 1;
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(view.Width, view.Height))
                    {
                        view.DrawToBitmap(bmp, view.ClientRectangle);
                        for (int x = 0; x < bmp.Width; x++)
                            for (int y = 0; y < bmp.Height; y++)
                                if (bmp.GetPixel(x, y).GetBrightness() < 0.3f) shown++;
                    }
                    // Ui.Preview reports the number of pages and the ink count from drawing the
                    // pages again.
                    inked = Ui.Preview((PrintPreviewDialog)p, out pages);
                    p.Close();
                });
                Assert.Null(Click(((EditFrm)f).Sheet, "PRINT"));
                f.Close();
            });
            // A single DataRow is passed instead of a CurrencyManager, so there is no row
            // stepping.
            EditFrm.ModifyData(null, 2, "职员", DataGet.Load(2, "id='E0001'").Rows[0]);
            Assert.Equal(1, pages);
            Assert.True(inked > 100);
            Assert.True(shown > 100);

            // 80 行的表单印成三页 (后面的页也印满); 预览之后再印一遍, 仍从第一项印起
            string cols = string.Concat(Enumerable.Range(1, 80).Select(i => "<column code='f" + i + "' type='varchar' len='10' row='" + (i + 1) + "'/>"));
            ProjectControlTests.NewData(Schema.Replace("</schema>", "<table id='7' name='big' key='id'><column code='id' type='varchar' len='10' keyKind='1' row='1'/>" + cols + "<row id='B1'/></table></schema>"));
            WhenOpen("EditFrm", f =>
            {
                WhenOpen("DialogForm", d => Ui.Find<Button>(d, b => b.Text == "OK").PerformClick());
                WhenOpen("PrintPreviewDialog", p =>
                {
                    // The page count from the second preview must still be 3, which shows that a
                    // repeated print starts again from the first field.
                    Ui.Preview((PrintPreviewDialog)p, out pages);
                    Ui.Preview((PrintPreviewDialog)p, out pages);
                    p.Close();
                });
                Assert.Null(Click(((EditFrm)f).Sheet, "PRINT"));
                f.Close();
            });
            EditFrm.ModifyData(null, 7, "长表", DataGet.Load(7, "id='B1'").Rows[0]);
            Assert.Equal(3, pages);
        }
    }
}
