/*
 * Chooses, for each logical database (config, project or quota), whether to talk to SQLite, SQL
 * Server or OleDb, builds the matching connection string, and hands every query or command to an
 * IDataService helper along with that string. m_bytCurrentDatabase_Selector makes the choice: it
 * reads "Use" flags from the secured config once per instance, and otherwise falls back to the
 * instance selector or to the static default of SQLite. GetDBConnDesc and GetDataServ only run
 * when m_blnReLoadDBConfig is true. Before the first data call a caller must therefore set
 * m_strDBPath, assign ds, or choose a database and set that flag. Connection strings read from
 * config are cached in static fields that all instances share, while the flag reads are cached per
 * instance. The helpers built on top of this create new IDs from MAX queries, create
 * provider-specific parameters and read values from t_setting.
 */
using System;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data;
using NorlaLin.PublicTools;

namespace NorlaLin.DBHelper
{
    //数据库连接服务
    public class DBService
    {
        /// <summary>
        /// When true, the next data call rebuilds strConnection and ds from the selector and
        /// config, then clears the flag. Until some call sees it set, or m_strDBPath is assigned,
        /// ds stays null.
        /// </summary>
        public bool m_blnReLoadDBConfig = false;

        /// <summary>
        /// Connection strings already built from config, one per database and provider. Because
        /// they are static, the first instance that builds one fixes it for every later instance.
        /// Setting one back to null makes the next GetDBConnDesc rebuild it.
        /// </summary>
        public static string strbytSqlite1 = null;
        public static string strbytSqlite2 = null;
        public static string strbytSqlite3 = null;
        public static string strbytMSSql1 = null;
        public static string strbytMSSql2 = null;
        public static string strbytMSSql3 = null;
        #region "//外部可选择不同的数据库配置-值"
        /// <summary>
        /// -1 means the config file has not been checked yet, 1 means it exists and 0 means it does
        /// not. It is checked once per process.
        /// </summary>
        private static int s_intIsCheckedCfg = -1;
        /// <summary>
        /// No member here assigns it, so the fallback selector stays Sqlite (0).
        /// </summary>
        private static byte s_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
        /// <summary>
        /// This is the fallback that m_bytCurrentDatabase_Selector returns while the instance
        /// selector is none (255).
        /// </summary>
        public static byte bytDatabase_Selector
        {
            get { return s_bytDatabase_Selector; }
        }
        /// <summary>
        /// 数据库对象类型-值
        /// </summary>
        public enum enumDatabase_Selector : byte
        {
            /// <summary>
            /// GetDBConnDesc only builds connection strings for Sqlite, SQL_Server and OleDb.
            /// CreateDatabaseParameter only covers those three, and GetDataServ only has distinct
            /// helpers for the first two.
            /// </summary>
            bytSqlite = 0,
            bytSQL_Server = 1,
            bytOracle = 2,
            bytODBC = 3,
            bytOleDb = 4,
            bytSybase = 5,
            bytDB2 = 6,
            none = 255
        };
        #endregion

        //用于调用该类方法的外部接口
        public IDataService ds;
        #region
        /// <summary>
        /// 数据库对象类型-名称
        /// </summary>
        public enum enumDatabase : byte
        {
            /// <summary>
            /// Picks which config section is read ("bytConfig", "bytProject" or "bytQuota") and
            /// which cached connection string slot (1, 2 or 3) is used.
            /// </summary>
            bytConfig = 0,
            bytProject = 1,
            bytQuota = 2
        };
        #endregion

        /// <summary>
        /// 用以选择用哪个数据库-再用此类内部调用自动判断选择SQLITE还是SQLSERVER
        /// </summary>
        private sbyte sbytSqlite1 = -1;
        /// <summary>
        /// -1 means the flag has not been read yet. Any other value is the converted "Use" entry
        /// and is never reread by this instance.
        /// </summary>
        private sbyte sbytSqlite2 = -1;
        private sbyte sbytSqlite3 = -1;

        /// <summary>
        /// Same cache for the SQL Server "Use" flags, with suffixes 1, 2 and 3 matching bytConfig,
        /// bytProject and bytQuota.
        /// </summary>
        private sbyte sbytMSSql1 = -1;
        private sbyte sbytMSSql2 = -1;
        private sbyte sbytMSSql3 = -1;
        #region "数据库主要信息"

        /// <summary>
        /// Starts at the project database. It changes only through the m_mthSetDataBase_Selector
        /// overloads that take a database argument.
        /// </summary>
        private byte bytDatabase = (byte)enumDatabase.bytProject;
        //sqlite用
        //这样设定与数据库的连接
        #region "//sqlite的一些信息设定"
        public static SQLiteConnection m_sqlConn = null;
        #endregion
        //common
        private string m_strDSN = string.Empty;
        //是否需重新读取配置文件,并调整实例化数据库服务类
        private byte m_bytDatabase_Selector = (byte)enumDatabase_Selector.none;


        //以下对于sqlite/sqlserver/以及Access-->保存数据库连接字符串
        private string strConnection = string.Empty;

