/*
 * Lists seven database kinds, valued implicitly zero through six.
 */
using System.Windows.Forms;

namespace NorlaLin.PublicTools
{
    public enum enmSecurityStringType
    {
        SQLITE,
        ORACLE,
        SQL_SERVER,
        ODBC,
        DB2,
        SYBASE,
        OLEDB
    }
}
