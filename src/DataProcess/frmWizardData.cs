/*
 * Runs a query against a fixed database file through DBService and passes the table back in
 * dtResult. An exception is logged and swallowed, leaving the result at 0, and the DBService is
 * disposed either way.
 */
using System.Data;
using NorlaLin.DBHelper;
using NorlaLin.PublicTools;


namespace NorlaLin.DataProcess
{
    public class frmWizardData
    {
        public long m_lngGetTestData(string sql,out DataTable dtResult)
        {
            long lngResult = 0;
            dtResult = null;
            DBService dbRealtime = new DBService();
            
            try
            {
                // The path is set before the query because the query reads from it.
                dbRealtime.m_strDBPath = "D:\\norlalin\\norlalin\\Wizard.db";
                lngResult = dbRealtime.lngGetDataTableWithoutParameters(sql, ref dtResult);
            }
            catch (System.Exception ex)
            {
                LogText m_ObjLog = new LogText();
                m_ObjLog.LogError(ex);
            }
            finally
            {
                dbRealtime.Dispose();
                dbRealtime = null;
            }
            return lngResult;
        }
 
        
    }
}