        /// <summary>
        /// sqlite代码自动
        /// </summary>
        public string m_strDBPath
        {
            set
            {
                // Builds a SQLite connection string for the given file path, with the password
                // below, synchronous writes turned off and a cache size of 20000. If
                // m_blnReLoadDBConfig is still true, the next data call overwrites this string
                // from config.
                strConnection = "Data Source = " + value + ";Version=3;Password=" +
                    //加密码
                    "DB_PASSWORD_PLACEHOLDER" +
                    //加速技巧
                    ";Synchronous=OFF;" +
                    //加大缓存
                    "Cache Size = 20000;";
                // Setting the path alone makes the instance usable, because it also fixes the
                // selector to Sqlite and creates the SQLite helper.
                m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                ds = new SqLiteDBHelper();
            }
        }

        private byte m_bytSetDSN
        {
            set { bytDatabase = value; }
        }
        /// <summary>
        /// 代码自动配置用-随后可以自动被使用-加载-此方法
        /// </summary>
        /// <param name="m_bytDataBase_Selector"></param>
        /// <param name="m_bytDatabase"></param>
        public void m_mthSetDataBase_Selector(byte p_bytDataBase_Selector, byte p_bytDatabase)
        {
            // Only stores the choice. ds and strConnection change on the next data call, and only
            // if m_blnReLoadDBConfig is true.
            m_bytDatabase_Selector = p_bytDataBase_Selector;
            bytDatabase = p_bytDatabase;
        }

