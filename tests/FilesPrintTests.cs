/*
 * Tests for the file upload form, the image viewer, the file and picture fields of the edit form,
 * the grid print designer and the stored settings, each run against a fresh database built from
 * Schema. Each test first calls NewData. It then uses When to register a handler that runs once
 * the matching form is shown, and shows that form. The handlers act as a user would, and Answer
 * scripts the replies to message boxes while recording their "caption|text". The asserts read the
 * stored rows and files back through DataGet. The "Data" collection makes xUnit run these tests
 * one after another rather than in parallel.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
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
    /// 006 的文件与图片 (上传, 看图, 修改窗体中的文件与图片字段), 列表打印设计与控件库设置
    /// </summary>
    [Collection("Data")]
    public class FilesPrintTests
    {
        /// <summary>
        /// Table 2 (emp) keeps a picture per employee in photo, and table 41 (doc) keeps one file
        /// per row in file. Table 40 (empfile) holds any number of files per owner, through empid,
        /// with their names in filename. Table 30 supplies user u1, whose folder users/u1/Temp the
        /// view tests read. Three employees and one document are seeded.
        /// </summary>
        const string Schema = @"<schema userTable='users' userIdColumn='id' userNameColumn='name'>
  <table id='2' name='emp' caption='职员' key='id' fileColumn='photo'>
    <column code='id' caption='工号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='name' caption='姓名' type='varchar' len='20' keyKind='4' row='1' pos='2'/>
    <column code='salary' caption='工资' type='money' row='2'/>
    <column code='photo' caption='照片' type='image' keyKind='6' editKind='190' row='3'/>
    <row id='E0001' name='张三' salary='8000'/><row id='E0002' name='李四' salary='7500'/><row id='E0003' name='王五' salary='6800'/>
  </table>
  <table id='40' name='empfile' key='id' owner='empid' fileColumn='content' fileNameColumn='filename'>
    <column code='id' type='varchar' len='10' keyKind='1' series='5,F'/>
    <column code='empid' type='varchar' len='10'/>
    <column code='filename' type='varchar' len='200'/>
    <column code='content' type='image' keyKind='6'/>
  </table>
  <table id='41' name='doc' caption='文档' key='id' fileColumn='file'>
    <column code='id' caption='编号' type='varchar' len='10' null='NO' keyKind='1' row='1'/>
    <column code='title' caption='标题' type='varchar' len='40' row='1' pos='2'/>
    <column code='file' caption='文件' type='image' keyKind='6' editKind='180' row='2'/>
    <row id='W0001' title='制度'/>
  </table>
  <table id='30' name='users' key='id'><column code='id'/><column code='name'/><row id='u1' name='用户一'/></table>
</schema>";

        /// <summary>
        /// Returns the data directory that ProjectControlTests.NewData creates for Schema; the
        /// tests join "users/u1/Temp" to it to find downloaded files.
        /// </summary>
        static string NewData()
        {
            return ProjectControlTests.NewData(Schema);
        }

        static string TextFile(string name, string text)
        {
            string file = Path.Combine(Current.AppDataPath, name);
            // File.WriteAllText writes UTF-8 without a byte order mark, so Encoding.UTF8.GetString
            // on the stored bytes gives back exactly this text; an existing file is overwritten.
            File.WriteAllText(file, text);
            return file;
        }

        static string Picture(string name, Color color)
        {
            string file = Path.Combine(Current.AppDataPath, name);
            // A solid 60 by 40 PNG; the edit form test recognises the shown photo by this width of
            // 60.
            using (Bitmap bmp = new Bitmap(60, 40))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(file, ImageFormat.Png);
            }
            return file;
        }

        /// <summary>
        /// 上传或看图窗体的调用者, 记下刷新
        /// </summary>
        class Caller : Form, IFereshData
        {
            public bool Refreshed;

            public void Feresh(object sender, IFereshArgs e)
            {
                // OR-assigned, so one refresh with DataChanged leaves it true even if later
                // refreshes report no change.
                Refreshed |= e.DataChanged;
            }
        }

        [Fact]
        public void UploadFileFrmStoresOneFileListRowPerFile()
        {
            NewData();
            string a = TextFile("a.txt", "alpha"), b = TextFile("b.txt", "beta");
            using (Caller caller = new Caller())
            using (UploadFileFrm frm = new UploadFileFrm())
            {
                string said = "";
                // The first and third file boxes get a.txt and b.txt and the second stays empty,
                // so exactly two empfile rows are expected; SAVE uploads and is answered OK, and
                // CANCEL closes the form so that Show returns.
                When(f => f == frm, f =>
                {
                    ((BottomBorderFileBox)f.Controls["bottomBorderFileBox1"]).Value = a;
                    ((BottomBorderFileBox)f.Controls["bottomBorderFileBox3"]).Value = b;
                    CpToolBar bar = (CpToolBar)f.Controls["toolBarUpload"];
                    Answer(DialogResult.OK, t => said += t);
                    bar.SelectButton("SAVE");
                    bar.SelectButton("CANCEL");
                });
                // DataID picks table 40, and UploadParameters becomes the owner value, which the
                // query on empid='E0001' below relies on.
                frm.DataID = 40;
                frm.UploadParameters = "E0001";
                frm.Show(caller);
                Assert.Contains("提示|上传成功", said);
                Assert.True(caller.Refreshed);
            }
            DataTable files = DataGet.Load(40, "empid='E0001'");
            Assert.Equal(2, files.Rows.Count);
            // The second loaded row is expected to be b.txt, the later of the two filled boxes.
            Assert.Equal("b.txt", files.Rows[1]["filename"]);
            Assert.Equal("beta", Encoding.UTF8.GetString((byte[])DataGet.ReadFile(40, (string)files.Rows[1]["id"])));
        }

        [Fact]
        public void ImageViewFormShowsStoredPicturesAndDeletesOne()
        {
            string dir = NewData();
            // Two pictures are stored for E0001; their ids in load order become the viewer's list,
            // and the second is kept to check which one survives the delete.
            DataGet.UploadFile(40, new string[] { Picture("red.png", Color.Red), Picture("blue.png", Color.Blue) }, "E0001");
            ArrayList ids = new ArrayList();
            foreach (DataRow r in DataGet.Load(40).Rows) ids.Add(r["id"]);
            object second = ids[1];
            // The viewer downloads the picture it paints into this per-user Temp folder.
            string temp = Path.Combine(dir, "users", "u1", "Temp");
            string[] downloaded = null;
            using (Caller caller = new Caller())
            using (ImageViewForm frm = new ImageViewForm())
            {
                When(f => f == frm, f =>
                {
                    Panel panel = (Panel)f.Controls["ImagePanel"];
                    // Painting the panel shows the first picture, which downloads it; the folder
                    // is listed at this moment because closing the form empties it again.
                    panel.Refresh();
                    downloaded = Directory.GetFiles(temp);
                    ToolBar bar = Find<ToolBar>(f);
                    // Button 4 is the one the asserts below expect to delete the picture that is
                    // shown.
                    Raise(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[4]));
                    panel.Refresh();
                    f.Close();
                });
                frm.DataID = 40;
                frm.ImageIDList = ids;
                frm.EnableDelete = true;
                frm.Show(caller);
                Assert.True(caller.Refreshed);
            }
            // 显示时下载了第一张; 删除后只剩第二张 (关闭时删去的 UserDataPath + "\\Temp" 要 MONO_IOMAP 才是这个目录)
            Assert.Equal(new string[] { "red.png" }, Array.ConvertAll(downloaded, Path.GetFileName));
            DataTable left = DataGet.Load(40);
            Assert.Equal(1, left.Rows.Count);
            Assert.Equal(second, left.Rows[0]["id"]);

            // 删去一张后显示紧接的一张, 再删就删它; 全删完后按方向键无事
            DataGet.UploadFile(40, new string[] { Picture("green.png", Color.Green), Picture("yellow.png", Color.Yellow) }, "E0001");
            ids = new ArrayList();
            foreach (DataRow r in DataGet.Load(40).Rows) ids.Add(r["id"]);
            Exception keyError = null;
            using (ImageViewForm frm = new ImageViewForm())
            {
                When(f => f == frm, f =>
                {
                    Panel panel = (Panel)f.Controls["ImagePanel"];
                    ToolBar bar = Find<ToolBar>(f);
                    // Three delete clicks against two pictures: the first two delete each picture
                    // in turn, and the third comes when the list is already empty.
                    for (int i = 0; i < 3; i++)
                    {
                        panel.Refresh();
                        Raise(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[4]));
                    }
                    // Record.Exception keeps any exception thrown by the Down key on the empty
                    // viewer, so the test can assert that there was none.
                    keyError = Record.Exception(() => Raise(f, "OnKeyUp", new KeyEventArgs(Keys.Down)));
                    f.Close();
                });
                frm.DataID = 40;
                frm.ImageIDList = ids;
                frm.EnableDelete = true;
                // No caller is given here, so no refresh is tracked.
                frm.Show(null);
            }
            Assert.Equal(0, DataGet.Load(40).Rows.Count);
            Assert.Null(keyError);
        }

        [Fact]
        public void EditFrmShowsAndClearsThePictureUploadsTheFileOnSaveAndDownloadsItAgain()
        {
            string dir = NewData();
            DataGet.UploadFile(2, Picture("photo.png", Color.Green), "E0001");
            bool shown = false;
            string invalid = null;
            When(f => f is EditFrm, f =>
            {
                BottomBorderPictureBox box = Find<BottomBorderPictureBox>(f);
                // The 60-pixel width shows that the picture stored for E0001 was loaded into the
                // box.
                shown = box.Picture != null && box.Picture.Width == 60;
                // Menu item 1 opens a file dialog, which the nested When below catches by its Open
                // button.
                box.BoxMenus.MenuItems[1].PerformClick();
                // 上传不是图片的文件: 提示说出它的文件类型
                When(d => d != f && Find<Button>(d, btn => btn.Text.Replace("&", "") == "Open") != null, d =>
                {
                    // The DropDown-style combo box is the dialog's file name field; a text file is
                    // chosen so that the upload is rejected.
                    Find<ComboBox>(d, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = TextFile("note.txt", "不是图片");
                    Answer(DialogResult.OK, t => invalid = t);
                    Find<Button>(d, btn => btn.Text.Replace("&", "") == "Open").PerformClick();
                });
                // Menu item 0 runs after the rejected upload; the assert below expects E0001 to
                // have no stored file once the form is closed.
                box.BoxMenus.MenuItems[0].PerformClick();
                f.Close();
            });
            EditFrm.ModifyData(null, 2, "职员", DataGet.Load(2, "id='E0001'").Rows[0]);
            Assert.True(shown);
            Assert.Equal("错误|无效的.txt文件", invalid);
            Assert.Null(DataGet.ReadFile(2, "E0001"));

            string doc = TextFile("rule.txt", "规章");
            string said = "";
            When(f => f is EditFrm, f =>
            {
                // 在文件上传框中输入文件路径, 保存
                BottomBorderFileUploadBox box = Find<BottomBorderFileUploadBox>(f);
                // Typing a path into the upload box's text box is enough; the file is read and
                // stored when the sheet is saved.
                Find<TextBox>(box).Text = doc;
                Answer(DialogResult.OK, t => said += t);
                // The handler's toolbar is the one whose buttons include SAVE; the OK answer
                // consumes the success message that is checked below.
                Find<CpToolBar>(f, t => t.IndexOf("SAVE") >= 0).SelectButton("SAVE");
                f.Close();
            });
            EditFrm.ModifyData(null, 41, "文档", DataGet.Load(41).Rows[0]);
            Assert.Contains("提示！|保存成功", said);
            Assert.Equal("规章", Encoding.UTF8.GetString((byte[])DataGet.ReadFile(41, "W0001")));

            // 再打开: 文件框显示存下的文件, 查看把它下载到用户目录的 Temp (再用 explorer.exe 打开, 只在 Windows 上有)
            string value = null;
            When(f => f is EditFrm, f =>
            {
                BottomBorderFileUploadBox box = Find<BottomBorderFileUploadBox>(f);
                value = box.Value;
                // Only Win32Exception is swallowed, so any failure in the download itself still
                // fails the test.
                try { Find<Button>(box, b => b.Name == "btnView").PerformClick(); }
                catch (System.ComponentModel.Win32Exception) { }
                f.Close();
            });
            EditFrm.ModifyData(null, 41, "文档", DataGet.Load(41).Rows[0]);
            // The box's Value is the row key, not the original file name, and the download in Temp
            // is named by that key.
            Assert.Equal("W0001", value);
            Assert.Equal("规章", File.ReadAllText(Path.Combine(dir, "users", "u1", "Temp", "W0001")));
        }

        [Fact]
        public void PrintDesignerSavesATemplateThatOpensAgainAndPreviewsTheGrid()
        {
            NewData();
            // The template is saved to and reopened from the user-defined print directory under a
            // fixed name.
            string file = Path.Combine(PrintPath.UserDefineDirectory, "名单.pmf");
            ArrayList printed = null, ticked = new ArrayList();
            int pages = 0, inked = 0, multiInked = 0, longPages = 0, manyPages = 0;
            string printErrors = null;
            bool singleLine = false;
            Exception noColumnsResized = null;
            using (Form form = new Form())
            {
                CpDataGrid grid = ProjectControlTests.ShowGrid(form);
                When(f => f is DataGridPrintOptionsDialog, f =>
                {
                    // 不打印“工资”与“照片”, 改标题, 另存模板, 打印 (预览要装有打印机, 见 README)
                    CheckedListBox columns = Find<CheckedListBox>(f);
                    // Items 2 and 3 are salary and photo in the schema's column order, so only id
                    // and name stay ticked.
                    columns.SetItemChecked(2, false);
                    columns.SetItemChecked(3, false);
                    Find<TextBox>(f, t => t.Text == "职员").Text = "职员名单";
                    When(d => d != f && Find<Button>(d, btn => btn.Text.Replace("&", "") == "Save") != null, d =>
                    {
                        Find<ComboBox>(d, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        Find<Button>(d, btn => btn.Text.Replace("&", "") == "Save").PerformClick();
                    });
                    // 打印失败时菜单以“提示”框报告, 关掉它; 单行打印之后再按多行打印一次, 以比较墨迹
                    CheckBox single = Find<CheckBox>(f, c => c.Text == "单行显示,省略超长文本");
                    // Matches either the preview or a "提示" message, which the menu uses to report
                    // a failed print.
                    When(p => p is PrintPreviewDialog || p.Text == "提示", p =>
                    {
                        if (p is PrintPreviewDialog)
                        {
                            inked = Preview((PrintPreviewDialog)p, out pages);
                            single.Checked = false;
                            multiInked = Preview((PrintPreviewDialog)p, out pages);
                            // 跨页的长文字之后的行从头打印它自己的文字 (三行都比一页长); 一页放不下的行单行打印时也分页
                            foreach (DataRow r in grid.Table.Rows) r["name"] = new string('长', 6000);
                            printErrors = CloseMessages(() => Preview((PrintPreviewDialog)p, out longPages));
                            // Adds E4 to E99, so together with the three seeded rows the grid has
                            // 99 rows for the single-line run.
                            for (int n = 4; n < 100; n++)
                                grid.Table.Rows.Add("E" + n, "名" + n);
                            single.Checked = true;
                            printErrors += CloseMessages(() => Preview((PrintPreviewDialog)p, out manyPages));
                        }
                        p.Close();
                        // 全不选之后改变窗口大小
                        for (int i = 0; i < columns.Items.Count; i++) columns.SetItemChecked(i, false);
                        noColumnsResized = Record.Exception(() => f.Width += 20);
                    });
                    CpToolBar bar = Find<CpToolBar>(f, t => t.IndexOf("PRINT") >= 0);
                    // SAVE opens the save dialog that the When registered above fills with file.
                    bar.SelectButton("SAVE");
                    // 改动勾选后打开模板: 勾选的正是模板的列
                    columns.SetItemChecked(0, false);
                    columns.SetItemChecked(2, true);
                    When(d => d != f && Find<Button>(d, btn => btn.Text.Replace("&", "") == "Open") != null, d =>
                    {
                        Find<ComboBox>(d, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        Find<Button>(d, btn => btn.Text.Replace("&", "") == "Open").PerformClick();
                    });
                    bar.SelectButton("OPEN");
                    foreach (DataGridPrintColumn c in columns.CheckedItems) ticked.Add(c.HeaderText);
                    single.Checked = true;
                    singleLine = !((DataGridPrintOptionsDialog)f).Options.MultiLine;
                    // PRINT brings up the preview that the handler above measures.
                    bar.SelectButton("PRINT");
                    printed = ProjectControlTests.Headers(((DataGridPrintOptionsDialog)f).Options.PrintColumns);
                });
                // Context menu item 1 opens DataGridPrintOptionsDialog, which starts the handler
                // above.
                grid.ContextMenu.MenuItems[1].PerformClick();
            }
            Assert.Equal(new ArrayList { "工号", "姓名" }, ticked);
            Assert.Equal(new ArrayList { "工号", "姓名" }, printed);
            Assert.True(singleLine);
            Assert.Null(noColumnsResized);
            Assert.Equal(1, pages);
            Assert.True(inked > 100);
            // 行高不同, 墨迹相差无几; 只打第一行的文字时少了约八分之一
            Assert.InRange(inked, multiInked * 95 / 100, multiInked * 105 / 100);
            // CloseMessages returns the text of any messages it closed, so an empty string means
            // that no print error was reported.
            Assert.Equal("", printErrors);
            Assert.True(longPages > 3, longPages.ToString());
            Assert.True(manyPages > 1, manyPages.ToString());
            DataGridPrintOption opened = new DataGridPrintOption();
            opened.PrintName = "职员";
            // The template is read by a new option object, which shows that the title and columns
            // came from the file and not from the open dialog.
            opened.Load(file);
            Assert.Equal("职员名单", opened.Title);
            Assert.Equal(new ArrayList { "工号", "姓名" }, ProjectControlTests.Headers(opened.PrintColumns));
        }

        [Fact]
        public void SettingsAreWrittenAndReadAndDecideTheDeleteQuestionAndTheRefresh()
        {
            NewData();
            try
            {
                ProjectInfo.AlertBeforeDelete = true;
                ProjectInfo.FereshAction = FereshAction.OneByOne;
                ProjectInfo.AllowDataGridMultiDelete = false;
                // The Regist calls write the current values to storage; the next two lines then
                // change them in memory, so ReadSettings has to restore the written values.
                ProjectInfo.RegistAlertBeforeDelete();
                ProjectInfo.RegistFereshAction();
                ProjectInfo.RegistAllowDataGridMultiDelete();
                ProjectInfo.AlertBeforeDelete = false;
                ProjectInfo.FereshAction = FereshAction.Togather;
                ProjectInfo.ReadSettings();
                Assert.True(ProjectInfo.AlertBeforeDelete);
                Assert.Equal(FereshAction.OneByOne, ProjectInfo.FereshAction);

                using (SimpleDataFrm frm = new SimpleDataFrm())
                {
                    frm.CurrTable = 2;
                    frm.Text = "职员";
                    frm.ShowSheet();
                    frm.Show();
                    BarQueryDetail qe = (BarQueryDetail)frm.Controls[0];
                    qe.QueryData(true);
                    // The third row is selected for deletion.
                    qe.DataGrid.CurrentRowIndex = 2;
                    // 删除前提示: 答“否”则不删
                    string asked = "";
                    Answer(DialogResult.No, t => asked += t);
                    qe.DeleteSeletedQueryData();
                    Assert.Contains("提示！|你要删除选中的数据吗？", asked);
                    // All three rows remain because the question was answered No.
                    Assert.Equal(3, DataGet.Load(2).Rows.Count);
                }

                // 读回的刷新方式为逐条刷新: 保存后窗体未关就已刷新调用者
                bool refreshedBeforeClose = false;
                using (Caller caller = new Caller())
                {
                    When(f => f is EditFrm, f =>
                    {
                        EditSheet sheet = ((EditFrm)f).Sheet;
                        // E0009 is a new key, so the save inserts a row.
                        sheet["id"].Value = "E0009";
                        sheet["name"].Value = "赵六";
                        Answer(DialogResult.OK, t => { });
                        Find<CpToolBar>(f, t => t.IndexOf("SAVE") >= 0).SelectButton("SAVE");
                        // This is read before Close: with OneByOne the caller has to be refreshed
                        // by the save itself.
                        refreshedBeforeClose = caller.Refreshed;
                        f.Close();
                    });
                    EditFrm.NewData(caller, 2, "职员");
                }
                Assert.True(refreshedBeforeClose);
            }
            finally
            {
                // The shared static settings are reset in every case, so that later tests see
                // delete prompts on and Togather refresh.
                ProjectInfo.AlertBeforeDelete = true;
                ProjectInfo.FereshAction = FereshAction.Togather;
            }
        }
    }
}
