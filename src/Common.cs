/*
 * Holds program-wide static state and the helpers that use it: connection strings kept in
 * strDBPath under a byte tag, display digit and calculation settings, login and session fields,
 * and archive, autorun and connectivity utilities. Each data method looks up strDBPath[bytDB]. If
 * the slot is empty it shows a message box and returns 0. Otherwise it passes the string and the
 * SQL or table to DataProcess.GridOperationData, and LogText logs any exception, which is not
 * rethrown. GetIntTag assigns slots and advances bytDbIndex, so a connection string must be
 * registered before its tag is used. LoginLoad fills sessionId, userUid and companyId, which start
 * then puts into a jump URL together with domain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data;
using System.Drawing;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using System.Management;
using System.Diagnostics;
using NorlaLin.PublicTools;
using MD5JJm;
using System.Security.Principal;
using System.Net;
using System.Net.Sockets;
using System.Security.Permissions;


namespace NorlaLin
{
    public static class Common
    {
        /// <summary>
        /// Starts as the launch time as text; LoginLoad replaces it with the server's bzrq value
        /// when the reply has one.
        /// </summary>
        public static string m_bzrq = DateTime.Now.ToString();

        /// <summary>
        /// Default day count of 15, replaced in LoginLoad when the reply carries dateNum.
        /// </summary>
        public static int m_intDay = 15;

        public static string m_strHDid = "";
        public static string m_sfid = "1";

        public static string m_cpid = "1";

        public static string m_dogsn = "";

        public static string m_dogpwd = "";
        public static string m_dogzy = "";

        public static int m_dogyhcount = 1;

        public static int m_dogprjsl = 1;

        /// <summary>
        /// dowData and dowUrl are filled from the data and baseUrl keys of the login reply.
        /// </summary>
        public static string dowData = "";
        public static string dowUrl = "";
        public static string m_strRegisterID = "";

        public static bool m_isdogyes = false;


        public static int m_intCode = 1;
        #region 模板
        /// <summary>
        /// Fixed slots in strDBPath for the template databases; these are array indices, and 7 has
        /// no constant here while the structure dictionary sits at 74.
        /// </summary>
        public const byte bytMainFormDBIndex = 0;//主窗体
        public const byte bytQDIndex = 1;//清单
        public const byte bytDEIndex = 2;//定额
        public const byte bytSetIndex = 3;//设置库
        public const byte bytFLIndex = 4;//费率
        public const byte bytBCDEIndex = 8;//补充定额
        public const byte bytZCIndex = 9;//注册数据库
        public const byte bytZYList = 5;//专业类型
        public const byte bytWJKIndex = 6;//外检库
        public const byte bytJGIndex = 74;//结构字典
        #endregion 模板
        private static string strxmqxid1 = "test";

        /// <summary>
        /// Next free slot handed out by GetIntTag; it starts at 10 so registered strings land after
        /// the fixed slots 0–9, and m_strDBPathTemp also indexes by it.
        /// </summary>
        public static byte bytdbindex1 = 10;

        private static string epro_dbver1 = "test";



        private static byte[] key1 = new byte[] { 0x00, 0x00, 0x00, 0x00 };

        private static string strnewsnlb1 = "";

        private static string qslb1 = "0";

        #region 获取像素和颜色，获取图片
        /// <summary>
        /// 像素颜色
        /// </summary>
        public static Color pixelColor;
        /// <summary>
        /// 截取的图片
        /// </summary>
        public static Image pixelImage;
        #endregion

        #region 是否有网
        /// <summary>
        /// Win32 wininet query that reports whether the machine currently has a connection;
        /// IsConnected discards the flags it writes.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        #endregion


        /// <summary>
        /// Connection strings indexed by the byte tag every data method takes; there are 1000
        /// slots, but a byte index reaches only 0–255.
        /// </summary>
        public static string[] strDBPath = new string[1000];

        /// <summary>
        /// Read and written only through m_strDBPathTemp, at the current bytdbindex1 slot.
        /// </summary>
        private static string[] strDBPathTemp = new string[1000];

        public static int ggcid
        {
            get { return Common._ggcid; }
            set { Common._ggcid = value; }
        }

        /// <summary>
        /// These properties pass straight through to private static fields with no checks.
        /// </summary>
        public static string qslb
        {
            get { return qslb1; }
            set { qslb1 = value; }
        }
        public static string strnewsnlb
        {
            get { return strnewsnlb1; }
            set { strnewsnlb1 = value; }
        }

        public static byte[] key
        {
            get { return key1; }
            set { key1 = value; }
        }
        public static string epro_dbver
        {
            get { return epro_dbver1; }
            set { epro_dbver1 = value; }
        }

        public static string strxmqxid
        {
            get { return strxmqxid1; }
            set { strxmqxid1 = value; }
        }
        public static byte bytDbIndex
        {
            get { return bytdbindex1; }
            set { bytdbindex1 = value; }
        }

        #region 通用
        /// <summary>
        /// The three digit counts default to 2 and the two mode strings to "0", from the private
        /// fields at the end of the class.
        /// </summary>
        public static int m_intPriceDigits
        {
            get { return p_intPriceDigits; }
            set { p_intPriceDigits = value; }
        }
        public static int m_intSumDigits
        {
            get { return p_intSumDigits; }
            set { p_intSumDigits = value; }
        }
        public static int m_intAmountDigits
        {
            get { return p_intAmountDigits; }
            set { p_intAmountDigits = value; }
        }
        public static string m_strJsfs
        {
            get { return p_strJsfs; }
            set { p_strJsfs = value; }
        }
        public static string m_strJjfs
        {
            get { return p_strJjfs; }
            set { p_strJjfs = value; }
        }
        public static string m_strDBPathTemp
        {

            // bytdbindex1 is the next free slot, so this property points at a different entry each
            // time GetIntTag registers a new string.
            get { return strDBPathTemp[bytdbindex1]; }
            set { strDBPathTemp[bytdbindex1] = value; }
        }

        /// <summary>
        /// ZMID and hsid default to -1 and zyid to 0; SetUserData turns zyid into a name.
        /// </summary>
        public static int ZMID
        {
            get { return _ZMID; }
            set { _ZMID = value; }
        }
        public static int hsid
        {
            get { return _hsid; }
            set { _hsid = value; }
        }
        public static int zyid
        {
            get { return _zyid; }
            set { _zyid = value; }
        }
        #endregion
        //获取数据库数据，返回datatable
        #region 数据集
        public static long m_lngGetDataBySQL(byte bytDB, string strSQL, out DataTable dtResult)
        {
            long value = 0;
            // Starts as an empty table so callers get a non-null table when the slot is empty or
            // the call fails before assigning the out value.
            dtResult = new DataTable();
            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                // Convert.ToString turns a null slot into "", so both unset and empty slots stop
                // here with a message box and a return of 0.
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                // The data layer's return value is passed back unchanged; 0 is also returned for
                // the empty-slot and exception cases, so callers cannot tell these apart by value.
                value = gop.m_lngGetDataBySQL(strDBPath[bytDB], strSQL, out dtResult);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; value stays 0 unless it was assigned
                // before the throw.
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
            }
            return value;
        }

        #endregion


        /// <summary>
        /// 获取数据库数据，返回datatable第1行第1列有效数据
        /// </summary>
        public static long m_lngGetStringBySQL(byte bytDB, string strSQL, out string strResult)
        {
            // strResult stays "" when the slot is empty, no row comes back or an exception occurs;
            // a DBNull first cell also becomes "" through ToString.
            strResult = "";
            long value = 0;
            DataTable dtResult = null;

            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                value = gop.m_lngGetDataBySQL(strDBPath[bytDB], strSQL, out dtResult);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    strResult = dtResult.Rows[0][0].ToString();
                }

            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
                // The table is local, so it is disposed here once its first cell has been copied
                // into strResult.
                if (dtResult != null)
                    dtResult.Dispose();
            }
            return value;
        }

        /// <summary>
        /// 批量修改（输入的是SQL语句）
        /// </summary>
        public static long m_lngEditDataBySQL(byte bytDB, string strSQL)
        {
            long value = 0;
            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                // m_blnDeleteRecord treats any value above 0 returned from here as success.
                value = gop.m_lngEditDataBySQL(strDBPath[bytDB], strSQL);
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
            }
            return value;
        }
        /// <summary>
        /// 批量修改（全部修改整个Datatable）
        /// </summary>
        public static long m_lngEditDataByDataTable(byte bytDB, DataTable dt)
        {
            long value = 0;
            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                // Same empty-slot guard and logging as the SQL overload; the whole table goes to
                // the data layer in one call.
                value = gop.m_lngEditDataByDataTable(strDBPath[bytDB], dt);
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
            }
            return value;
        }
        /// <summary>
        /// 修改数据（传的是数组）
        /// </summary>
        public static long m_lngEditDataBySQLArr(byte bytDB, string[] strSQL)
        {
            long value = 0;
            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                // The whole array of statements goes to the data layer in one call; the guard and
                // logging match the single-statement overload.
                value = gop.m_lngEditDataBySQLArr(strDBPath[bytDB], strSQL);
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
            }
            return value;
        }

        public static long m_lngEditDataBySqlBinary(byte bytDB, byte[] bytValue, string strSQL)
        {
            long value = 0;
            DataProcess.GridOperationData gop = new DataProcess.GridOperationData();
            try
            {
                if (string.IsNullOrEmpty(Convert.ToString(strDBPath[bytDB])))
                {
                    MessageBox.Show("数据库连接文件配置为空，请检查代码！", "注意！");
                    return value;
                }
                // bytValue is passed to the data layer alongside strSQL; the guard and logging
                // match the other edit methods.
                value = gop.m_lngEditDataBySqlBinary(strDBPath[bytDB], bytValue, strSQL);

            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            finally
            {
                gop = null;
            }
            return value;
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        public static bool m_blnDeleteRecord(string strColumnID, string strValue, string strTableName, byte bytDB)
        {
            bool blnResult = false;
            try
            {
                // Only strValue is quoted, with its single quotes doubled, so O'Neil becomes
                // 'O''Neil' and null becomes ''; strTableName and strColumnID go into the
                // statement exactly as given.
                string sqlstr = "delete from " + strTableName + " where " + strColumnID + " = '" + (strValue ?? "").Replace("'", "''") + "'";
                long lngResult = m_lngEditDataBySQL(bytDB, sqlstr);
                // True only when more than zero is reported; an empty slot or a logged exception
                // yields 0, so the result is false.
                if (lngResult > 0)
                {
                    blnResult = true;
                }
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            return blnResult;
        }
        /// <summary>
        /// 获取getsqlblz方法
        /// </summary>
        public static string m_getsqlblz(string sql, byte bytDB)
        {
            // Returns the first cell of the first row as text, or "" when there is no row, the
            // cell is empty or DBNull, or the query fails.
            string sqlblz = "";
            DataTable dt_blz = null;
            try
            {
                m_lngGetDataBySQL(bytDB, sql, out dt_blz);
                if (dt_blz != null && dt_blz.Rows.Count > 0 && dt_blz.Rows[0][0].ToString() != "")
                {
                    sqlblz = Convert.ToString(dt_blz.Rows[0][0]);
                }

            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            return sqlblz;
        }
        /// <summary>
        /// 创建新ID
        /// </summary>
        public static string m_strNewID(string strColumnId, string strTableName, byte bytDB)
        {
            string strNewID = "";
            DataTable dt_max = null;
            try
            {
                // Takes the column maximum plus one: a max of 41 gives "42", and an empty table or
                // a NULL maximum gives "1".
                string strSQL = "select max(" + strColumnId + ") from " + strTableName;
                m_lngGetDataBySQL(bytDB, strSQL, out dt_max);
                if (dt_max != null && dt_max.Rows.Count > 0 && dt_max.Rows[0][0].ToString() != "")
                {
                    // Convert.ToInt32 throws on non-integer values or values beyond int range; the
                    // catch then leaves strNewID as "", not "1".
                    strNewID = (Convert.ToInt32(dt_max.Rows[0][0]) + 1).ToString();
                }
                else
                {
                    strNewID = "1";
                }
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            return strNewID;
        }
        /// <summary>
        /// 创建新ID
        /// </summary>
        public static string m_strNewID(string strColumnId, string strTableName, byte bytDB, string czsrt)
        {
            string strNewID = "";
            DataTable dt_max = null;
            try
            {
                // czsrt is appended after where unchanged, so it must be a complete condition; the
                // rest matches the overload above, including "" on failure.
                string strSQL = "select max(" + strColumnId + ") from " + strTableName + " where  " + czsrt;
                m_lngGetDataBySQL(bytDB, strSQL, out dt_max);
                if (dt_max != null && dt_max.Rows.Count > 0 && dt_max.Rows[0][0].ToString() != "")
                {
                    strNewID = (Convert.ToInt32(dt_max.Rows[0][0]) + 1).ToString();
                }
                else
                {
                    strNewID = "1";
                }
            }
            catch (Exception ex)
            {
                LogText lgt = new LogText();
                lgt.LogError(ex);
            }
            return strNewID;
        }



        //根据连接字符串获取标记，以便将具体数据库区分
        //先检查connectString在strDBPath是否有，有的话就返回下标，没有的话就添加下标并返回
        public static int GetIntTag(string connectString)
        {
            // The search covers slots 0 to bytDbIndex-1, fixed slots included. Example: with
            // bytDbIndex at 10 and a new string, the string is stored at 10, 10 is returned and
            // bytDbIndex becomes 11; a second call with the same string finds it at 10.
            int intTag = -1;
            for (int i = 0; i < bytDbIndex; i++)
            {
                if (strDBPath[i] == connectString)
                {
                    intTag = i;
                    break;
                }
            }
            if (intTag == -1)
            {
                intTag = bytDbIndex;
                strDBPath[bytDbIndex] = connectString;
                // bytDbIndex is a byte, so incrementing it from 255 wraps it to 0 in the default
                // unchecked context.
                bytDbIndex++;
            }
            return intTag;
        }

        /// <summary>
        /// Maps 0–10 to category names and gives "" for any other number; getLbNum below is its
        /// inverse.
        /// </summary>
        public static string getLbName(int intlb)
        {
            string lbname = "";
            switch (intlb)
            {
                case 0:
                    lbname = "工程";
                    break;
                case 1:
                    lbname = "单项";
                    break;
                case 2:
                    lbname = "分部";
                    break;
                case 3:
                    lbname = "分项";
                    break;
                case 4:
                    lbname = "清单";
                    break;
                case 5:
                    lbname = "补充定额";
                    break;
                case 6:
                    lbname = "定额";
                    break;
                case 7:
                    lbname = "估材";
                    break;
                case 8:
                    lbname = "主材";
                    break;
                case 9:
                    lbname = "设备";
                    break;
                case 10:
                    lbname = "注解";
                    break;
                default:
                    lbname = "";
                    break;
            }
            return lbname;
        }
        /// <summary>
        /// Inverse of getLbName; unknown names, null included, fall to the default case and give
        /// -1.
        /// </summary>
        public static int getLbNum(string lbName)
        {
            int num = -1;
            switch (lbName)
            {
                case "工程":
                    num = 0;
                    break;
                case "单项":
                    num = 1;
                    break;
                case "分部":
                    num = 2;
                    break;
                case "分项":
                    num = 3;
                    break;
                case "清单":
                    num = 4;
                    break;
                case "补充定额":
                    num = 5;
                    break;
                case "定额":
                    num = 6;
                    break;
                case "估材":
                    num = 7;
                    break;
                case "主材":
                    num = 8;
                    break;
                case "设备":
                    num = 9;
                    break;
                case "注解":
                    num = 10;
                    break;
                default:
                    num = -1;
                    break;
            }
            return num;
        }

        //获取系数表达式 根据参数在strValues中的值，不存在则为空 参数和参数值以等号连接
        public static string m_strGetParamValue(string strValue, string strParam, string strSplit)
        {
            // Every character of strSplit is trimmed from both ends, then both strings are
            // lowercased, so matching ignores case and the result comes back lowercase.
            strValue = strValue.TrimStart(strSplit.ToCharArray()).TrimEnd(strSplit.ToCharArray());
            strValue = strValue.ToLower();
            strParam = strParam.ToLower();
            string strResult = "";
            int intIndex = -1;
            // Prefixing strSplit lets the first pair match like the others, and it keeps a name
            // that merely ends another name from matching. The index in the prefixed string equals
            // the name's start in strValue: for "a=1;b=2", "b", ";" the match is at 4,
            // strValue.Substring(4) is "b=2", and the result is "2".
            intIndex = (strSplit + strValue).IndexOf(strSplit + strParam + "=");
            if (intIndex >= 0)
            {
                strResult = strValue.Substring(intIndex);
                strResult = strResult.Replace(strParam + "=", "");
                // For the first pair the value runs to the next separator: "a" in "a=1;b=2" leaves
                // "1;b=2", which is cut to "1"; the last pair has no separator after it and is
                // returned whole.
                intIndex = strResult.IndexOf(strSplit);
                if (intIndex == -1)
                {
                    return strResult;
                }
                strResult = strResult.Substring(0, intIndex);
            }

            return strResult;
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        public static bool UnZip(string fileToUnZip, string zipedFolder, string password, ProgressBar prog,
            System.Windows.Forms.Label label1)
        {
            // prog and label1 must both be non-null; they are shown and reset here and updated in
            // the copy loop.
            prog.Visible = true;
            label1.Visible = true;
            prog.Value = 0;
            label1.Text = "";
            bool result = true;
            FileStream fs = null;
            ZipInputStream zipStream = null;
            ZipEntry ent = null;
            string fileName;

            // A missing archive returns false with the controls already shown and reset.
            if (!File.Exists(fileToUnZip))
                return false;

            if (!Directory.Exists(zipedFolder))
                Directory.CreateDirectory(zipedFolder);

            try
            {
                float z = 0;
                zipStream = new ZipInputStream(File.OpenRead(fileToUnZip));
                // The bar is measured against the compressed file size while count adds
                // uncompressed bytes, so the bar stops once output passes the archive size; an
                // archive longer than int range makes Convert.ToInt32 throw, and the method then
                // returns false.
                long length = new FileInfo(fileToUnZip).Length; //读取压缩文件的长度，求出压缩百分比
                if (prog != null)
                    prog.Maximum = Convert.ToInt32(length);//设置进度条的最大值
                long count = 0;
                // An empty password leaves the stream's password unset.
                if (!string.IsNullOrEmpty(password))
                {
                    zipStream.Password = password;
                }
                while ((ent = zipStream.GetNextEntry()) != null)
                {
                    if (!string.IsNullOrEmpty(ent.Name))
                    {
                        fileName = Path.Combine(zipedFolder, ent.Name);
                        // Entry names use forward slashes; converting them lets the
                        // trailing-backslash directory test and the LastIndexOf('\\') split below
                        // work.
                        fileName = fileName.Replace('/', '\\');

                        // Entries whose resolved path falls outside zipedFolder, such as names
                        // climbing out with ..\, are skipped rather than written.
                        if (!IsUnderFolder(zipedFolder, fileName))
                            continue;

                        // Directory entries end with a separator and only create the folder.
                        if (fileName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(fileName);
                            continue;
                        }
                        // A file's folder may have no entry of its own in the archive.
                        Directory.CreateDirectory(fileName.Substring(0, fileName.LastIndexOf('\\')));
                        // File.Create overwrites any existing file of the same name.
                        fs = File.Create(fileName);
                        int size = 2048;
                        byte[] data = new byte[size];
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends this
                            // inner loop only; GetNextEntry then moves to the next entry.
                            size = zipStream.Read(data, 0, data.Length);
                            count = count + size;
                            if (size > 0)
                            {
                                fs.Write(data, 0, size);
                                //根据进度条的最大值，设置每次读取数据后进度条的值
                                //当解压的文件大小大于压缩文件时，进度条的值设为当前值
                                if (count <= length)
                                {
                                    prog.Value = (int)count;
                                    z = ((float)count / (float)length) * 100;
                                    label1.Text = Convert.ToInt32(z) + "%";
                                }
                                // Lets the form repaint the bar and label during this synchronous
                                // loop.
                                Application.DoEvents();
                            }
                            else
                                break;
                        }
                        // fs keeps its reference after closing, so the finally block closes the
                        // last stream a second time.
                        fs.Close();
                    }
                }

            }
            catch
            {
                // Any exception makes the method return false; files already written stay on disk.
                result = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                    zipStream.Dispose();
                }
                if (ent != null)
                {
                    ent = null;
                }
                GC.Collect();
                GC.Collect(1);
            }

            return result;//解压成功，返回true
        }

        private static bool IsUnderFolder(string folder, string path)
        {
            // A separator is appended to the root so that a sibling such as C:\out2 does not match
            // C:\out. Example: folder C:\out gives root C:\out\, and C:\out\a\..\..\x resolves to
            // C:\x and fails; case is ignored in the comparison.
            string root = Path.GetFullPath(folder.Replace('\\', '/')).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path.Replace('\\', '/'));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 解压rar文件
        /// </summary>
        public static bool UnRAR(string path, string rarPath, string rarName)//解压方法
        {
            bool b = false;
            try
            {
                string winrarPath;//电脑安装winrar的路径
                // Reads the archiver's executable path from the App Paths key; if the key is
                // absent, winrar is null, the call below throws, and the catch rethrows.
                RegistryKey winrar = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\WinRAR.exe");
                //与注册表中的键值交互
                winrarPath = winrar.GetValue("").ToString();
                winrar.Close();

                // The registered value is the executable path, either plain or quoted and followed
                // by arguments such as "%1".
                winrarPath = winrarPath.StartsWith("\"") ? winrarPath.Substring(1, winrarPath.IndexOf('"', 1) - 1) : winrarPath;
                Directory.CreateDirectory(rarPath);
                // The x command extracts with stored paths into rarPath, and -y answers yes to
                // every prompt; rarPath is created first so the working directory exists.
                string str = string.Format("x \"{0}\" \"{1}\" -y", path, rarPath);
                ProcessStartInfo start = new ProcessStartInfo();//调用winrar，执行命令
                {
                    start.FileName = winrarPath;
                    start.Arguments = str;
                    start.WindowStyle = ProcessWindowStyle.Hidden;
                    start.WorkingDirectory = rarPath;
                }
                Process p = new Process();
                {
                    p.StartInfo = start;
                    p.Start();//开启进程 执行操作
                    p.WaitForExit();//等待winrar进程执行完毕并退出
                    // Once WaitForExit returns, HasExited is true, so b is true whenever the
                    // process started; the exit code is not read.
                    if (p.HasExited) //判断winrar进程是否已经退出
                    {
                        b = true;
                    }
                    p.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors reach the caller instead of producing false.
                throw ex;
            }
            return b;
        }

        #region 开机自启相关方法
        [RegistryPermission(SecurityAction.Assert, Read = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run")]
        public static void SetAutoRun(string fileName, bool isAutoRun)
        {
            // The fileName argument is replaced by APP.exe in the startup folder, so only that
            // executable is registered.
            fileName = Application.StartupPath +"\\APP.exe";
            RegistryKey reg = null;
            //HKEY_LOCAL_MACHINE / SOFTWARE / Microsoft / Windows / CurrentVersion / Run
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            try
            {
                if (!System.IO.File.Exists(fileName))
                    throw new Exception("该文件不存在!");


                // The registry value name is the bare file name, APP.exe.
                String name = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
                // Writing under the local-machine hive needs administrative rights; a failure
                // lands in the catch, and its message is shown only while a debugger is attached.
                reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

                if (reg == null)
                    reg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");


                // An existing entry whose first space-separated token differs case-insensitively
                // from fileName is removed; a path containing spaces is split at its first space,
                // so it always differs here.
                if (reg.GetValue(name) != null)
                {
                    string[] info = reg.GetValue(name).ToString().Split(' ');
                    string path = info[0];
                    if (path.ToLower() != fileName.ToLower())
                        reg.DeleteValue(name);

                }

                // Enabling stores the path followed by the argument auto; disabling deletes the
                // value and tolerates its absence.
                if (isAutoRun)
                    reg.SetValue(name, fileName + " auto");
                else
                    reg.DeleteValue(name, false);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    MessageBox.Show(ex.Message);
                }
                return;
            }
            finally
            {
                if (reg != null)
                    reg.Close();
            }
        }
        #endregion
        #region 是否有网
        /// <summary>
        /// 测试有没有网
        /// </summary>
        public static bool IsConnected()
        {
            int Description = 0;
            // Returns the API's result as is; only the boolean is used.
            return InternetGetConnectedState(out Description, 0);
        }
        #endregion
        #region 登陆
        public static int isAuto = 0;

        public static string name = "";

        public static string pwd = "";

        public static string address = "";

        public static string Message = "";

        public static bool islogin = false;

        public static string msgAddress = "";

        public static string downAddress = "";

        public static string domain = "";

        public static bool isload = false;

        public static bool isys = false;



        public static string companyUid = "";

        public static string temP = "";

        /// <summary>
        /// 登陆
        /// </summary>
        public static bool LoginLoad(string url)
        {
            // Returns true whenever the request and parsing finish without an exception. A network
            // error, a non-JSON body or a missing msg key returns false, and fields set before the
            // failure keep their new values.
            bool isClose = true;
            try
            {
                //创建一个请求
                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);

                //设置请求参数
                //请求的方式是Post
                webRequest.Method = "POST";
                // The posted body is fixed text; only the server's reply decides what gets stored.
                string param = "This is a test that posts this string to a Web server.";
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(param);

                //发送的数据格式
                webRequest.ContentType = "application/x-www-form-urlencoded";
                //发送的数据长度
                webRequest.ContentLength = postData.Length;
                //获取发送数据的流
                System.IO.Stream stream = webRequest.GetRequestStream();
                //将要发送的数据写入到流中
                stream.Write(postData, 0, postData.Length);

                //关闭数据流
                stream.Close();

                //定义一个WebResponse响应对象，用于接受WebRequest的响应数据
                System.Net.WebResponse webResponse = webRequest.GetResponse();
                // The cast requires an HTTP response; another URL scheme throws here, and the
                // method returns false.
                Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);
                //创建响应结果的数据流
                stream = webResponse.GetResponseStream();

                //创建reader对象读取流中的数据
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);

                //接收流中读取的数据
                string data = reader.ReadToEnd();
                webResponse.Close();


                // The outer reply holds a msg member, either a JSON string or a nested object,
                // which is turned back into text and parsed again; every key read below comes from
                // that inner object.
                Hashtable hs = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(data);
                hs = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(hs["msg"].ToString());
                if (hs.ContainsKey("id"))
                {
                    userUid = hs["id"].ToString();
                }
                if (hs.ContainsKey("userId"))
                {

                    // name takes the userId value.
                    name = hs["userId"].ToString();

                }
                if (hs.ContainsKey("companyId"))
                {
                    companyId = hs["companyId"].ToString();
                }

                if (hs.ContainsKey("sessionId"))
                {
                    sessionId = hs["sessionId"].ToString();
                }
                if (hs.ContainsKey("bzrq"))
                {
                    m_bzrq = hs["bzrq"].ToString();
                }
                if (hs.ContainsKey("companyUid"))
                {
                    companyUid = hs["companyUid"].ToString();
                }
                if (hs.ContainsKey("userName"))
                {
                    // strTitle is built from userName, then companyName, then subCompanyName and
                    // departName when they differ from companyName, joined by three spaces;
                    // without userName the title keeps its earlier value at the front.
                    strTitle = hs["userName"].ToString();
                }
                if (hs.ContainsKey("companyName"))
                {
                    strTitle = strTitle + "   " + hs["companyName"].ToString();
                }
                if (hs.ContainsKey("companyName") && hs.ContainsKey("subCompanyName")&&  hs["subCompanyName"].ToString() != hs["companyName"].ToString())
                {
                    strTitle = strTitle + "   " + hs["subCompanyName"].ToString();
                }
                if (hs.ContainsKey("departName") && hs.ContainsKey("companyName") && hs["companyName"].ToString() != hs["departName"].ToString())
                {
                    strTitle = strTitle + "   " + hs["departName"].ToString();
                }
                if (hs.ContainsKey("data"))
                {
                    dowData = hs["data"].ToString();
                }
                if (hs.ContainsKey("baseUrl"))
                {
                    dowUrl = hs["baseUrl"].ToString();
                }
                if (hs.ContainsKey("dateNum"))
                {
                    // TryParse writes 0 into m_intDay when the text is not a number, replacing the
                    // default of 15.
                    int.TryParse(hs["dateNum"].ToString(), out m_intDay);
                }
                isClose = true;
            }
            catch
            {
                isClose = false;
            }

            return isClose;
        }


        /// <summary>
        /// Posts the same fixed body as LoginLoad, reads the reply and discards it; there is no
        /// catch here, so network errors reach the caller.
        /// </summary>
        public static void CloseClike(string url)
        {
            //创建一个请求
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);

            //设置请求参数
            //请求的方式是Post
            webRequest.Method = "POST";
            string param = "This is a test that posts this string to a Web server.";
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(param);

            //发送的数据格式
            webRequest.ContentType = "application/x-www-form-urlencoded";
            //发送的数据长度
            webRequest.ContentLength = postData.Length;
            //获取发送数据的流
            System.IO.Stream stream = webRequest.GetRequestStream();
            //将要发送的数据写入到流中
            stream.Write(postData, 0, postData.Length);

            //关闭数据流
            stream.Close();

            //定义一个WebResponse响应对象，用于接受WebRequest的响应数据
            System.Net.WebResponse webResponse = webRequest.GetResponse();
            Console.WriteLine(((HttpWebResponse)webResponse).StatusDescription);
            //创建响应结果的数据流
            stream = webResponse.GetResponseStream();

            //创建reader对象读取流中的数据
            System.IO.StreamReader reader = new System.IO.StreamReader(stream);

            //接收流中读取的数据
            string data = reader.ReadToEnd();



            reader.Close();
            stream.Close();
            webResponse.Close();
        }
        #endregion
        public static bool isclose = false;

        /// <summary>
        /// userUid, companyId and sessionId are set by LoginLoad and go into the jump URL built by
        /// start.
        /// </summary>
        public static string userUid = "";

        public static string companyId = "";

        public static string sessionId = "";

        public static string strTitle = "";

        public static bool isDown = true;

        public static string imagez = "";

        public static string imagej = "";

        public static string imagemove = "";

        public static string imageleve = "";

        public static bool isUrl = false;

        public static string OpenIE = "iexplore";

        public static void start(string url,string openlx)
        {
            string Path = "";
            try
            {
                // The target URL goes through Des3.EncodeECB, and each '+' becomes '_' because a
                // '+' in a query string is read as a space.
                string ul = Des3.EncodeECB(url);
                ul = ul.Replace("+", "_");
                // This local Path hides System.IO.Path within the method.
                Path = domain+"/extend/ssoAction!jump.action?clientkey=" + sessionId + "&clientuin=" + userUid + "&companyId=" + companyId + "&ul=" + ul;
                
                // openlx 4, 5 and 6 each start a named browser executable with the jump URL, 7
                // opens frmWorkDg without the URL, and any other value lets the shell open the URL
                // with its default handler.
                if (openlx == "4")
                {
                    System.Diagnostics.Process.Start("Firefox.EXE", Path);
                }
                else if (openlx == "5")
                {
                    System.Diagnostics.Process.Start("iexplore.EXE", Path);
                }
                else if (openlx == "6")
                {
                    System.Diagnostics.Process.Start("360se.exe", Path);
                }
                else if (openlx == "7")
                {
                    frmWorkDg frm = new frmWorkDg();
                    frm.Show();


                }
                else
                {
                    System.Diagnostics.Process.Start(Path);
                }
            }
            catch
            {
                // Falls back to the shell's default handler when the chosen launch fails; this
                // second start has no guard, so its failure, including an empty Path after an
                // encoding error, reaches the caller.
                System.Diagnostics.Process.Start(Path);
            }
        }

        public static void Ping(string URL)
        {
            // isUrl reflects the local connection state reported by IsConnected.
            if(IsConnected())
            {
                isUrl = true;
                return;
            }
            isUrl = false;
        }


        public static bool m_blnBaned = false;
        private static Dictionary<string, int> maxId = new Dictionary<string, int>();
        private static int _ZMID = -1;
        private static int _hsid = -1;
        private static int _ggcid = -1;

        public static Dictionary<string, object> dicObject = new Dictionary<string, object>();
        private static int p_intPriceDigits = 2;
        private static int p_intSumDigits = 2;
        private static int p_intAmountDigits = 2;
        private static string p_strJsfs = "0";
        private static string p_strJjfs = "0";
        private static int _zyid = 0;
        public static bool m_blnLoadedFl = false;
        public static DataTable dtbFyb = null;
        public static DataTable dtbFybZm = null;
        public static DataTable dtbFybSb = null;
        public static string ISJZ = "No";
    }
}
