/*
 * Runs SQL against SQLite through System.Data.SQLite behind the IDataService interface, returning
 * results as a DataTable, DataSet, data reader, XML string or affected-row count. The working
 * methods report success with 1 and, when something fails, write the exception message to log.txt
 * through LogText and rethrow it; lngGetXMLDataTable instead returns 0. All of them share the
 * connection held in objCnn: a call opens it when it is null or strDSN has changed, and its
 * finally block closes, disposes and clears it, so the next call opens a fresh one. The one
 * exception is lngGetDataReader, which hands the connection to the returned reader. Most methods
 * first rewrite '?' markers into @1, @2, … through strGetSQLServerSQLPara, and the parameterized
 * ones name their parameters 1, 2, … to match.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Data.SQLite;
using NorlaLin.PublicTools;
namespace NorlaLin.DBHelper
{
    public class SqLiteDBHelper :IDataService
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private string strOldDSN = string.Empty;

        /// <summary>
        /// Connection shared by all the methods; strOldDSN records the DSN it was opened with, and
        /// a call whose strDSN differs, or that finds this field null, creates and opens a new one.
        /// </summary>
        private SQLiteConnection objCnn = null;

        /// <summary>
        /// Builds a readable copy of a '?'-style statement for logging by substituting each
        /// parameter value, in quotes, into the next remaining '?' in order. Extra parameters with
        /// no '?' left are ignored, and extra '?' markers stay as they are.
        /// </summary>
        private string m_strGetLogSQL(string p_strPrepareSQL, params IDataParameter[] Params)
        {
            System.Text.StringBuilder objLog = new System.Text.StringBuilder(p_strPrepareSQL);
            for (int i = 0; i < Params.Length; i++)
            {
                string strTmp = Params[i].Value.ToString();
                // A '?' inside a value is masked with a placeholder character so that the next
                // IndexOf('?') finds only markers still in the SQL text, not text that was just
                // inserted.
                strTmp = strTmp.Replace('?', 'き');
                string s = objLog.ToString();
                int p = s.IndexOf('?');
                if (p >= 0)
                {
                    // Only the first marker is replaced, because the count is 1. For example, "a=?
                    // and b=?" with values "x?" and "y" becomes "a='xき' and b=?" and then "a='xき'
                    // and b='y'".
                    objLog.Replace("?", "'" + strTmp + "'", p, 1);
                }
            }
            // Turns the masked placeholders back into '?', so the example above ends as "a='x?'
            // and b='y'".
            objLog.Replace('き', '?');
            return objLog.ToString();
        }

        /// <summary>
        /// 转换sql中的‘?’为@参数名称
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        private string strGetSQLServerSQLPara(string strSQL)
        {
            int intTmpValue = 1;
            // Rewrites positional '?' markers into numbered @n names, searching again from the
            // start after each splice. The loop only continues while the match lies past position
            // 0, so a '?' at the very start of the string ends the rewriting there. A '?' inside a
            // quoted literal is rewritten like any other.
            for (int iStart = strSQL.IndexOf("?"); iStart > 0; iStart = strSQL.IndexOf("?"))
            {
                // Cuts out the single '?' and puts @ plus the running counter in its place, so
                // "select * from t where a=? and b=?" becomes "... a=@1 and b=@2".
                strSQL = strSQL.Substring(0, iStart)
                        + '@' + intTmpValue++
                        + strSQL.Substring(iStart + 1, strSQL.Length - iStart - 1);

            }
            return strSQL;
        }



        /// <summary>
        /// 获取DATATABLE
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="blnReadOnly">是否是只读的</param>
        /// <param name="dtlData">返回值</param>
        /// <param name="Params">参数</param>
        /// <returns>1表示成功执行</returns>
        public long lngGetDataTableWithParameters(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData, params IDataParameter[] Params)
        {
            // Stays 1, because failures leave the method by rethrowing rather than by changing
            // this value.
            long RunFlag = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);
            SQLiteCommand cmd = null;
            // The connection is opened before the try block, so a failure while opening it
            // bypasses the logging in the catch below.
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            try
            {
                cmd = new SQLiteCommand(strSQL, objCnn);

                int i;
                // The caller's parameter objects are renamed in place to their 1-based position,
                // so the i-th parameter lines up with the @i produced by the rewrite above. They
                // must be SQLiteParameter instances, or the cast throws.
                for (i = 0; i < Params.Length; i++)
                {
                    ((SQLiteParameter)Params[i]).ParameterName = (i + 1).ToString();
                    cmd.Parameters.Add((SQLiteParameter)Params[i]);
                }

                // CommandTimeout is in seconds, so this allows 3000 seconds per command.
                cmd.CommandTimeout = 3000;

                SQLiteDataAdapter da = new SQLiteDataAdapter();
                da.SelectCommand = cmd;
                dtlData = new DataTable();
                // The table passed in is replaced by a new DataTable rather than filled, so
                // whatever the caller passed through dtlData is discarded.
                da.Fill(dtlData);
            }
            catch (Exception ex)
            {
                // Only the message is logged, to log.txt under the folder that m_strGetFilePath
                // gives, and then the exception goes back to the caller.
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike: it closes and disposes the connection,
                // disposes the command, and clears the field so the next call opens a new
                // connection.
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return RunFlag;
        }

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <returns>返回0</returns>
        public long lngExecuteParameterProc(string strSQL, string strDSN, params IDataParameter[] Params)
        {
            return 0;
        }
        /// <summary>
        /// 执行带参数的SQL语句
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="lngRecordsAffected">受影响的行数</param>
        /// <param name="Params">参数</param>
        /// <returns>1表示成功执行</returns>
        public long lngExecuteParameterSQL(string strSQL, string strDSN, ref long lngRecordsAffected, params IDataParameter[] Params)
        {
            // Follows the same flow as lngGetDataTableWithParameters but runs a non-query, and the
            // row count comes back through lngRecordsAffected.
            long functionReturnValue = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            try
            {
                StringBuilder sbParam = new StringBuilder();
                for (int i = 0; i < Params.Length; i++)
                {
                    sbParam.Append(i.ToString()); ;
                    sbParam.Append(": = ");
                    sbParam.Append(Convert.ToString(Params[i].Value));
                    sbParam.Append(" ; ");
                }

                string strParam = sbParam.ToString();

                cmd = new SQLiteCommand(strSQL, objCnn);
                int j;
                // The parameters are renamed and attached exactly as in
                // lngGetDataTableWithParameters, with positions 1, 2, … matching the @1, @2
                // rewrite.
                for (j = 0; j < Params.Length; j++)
                {
                    ((SQLiteParameter)Params[j]).ParameterName = (j + 1).ToString();
                    cmd.Parameters.Add((SQLiteParameter)Params[j]);
                }
                cmd.CommandTimeout = 3000;
                // ExecuteNonQuery returns the number of rows that INSERT, UPDATE and DELETE
                // statements changed. It is widened to long for the ref argument.
                lngRecordsAffected = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "Sqlite 异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return functionReturnValue;
        }


        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="lngRecordsAffected">受影响的行数</param>
        /// <returns>如果成功执行则返回1</returns>
        public long lngExecuteSQL(string strSQL, string strDSN, ref long lngRecordsAffected)
        {
            long functionReturnValue = 1;
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;

            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }

            try
            {
                // Unlike the parameterized methods, the SQL text is run as given, with no '?'
                // rewriting and no parameters.
                cmd = new SQLiteCommand(strSQL, objCnn);
                cmd.CommandTimeout = 3000;
                lngRecordsAffected = cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// 在事务中执行SQL语句
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="lngRecordsAffected">受影响的行数</param>
        /// <returns>如果成功执行则返回1</returns>
        public long lngExecuteSQLWithTrans(string strSQL, string strDSN, ref long lngRecordsAffected)
        {
            long functionReturnValue = 1;
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            // The transaction begins outside the try block so that the catch can reach trans to
            // roll it back. A failure to open the connection or to begin the transaction therefore
            // escapes without being logged.
            SQLiteTransaction trans = objCnn.BeginTransaction();
            try
            {
                cmd = new SQLiteCommand(strSQL, objCnn);
                cmd.Transaction = trans;
                cmd.CommandTimeout = 3000;
                lngRecordsAffected = cmd.ExecuteNonQuery();
                // Commit happens only after the statement has run. Any exception from the
                // statement or from the commit goes to the rollback below.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Undoes the statement's changes before the error is logged and rethrown. The
                // finally block then closes the connection.
                trans.Rollback();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return functionReturnValue;
        }

        /// <summary>
        /// 在事务中执行多条SQL语句
        /// </summary>
        /// <param name="strSQL">SQL语句数组</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="lngRecordsAffected">受影响的行数</param>
        /// <returns>如果成功执行则返回1</returns>
        public long lngExecuteSQLWithTrans(string[] strSQL, string strDSN, ref long lngRecordsAffected)
        {
            long functionReturnValue = 1;
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            SQLiteTransaction trans = objCnn.BeginTransaction();
            try
            {
                // One command, created from the connection while the transaction is active, is
                // reused for every statement by changing only its CommandText.
                cmd = objCnn.CreateCommand();
                cmd.CommandTimeout = 3000;
                // Statements run in array order. An empty array commits an empty transaction. Each
                // statement's row count is added to lngRecordsAffected.
                foreach (string s in strSQL)
                {
                    cmd.CommandText = s;
                    // The total is not reset first, so a caller who passes in 5 for two statements
                    // affecting 2 and 3 rows gets back 10. If a later statement fails, the partial
                    // sum stays in the variable even though the rollback undoes the rows.
                    lngRecordsAffected += cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// 获取DATATABLE
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="blnReadOnly">是否是只读的</param>
        /// <param name="dtlData">返回值</param>
        /// <returns>1表示成功执行</returns>
        public long lngGetDataTable(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData)
        {
            long RunFlag = 1;
            // The '?' markers are still rewritten to @n even though this overload attaches no
            // parameters.
            strSQL = strGetSQLServerSQLPara(strSQL);
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            try
            {
                cmd = new SQLiteCommand(strSQL, objCnn);
                cmd.CommandTimeout = 3000;
                SQLiteDataAdapter da = new SQLiteDataAdapter();
                da.SelectCommand = cmd;
                dtlData = new DataTable();
                da.Fill(dtlData);
            }
            catch (SQLiteException ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;

            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return RunFlag;
        }
        /// <summary>
        /// 获取XmlDataTable
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="strData">返回的XML字符串</param>
        /// <param name="rows">返回的行数</param>
        /// <returns>返回成功或者失败</returns>
        public long lngGetXMLDataTable(string strSQL, string strDSN, ref string strData, ref int rows)
        {
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            // lngGetDataTable rewrites the text again. The first pass has already handled every
            // marker the loop can reach, so the second pass changes nothing.
            strSQL = strGetSQLServerSQLPara(strSQL);
            long flag;
            try
            {
                System.Data.DataTable tb = new System.Data.DataTable();
                // Uses the read-only table path. An exception thrown inside it is logged there and
                // then logged again by the catch below.
                flag = lngGetDataTable(strSQL, strDSN, true, ref tb);
                if (flag == 0)
                {
                    rows = 0;
                    return 0;
                }
                strData = DataTable2Xml(tb, "Data", "Row");
                // DataTable2Xml returns null when the conversion fails.
                if (strData == null)
                {
                    rows = 0;
                    return 0;
                }
                // The row count is set only on success. Every failure path here either sets it to
                // 0 or, in the catch, leaves the caller's value as it was.
                rows = tb.Rows.Count;
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                // Unlike the other methods, this one turns any exception into a return value of 0
                // instead of rethrowing it.
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// 获取Datareader
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="drdData">返回的DataReader</param>
        /// <returns>1表示成功执行</returns>
        public long lngGetDataReader(String strSQL, string strDSN, ref System.Data.IDataReader drdData)
        {
            long RunFlag = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }

            try
            {
                cmd = new SQLiteCommand(strSQL, objCnn);
                cmd.CommandTimeout = 3000;
                // Prepares the statement before it runs. No parameters are attached here, so any
                // @n markers produced by the rewrite have no values bound to them.
                cmd.Prepare();
                // The reader closes the connection when the caller closes it, so the finally
                // block below leaves the connection and the command to the reader.
                drdData = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                // Clearing the shared field keeps the finally block from closing a connection the
                // reader now owns, and it makes the next call open its own connection.
                objCnn = null;
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return RunFlag;
        }

        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="strSQL">SQL语句</param>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="blnReadOnly">是否是只读的</param>
        /// <param name="dstData">返回值</param>
        /// <returns>1表示成功执行</returns>
        public long lngGetDataSet(string strSQL, string strDSN, bool blnReadOnly, ref System.Data.DataSet dstData)
        {
            long RunFlag = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            SQLiteCommand cmd = null;
            if (objCnn == null || strDSN != strOldDSN)
            {
                objCnn = new System.Data.SQLite.SQLiteConnection(strDSN);
                strOldDSN = strDSN;
                objCnn.Open();
            }
            try
            {
                cmd = new SQLiteCommand(strSQL, objCnn);
                cmd.CommandTimeout = 3000;
                // Prepare is called before the adapter runs the command, just as in
                // lngGetDataReader.
                cmd.Prepare();
                SQLiteDataAdapter da = new SQLiteDataAdapter();
                da.SelectCommand = cmd;
                dstData = new System.Data.DataSet();
                // Fill adds one DataTable to the new DataSet for each result set the SQL returns,
                // so several SELECTs separated by semicolons produce several tables.
                da.Fill(dstData);
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (objCnn != null)
                {
                    objCnn.Close();

                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    objCnn.Dispose();
                    objCnn = null;
                }
            }
            return RunFlag;
        }

        /// <summary>
        /// 返回查询后的记录集，以便于更新数据使用
        /// </summary>
        /// <param name="strDSN">连接字符串</param>
        /// <param name="dstData">返回值</param>
        /// <returns>返回1</returns>
        public long lngReturnDataSetForUpdate(string strDSN, ref System.Data.DataSet dstData)
        {
            long RunFlag = 1;

            return RunFlag;
        }
        /// <summary>
        /// 将dataTable 转化为Xml字符串
        /// </summary>
        /// <param name="datatable">要转化的datatable</param>
        /// <param name="RootName">根节点名称</param>
        /// <param name="ElementName">Row节点名称</param>
        /// <returns></returns>
        private string DataTable2Xml(DataTable datatable, String RootName, String ElementName)
        {
            System.Xml.XmlDataDocument xmldata = new System.Xml.XmlDataDocument();
            PublicTools.LogText m_ObjLog = new PublicTools.LogText();
            try
            {

                // Starts the document with an empty root element, so a table with no rows still
                // yields "<Data></Data>" when called with "Data".
                xmldata.LoadXml("<" + RootName + "></" + RootName + ">");
                System.Xml.XmlElement root = xmldata.DocumentElement;
                foreach (DataRow dr in datatable.Rows)
                {
                    System.Xml.XmlElement row = xmldata.CreateElement(ElementName);
                    for (int i = 0; i <= dr.ItemArray.Length - 1; i++)
                    {
                        // Each column becomes an attribute named after the column. A column name
                        // that is not a legal XML name throws, and the catch below turns that into
                        // a null result.
                        System.Xml.XmlAttribute attr = xmldata.CreateAttribute(dr.Table.Columns[i].ColumnName);
                        Object o = dr.ItemArray[i];
                        // Values are written as their trimmed ToString text, so a DBNull becomes
                        // an empty attribute and "abc " becomes "abc".
                        String s = o.ToString().Trim();
                        if (o.GetType().Equals(typeof(byte[])))
                        {
                            // Byte-array columns are decoded as UTF-16 text with Encoding.Unicode
                            // instead of using ToString. This text is not trimmed.
                            s = Encoding.Unicode.GetString((byte[])o);
                        }
                        attr.Value = s;
                        row.Attributes.Append(attr);
                    }
                    // Inserting after the current last child appends, so rows keep the table's
                    // order.
                    root.InsertAfter(row, root.LastChild);
                }
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + "\\log.txt", "异常详情： \r\n" + ex.Message);
                // Null is the failure signal that lngGetXMLDataTable checks for. The exception
                // message has already been logged.
                return null;

            }
            // For a table with columns Id and Name and one row (1, "abc "), with RootName "Data"
            // and ElementName "Row", this returns <Data><Row Id="1" Name="abc" /></Data>.
            return xmldata.OuterXml;
        }

        long IDataService.lngExecuteProc(string strDSN, string strProcName, System.Data.IDataParameter[] arrParams)
        {
            return 0;
        }

        public long m_lngGetDataTableFromProc(string strDSN, string strProcName, ref DataTable dtlData)
        {
            return 0;
        }

        public long m_lngGetDataTableFromProc(string strDSN, string strProcName, ref DataTable dtlData, params IDataParameter[] Params)
        {
            return 0;
        }

    }
}
