/*
 * Runs SQL Server statements, queries and stored procedures through SqlClient on behalf of
 * IDataService callers. Each working method opens its own SqlConnection from the connection string
 * it is given, and closes and disposes it in a finally block. Statements written with '?' marks
 * are renumbered to @1, @2 and so on by strGetSQLServerSQLPara, and the two parameterized
 * statement methods rename the passed parameters to the matching positions. Most calls are written
 * to log.txt in LogText's folder first; failures are logged and then rethrown, except in
 * lngGetXMLDataTable, which returns 0 instead. Results come back through ref arguments, and
 * DataTable2Xml turns a table into attribute-style XML.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using NorlaLin.PublicTools;
using System.Text;

namespace NorlaLin.DBHelper
{
    /// <summary>
    /// Holds no fields; each method creates its own connection, command and LogText.
    /// </summary>
    public class MSSQLDBHelper : IDataService
    {
        /// <summary>
        /// Builds the log text by putting each value, in single quotes, in place of the next '?'
        /// from left to right. A '?' inside a value is swapped for 'き' first, so a later pass
        /// cannot take it for a placeholder, and every 'き' is turned back into '?' at the end. For
        /// example, "a=? and b=?" with the values "x?" and 5 becomes "a='xき' and b=?", then "a='xき'
        /// and b='5'", and finally "a='x?' and b='5'". Surplus values are ignored, and surplus
        /// marks stay as '?'.
        /// </summary>
        private string m_strGetLogSQL(string p_strPrepareSQL, params IDataParameter[] Params)
        {
            StringBuilder m_sbd = new StringBuilder(p_strPrepareSQL);

            for (int i = 0; i < Params.Length; i++)
            {
                string s = Params[i].Value.ToString();
                s = s.Replace('?', 'き');

                // The builder's text is read again on each pass because the previous replacement
                // moved the positions of the remaining marks.
                string strtemp = m_sbd.ToString();
                int nIndex = strtemp.IndexOf('?');
                if (nIndex >= 0)
                {
                    // Passing a start index and a count of 1 limits the replacement to that single
                    // character, so only the first remaining mark is filled.
                    m_sbd.Replace("?", "'" + s + "'", nIndex, 1);
                }
            }
            m_sbd.Replace('き', '?');
            return m_sbd.ToString();
        }

        private string strGetSQLServerSQLPara(string strSQL)
        {
            int nIndex = 1;
            for (int iPos = strSQL.IndexOf("?"); iPos > 0; iPos = strSQL.IndexOf("?"))
            {
                strSQL = strSQL.Substring(0, iPos) + "@" + (nIndex++) + strSQL.Substring(iPos + 1, strSQL.Length - iPos - 1);
            }
            return strSQL;
        }

        /// <summary>
        /// 取得指定SQL语句(参数化)的返回数据集(DataTable)
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="blnReadOnly">数据集是否允许更新，布尔型</param>
        /// <param name="dtlData">返回的数据集。</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngGetDataTableWithParameters(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData, params IDataParameter[] Params)
        {
            // The result is always 1 when the method returns; every failure leaves as an
            // exception.
            long lngReturn = 1;
            // The log shows the statement with its '?' marks filled in, so it keeps the text
            // from before they become @1, @2 and so on.
            string strPrepareSQL = strSQL;
            strSQL = strGetSQLServerSQLPara(strSQL);

            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            LogText m_ObjLog = new LogText();
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：lngGetDataTableWithParameters \r\n" + m_strGetLogSQL(strPrepareSQL, Params));

                dbConn.Open();
                cmdSQL = new SqlCommand(strSQL, dbConn);
                // Parameters are numbered in array order, so the first value binds to @1. Each
                // element must be a SqlParameter or the cast throws InvalidCastException, and the
                // caller's own parameter objects get their ParameterName overwritten.
                for (int i = 0; i < Params.Length; i++)
                {
                    ((SqlParameter)Params[i]).ParameterName = (i + 1).ToString();
                    cmdSQL.Parameters.Add((SqlParameter)Params[i]);
                }
                // CommandTimeout is in seconds, so the query may run for up to 3000 seconds before
                // it is cancelled.
                cmdSQL.CommandTimeout = 3000;
                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmdSQL;
                // A new table replaces whatever the caller passed in, so after a failure in Fill
                // the ref argument already points to an empty or partly filled table.
                dtlData = new DataTable();
                sda.Fill(dtlData);
            }
            catch (Exception ex)
            {
                // The message is logged, and the exception is then passed on to the caller.
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
                throw ex ;
            }
            finally
            {
                if (dbConn != null)
                {
                    // Runs on success and on failure: the connection is closed first, and then the
                    // command and the connection are disposed.
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }
            return lngReturn;
        }

        /// <summary>
        /// 执行指定带参数的存储过程
        /// </summary>
        /// <param name="strSQL">要执行的存储过程代码</param>
        /// <param name="Params">传入参数</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngExecuteParameterProc(string strSQL, string strDSN, params IDataParameter[] Params)
        {
            long lngReturn = 0;
            return lngReturn;
        }

        /// <summary>
        /// 执行指定带参数的SQL语句带返回影响行数
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="lngRecordsAffected">返回SQL语句所影响的行数</param>
        /// <param name="Params">传入参数</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngExecuteParameterSQL(string strSQL, string strDSN, ref long lngRecordsAffected, params IDataParameter[] Params)
        {
            long lngReturn = 1;
            // Unlike lngGetDataTableWithParameters, the log here receives the renumbered
            // statement, and the values are listed separately below it.
            strSQL = strGetSQLServerSQLPara(strSQL);
            
            LogText m_ObjLog = new LogText();
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：lngExecuteParameterSQL \r\n" + strSQL);

                //增加详细数据
                StringBuilder sbTemp = new StringBuilder();
                // Values are listed with 0-based positions while the placeholders start at @1; for
                // the values "a" and 7 the line reads "Values: 0: = a ; 1: = 7 ; ".
                for (int i = 0; i < Params.Length; i++)
                {
                    sbTemp.Append(i.ToString());
                    sbTemp.Append(": = ");
                    sbTemp.Append(Params[i].Value.ToString());
                    sbTemp.Append(" ; ");
                }

                String str = sbTemp.ToString();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                   "Values: " + str);

                dbConn.Open();
                cmdSQL = new SqlCommand(strSQL, dbConn);

                // Element i becomes parameter i + 1, the same numbering as in
                // lngGetDataTableWithParameters.
                for (int i = 0; i < Params.Length; i++)
                {
                    ((SqlParameter)Params[i]).ParameterName = (i + 1).ToString();
                    cmdSQL.Parameters.Add((SqlParameter)Params[i]);
                }

                cmdSQL.CommandTimeout = 3000;
                // ExecuteNonQuery gives the number of rows changed by INSERT, UPDATE and DELETE,
                // and -1 for other statement types.
                lngRecordsAffected = cmdSQL.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "ODBC 异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }
            return lngReturn;
        }

        /// <summary>
        /// 执行指定SQL语句
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="lngRecordsAffected">返回SQL语句所影响的行数</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngExecuteSQL(string strSQL, string strDSN, ref long lngRecordsAffected)
        {
            long lngReturn = 1;
            LogText m_ObjLog = new LogText();
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：lngExecuteSQL \r\n" + strSQL);

                dbConn.Open();
                // The text runs as given, with no renumbering, so the statement must not depend on
                // '?' marks.
                cmdSQL = new SqlCommand(strSQL, dbConn);
                cmdSQL.CommandTimeout = 3000;
                lngRecordsAffected = cmdSQL.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }
            return lngReturn;
        }

        /// <summary>
        /// Runs the statements in array order in one transaction and adds each row count to
        /// lngRecordsAffected. The count is added to, not reset, so the caller must start it at 0.
        /// For example, 0 + 3 + 2 gives 5, and a statement reporting -1 lowers the sum by one.
        /// </summary>
        public long lngExecuteSQLWithTrans(string[] strSQL, string strDSN, ref long lngRecordsAffected)
        {
            long lngReturn = 1;
            LogText m_ObjLog = new LogText();   
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            SqlTransaction trans = null;
            try
            {
                // All statements are logged together, one per line, before any of them runs.
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：lngExecuteSQLWithTrans \r\n" + string.Join("\r\n", strSQL));

                dbConn.Open();
                // Every command in the loop is created with this transaction, which SqlClient
                // requires for commands on a connection that has an open local transaction.
                trans = dbConn.BeginTransaction();

                // An exception from any statement stops the loop, the remaining statements are
                // not run and the earlier ones are rolled back.
                foreach (string s in strSQL)
                {
                    cmdSQL = new SqlCommand(s, dbConn, trans);
                    cmdSQL.CommandTimeout = 3000;
                    lngRecordsAffected += cmdSQL.ExecuteNonQuery();
                }
                // Commit is reached only after every statement has succeeded. An empty array
                // commits a transaction with no work and leaves the count unchanged.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // trans is still null when Open or BeginTransaction threw, and in that case there
                // is nothing to roll back.
                if (trans != null)
                    trans.Rollback();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }

            return lngReturn;
        }

        /// <summary>
        /// 取得指定SQL语句的返回数据集(DataTable)
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="blnReadOnly">数据集是否允许更新，布尔型</param>
        /// <param name="dtlData">返回的数据集</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngGetDataTable(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData)
        {
            long lngReturn = 1;
            // The statement is renumbered before it is logged, so the log shows @1, @2 in place of
            // any '?'.
            strSQL = strGetSQLServerSQLPara(strSQL);

            LogText m_ObjLog = new LogText();

            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                     "调用方法：lngGetDataTable \r\n" + strSQL);

                dbConn.Open();
                cmdSQL = new SqlCommand(strSQL, dbConn);

                cmdSQL.CommandTimeout = 3000;

                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmdSQL;
                dtlData = new DataTable();
                sda.Fill(dtlData);
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }
            return lngReturn;
        }

        /// <summary>
        /// 取得指定SQL语句的数据集，并将返回结果利用Xml文件的格式
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="strData">执行结果，为Xml文件格式</param>
        /// <param name="rows">返回的行数</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngGetXMLDataTable(string strSQL, string strDSN, ref string strData, ref int rows)
        {
            // lngGetDataTable renumbers the text again, but a second pass finds nothing it would
            // change, so the server receives the text as renumbered here.
            strSQL = strGetSQLServerSQLPara(strSQL);

            LogText m_ObjLog = new LogText();

            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                        "调用方法：lngGetXMLDataTable \r\n" + strSQL);

                DataTable dtlData = new DataTable();
                // blnReadOnly is passed as true. lngGetDataTable logs and rethrows on failure, so
                // an error is logged there first and then caught and logged again below.
                long lngReturn = this.lngGetDataTable(strSQL, strDSN, true, ref dtlData);

                if (lngReturn == 0)
                {
                    rows = 0;
                    return 0;
                }

                // DataTable2Xml returns null when conversion fails.
                strData = this.DataTable2Xml(dtlData, "Data", "Row");
                if (strData == null)
                {
                    rows = 0;
                    return 0;
                }
                // rows is set only on success; for example, a three-row result gives a Data
                // element with three Row children and rows = 3.
                rows = dtlData.Rows.Count;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the exception stops here: the caller gets 0, and rows
                // keeps the value it came in with.
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                       "异常详情： \r\n" + ex.Message);

                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 取得指定SQL语句的返回数据集(DataReader)
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="drdData">返回的数据集</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngGetDataReader(string strSQL, string strDSN, ref IDataReader drdData)
        {
            long lngReturn = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);

            LogText m_ObjLog = new LogText();

            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                        "调用方法：lngGetDataReader \r\n" + strSQL);
                cmdSQL = new SqlCommand(strSQL, dbConn);
                cmdSQL.CommandTimeout = 3000;
                dbConn.Open();
                cmdSQL.Prepare();
                // The reader closes the connection when the caller closes it, so the finally
                // block below leaves the connection and the command to the reader.
                drdData = cmdSQL.ExecuteReader(CommandBehavior.CloseConnection);
                // Setting dbConn to null makes the finally block skip the close, so on success the
                // open connection stays with the reader and the caller must close drdData to
                // release it. On failure dbConn is still set, and finally closes it.
                dbConn = null;
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
  
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }

            return lngReturn;
        }

        /// <summary>
        /// 取得指定SQL语句的返回数据集(DataSet)
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <param name="blnReadOnly">数据集是否允许更新，布尔型</param>
        /// <param name="dstData">返回的数据集。</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngGetDataSet(string strSQL, string strDSN, bool blnReadOnly, ref DataSet dstData)
        {
            long lngReturn = 1;
            strSQL = strGetSQLServerSQLPara(strSQL);
            LogText m_ObjLog = new LogText();   
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：lngGetDataSet \r\n" + strSQL);

                cmdSQL = new SqlCommand(strSQL,dbConn);
                cmdSQL.CommandTimeout = 3000;
                dbConn.Open();
                cmdSQL.Prepare();
                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmdSQL;
                dstData = new DataSet();
                // Each result set the statement returns becomes its own table, named Table, Table1
                // and so on by the adapter.
                sda.Fill(dstData);
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                     "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }
            return lngReturn;
        }

        /// <summary>
        /// 修改数据后，返回数据集(DataSet),由主程序输入DataSet.加载映射关系
        /// </summary>   
        /// <param name="dstData">返回的数据集</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long lngReturnDataSetForUpdate(string strDSN, ref DataSet dstData)
        {
            return 1;
        }

        /// <summary>
        /// Builds one RootName element with one ElementName child per row, in table order, and
        /// turns each column into an attribute named after that column. Values are the trimmed
        /// ToString text, so DBNull gives an empty attribute. For example, a row with Id 1 and Name
        /// " Bob " gives &lt;Data&gt;&lt;Row Id="1" Name="Bob" /&gt;&lt;/Data&gt;. Any exception,
        /// such as a column name that is not a valid XML name, is logged and null is returned.
        /// </summary>
        private string DataTable2Xml(System.Data.DataTable datatable, string RootName, string ElementName)
        {
            System.Xml.XmlDataDocument xmldata = new System.Xml.XmlDataDocument();
            LogText m_ObjLog = new LogText();  

            System.Xml.XmlElement root, ele;
            System.Xml.XmlAttribute attr;

            try
            {

                // A root name that is not a valid XML name makes LoadXml throw, which leads to the
                // catch and a null result.
                xmldata.LoadXml("<" + RootName + "></" + RootName + ">");

                root = xmldata.DocumentElement;

                foreach (DataRow x in datatable.Rows)
                {
                    ele = xmldata.CreateElement(ElementName);
                    for (int c = 0; c <= x.ItemArray.Length - 1; c++)
                    {
                        //为元素加一个新的属性
                        attr = xmldata.CreateAttribute(x.Table.Columns[c].ColumnName);
                        Object obj = x.ItemArray[c];
                        string strValue = obj.ToString().Trim();

                        // For a byte[] the ToString text above would only be the type name, so the
                        // bytes are decoded as UTF-16 instead, without trimming.
                        if (obj.GetType().Equals(typeof(System.Byte[])))
                        {
                            strValue = Encoding.Unicode.GetString((byte[])obj);
                        }

                        attr.Value = strValue;
                        ele.Attributes.Append(attr);
                    }
                    
                    // For the first row the root has no child, so LastChild is null and
                    // InsertAfter with a null reference node inserts at the start. After that,
                    // each element goes after the last one, so the rows keep table order.
                    root.InsertAfter(ele, root.LastChild);
                }
            }
            catch(Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                          "异常详情： \r\n" + ex.Message);
                return null;
            }

            return xmldata.OuterXml;
        }

        /// <summary>
        /// Runs a stored procedure by name with its parameters and reads no result set. The result
        /// is always 1 when the method returns, and failures are logged under the label
        /// lngExecSPWithParameters and then rethrown.
        /// </summary>
        long IDataService.lngExecuteProc(string strDSN, string strProcName, IDataParameter[] arrParams)
        {
            long lngReturn = 1;

            SqlCommand cmdSQL = null;
            string strCommand = strProcName;

            if (arrParams.Length == 0)
                strCommand = "{ CALL " + strCommand + " }";
            else
            {
                strCommand = "{ CALL " + strCommand + "(? ";

                for (int i = 0; i < arrParams.Length - 1; i++)
                    strCommand += ",? ";

                strCommand += " )}";
            }


            SqlConnection dbConn = new SqlConnection(strDSN);
            LogText m_ObjLog = new LogText();
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                     "调用方法：lngExecSPWithParameters \r\n" + strProcName);

                StringBuilder sbTemp = new StringBuilder();
                // A null Value is logged as an empty string.
                for (int i = 0; i < arrParams.Length; i++)
                {
                    sbTemp.Append(i.ToString());
                    sbTemp.Append(": = ");
                    sbTemp.Append(Convert.ToString(arrParams[i].Value));
                    sbTemp.Append(" ; ");
                }

                String str = sbTemp.ToString();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                   "Values: " + str);

                dbConn.Open();
                // With CommandType.StoredProcedure, parameters are matched by their own names,
                // which this method leaves as the caller set them, unlike the renumbering in the
                // statement methods.
                cmdSQL = new SqlCommand(strProcName, dbConn);
                cmdSQL.CommandType = CommandType.StoredProcedure;

                if (arrParams != null && arrParams.Length > 0)
                {
                    for (var i = 0; i < arrParams.Length; i++)
                    {
                        // Elements that are not a SqlParameter are left out without notice.
                        var param = arrParams[i] as SqlParameter;
                        if (param != null)
                        {
                            cmdSQL.Parameters.Add(arrParams[i]);
                        }
                    }
                }

                // No CommandTimeout is set here, so the SqlClient default of 30 seconds applies.
                cmdSQL.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "lngExecSPWithParameters 异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }

            return lngReturn;
        }


        /// <summary>
        /// 取得存储过程的返回数据集(DataTable)
        /// </summary>
        /// <param name="strProcName">存储过程名称</param>
        /// <param name="dtlData">返回的数据集</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long m_lngGetDataTableFromProc(string strDSN, string strProcName, ref DataTable dtlData)
        {
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            LogText m_ObjLog = new LogText();
            try
            {
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                     "调用方法：m_lngGetDataTableFromProc \r\n" + strProcName);
                // The command is built before the connection opens; Open comes right before Fill.
                cmdSQL = new SqlCommand(strProcName, dbConn);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                cmdSQL.CommandTimeout = 3000;
                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmdSQL;
                dtlData = new DataTable();
                dbConn.Open();
                sda.Fill(dtlData);
            }
            catch (Exception ex)
            {
                // Closing here and again in finally does no harm, since closing an already closed
                // SqlConnection does nothing.
                dbConn.Close();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                  "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }

            return 1;
        }

        /// <summary>
        /// 带参数取得存储过程的返回数据集(DataTable)
        /// </summary>
        /// <param name="strProcName">存储过程名称</param>
        /// <param name="dtlData">返回的数据集</param>
        /// <returns>返回执行状态。 1：成功；0：失败。</returns>
        public long m_lngGetDataTableFromProc(string strDSN, string strProcName, ref DataTable dtlData, params IDataParameter[] Params)
        {
            SqlCommand cmdSQL = null;
            SqlConnection dbConn = new SqlConnection(strDSN);
            LogText m_ObjLog = new LogText();
            try
            {
                // The CALL text is built only for the log, while the command itself uses the
                // procedure name. For "p" with three parameters it reads "{ CALL p(? ,? ,?  )}",
                // and with none it reads "{ CALL p }".
                string strCommand = strProcName;

                if (Params.Length == 0)
                    strCommand = "{ CALL " + strCommand + " }";
                else
                {
                    strCommand = "{ CALL " + strCommand + "(? ";
                    for (int i = 0; i < Params.Length - 1; i++)
                        strCommand += ",? ";
                    strCommand += " )}";
                }

                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "调用方法：m_lngGetDataTableFromProc \r\n" + strCommand);

                
                cmdSQL = new SqlCommand(strProcName, dbConn);
                cmdSQL.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i < Params.Length; i++)
                {
                    // A null Value is changed to DBNull.Value on the caller's own parameter
                    // object, so the procedure receives SQL NULL.
                    if (Params[i].Value == null)
                    {
                        Params[i].Value = DBNull.Value;
                    }
                    // Unlike lngExecuteProc, an element that is not a SqlParameter makes this cast
                    // throw instead of being skipped; parameter names are kept as given.
                    cmdSQL.Parameters.Add((SqlParameter)Params[i]);
                }
                cmdSQL.CommandTimeout = 3000;
                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmdSQL;
                dtlData = new DataTable();
                dbConn.Open();
                sda.Fill(dtlData);
            }
            catch (Exception ex)
            {
                dbConn.Close();
                m_ObjLog.Log2File(m_ObjLog.m_strGetFilePath + @"\log.txt",
                    "异常详情： \r\n" + ex.Message);
                throw ex;
            }
            finally
            {
                if (dbConn != null)
                {
                    dbConn.Close();
                    if (cmdSQL != null)
                        cmdSQL.Dispose();
                    dbConn.Dispose();
                }
            }

            return 1;
        }
    }
}
