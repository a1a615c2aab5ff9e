/*
 * Exercises the data layer against a fresh data directory built from the Schema XML. NewData
 * creates that directory through ProjectControlTests.NewData and seeds two departments and three
 * employees. Each test then writes through DataPost, reads through DataGet, and checks either the
 * resulting rows or the error text. Because the schema and connection are shared by the whole
 * process, every test calls NewData first. The class sits in the "Data" collection, so xUnit runs
 * it serially with the other data test classes.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using EVDEFEN.Collection;
using EVDEFEN.Data;
using EVDEFEN.Project;
using Xunit;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 数据目录由环境变量指定、全进程共用一个连接：用到数据的测试类都放进 "Data" 集合，不并行
    /// </summary>
    [Collection("Data")]
    public class DataTests
    {
        /// <summary>
        /// Table 1 is a graded code table. The tests below treat grade '22' as two levels of two
        /// digits each. Table 2 has a series key ('4,E'), a rule-driven dept column and a
        /// file/file-name column pair. Tables 3 and 4 form a link with foreign keys. Case 10 and
        /// commands 20 and 21 are SQL statements addressed by id. Tables 30–32 are the users, menus
        /// and rules tables named on the root element.
        /// </summary>
        const string Schema = @"<schema userTable='users' userIdColumn='id' userNameColumn='name' menuTable='menus' ruleTable='rules'>
  <table id='1' name='dept' caption='部门' key='code' grade='22'>
    <column code='code' caption='编码' type='varchar' len='10' null='NO' keyKind='1'/>
    <column code='name' caption='名称' type='varchar' len='40' keyKind='4'/>
  </table>
  <table id='2' name='emp' caption='职员' key='id' valueKey='dept' fileColumn='photo' fileNameColumn='photoname'>
    <column code='id' caption='工号' type='varchar' len='10' keyKind='1' series='4,E'/>
    <column code='name' caption='姓名' type='nvarchar' len='20' keyKind='4' null='NO'/>
    <column code='dept' caption='部门' type='varchar' len='10' rule='{dept}-##'/>
    <column code='salary' caption='工资' type='money'/>
    <column code='hired' caption='入职' type='datetime'/>
    <column code='photo' caption='照片' type='image' keyKind='6'/>
    <column code='photoname' caption='照片名' type='varchar'/>
  </table>
  <table id='3' name='empskill' key='id'>
    <column code='id' type='int'/><column code='emp' type='varchar'/><column code='skill' type='varchar'/>
    <fk column='emp' parent='emp'/><fk column='skill' parent='skill'/>
  </table>
  <table id='4' name='skill' key='code'><column code='code'/><column code='name' keyKind='4'/></table>
  <case id='10' sql='select id, name, salary from emp where salary &gt;= @min'/>
  <command id='20' sql='update emp set salary = salary + 100'/>
  <command id='21' sql='update emp set dept = @dept'/>
  <table id='30' name='users' key='id'><column code='id'/><column code='name'/><row id='u1' name='用户一'/></table>
  <table id='31' name='menus' key='menukey'>
    <column code='menukey'/><column code='name'/><column code='parentmenukey'/><column code='libname'/><column code='formname'/><column code='userid'/>
  </table>
  <table id='32' name='rules' key='id'>
    <column code='id' type='int'/><column code='tabviewid' type='int'/><column code='field'/><column code='symbol'/><column code='fieldvalue'/><column code='type'/><column code='text'/>
  </table>
</schema>";

        /// <summary>
        /// 每个测试自己的数据目录 (见 ProjectControlTests.NewData) 与示例行
        /// </summary>
        static string NewData()
        {
            string dir = ProjectControlTests.NewData(Schema);
            DataPost.Insert(1, "code,name", "'01','研发'");
            DataPost.Insert(1, "code,name", "'02','销售'");
            // The array overload takes bare values, which it pairs with the column names. Only
            // E0001 gets a hire date, and several filters below depend on that.
            DataPost.Insert(2, new[] { "id", "name", "dept", "salary", "hired" }, new[] { "E0001", "张三", "01", "100", "2024-01-02" });
            DataPost.Insert(2, "id,name,dept,salary", "'E0002','O''Neil','01',200.5");
            DataPost.Insert(2, "id,name,dept,salary", "'E0003','李四','02',300");
            return dir;
        }

        static int Count(DataTable dt) { return dt.Rows.Count; }

        [Fact]
        public void LoadsRowsAndLists()
        {
            NewData();
            DataPost.Insert(4, "code,name", "'s1','C#'");
            DataPost.Insert(3, "id,emp,skill", "1,'E0002','s1'");
            // LoadUserMenus 的库名是 Path.GetFileNameWithoutExtension(程序集名)：EVDEFEN.Tests 成为 EVDEFEN
            DataPost.Insert(31, "menukey,name,parentmenukey,libname,formname,userid", "'m1','文件','','EVDEFEN','DataTests','u1'");
            DataPost.Insert(31, "menukey,name,parentmenukey,libname,formname,userid", "'m2','别人','','EVDEFEN','DataTests','u2'");

            CDataTable all = (CDataTable)DataGet.Load(2);
            // Captions joins the column captions in schema order, RowIDKey is the key column, and
            // the seed gives three rows.
            Assert.Equal(new object[] { 2, "id", "工号,姓名,部门,工资,入职,照片,照片名", 3 }, new object[] { all.ID, all.RowIDKey, all.Captions, Count(all) });
            // The text '2024-01-02' comes back as a DateTime and 200.5 comes back as a decimal, so
            // loading converts values by column type.
            Assert.Equal(new DateTime(2024, 1, 2), all.Rows.Find("E0001")["hired"]);
            Assert.Equal(200.5m, all.Rows.Find("E0002")["salary"]);
            // The overload with true returns zero rows even though three exist.
            Assert.Equal(0, Count(DataGet.Load(2, true)));
            Assert.Equal(2, Count(DataGet.Load(2, Conditions.Items("dept", "01"))));
            // salary > 150 keeps E0002 (200.5) and E0003 (300). The '%like%' item on 'Ne' then
            // keeps only O'Neil. The null entry in the array does not break the filter.
            Assert.Equal(1, Count(DataGet.Load(2, new object[] { Conditions.Item("salary", "money", ">", 150), null, Conditions.Item("name", "varchar", "%like%", "Ne") })));
            // The range operator "-" takes a low and a high bound. Salary 100–250 matches E0001
            // (100) and E0002 (200.5). The hire range with an empty low bound, up to 2024-01-02,
            // matches only E0001, the one row with a date. A count of 1 therefore also shows the
            // bounds are inclusive.
            Assert.Equal(1, Count(DataGet.Load(2, new object[] { new[] { "salary", "money", "-", "100", "250" }, new[] { "hired", "datetime", "-", "", "2024-01-02" } })));
            Assert.Equal(1, Count(DataGet.Load(2, "salary > 250")));
            // LoadByValue filters on the table's valueKey column (dept): '01' matches two rows,
            // and an unused value matches none.
            Assert.Equal(2, Count(DataGet.LoadByValue(2, "01")));
            Assert.Equal(0, Count(DataGet.LoadByValue(2, "-1")));
            // Case 10 runs with parameter min = 150, which matches the two salaries above it.
            Assert.Equal(2, Count(DataGet.LoadByCase(10, new object[] { new object[] { "min", 150 } })));
            // The search goes from skill s1 through link table 3 to the employee it references.
            Assert.Equal("O'Neil", DataGet.LoadByAssociate(2, 3, 4, "s1").Rows[0]["name"]);
            Assert.Equal("张三", DataGet.LoadByAssociate(2, "name", "id", "E0001").Rows[0]["name"]);
            // Of the two dept-01 rows, the result leaves out E0001, which gives one row.
            Assert.Equal(1, Count(DataGet.LoadAfterDelete(2, "E0001", 2, "01")));

            ArrayList depts = DataGet.LoadList(1);
            // Text holds the name and Value holds the code of each dept row.
            Assert.Equal("研发|01", ((ArrayItem)depts[0]).Text + "|" + ((ArrayItem)depts[0]).Value);
            // The value argument filters by dept '02', and the item's ToString gives the employee
            // name.
            Assert.Equal("李四", DataGet.LoadList(2, "02")[0].ToString());
            Assert.Single(DataGet.LoadListByCase(1, "code like '02%'"));
            Assert.Equal("销售", DataGet.LoadListByStringObject("de=dept;dl=code,name;po=code='02'")[0].ToString());
            Assert.Equal("m1", Assert.IsType<TComponentBase.UserMenu>(Assert.Single(DataGet.LoadUserMenus(this))).MenuKey);
        }

        [Fact]
        public void InsertsUpdatesDeletesAndRollsBack()
        {
            NewData();
            DataPost.Update(2, "salary=1000", "id='E0001'");
            // 窗体送来的日期文本存为一种格式: 日期条件找到它, 如同找到示例行
            DataPost.Update(2, "hired='2024.05.15 00:00:00'", "id='E0002'");
            // E0001 (2024-01-02) and E0002 (stored from the dotted form) both fall on or before
            // 2024-05-31, which gives 2.
            Assert.Equal(2, Count(DataGet.Load(2, Conditions.Item("hired", "datetime", "<=", "2024-05-31"))));
            DataPost.Delete(2, "E0003");
            // Command 20 adds 100 to every salary: 1000 becomes 1100 and 200.5 becomes 300.5.
            // E0003 was already deleted.
            DataPost.Excute(20);
            // Command 21 takes @dept = '09' and is limited to E0002 by the condition.
            DataPost.Update(21, new object[] { new object[] { "dept", "09" } }, Conditions.Items("id", "E0002"));
            DataTable emp = DataGet.Load(2);
            Assert.Equal("1100|300.5|09", emp.Rows.Find("E0001")["salary"] + "|" + emp.Rows.Find("E0002")["salary"] + "|" + emp.Rows.Find("E0002")["dept"]);
            Assert.Null(emp.Rows.Find("E0003"));

            var collect = new TComponentBase.DataCollectClass();
            // No id is set on this insert. The assertions show Save fills it from the series as
            // E0003, the next after the highest remaining id E0002, and writes it back to
            // KeyValue.
            var row = new TComponentBase.DataObjectClass(2, TComponentBase.DataAction.Insert);
            row["name"] = "王五";
            row["hired"] = new DateTime(2025, 3, 4);
            collect.Add(row);
            DataPost.Save(collect);
            Assert.Equal("E0003", row.KeyValue);
            Assert.Equal(new DateTime(2025, 3, 4), DataGet.Load(2).Rows.Find("E0003")["hired"]);

            // 调用方的事务：事务内的新增与按命令更新随回滚一起撤销
            TComponentBase.BussinessBase bus = Current.Bussiness;
            bus.Base.BeginTrans();
            // The trailing true joins this insert to the transaction opened by BeginTrans.
            DataPost.Insert(1, "code,name", "'03','财务'", true);
            DataPost.UpdateInTrans(21, new object[] { new object[] { "dept", "03" } });
            // The uncommitted change is already visible to reads made inside the transaction.
            Assert.True(DataGet.Exist(2, "dept='03'"));
            // RollBack comes before EndTrans, and the checks after it confirm both changes are
            // gone.
            bus.Base.RollBack();
            bus.Base.EndTrans();
            Assert.False(DataGet.Exist(1, "code='03'"));
            Assert.False(DataGet.Exist(2, "dept='03'"));

            // Save 自己的事务：第二条失败（姓名不能为空）时第一条也撤销
            collect = new TComponentBase.DataCollectClass();
            row = new TComponentBase.DataObjectClass(2, TComponentBase.DataAction.Insert);
            row["name"] = "赵六";
            collect.Add(row);
            // This second row has no name, which breaks the null='NO' rule on emp.name.
            collect.Add(new TComponentBase.DataObjectClass(2, TComponentBase.DataAction.Insert));
            Exception ex = Assert.Throws<Exception>(() => DataPost.Save(collect));
            // The message starts with the action and then the column rule. StartsWith lets further
            // lines follow.
            Assert.StartsWith("执行命令\n{name}不能为空\n", CErr.Message(ex));
            Assert.False(DataGet.Exist(2, "name='赵六'"));
        }

        [Fact]
        public void GeneratesCodesAndChecksExistence()
        {
            NewData();
            // E0004 is the next id after E0003 with prefix E and four digits. The next call
            // returns E0005 with no insert in between, so the series moves on between calls.
            Assert.Equal("E0004", DataGet.GetSeriesID(2, "id"));
            Assert.Equal("E0005", DataGet.GetID(2, "id", "", ""));
            Assert.Equal("22", DataGet.GradeCodeText(1));
            Assert.Equal("", DataGet.GradeCodeText(2));
            // The next top-level code after 01 and 02 is 03.
            Assert.Equal("03", DataGet.GetID(1, "code", "", ""));
            DataPost.Insert(1, "code,name", "'0101','前端'");
            // With parent 01 and child 0101 present, the next child is 0102.
            Assert.Equal("0102", DataGet.GetID(1, "code", "", "01"));
            DataPost.Insert(2, "id,name,dept", "'E0009','钱七','01-07'");
            // Rule '{dept}-##' is filled from the field values '{dept:01}'. The highest existing
            // match is 01-07, so the next code is 01-08.
            Assert.Equal("01-08", DataGet.GetID(2, "dept", "{dept:01}", ""));
            // 0101 is already at the second and last level of grade '22', so a child of it
            // overflows.
            Assert.Equal("编码级次超出规则{code}", Assert.Throws<Exception>(() => DataGet.GetID(1, "code", "", "0101")).Message);
            Assert.True(DataGet.Exist(2, "name='O''Neil'"));
            Assert.False(DataGet.Exist(2, "name='nobody'"));
        }

        [Fact]
        public void StoresAndReadsBackFiles()
        {
            string dir = NewData();
            string src = Path.Combine(dir, "photo.png");
            File.WriteAllBytes(src, new byte[] { 1, 2, 3 });
            // The bytes go into the photo column, and the file name into photoname.
            DataGet.UploadFile(2, src, "E0001");
            Assert.Equal(new byte[] { 1, 2, 3 }, DataGet.ReadFile(2, "E0001"));
            string path = DataGet.DownLoadFile(2, "E0001");
            // The download is written under the user's Temp folder with the stored file name.
            Assert.Equal(Path.Combine(dir, "users", "u1", "Temp", "photo.png"), path);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
            // A string passed to WriteFile is read back as its UTF-8 bytes.
            DataGet.WriteFile(2, "备注", "E0002");
            Assert.Equal("备注", Encoding.UTF8.GetString((byte[])DataGet.ReadFile(2, "E0002")));
            // A row with no stored file gives null from ReadFile and an empty path from
            // DownLoadFile.
            Assert.Null(DataGet.ReadFile(2, "E0003"));
            Assert.Equal("", DataGet.DownLoadFile(2, "E0003"));
            // dept declares no fileColumn, so reading a file from it fails with this message.
            Assert.Equal("读取文件\n数据对象dept没有文件列", CErr.Message(Assert.Throws<Exception>(() => DataGet.ReadFile(1, "01"))));
        }

        [Fact]
        public void CurrentGivesUserPathsAndConnection()
        {
            string dir = NewData();
            // GetUserInfo looks up the current user in the users table named by the schema, here
            // u1.
            Current.GetUserInfo();
            Assert.Equal("u1|用户一", Current.Param.UserID + "|" + Current.Param.UserName);
            Assert.Equal(dir, Current.AppDataPath);
            Assert.Equal(Path.Combine(dir, "users", "u1"), Current.UserDataPath);
            Assert.True(Directory.Exists(Current.UserDataPath));
            // Loads must work both with the connection kept open and without it.
            Current.KeepDBConnection = true;
            Assert.Equal(3, DataGet.Load(2).Rows.Count);
            Current.KeepDBConnection = false;
            Assert.False(Current.KeepDBConnection);
            Assert.Equal(3, DataGet.Load(2).Rows.Count);

            // The user id comes from EVDEFEN_USER. An id missing from the users table makes
            // GetUserInfo throw.
            Environment.SetEnvironmentVariable("EVDEFEN_USER", "ghost");
            Assert.Equal("用户ghost不存在", Assert.Throws<Exception>(() => Current.GetUserInfo()).Message);
            // Init casts its argument to a business object, so a string gives
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => Current.Init("not a business object"));
        }

        [Fact]
        public void MistakesGiveTheCodesErrors()
        {
            NewData();
            Exception ex = Assert.Throws<Exception>(() => DataPost.Insert(99, "code", "'x'"));
            Assert.Equal("执行命令\n未知数据对象99", CErr.Message(ex));
            // FirstMessage drops the outer action line and keeps only the first cause.
            Assert.Equal("未知数据对象99", CErr.FirstMessage(ex));
            Assert.StartsWith("执行命令\n违反唯一约束{id}\n", CErr.Message(Assert.Throws<Exception>(() => DataPost.Insert(2, "id,name", "'E0001','重复'"))));
            // An update with an empty condition is refused, not applied to every row.
            Assert.Equal("执行命令\n没有修改条件", CErr.Message(Assert.Throws<Exception>(() => DataPost.Update(2, "salary=0", ""))));
            Assert.Equal("未指定菜单所在窗体", Assert.Throws<Exception>(() => DataGet.LoadUserMenus(null)).Message);
            Assert.Equal("未知字段{nosuch}", Assert.Throws<Exception>(() => DataGet.Load(2, Conditions.Items("nosuch", "1"))).Message);
            // This rule row limits table 2's dept to values in '01' and gives the message text
            // that is shown when the rule is broken.
            DataPost.Insert(32, "id,tabviewid,field,symbol,fieldvalue,type,text", "1,2,'dept','in','01','select','只能看研发'");
            // Type.Missing leaves the condition unset. The dept value 01 passes the rule, and all
            // three rows load.
            Assert.Equal(3, DataGet.Load(2, Type.Missing, "{dept:01}").Rows.Count);
            Assert.Equal("{dept}超出权限范围:只能看研发", Assert.Throws<Exception>(() => DataGet.Load(2, Type.Missing, "{dept:02}")).Message);
        }
    }
}