        /// <summary>
        /// 最氏作法:数据库类型的读取 + 数据库连接配置的读取
        /// 
        /// 读取顺序-一
        ///     1sqlite优先
        ///     2将以上改为优先使用Sqlite，如果Sqlite有则使用sqlite，没有则使用sqlserver，sqlserver没有则使用sqlite
        /// 读取顺序-二
        ///    是否根据配置文件（config.sys）检查目前项目/质量/配置数据库是哪一个为sqlite，哪一个为sqlserver
        ///代码自动
        /// </summary>
        /// <returns></returns>
        private byte m_bytCurrentDatabase_Selector()
        {
            // Starts from the static fallback, which is kept only if, after the flag check, the
            // instance selector is still none.
            byte bytResultDataBase_Selector = bytDatabase_Selector;
            switch (bytDatabase)
            {
                case (byte)enumDatabase.bytConfig:
                    #region "//配置检查是否为sqlite或者sqlserver"
                    // Reads the SQLite "Use" flag for this database once. Convert.ToSByte turns a
                    // null string into 0 and throws on text that is not a number. A value of 1
                    // switches the instance selector to Sqlite.
                    if (sbytSqlite1 == -1)
                    {
                        sbytSqlite1 = Convert.ToSByte(
                            CommonFunction.s_strReadSecurityString("", "bytConfig", "Use", enmSecurityStringType.SQLITE)
                            );
                        if (sbytSqlite1 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }
                    else
                    {
                        if (sbytSqlite1 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }

                    // The SQL Server flag is checked after the SQLite one, so it wins when both
                    // are 1. For example, SQLite 1 and SQL Server 1 give bytSQL_Server. When both
                    // are 0, the selector keeps whatever it held before.
                    if (sbytMSSql1 == -1)
                    {
                        sbytMSSql1 = Convert.ToSByte(
                              CommonFunction.s_strReadSecurityString("", "bytConfig", "Use", enmSecurityStringType.SQL_SERVER)
                              );
                        if (sbytMSSql1 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    else
                    {
                        if (sbytMSSql1 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    break;
                #endregion
                ////////////////////////////////////////////////////////////////////////
                case (byte)enumDatabase.bytProject:
                    #region "//项目检查是否为sqlite或者sqlserver"
                    // Same two-step flag check as for bytConfig, reading the bytProject section
                    // into the second cache slots.
                    if (sbytSqlite2 == -1)
                    {
                        sbytSqlite2 = Convert.ToSByte(
                            CommonFunction.s_strReadSecurityString("", "bytProject", "Use", enmSecurityStringType.SQLITE)
                            );
                        if (sbytSqlite2 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }
                    else
                    {
                        if (sbytSqlite2 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }

                    if (sbytMSSql2 == -1)
                    {
                        sbytMSSql2 = Convert.ToSByte(
                              CommonFunction.s_strReadSecurityString("", "bytProject", "Use", enmSecurityStringType.SQL_SERVER)
                              );
                        if (sbytMSSql2 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    else
                    {
                        if (sbytMSSql2 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    break;
                #endregion
                ////////////////////////////////////////////////////////////////////////
                case (byte)enumDatabase.bytQuota:
                    #region "//质量检查是否为sqlite或者sqlserver"
                    // Same check for the bytQuota section, using the third cache slots.
                    if (sbytSqlite3 == -1)
                    {
                        sbytSqlite3 = Convert.ToSByte(
                            CommonFunction.s_strReadSecurityString("", "bytQuota", "Use", enmSecurityStringType.SQLITE)
                            );
                        if (sbytSqlite3 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }
                    else
                    {
                        if (sbytSqlite3 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSqlite;
                        }
                    }

                    if (sbytMSSql3 == -1)
                    {
                        sbytMSSql3 = Convert.ToSByte(
                             CommonFunction.s_strReadSecurityString("", "bytQuota", "Use", enmSecurityStringType.SQL_SERVER)
                              );
                        if (sbytMSSql3 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    else
                    {
                        if (sbytMSSql3 == 1)
                        {
                            m_bytDatabase_Selector = (byte)enumDatabase_Selector.bytSQL_Server;
                        }
                    }
                    break;
                    #endregion
                    ////////////////////////////////////////////////////////////////////////
            }
            // If bytDatabase is outside 0 to 2, or neither flag was 1 and no setter ran, the
            // selector is still none and the static Sqlite default is returned.
            if (m_bytDatabase_Selector != (byte)enumDatabase_Selector.none)
            {
                bytResultDataBase_Selector = m_bytDatabase_Selector;
            }
            return bytResultDataBase_Selector;
        }
        #endregion

        /// <summary>
        /// 自动取得一个数据库连接的描述
        /// </summary>
        /// <returns></returns>
        protected string GetDBConnDesc()
        {
            string connDesc = null;

            // Runs the existence check only on the first call in the process. Every instance then
            // shares the result.
            if (s_intIsCheckedCfg == -1)
            {
                s_intIsCheckedCfg = CommonFunction.s_blnCheckConfigExists() ? 1 : 0;
            }

            //优化后
            byte bytDBType = m_bytCurrentDatabase_Selector();
            switch (bytDBType)
            {
                case (byte)enumDatabase_Selector.bytSqlite:
                    {
                        // Without a config file, all three databases get the same built-in default
                        // string for the chosen provider.
                        if (s_intIsCheckedCfg == 0)
                        {
                            connDesc = " Data Source=D:\\mydb.db;Version=3;";
                        }
                        else
                        {
                            #region "基于配置检查是否为sqlite或者sqlserver-"
                            switch (bytDatabase)
                            {
                                case (byte)enumDatabase.bytConfig:
                                    // Reuses the string an earlier call built. Otherwise the
                                    // string is built from three config entries and then stored.
                                    if (strbytSqlite1 != null)
                                    {
                                        connDesc = strbytSqlite1;
                                    }
                                    else
                                    {
                                        string strDataSource1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "DataSource", enmSecurityStringType.SQLITE);
                                        string strVersion1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "Version", enmSecurityStringType.SQLITE);
                                        string strPassword1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "Password", enmSecurityStringType.SQLITE);
                                        // For example, DataSource "a.db", Version "3" and Password
                                        // "p" give "Data Source=a.db;Version=3;Password=p;".
                                        connDesc = "Data Source=" + strDataSource1 + ";Version=" + strVersion1 + ";Password=" + strPassword1 + ";";
                                        strbytSqlite1 = connDesc;
                                    }

                                    break;
                                case (byte)enumDatabase.bytProject:
                                    if (strbytSqlite2 != null)
                                    {
                                        connDesc = strbytSqlite2;
                                    }
                                    else
                                    {
                                        string strDataSource2 = CommonFunction.s_strReadSecurityString("", "bytProject", "DataSource", enmSecurityStringType.SQLITE);
                                        string strVersion2 = CommonFunction.s_strReadSecurityString("", "bytProject", "Version", enmSecurityStringType.SQLITE);
                                        string strPassword2 = CommonFunction.s_strReadSecurityString("", "bytProject", "Password", enmSecurityStringType.SQLITE);
                                        connDesc = "Data Source=" + strDataSource2 + ";Version=" + strVersion2 + ";Password=" + strPassword2 + ";";
                                        strbytSqlite2 = connDesc;
                                    }

                                    break;
                                case (byte)enumDatabase.bytQuota:
                                    if (strbytSqlite3 != null)
                                    {
                                        connDesc = strbytSqlite3;
                                    }
                                    else
                                    {
                                        string strDataSource3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "DataSource", enmSecurityStringType.SQLITE);
                                        string strVersion3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "Version", enmSecurityStringType.SQLITE);
                                        string strPassword3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "Password", enmSecurityStringType.SQLITE);
                                        connDesc = "Data Source=" + strDataSource3 + ";Version=" + strVersion3 + ";Password=" + strPassword3 + ";";
                                        strbytSqlite3 = connDesc;
                                    }

                                    break;
                            }
                            #endregion
                        }
                        break;
                    }
                case (byte)enumDatabase_Selector.bytSQL_Server:
                    {
                        if (s_intIsCheckedCfg == 0)
                        {
                            connDesc = "server=192.168.0.1;database=test;User ID=sa;password=sa;Enlist=false";
                        }
                        else
                        {
                            #region "基于配置检查是否为sqlite或者sqlserver-"
                            switch (bytDatabase)
                            {
                                case (byte)enumDatabase.bytConfig:
                                    if (strbytMSSql1 != null)
                                    {
                                        connDesc = strbytMSSql1;
                                    }
                                    else
                                    {
                                        string strserver1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "server", enmSecurityStringType.SQL_SERVER);
                                        string strdatabase1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "database", enmSecurityStringType.SQL_SERVER);
                                        string struserid1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "userid", enmSecurityStringType.SQL_SERVER);
                                        string strpassword1 = CommonFunction.s_strReadSecurityString("", "bytConfig", "password", enmSecurityStringType.SQL_SERVER);

                                        // Built from four config entries, then cached.
                                        // Enlist=false keeps the SqlClient connection out of any
                                        // ambient transaction.
                                        connDesc = "server=" + strserver1 + ";database=" + strdatabase1 + ";User ID=" + struserid1 + ";password=" + strpassword1 + ";Enlist=false";
                                        strbytMSSql1 = connDesc;
                                    }
                                    break;
                                case (byte)enumDatabase.bytProject:
                                    if (strbytMSSql2 != null)
                                    {
                                        connDesc = strbytMSSql2;
                                    }
                                    else
                                    {
                                        string strserver2 = CommonFunction.s_strReadSecurityString("", "bytProject", "server", enmSecurityStringType.SQL_SERVER);
                                        string strdatabase2 = CommonFunction.s_strReadSecurityString("", "bytProject", "database", enmSecurityStringType.SQL_SERVER);
                                        string struserid2 = CommonFunction.s_strReadSecurityString("", "bytProject", "userid", enmSecurityStringType.SQL_SERVER);
                                        string strpassword2 = CommonFunction.s_strReadSecurityString("", "bytProject", "password", enmSecurityStringType.SQL_SERVER);

                                        connDesc = "server=" + strserver2 + ";database=" + strdatabase2 + ";User ID=" + struserid2 + ";password=" + strpassword2 + ";Enlist=false";
                                        strbytMSSql2 = connDesc;
                                    }
                                    break;
                                case (byte)enumDatabase.bytQuota:
                                    if (strbytMSSql3 != null)
                                    {
                                        connDesc = strbytMSSql3;
                                    }
                                    else
                                    {
                                        string strserver3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "server", enmSecurityStringType.SQL_SERVER);
                                        string strdatabase3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "database", enmSecurityStringType.SQL_SERVER);
                                        string struserid3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "userid", enmSecurityStringType.SQL_SERVER);
                                        string strpassword3 = CommonFunction.s_strReadSecurityString("", "bytQuota", "password", enmSecurityStringType.SQL_SERVER);

                                        connDesc = "server=" + strserver3 + ";database=" + strdatabase3 + ";User ID=" + struserid3 + ";password=" + strpassword3 + ";Enlist=false";
                                        strbytMSSql3 = connDesc;
                                    }
                                    break;
                            }
                            #endregion
                        }
                        break;
                    }
                case (byte)enumDatabase_Selector.bytOleDb:
                    {
                        if (s_intIsCheckedCfg == 0)
                        {
                            connDesc = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=d:\\database.mdb;User Id=admin;Password=;";
                        }
                        else
                        {
                            // Uses the DSN passed to m_mthSetDataBase_Selector(enum, string). It
                            // stays empty if that overload was never called.
                            connDesc = m_strDSN;
                        }
                        break;
                    }
                // Oracle, ODBC and DB2 leave connDesc null, as does Sybase or any other value that
                // has no case.
                case (byte)enumDatabase_Selector.bytOracle:
                    {
                        //数据库类型Oracle
                        break;
                    }
                case (byte)enumDatabase_Selector.bytODBC:
                    {
                        //数据库类型为ODBC
                        break;
                    }
                case (byte)enumDatabase_Selector.bytDB2:
                    {
                        //数据库类型为DB2
                        break;
                    }
            }
            return connDesc;
        }

        #region "//接口用到"
        #region "返回对应的数据库服务Sql"
        /// <summary>
        /// 返回对应的数据库服务
        /// </summary>
        /// <returns></returns>
        /// 
        private IDataService GetDataServ()
        {
            try
            {
                //优化后
                byte bytDBType = m_bytCurrentDatabase_Selector();
                // Re-evaluates the selector so the helper matches the provider that GetDBConnDesc
                // just used.
                switch (bytDBType)
                {
                    case (byte)enumDatabase_Selector.bytSqlite:
                        return new SqLiteDBHelper();
                    case (byte)enumDatabase_Selector.bytSQL_Server:
                        return new MSSQLDBHelper();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            // Every selector other than Sqlite and SQL_Server ends here with the SQLite helper,
            // OleDb included.
            return new SqLiteDBHelper();
        }
        #endregion

        #endregion

        public void Dispose()
        {

        }
        #region "基本常用数据操作"

        /// <summary>
        /// 用于构建新的ID号，主要用于主码的相或独立表的修改操作
        /// </summary>
        /// <param name="p_strTableName">要操作的数据库表名</param>
        /// <param name="p_strFieldName">要操作的字段名</param>
        /// <returns>可能返回构造的六位字符的ID号，不过一般根据实际处理为4/8位etc</returns>
        public string m_strGetNewID(string p_strTableName, string p_strFieldName)
        {
            //首先由表，字段，返回唯一标识4位数字的ID号
            string m_strSQL = "SELECT MAX(" + p_strFieldName + ") FROM " + p_strTableName;
            System.Data.DataTable dtlMaxID = new System.Data.DataTable();
            long l_lCount = this.DoGetDataTable(m_strSQL, ref dtlMaxID);
            // The ID width comes from the result column's MaxLength, so the helper's fill must set
            // it to a value of zero or more, or PadLeft throws.
            int l_intIDLength = dtlMaxID.Columns[0].MaxLength;
            string l_strExample = null;
            // A string of zeros as wide as the ID. It serves both as the custom numeric format and
            // as the result when no maximum is found.
            l_strExample = "".PadLeft(l_intIDLength, '0');
            if (l_lCount > 0 && dtlMaxID.Rows.Count != 0 && dtlMaxID.Rows[0][0].ToString() != "")
            {
                // For example, a maximum of "0042" in a 4-wide column parses to 42, adds 1 and
                // formats with "0000" to "0043". A value that is not numeric makes Int32.Parse
                // throw.
                return (Int32.Parse(dtlMaxID.Rows[0][0].ToString()) + 1).ToString(l_strExample);
            }
            //没找到数据，返回此代码："+0"
            return l_strExample;
        }

        /// <summary>
        /// 用于构建新的ID号，主要用于主码的相或独立表的修改操作
        /// </summary>
        /// <param name="p_strTableName">要操作的数据库表名</param>
        /// <param name="p_strFieldName">要操作的字段名</param>
        /// <returns>可能返回构造的六位字符的ID号，不过一般根据实际处理为4/8位etc</returns>
        public string m_strGetNewID(string p_strTableName, string p_strFieldName , int intLen)
        {
            //首先由表，字段，返回唯一标识4位数字的ID号
            string m_strSQL = "SELECT MAX(" + p_strFieldName + ") FROM " + p_strTableName;
            System.Data.DataTable dtlMaxID = new System.Data.DataTable();
            long l_lCount = this.DoGetDataTable(m_strSQL, ref dtlMaxID);
            string l_strExample = null;
            // Same as the overload above, but the caller gives the width. For example, intLen 6
            // with a maximum of "123" gives "000124", and an empty table gives "000000".
            l_strExample = "".PadLeft(intLen, '0');
            if (l_lCount > 0 && dtlMaxID.Rows.Count != 0 && dtlMaxID.Rows[0][0].ToString() != "")
            {
                return (Int32.Parse(dtlMaxID.Rows[0][0].ToString()) + 1).ToString(l_strExample);
            }
            //没找到数据，返回此代码："+0"
            return l_strExample;
        }

        /// <summary>
        /// 功 能：执行过程与返回影响记录数
        /// 参数：strSQLCommand:执行的命令串或过程，
        /// 以&开头表示执行过程，这种情况下表影响记录数为-1
        /// </summary>
        public long DoExcute(string strSQLCommand)
        {

            // An empty or null command returns -1 without touching ds.
            if (strSQLCommand == null || strSQLCommand == "")
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }

            long lngRecordsAffected = 0;
            // The affected-row count the helper fills is dropped. Callers that need it use
            // DoExcuteForDelete.
            long result = ds.lngExecuteSQL(strSQLCommand,strConnection, ref lngRecordsAffected);

            return result;
        }
        /// <summary>
        /// dt数据回写
        /// </summary>
        public long DoExcuteDataTable(System.Data.DataTable dt)
        {
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }

            // The write-back always uses SQLite classes and strConnection, whatever the selector
            // is. The adapter opens and closes the connection itself during Update.
            SQLiteConnection sqlCn = new SQLiteConnection(strConnection);
            // The changed rows go back to the table dt.TableName names, with commands built from it.
            SQLiteDataAdapter sqlDa = new SQLiteDataAdapter("select * from " + dt.TableName, sqlCn);
            // The builder attaches itself to the adapter and generates the INSERT, UPDATE and
            // DELETE commands. It needs the table to have a primary key or unique column to build
            // UPDATE and DELETE.
            new SQLiteCommandBuilder(sqlDa);
            // Returns the number of rows the adapter wrote back. Only rows whose RowState is not
            // Unchanged are sent.
            long result = sqlDa.Update(dt);

            return result;
        }

        /// <summary>
        /// 功 能：执行过程与返回影响记录数
        /// 参数：strSQLCommand:执行的命令串或过程，
        /// 以&开头表示执行过程，这种情况下表影响记录数为-1
        /// </summary>
        public long DoExcuteArr(string[] strSQLCommand)
        {

            // Only a null array is rejected. An empty array still goes to the helper, which runs
            // all the statements under one transaction.
            if (strSQLCommand == null)
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            long lngRecordsAffected = 0;
            long result = ds.lngExecuteSQLWithTrans(strSQLCommand, strConnection, ref lngRecordsAffected);

            return result;
        }

        /// <summary>
        /// 功 能：执行过程与返回影响记录数
        /// 参数：strSQLCommand:执行的命令串或过程，
        /// 注意一次只能执行一条语句

        /// 注意：该函数packData类及程序中使用
        /// </summary>
        public long DoExcuteForDelete(string strSQLCommand, ref long aff)
        {
            if (strSQLCommand == null || strSQLCommand == "")
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            
            
            // Passes the caller's counter by ref, so the helper's affected-row count reaches the
            // caller.
            long result = ds.lngExecuteSQL(strSQLCommand, strConnection, ref aff);

            return result;
        }

        /// <summary>
        /// 最精简表读写调用用此方法
        /// </summary>
        /// <param name="strSQLCommand"></param>
        /// <param name="dtResult"></param>
        /// <returns></returns>
        public long DoGetDataTable(string strSQLCommand, ref System.Data.DataTable dtResult)
        {

            if (strSQLCommand == null || strSQLCommand == "")
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            // Rows are returned through dtResult, and the helper's return value is passed straight
            // back to the caller.
            return ds.lngGetDataTable(strSQLCommand, strConnection, true, ref dtResult);

        }

        /// <summary>
        /// 当此使用带参数形式的最精简数据读写用此方法-->选用此方法已为必须的打败大bug
        /// </summary>
        /// <param name="strSQLCommand"></param>
        /// <param name="dtResult"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        public long lngGetDataTableWithParameters(string strSQLCommand, ref System.Data.DataTable dtResult, params IDataParameter[] Params)
        {
            if (strSQLCommand == null || strSQLCommand == "")
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            // The parameters must match the provider the selector picks. CreateDatabaseParameter
            // builds them that way.
            return ds.lngGetDataTableWithParameters(strSQLCommand, strConnection, true, ref dtResult, Params);
        }
        //从存储过程获取数据
        public long m_lngGetDataTableFromProc(string strProcName, ref DataTable dtlData)
        {
            if (string.IsNullOrEmpty(strProcName))
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            // Unlike the other methods, this one passes the connection string before the procedure
            // name.
            return ds.m_lngGetDataTableFromProc(strConnection, strProcName, ref dtlData);
        }

        public long lngGetDataTableWithoutParameters(string strSQLCommand, ref DataTable dtResult)
        {
            try
            {
                if (strSQLCommand == null || strSQLCommand == "")
                {
                    return -1;
                }
                if (m_blnReLoadDBConfig)
                {
                    strConnection = GetDBConnDesc();
                    ds = GetDataServ();
                    m_blnReLoadDBConfig = false;
                }

                // Behaves the same as DoGetDataTable.
                return ds.lngGetDataTable(strSQLCommand, strConnection, true, ref dtResult);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        public long lngExecuteParameterSQL(string strSQLCommand, ref long lngRecordsAffected, params System.Data.IDataParameter[] Params)
        {
            if (strSQLCommand == null || strSQLCommand == "")
            {
                return -1;
            }
            #region"//    参数检查"
            // Turns null parameter values into DBNull.Value, because providers only send SQL NULL
            // for DBNull. This changes the caller's parameter objects in place.
            foreach (IDataParameter parm in Params)
            {
                if (parm.Value == null)
                {
                    parm.Value = DBNull.Value;
                }
            }
            #endregion
            
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }

           
            long result = ds.lngExecuteParameterSQL(strSQLCommand, strConnection, ref lngRecordsAffected, Params);

            return result;
        }

        //创建公共类过程参数
        public void CreateDatabaseParameter(int intParameterNum, out System.Data.IDataParameter[] objDPArr)
        {
            #region "//对应自带数据库类型的comman创建方法"
            // objDPArr stays null for any selector other than Sqlite, SQL_Server or OleDb. A count
            // of 0 gives an empty array.
            objDPArr = null;
            byte bytDBType = m_bytCurrentDatabase_Selector();
            switch (bytDBType)
            {
                case (byte)enumDatabase_Selector.bytSqlite:  //bytDatabase_Selector = 0
                    {
                        // Each slot gets a fresh, unnamed provider parameter. The caller fills in
                        // the names and values.
                        objDPArr = new SQLiteParameter[intParameterNum];
                        for (int i = 0; i < intParameterNum; i++)
                        {
                            objDPArr[i] = new SQLiteParameter();
                        }
                        break;
                    }
                case (byte)enumDatabase_Selector.bytSQL_Server: //bytDatabase_Selector = 1
                    {
                        objDPArr = new SqlParameter[intParameterNum];
                        for (int i = 0; i < intParameterNum; i++)
                        {
                            objDPArr[i] = new SqlParameter();
                        }
                        break;
                    }
                case (byte)enumDatabase_Selector.bytOleDb: //bytDatabase_Selector = 4
                    {
                        objDPArr = new OleDbParameter[intParameterNum];
                        for (int i = 0; i < intParameterNum; i++)
                        {
                            objDPArr[i] = new OleDbParameter();
                        }
                        break;
                    }
            }
            #endregion
        }

        public long lngExecuteProc(string strProcName, System.Data.IDataParameter[] arrParams)
        {
            if (strProcName == null || strProcName == "")
            {
                return -1;
            }
            if (m_blnReLoadDBConfig)
            {
                strConnection = GetDBConnDesc();
                ds = GetDataServ();
                m_blnReLoadDBConfig = false;
            }
            // This is the only data method here that checks for a missing helper. It returns 0
            // instead of calling it.
            if(ds == null)
            {
                return 0;
            }
            long result = ds.lngExecuteProc(strConnection, strProcName, arrParams);

            return result;
        }

        /// <summary>
        /// 基于上面的Command而创建
        /// </summary>
        public void m_mthCreateParameterWithDbType(string p_strFieldName, string p_strDbType, int intSize,
            out System.Data.IDataParameter objParam)
        {
            objParam = null;
            //优化后
            byte bytDataBaseType = m_bytCurrentDatabase_Selector();
            switch (bytDataBaseType)
            {
                case (byte)enumDatabase_Selector.bytSqlite:  //bytDatabase_Selector = 0
                    {
                        System.Data.SQLite.TypeAffinity tpeType = System.Data.SQLite.TypeAffinity.Null;
                        // Matching ignores case, so "datetime" also maps to DateTime. Every other
                        // type name becomes Text, and a null type name throws on ToUpper.
                        switch (p_strDbType.ToUpper())
                        {
                            case "DATETIME":
                                tpeType = System.Data.SQLite.TypeAffinity.DateTime;
                                break;
                            default:
                                tpeType = System.Data.SQLite.TypeAffinity.Text;
                                break;

                        }
                        objParam = new SQLiteParameter(p_strFieldName, tpeType);
                        break;
                    }
                case (byte)enumDatabase_Selector.bytSQL_Server:  //bytDatabase_Selector = 1
                    {
                        // SQL Server parameters default to VarChar, and only "DATETIME" maps to
                        // DateTime. Other selectors leave objParam null.
                        System.Data.SqlDbType tpeType = System.Data.SqlDbType.VarChar;
                        switch (p_strDbType.ToUpper())
                        {
                            case "DATETIME":
                                tpeType = System.Data.SqlDbType.DateTime;
                                break;
                        }
                        objParam = new SqlParameter(p_strFieldName, tpeType);
                        break;
                    }
            }
        }
        #region "获取日志发生等级"
        /// <summary>
        /// A cached log level shared across instances, where -1 means not loaded yet.
        /// </summary>
        private static int m_intLogFileSetting = -1;
        /// <summary>
        /// 当前发生等级
        /// </summary>
        /// <param name="p_strCheckID"></param>
        /// <param name="blnRefresh"></param>
        /// <returns></returns>
        public int m_intCheckLogFileSetting(string p_strCheckID, bool blnRefresh)
        {
            // Returns the cached level unless a refresh is asked for. Once a value is loaded,
            // later calls do not query again.
            if (m_intLogFileSetting != -1 && !blnRefresh)
            {
                return m_intLogFileSetting;
            }
            else
            {
                if (string.IsNullOrEmpty(p_strCheckID))
                {
                    // Falls back to setting id "0001" when no id is given.
                    p_strCheckID = "0001";
                }
                // Single quotes in the id are doubled, so an id like "a'b" is matched literally.
                string strSQL = "select setvalue from t_setting where setid = '" + p_strCheckID.Replace("'", "''") + "'";
                System.Data.DataTable dtlLogCheck = new DataTable();
                long lngRow = this.DoGetDataTable(strSQL, ref dtlLogCheck);
                // When no row comes back, the previous level (possibly -1) is kept and still
                // passed to LogText. A setvalue that is not numeric gives 0, and "3" gives 3.
                if (lngRow > 0 && dtlLogCheck.Rows.Count > 0)
                {
                    try
                    {
                        m_intLogFileSetting = Convert.ToInt32(dtlLogCheck.Rows[0][0]);
                    }
                    catch { m_intLogFileSetting = 0; }
                }
            }
            LogText.m_IntLogFileSetting = m_intLogFileSetting;
            return m_intLogFileSetting;
        }
        #endregion

        public void m_mthSetDataBase_Selector(enumDatabase_Selector
                p_enmDataBase_Selector, enumDatabase p_enmDatabase)
        {
            m_bytDatabase_Selector = (byte)p_enmDataBase_Selector;
            bytDatabase = (byte)p_enmDatabase;
        }

        /// <summary>
        /// 无配置文---> 
        /// </summary>
        /// <param name="p_enmDataBase_Selector"></param>
        /// <param name="p_strDSN"></param>
        public void m_mthSetDataBase_Selector(enumDatabase_Selector p_enmDataBase_Selector, string p_strDSN)
        {
            // Sets the provider and its DSN but leaves bytDatabase unchanged. The DSN is only used
            // for OleDb when a config file exists.
            m_bytDatabase_Selector = (byte)p_enmDataBase_Selector;
            m_strDSN = p_strDSN;
        }

        #region "产生新的ID"
        public long lngGenerateID(int intIDLength, string strIDField, string strIDTable, out string strIDResult)
        {
            System.Data.DataTable dtlMaxID = new DataTable();
            string strSQL = "Select MAX(" + strIDField + ") as Max_id From " + strIDTable;
            long lngResult = DoGetDataTable(strSQL, ref dtlMaxID);
            // Any nonzero result, including a negative one, goes into the try block. There, a
            // missing row is caught and the method returns 0.
            if (lngResult != 0)
            {
                long lngNewMaxID;
                string strNewMaxID;
                try
                {
                    lngNewMaxID = 0;
                    // MAX over an empty table gives DBNull, which counts as 0, so the first ID is
                    // "1" padded.
                    if (!dtlMaxID.Rows[0].ItemArray[0].Equals(System.DBNull.Value))
                    {
                        lngNewMaxID = System.Convert.ToInt64(dtlMaxID.Rows[0].ItemArray[0].ToString());
                    }
                    strNewMaxID = System.Convert.ToString(lngNewMaxID + 1);
                }
                catch (Exception)
                {
                    strIDResult = "";
                    return 0;
                }
                int intFillInCount;
                // For example, intIDLength 5 and a maximum of 41 give "42", then "00042". A number
                // longer than the length is kept whole, because the loop then runs zero times.
                intFillInCount = intIDLength - strNewMaxID.Length;
                for (int i = 0; i < intFillInCount; i++)
                {
                    strNewMaxID = '0' + strNewMaxID;
                }
                strIDResult = strNewMaxID;
                return 1;
            }
            else
            {
                strIDResult = "";
                return 0;
            }

        }
        #endregion

        public int intGetNewNumericID(string strIDField, string strIDTable)
        {
            System.Data.DataTable dtlMaxID = new DataTable();
            string strSql = "SELECT MAX(" + strIDField + ") AS MAX_ID FROM " + strIDTable;
            int intNewID = 0;
            long lngResult = this.DoGetDataTable(strSql, ref dtlMaxID);
            if (lngResult != 0)
            {
                // An aggregate MAX returns one row even for an empty table. In that case the value
                // is DBNull and the result stays 0, not 1.
                if (!dtlMaxID.Rows[0].ItemArray[0].Equals(System.DBNull.Value))
                {
                    intNewID = Convert.ToInt32(dtlMaxID.Rows[0].ItemArray[0].ToString()) + 1;
                }
            }
            return intNewID;
        }

        /// <summary>
        /// 按各数据库获取当前时间
        /// </summary>
        /// <returns></returns>
        public DateTime m_mthGetDateCurrentTimeByDataBase()
        {
            // The local clock is the fallback when the query returns nothing or throws. An
            // exception is logged, not rethrown.
            DateTime result = System.DateTime.Now;
            try
            {
                string strSQL = string.Empty;
                // The SQL dialect follows this instance's selector. For any value other than 0 or 1
                // strSQL stays empty, so the query call returns -1 and the local clock is kept.
                byte bytDBType = m_bytCurrentDatabase_Selector();
                if (bytDBType == (byte)enumDatabase_Selector.bytSqlite)
                {
                    strSQL = "select datetime('now','localtime') sysdate";
                }
                else if (bytDBType == (byte)enumDatabase_Selector.bytSQL_Server)
                {
                    strSQL = "select getdate() sysdate";
                }

                long lngRow = -1;
                System.Data.DataTable dtlResult = new System.Data.DataTable();
                lngRow = this.lngGetDataTableWithoutParameters(strSQL, ref dtlResult);
                if (lngRow > 0)
                {
                    // Both SQL dialects alias the value as sysdate, so the same column name is
                    // read for either provider.
                    result = System.Convert.ToDateTime(dtlResult.Rows[0]["sysdate"]);
                }
                dtlResult = null;
            }
            catch (Exception e)
            {
                LogText objLogText = new LogText();
                objLogText.LogError(e);
            }
            return result;
        }

        #region "m_getSystemSettingValue"
        public string m_strGetSysSettingValue(string p_strID)
        {
            string result = string.Empty;
            // The "?" placeholder is filled by position from the single parameter built below.
            string strSQL = "select setid,setvalue from t_setting where setid = ?";
            try
            {
                IDataParameter[] objDPArr = null;
                // Builds a parameter for the current provider. For any selector without a case the
                // array stays null, and the next line throws. That exception is caught below, and
                // the method returns an empty string.
                CreateDatabaseParameter(1, out objDPArr);

                objDPArr[0].Value = p_strID;

                System.Data.DataTable dtResult = null;
                // dtResult starts as null and is passed by ref, so the helper must create the
                // table for a result to come back.
                lngGetDataTableWithParameters(strSQL, ref dtResult, objDPArr);

                // If no row matches the id, the result stays an empty string.
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    result = dtResult.Rows[0]["setvalue"].ToString();
                }
            }
            catch (Exception e)
            {
                LogText objLogText = new LogText();
                objLogText.LogError(e);
            }
            return result;
        }
        #endregion

        #endregion
    }
}
