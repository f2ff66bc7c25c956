/*
 * Runs the data layer against throwaway encrypted SQLite databases kept in a per-instance temp
 * folder. Each test registers a new database file through Common.GetIntTag, fills it with SQL, and
 * then reads results back through the same slot with Common, DBService, NormalFunction or
 * SqLiteDBHelper. Failure paths are observed through Dialogs, which records every modal box the
 * code under test raises. The constructor resets TestEnv and creates the folder. Dispose puts back
 * the Common and NormalFunction statics the tests change, deletes any config.sys written to
 * TestEnv.Dir, and removes the folder, so each test (xUnit builds a new instance per test) starts
 * from the same shared state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NorlaLin;
using NorlaLin.DBHelper;
using NorlaLin.DataProcess;
using NorlaLin.PublicTools;
using Xunit;

namespace APP.Tests
{
    /// <summary>数据层，用测试自建的临时加密库</summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// The Guid in N format gives every test instance its own folder, so database files from
        /// separate tests or runs do not collide.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "norlalin-data-" + Guid.NewGuid().ToString("N"));

        public DataTests()
        {
            TestEnv.Reset(false);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // These are the statics that GetParams_reads_digits_and_settings,
            // Gcbl_string_per_unit_or_combined and ZyName_follows_zyid read or overwrite; setting
            // them here gives the next test two digits for price, sum and amount, jjfs "0", zyid 0
            // and the dczc flag off.
            Common.m_intPriceDigits = Common.m_intSumDigits = Common.m_intAmountDigits = 2;
            Common.m_strJjfs = "0";
            Common.zyid = 0;
            NormalFunction.m_blnDczc = false;
            // File.Delete does not throw for a missing file, so tests that never wrote config.sys
            // also pass through here; removing it keeps one test's engine choice from reaching the
            // next.
            File.Delete(Path.Combine(TestEnv.Dir, "config.sys"));
            Directory.Delete(dir, true);
        }

        /// <summary>新建一个加密库（经 Common.GetIntTag 登记槽位）并执行 sql，返回槽位</summary>
        private byte NewDb(params string[] sql)
        {
            // The file is named after the current Common.bytDbIndex inside this instance's own
            // folder, and the slot GetIntTag returns is cast to byte because every Common helper
            // takes the slot as a byte.
            byte db = (byte)Common.GetIntTag(Path.Combine(dir, "db" + Common.bytDbIndex + ".db"));
            // The array helper returns 1 on success and 0 on failure (see
            // A_failing_statement_rolls_back_the_whole_array), so a broken setup statement stops
            // the test here and not at a later assertion.
            Assert.Equal(1, Common.m_lngEditDataBySQLArr(db, sql));
            return db;
        }

        /// <summary>执行 action 并关掉模态框，返回各框的“标题|正文”</summary>
        public static List<string> Dialogs(Action action)
        {
            var texts = new List<string>();
            // The body comes by reflection from the private msgbox_text field; on a form type
            // without that field GetField gives null, the ?. yields null, and the entry is just
            // "title|".
            Ui.WithDialogs(action, f => { texts.Add(f.Text + "|" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f)); return false; });
            return texts;
        }

        private static string[] Col(byte db, string sql)
        {
            DataTable dt;
            // The helper's return value is ignored, so Col only suits queries that are expected to
            // succeed; it keeps the first column of each row, as text.
            Common.m_lngGetDataBySQL(db, sql, out dt);
            return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        [Fact]
        public void Common_sql_helpers_read_and_write_a_new_encrypted_database()
        {
            byte db = NewDb("create table t (id integer primary key, mc text, data blob)", "insert into t (id, mc) values (1, 'a')", "insert into t (id, mc) values (2, 'b')");
            // A plain SQLite file begins with the header "SQLite format 3" followed by a zero
            // byte, so differing first 15 bytes show that the file on disk is not stored as plain
            // SQLite.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(File.ReadAllBytes(Common.strDBPath[db]), 0, 15));
            Assert.Equal(new[] { "a", "b" }, Col(db, "select mc from t order by id"));
            // The largest id is 2, so the next id is "3", returned as a string.
            Assert.Equal("3", Common.m_strNewID("id", "t", db));
            Assert.Equal("b", Common.m_getsqlblz("select mc from t where id = 2", db));
            // The ? is bound to the byte array by position; 1 is expected here, against -1 when no
            // row matches (Binary_write_that_changes_no_row_returns_minus_one).
            Assert.Equal(1, Common.m_lngEditDataBySqlBinary(db, new byte[] { 0, 1, 255 }, "update t set data = ? where id = 1"));
            DataTable dt;
            Common.m_lngGetDataBySQL(db, "select data from t where id = 1", out dt);
            // The values 0, 1 and 255 check that a zero byte and the top byte value come back
            // unchanged.
            Assert.Equal(new byte[] { 0, 1, 255 }, (byte[])dt.Rows[0][0]);
            // 改过的 DataTable 写回它的表（表名由调用者给出）：改一行、加一行
            Common.m_lngGetDataBySQL(db, "select * from t", out dt);
            dt.TableName = "t";
            dt.Rows[1]["mc"] = "c";
            dt.Rows.Add(3, "d", null);
            // One changed row plus one added row gives the expected count of 2.
            Assert.Equal(2, Common.m_lngEditDataByDataTable(db, dt));
            Assert.True(Common.m_blnDeleteRecord("id", "1", "t", db));
            // With id 1 deleted, rows 2 (now "c") and 3 ("d") remain.
            Assert.Equal(new[] { "c", "d" }, Col(db, "select mc from t order by id"));
        }

        /// <summary>最大值加一：没有行时为 1；带条件时只看条件选出的行</summary>
        [Theory]
        [InlineData("grp = 'x'", "1")]
        [InlineData("grp = 'a'", "8")]
        [InlineData(null, "42")]
        public void NewID_is_max_plus_one_within_the_condition(string where, string expected)
        {
            byte db = NewDb("create table t (id int, grp text)", "insert into t values (7, 'a')", "insert into t values (41, 'b')");
            // Worked through the rows (7,'a') and (41,'b'): grp 'x' selects nothing, giving 1; grp
            // 'a' gives 7+1 = 8; with no condition, 41+1 = 42.
            Assert.Equal(expected, where == null ? Common.m_strNewID("id", "t", db) : Common.m_strNewID("id", "t", db, where));
        }

        /// <summary>值里有单引号也删对应的行；同一路径再登记得到同一槽位</summary>
        [Fact]
        public void DeleteRecord_takes_a_quote_and_GetIntTag_reuses_the_slot()
        {
            // 'O''Brien' is SQL's escape for one quote, so the stored value is O'Brien.
            byte db = NewDb("create table t (mc text)", "insert into t values ('O''Brien')", "insert into t values ('x')");
            int next = Common.bytDbIndex;
            Assert.Equal(db, Common.GetIntTag(Common.strDBPath[db]));
            Assert.Equal(next, Common.bytDbIndex);
            // The value is passed with its raw quote, so the helper has to handle the quoting
            // itself to delete the row.
            Assert.True(Common.m_blnDeleteRecord("mc", "O'Brien", "t", db));
            Assert.Equal(new[] { "x" }, Col(db, "select mc from t"));
        }

        /// <summary>DoExcuteArr 是一个事务：一条失败则前面的也回滚，并弹出错误框</summary>
        [Fact]
        public void A_failing_statement_rolls_back_the_whole_array()
        {
            byte db = NewDb("create table t (id int)");
            long r = -1;
            // The second statement names a table that does not exist; r starts at -1, so a 0
            // proves that the helper returned it.
            var seen = Dialogs(() => r = Common.m_lngEditDataBySQLArr(db, new[] { "insert into t values (1)", "insert into nosuch values (2)" }));
            Assert.Equal(0, r);
            Assert.Contains(seen, s => s.Contains("Logerror.txt") && s.Contains("nosuch"));
            // A count of 0 shows that the first insert, which succeeded, was undone as well.
            Assert.Equal(new[] { "0" }, Col(db, "select count(*) from t"));
        }

        /// <summary>出错时返回 0 并弹框：槽位为空时说配置为空，语句出错时给出语句</summary>
        [Theory]
        [InlineData(true, "数据库连接文件配置为空")]
        [InlineData(false, "执行语句是")]
        public void Sql_helpers_return_zero_and_show_why(bool emptySlot, string message)
        {
            // Slot 250 serves as one with no database path registered; the other case has a real
            // database whose table lacks the column nosuch, so both queries fail on the statement.
            byte db = emptySlot ? (byte)250 : NewDb("create table t (id int)");
            long r = -1;
            string s = "x";
            // Adding the two return values means the sum is 0 only when both helpers fail; s
            // starts as "x" to prove that the string helper clears it on failure.
            var seen = Dialogs(() => r = Common.m_lngGetDataBySQL(db, "select nosuch from t", out DataTable dt) + Common.m_lngGetStringBySQL(db, "select nosuch from t", out s));
            Assert.Equal(0, r);
            Assert.Equal("", s);
            // Exactly two boxes carry the message, one for each helper.
            Assert.Equal(2, seen.Count(x => x.Contains(message)));
        }

        /// <summary>m_blnReLoadDBConfig：按 config.sys 选 SQLite 与连接串；没有它时用默认串</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReLoadDBConfig_reads_config_sys_or_takes_the_defaults(bool withConfig)
        {
            byte db = NewDb("create table t (id int)", "insert into t values (5)");
            string conn = Conn(db);
            if (withConfig)
            {
                // The SQLITE section is written with Use=1 and each part of the connection string
                // on its own line, with the key spelled DataSource; GetDBConnDesc is then expected
                // to rebuild exactly the string from Conn.
                File.WriteAllText(Path.Combine(TestEnv.Dir, "config.sys"), "[SQLITE.bytProject]\nUse=1\n" + conn.Replace(";", "\n").Replace("Data Source", "DataSource"));
            }
            // The two private statics are set back to -1 and null before and after the test, so
            // this DBService reads config.sys anew and the next test does not see the result.
            Action forget = () => { typeof(DBService).GetField("s_intIsCheckedCfg", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1); DBService.strbytSqlite2 = null; };
            forget();
            var svc = new DBService { m_blnReLoadDBConfig = true };
            // Without config.sys the expected description is the default string, including its
            // leading space.
            Assert.Equal(withConfig ? conn : " Data Source=D:\\mydb.db;Version=3;", Ui.Call(svc, "GetDBConnDesc"));
            Assert.IsType<SqLiteDBHelper>(Ui.Call(svc, "GetDataServ"));
            if (withConfig)
            {
                var dt = new DataTable();
                Assert.Equal(1, svc.DoGetDataTable("select id from t", ref dt));
                Assert.Equal(5, Convert.ToInt32(dt.Rows[0][0]));
                // The query returns the 5 inserted above, and afterwards the reload flag is false.
                Assert.False(svc.m_blnReLoadDBConfig);
            }
            forget();
        }

        /// <summary>t_setting：按 setid 取值；日志等级缓存到 blnRefresh，非数字为 0，空 id 读 0001</summary>
        [Fact]
        public void Settings_come_from_t_setting()
        {
            byte db = NewDb("create table t_setting (setid text, setvalue text)", "insert into t_setting values ('0001', '3')", "insert into t_setting values ('0002', 'abc')");
            var svc = new DBService { m_strDBPath = Common.strDBPath[db] };
            Assert.Equal("abc", svc.m_strGetSysSettingValue("0002"));
            Assert.Equal("", svc.m_strGetSysSettingValue("nosuch"));
            // The null id reads setid 0001, giving 3.
            Assert.Equal(3, svc.m_intCheckLogFileSetting(null, true));
            Common.m_lngEditDataBySQL(db, "update t_setting set setvalue = '5' where setid = '0001'");
            // The order matters: after the update to 5, a call with false still returns 3, and
            // only the next call, with true, reads 5.
            Assert.Equal(3, svc.m_intCheckLogFileSetting("0001", false));
            Assert.Equal(5, svc.m_intCheckLogFileSetting("0001", true));
            Assert.Equal(5, LogText.m_IntLogFileSetting);
            // 'abc' is not a number, so the level is 0.
            Assert.Equal(0, svc.m_intCheckLogFileSetting("0002", true));
        }

        /// <summary>lngGenerateID：最大值加一，左补零到指定长度，更长的不截断</summary>
        [Theory]
        [InlineData(null, 6, "000001")]
        [InlineData("41", 6, "000042")]
        [InlineData("1234567", 4, "1234568")]
        public void GenerateID_pads_with_zeros(string max, int length, string expected)
        {
            // "select 1" keeps the setup array non-empty while inserting no row, so the table has
            // no maximum.
            byte db = NewDb("create table t (id int)", max == null ? "select 1" : "insert into t values (" + max + ")");
            string id;
            Assert.Equal(1, new DBService { m_strDBPath = Common.strDBPath[db] }.lngGenerateID(length, "id", "t", out id));
            // Worked cases: no row gives 1, padded to 000001; 41 gives 42, padded to 000042;
            // 1234567 gives 1234568, which is longer than 4 and is kept whole.
            Assert.Equal(expected, id);
        }

        /// <summary>SqLiteDBHelper 把 '?' 依次换成 @1、@2…（参数按位置绑定，见上面的 t_setting 与二进制写入）</summary>
        [Fact]
        public void Question_marks_become_numbered_parameters()
        {
            Assert.Equal("update t set a=@1,b=@2 where c=@3", Ui.Call(new SqLiteDBHelper(), "strGetSQLServerSQLPara", "update t set a=?,b=? where c=?"));
        }

        /// <summary>工程参数：本单位工程的小数位（空值不改），计价方式与导出主材</summary>
        [Fact]
        public void GetParams_reads_digits_and_settings()
        {
            byte db = NewDb("create table cost_tj_gcxx (xmid text, gcid text, b1 text, nr text)", "create table cost_tj_set (code text, nr text)",
                "insert into cost_tj_gcxx values ('x1', 'g1', 'xsw1', '3'), ('x1', 'g1', 'xsw2', '4'), ('x1', 'g1', 'xsw3', ''), ('x1', 'g2', 'xsw3', '5')",
                "insert into cost_tj_set values ('jjfs', '1'), ('dczc', '是')");
            // For x1/g1, xsw1 = 3 and xsw2 = 4 set price and sum digits; xsw3 is empty, so amount
            // digits keep the 2 set earlier; the 5 belongs to unit g2 and must not be used.
            NormalFunction.m_mthGetParams(db, "x1", "g1");
            Assert.Equal(new[] { 3, 4, 2 }, new[] { Common.m_intPriceDigits, Common.m_intSumDigits, Common.m_intAmountDigits });
            Assert.Equal("1", Common.m_strJjfs);
            // The dczc value '是' turns m_blnDczc on.
            Assert.True(NormalFunction.m_blnDczc);
        }

        /// <summary>变量串：gcid "0" 合计所列项目（先按合计位数舍入）；其它 gcid 取该单位工程；无行时只有表头</summary>
        [Theory]
        [InlineData("0", "|xmid=x1|gcid=0|a=3.57|b=1|")]
        [InlineData("g1", "|xmid=x1|gcid=g1|a=1.234|b=1|")]
        [InlineData("g9", "|xmid=x1|gcid=g9|")]
        public void Gcbl_string_per_unit_or_combined(string gcid, string expected)
        {
            byte db = NewDb("create table cost_tj_gcbl (xmid text, gcid text, code text, nr real, sortid int)",
                "insert into cost_tj_gcbl values ('x1', 'g1', 'A', 1.234, 1), ('x1', 'g1', 'b', 1, 2), ('x2', 'g2', 'A', 2.341, 1), ('x3', 'g3', 'A', 100, 1)");
            // With gcid "0" the rows of x1 and x2 are combined and x3 is left out: code A is 1.234
            // + 2.341; the expected a=3.57 equals 1.23 + 2.34 (each rounded to two sum digits
            // first), not the rounded total of 3.575. Codes appear in lower case.
            NormalFunction.m_mthGetGcbl(new[] { "x1", "x2" }, gcid, db);
            // The string always begins with the slot as dbindex; unit g9 has no rows, so only xmid
            // and gcid follow.
            Assert.Equal("|dbindex=" + db + expected, NormalFunction.m_strGCBL);
        }

        /// <summary>未计价材料（cjlb 2/5、市场价 0）：最多列 20 项，更多时加“……”</summary>
        [Theory]
        [InlineData(0)]
        [InlineData(3)]
        [InlineData(21)]
        public void Unpriced_materials_list_at_most_20(int count)
        {
            // Row i is cjlb 5 when odd and 2 when even, with market price 0; the three extra rows
            // below are excluded by kind 1, a nonzero price and unit g2.
            var sql = Enumerable.Range(1, count).Select(i => "insert into cost_tj_hlb values ('x1', 'g1', '" + (i % 2 == 0 ? "2" : "5") + "', 0, " + i + ", 'm" + i + "')").ToList();
            sql.Insert(0, "create table cost_tj_hlb (xmid text, gcid text, cjlb text, scdj real, cjid int, mc text)");
            sql.Add("insert into cost_tj_hlb values ('x1', 'g1', '1', 0, 0, 'other kind'), ('x1', 'g1', '2', 5, 0, 'priced'), ('x1', 'g2', '2', 0, 0, 'other unit')");
            string names = string.Join("、", Enumerable.Range(1, Math.Min(count, 20)).Select(i => "m" + i));
            // For 21 the heading still counts 21, but only m1 to m20 are named, followed by the
            // ellipsis line.
            string expected = count == 0 ? "" : "<b>请注意，检测到有如下" + count + "项材料市场价为0：</b><br>" + names + (count > 20 ? "<br>……" : "");
            Assert.Equal(expected, NormalFunction.m_strGetUnpriceMaterial(NewDb(sql.ToArray()), "x1", "g1"));
        }

        /// <summary>frmWizardData 的固定路径在这里是当前目录下名为 D:\norlalin\norlalin\Wizard.db 的文件：没有时新建空库（出错框、0）</summary>
        [Fact]
        public void WizardData_reads_its_fixed_path()
        {
            string cwd = Environment.CurrentDirectory;
            // The working directory moves into dir so the file frmWizardData creates falls inside
            // the folder Dispose deletes; finally restores it even when an assertion fails.
            Environment.CurrentDirectory = dir;
            try
            {
                long r = -1;
                DataTable dt = null;
                var seen = Dialogs(() => r = new frmWizardData().m_lngGetTestData("select mc from w", out dt));
                Assert.Equal(0, r);
                Assert.Contains(seen, s => s.Contains("no such table: w"));
                Assert.Equal(new[] { @"D:\norlalin\norlalin\Wizard.db" }, Directory.GetFiles(dir).Select(f => f.Substring(dir.Length + 1)));
                // Common writes to the same relative path, so the table created here is what the
                // second frmWizardData query reads.
                Common.m_lngEditDataBySQLArr((byte)Common.GetIntTag(@"D:\norlalin\norlalin\Wizard.db"), new[] { "create table w (mc text)", "insert into w values ('向导')" });
                Assert.Equal(1, new frmWizardData().m_lngGetTestData("select mc from w", out dt));
                Assert.Equal("向导", dt.Rows[0]["mc"]);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        private static string Conn(byte db)
        {
            // The same string is expected back from GetDBConnDesc after being written into
            // config.sys, so its key order and trailing semicolon matter.
            return "Data Source=" + Common.strDBPath[db] + ";Version=3;Password=DB_PASSWORD_PLACEHOLDER;";
        }

        /// <summary>SqLiteDBHelper 返回的 DataReader 能读出行（连接随读取器关闭）</summary>
        [Fact]
        public void DataReader_of_the_SQLite_helper_reads_its_rows()
        {
            byte db = NewDb("create table t (mc text)", "insert into t values ('a')", "insert into t values ('b')");
            IDataReader rdr = null;
            Assert.Equal(1, new SqLiteDBHelper().lngGetDataReader("select mc from t order by mc", Conn(db), ref rdr));
            var names = new List<string>();
            while (rdr.Read())
            {
                names.Add(rdr.GetString(0));
            }
            rdr.Close();
            Assert.Equal(new[] { "a", "b" }, names);
        }

        /// <summary>列名不能作 XML 属性名时 lngGetXMLDataTable 返回 0，不报成功</summary>
        [Fact]
        public void XML_table_that_cannot_convert_returns_zero()
        {
            byte db = NewDb("create table t (id int)");
            string xml = "x";
            int rows = -1;
            var helper = new SqLiteDBHelper();
            Assert.Equal(1, helper.lngGetXMLDataTable("select 1 as id", Conn(db), ref xml, ref rows));
            Assert.Equal("<Data><Row id=\"1\" /></Data>", xml);
            // The alias "a b" contains a space, which an XML attribute name cannot hold, so the
            // conversion has to report 0.
            Assert.Equal(0, helper.lngGetXMLDataTable("select 1 as [a b]", Conn(db), ref xml, ref rows));
        }

        /// <summary>DataTable 写回失败（主键重复）时记录并弹出错误框，返回 0</summary>
        [Fact]
        public void A_failing_DataTable_write_shows_the_error()
        {
            byte db = NewDb("create table t (id integer primary key, mc text)", "insert into t values (1, 'a')");
            DataTable dt;
            Common.m_lngGetDataBySQL(db, "select * from t", out dt);
            dt.TableName = "t";
            // A second row with id 1 breaks the primary key, so the write back fails with a
            // constraint error.
            dt.Rows.Add(1, "b");
            long r = -1;
            var seen = Dialogs(() => r = Common.m_lngEditDataByDataTable(db, dt));
            Assert.Equal(0, r);
            Assert.Contains(seen, s => s.Contains("Logerror.txt") && s.Contains("constraint"));
        }

        /// <summary>config.sys 选了 SQL Server 时 CreateDatabaseParameter 造 SqlParameter</summary>
        [Fact]
        public void Parameters_follow_the_configured_engine()
        {
            // Only the section header and Use=1 are written; the test only builds parameters and
            // opens no connection.
            File.WriteAllText(Path.Combine(TestEnv.Dir, "config.sys"), "[SQL_SERVER.bytProject]\nUse=1\n");
            IDataParameter[] arr;
            new DBService { m_blnReLoadDBConfig = true }.CreateDatabaseParameter(2, out arr);
            Assert.All(arr, x => Assert.IsType<System.Data.SqlClient.SqlParameter>(x));
        }

        /// <summary>二进制写入没有改到一行时返回 -1（不报成功）</summary>
        [Fact]
        public void Binary_write_that_changes_no_row_returns_minus_one()
        {
            byte db = NewDb("create table t (id integer primary key, data blob)");
            long r = 0;
            // The table is empty, so no row has id 5; r starts at 0 so the -1 is the helper's own
            // result, and Dialogs only dismisses any box it raises.
            Dialogs(() => r = Common.m_lngEditDataBySqlBinary(db, new byte[] { 1 }, "update t set data = ? where id = 5"));
            Assert.Equal(-1, r);
        }

        /// <summary>专业名称：0–4 各有名称，其它值同 0</summary>
        [Theory]
        [InlineData(4, "园林")]
        [InlineData(9, "建筑")]
        public void ZyName_follows_zyid(int zyid, string name)
        {
            Common.zyid = zyid;
            Assert.Equal(name, new SetUserData().getZyName());
        }
    }
}
