/*
 * Declares a database access contract in which each method takes SQL text or a procedure name
 * together with a DSN string, returns a long, and hands any data back through ref parameters.
 * Readers, tables, datasets and XML strings are the result forms on offer, and the variants ending
 * in parameter arrays accept IDataParameter values.
 */
using System.Data;

namespace NorlaLin.DBHelper
{
    public interface IDataService
    {
        long lngGetDataSet(string strSQL, string strDSN, bool blnReadOnly, ref DataSet dstData);

        long lngGetDataReader(string strSQL, string strDSN, ref IDataReader drdData);

        long lngGetDataTable(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData);

        /// <summary>
        /// Gives back both the text result and a row count through its two ref arguments.
        /// </summary>
        long lngGetXMLDataTable(string strSQL, string strDSN, ref string strData, ref int rows);

        long lngExecuteSQL(string strSQL, string strDSN, ref long lngRecordsAffected);

        /// <summary>
        /// Takes an array of statements in one call rather than a single string.
        /// </summary>
        long lngExecuteSQLWithTrans(string[] strSQL, string strDSN, ref long lngRecordsAffected);

        long lngReturnDataSetForUpdate(string strDSN, ref DataSet dstData);

        long lngGetDataTableWithParameters(string strSQL, string strDSN, bool blnReadOnly, ref DataTable dtlData, params IDataParameter[] Params);

        long lngExecuteParameterSQL(string strSQL, string strDSN, ref long lngRecordsAffected, params IDataParameter[] Params);

        long lngExecuteParameterProc(string strSQL, string strDSN, params IDataParameter[] Params);

        long lngExecuteProc(string strDSN, string strProcName, IDataParameter[] arrParams);

        long m_lngGetDataTableFromProc(string strDSN, string strProcName, ref DataTable dtlData);
    }
}
