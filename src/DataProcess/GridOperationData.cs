/*
 * Runs database work for a data grid through DBHelper.DBService, one new service object per call.
 * Each public method points the service at the database path it is given, runs one operation (a
 * query into a DataTable, one SQL statement, a DataTable edit, an array of statements, or a
 * statement with one binary parameter), and returns that call's result. The service is disposed in
 * a finally block on every path. An exception is caught and passed to LogText.LogError, which
 * shows a message box and returns normally. The method then returns lngResult as it stood, 0 if
 * the service call threw.
 */
using System;
using System.Data;

namespace NorlaLin.DataProcess
{
    /// <summary>
    /// 用于对数据网格进行数据库的操作
    /// </summary>
    public class GridOperationData
    {
        /// <summary>
        /// 根据提供的SQL到已有的数据库获取数据
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="dtResult"></param>
        /// <returns></returns>
        public long m_lngGetDataBySQL(string strDB, string strSQL, out DataTable dtResult)
        {
            long lngResult = 0;
            // The out table is created before the try, so callers get an empty table rather than
            // an unassigned one when the query throws.
            dtResult = new DataTable();
            DBHelper.DBService _objDBAccess = new DBHelper.DBService();
            try
            {
                _objDBAccess.m_strDBPath = strDB;
                
                // The table is passed by ref, so DBService may fill it or replace it. Its long
                // result is returned unchanged.
                lngResult = _objDBAccess.lngGetDataTableWithoutParameters(strSQL, ref dtResult);
            }
            catch (Exception ex)
            {
                PublicTools.LogText _objLogText = new PublicTools.LogText();
                _objLogText.LogError(ex, strSQL);

            }
            finally
            {
                // This runs on success, after a caught exception and after the early return -1, so
                // the service is always released.
                _objDBAccess.Dispose();
                _objDBAccess = null;
            }
            return lngResult;
        }
        /// <summary>
        /// 根据提供的SQL进行插入或更新操作
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public long m_lngEditDataBySQL(string strDB, string strSQL)
        {
            long lngResult = 0;
            DBHelper.DBService _objDBAccess = new DBHelper.DBService();
            try
            {
                _objDBAccess.m_strDBPath = strDB;
                // DoExcute's result is passed straight back, or stays 0 if it throws.
                lngResult = _objDBAccess.DoExcute(strSQL);
            }
            catch (Exception ex)
            {
                PublicTools.LogText _objLogText = new PublicTools.LogText();
                _objLogText.LogError(ex, strSQL);
            }
            finally
            {
                _objDBAccess.Dispose();
                _objDBAccess = null;
            }
            return lngResult; 
        }
        /// <summary>
        /// 根据提供的DataTable进行插入或更新操作
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public long m_lngEditDataByDataTable(string strDB, DataTable dt)
        {
            long lngResult = 0;
            DBHelper.DBService _objDBAccess = new DBHelper.DBService();
            try
            {
                _objDBAccess.m_strDBPath = strDB;

                lngResult = _objDBAccess.DoExcuteDataTable(dt);
            }
            catch (Exception ex)
            {
                PublicTools.LogText _objLogText = new PublicTools.LogText();
                // There is no SQL text to attach here, so the one-argument LogError overload is
                // used.
                _objLogText.LogError(ex);
            }
            finally
            {
                _objDBAccess.Dispose();
                _objDBAccess = null;
            }
            return lngResult;
        }
        /// <summary>
        /// 根据SQLARR执行多条SQL语句
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public long m_lngEditDataBySQLArr(string strDB, string[] strSQL)
        {
            long lngResult = 0;
            DBHelper.DBService objDBAccess = new DBHelper.DBService();
            try
            {
                objDBAccess.m_strDBPath = strDB;
                // The whole array goes to one DoExcuteArr call. Its single long result is returned
                // for all statements together.
                lngResult = objDBAccess.DoExcuteArr(strSQL);//执行多条SQL语句
            }
            catch (Exception ex)
            {
                PublicTools.LogText _objLogText = new PublicTools.LogText();
                _objLogText.LogError(ex);
            }
            finally
            {
                objDBAccess.Dispose();
                objDBAccess = null;
            }
            return lngResult;
        }

        

        /// <summary>
        /// 根据提供的SQL进行插入或更新操作
        /// </summary>
        /// <param name="bytValue"></param> <param name="strSQL"></param>
        /// <returns></returns>
        public long m_lngEditDataBySqlBinary(string strDB,byte[] bytValue, string strSQL )
        {
            long lngResult = 0;
            // lngReturnValue starts at -1 and is filled by ref. It must come back as exactly 1 for
            // the call to count as success.
            long lngReturnValue = -1;
            DBHelper.DBService _objDBAccess = new DBHelper.DBService();

            try
            {
                _objDBAccess.m_strDBPath = strDB;
                IDataParameter[] objParameters = null;
                // One parameter is created, so strSQL is expected to reference a single parameter,
                // which receives bytValue as binary.
                _objDBAccess.CreateDatabaseParameter(1, out objParameters);
                objParameters[0].Value = bytValue;
                objParameters[0].DbType = DbType.Binary;
                lngResult = _objDBAccess.lngExecuteParameterSQL(strSQL, ref lngReturnValue, objParameters);
                // Both values must be 1. For example, a result of 1 with lngReturnValue still -1
                // takes the failure path.
                if (lngResult != 1 || lngReturnValue != 1)
                {
                    // SetAbort throws outside a COM+ context, and the catch below then returns
                    // lngResult, so it is set to -1 first.
                    lngResult = -1;
                    System.EnterpriseServices.ContextUtil.SetAbort();
                    // When SetAbort returns normally, -1 is returned directly, and the finally
                    // block still disposes the service.
                    return -1;
                }


            }
            catch (Exception ex)
            {
                PublicTools.LogText _objLogText = new PublicTools.LogText();
                _objLogText.LogError(ex);
            }
            finally
            {
                _objDBAccess.Dispose();
                _objDBAccess = null;
            }
            // After an exception this returns whatever lngResult held, which is 0 if the failure
            // came before lngExecuteParameterSQL returned.
            return lngResult; 
        }
    }
}
