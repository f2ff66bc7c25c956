/*
 * Holds static settings shared across the program and helpers that read project data through
 * Common.m_lngGetDataBySQL and keep the results in static fields here and in Common. Settings such
 * as digit counts and flags are copied into those fields, and other code reads the fields rather
 * than the tables. Text placed into SQL is first passed through m_strSqlText. The m_strGCBL string
 * is reset and rebuilt on each m_mthGetGcbl call, so it reflects the last project and gcid
 * requested.
 */
using System;
using System.Collections.Generic;

namespace NorlaLin
{
    static public class NormalFunction
    {
        /// <summary>
        /// Filled by m_mthGetGcbl as a pipe-delimited key=value list, e.g.
        /// "|dbindex=1|xmid=X|gcid=5|a=10|".
        /// </summary>
        static public string m_strGCBL = "";
        static public string m_strGCBLstrcs = "";
        static public string m_strGCBL_ZDY = "";
        static public string m_strGCBL_ROW = "";
        /// <summary>
        /// 数据库路径。
        /// </summary>
        static public string m_strDBPath = "";
        static public string[] m_strOrderValueArr = { "一,二,三,四,五,六,七,八,九,十" //中文小写
                    , "(一),(二),(三),(四),(五),(六),(七),(八),(九),(十)"//带（）中文小写
                    , "1,2,3,4,5,6,7,8,9,10"//阿拉伯数字
                    ,"." //.代表二级，..代表三级
                    ,".."
                };

        static public string m_strZmhsFlag1 = "";
        static public string m_strZmhsFlag2 = "";

        static public string m_strFyidSB = "";

        static public bool m_blnDczc = false;

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null.
        /// </summary>
        static private string m_strSqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Copies digit settings for one project and gcid into Common, then reads global settings
        /// from cost_tj_set; when several rows share a key, the last row read wins.
        /// </summary>
        static public void m_mthGetParams (byte bytDB, string strXmid, string strGcid)
        {
            System.Data.DataTable m_tableTemp = null;
            string strSQL = "select b1,nr from cost_tj_gcxx where xmid = '" + m_strSqlText(strXmid) + "' and gcid = '" + m_strSqlText(strGcid) + "'";
            Common.m_lngGetDataBySQL(bytDB, strSQL, out m_tableTemp);
            if (m_tableTemp != null && m_tableTemp.Rows.Count > 0)
            {
                foreach (System.Data.DataRow m_row in m_tableTemp.Rows)
                {
                    if (m_row["b1"].ToString() == "xsw1")
                    {
                        // An empty nr leaves the digit count already in Common unchanged.
                        if (!string.IsNullOrEmpty(m_row["nr"].ToString()))
                            Common.m_intPriceDigits = System.Convert.ToInt16(m_row["nr"].ToString());
                    }
                    else if (m_row["b1"].ToString() == "xsw2")
                    {
                        if (!string.IsNullOrEmpty(m_row["nr"].ToString()))
                            Common.m_intSumDigits = System.Convert.ToInt16(m_row["nr"].ToString());
                    }
                    else if (m_row["b1"].ToString() == "xsw3")
                    {
                        if (!string.IsNullOrEmpty(m_row["nr"].ToString()))
                            Common.m_intAmountDigits = System.Convert.ToInt16(m_row["nr"].ToString());
                    }
                }
            }

            // The same table variable is reused for the second query.
            strSQL = "select code,nr from cost_tj_set";
            Common.m_lngGetDataBySQL(bytDB, strSQL, out m_tableTemp);
            foreach (System.Data.DataRow m_row in m_tableTemp.Rows)
            {
                switch (m_row["code"].ToString())
                {
                    case "jjfs":
                        Common.m_strJjfs = m_row["nr"].ToString();
                        break;
                    case "dczc":
                        // The flag is true only when nr is exactly "是"; any other text sets it to
                        // false.
                        m_blnDczc = (m_row["nr"].ToString() == "是");
                        break;
                    default:break;
                }                   
            }
            m_tableTemp = null;
        }


        /// <summary>
        /// 注册表操作
        /// </summary>
        static public void m_mthRegistryOperate(string strPath, out string strDBPath, System.Windows.Forms.Form form)
        {
            // Cleared first so the out value is assigned even if an exception occurs before any
            // branch sets it.
            strDBPath = "";
            try
            {
                string[] s_value;
                //获取本地主机管理器
                Microsoft.Win32.RegistryKey local = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey crcost = local.OpenSubKey("SOFTWARE");
                //打开本地注册表项
                s_value = crcost.GetSubKeyNames();
                bool isexit = false;
                // Scans the subkey names of HKLM\SOFTWARE for "crcost"; if it exists, its dbpath
                // value becomes the result.
                foreach (string s in s_value)
                {
                    if (s == "crcost")
                    {
                        isexit = true;
                        strDBPath = crcost.OpenSubKey("crcost").GetValue("dbpath").ToString();
                        break;
                    }
                }
                // When the key is absent it is created and the caller's strPath is both stored and
                // returned.
                if (!isexit)
                {
                    crcost = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\crcost");
                    crcost.SetValue("dbpath", strPath);
                    strDBPath = strPath;                
                }
            }
            //捕获异常
            catch (UnauthorizedAccessException ex)
            {
                // On an access failure, or any other exception below, the caller's strPath is used
                // as the result.
                NorlaLin.PublicTools.CommonFunction.m_mthShowMsgBox(ex.Message + "\n权限不足。", form);
                strDBPath = strPath;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.StackTrace, ex.Message);
                strDBPath = strPath;
            }
        }

        /// <summary>
        /// Rebuilds m_strGCBL from cost_tj_gcbl rows; each call discards the previous content.
        /// </summary>
        static public void m_mthGetGcbl(string[] xmidArr, string gcid, byte m_bytDbIndex)
        {
            m_strGCBL = "";
            System.Data.DataTable m_tableData = new System.Data.DataTable();
            // A gcid of "0" sums nr per code over every xmid in the array, rounded to
            // Common.m_intSumDigits; otherwise only the first xmid and the given gcid are read.
            if (gcid == "0")
            {
                string m_strXmids = "";
                for (int i = 0; i < xmidArr.Length; i++)
                {
                    m_strXmids = m_strXmids + "'" + m_strSqlText(xmidArr[i]) + "',";
                }
                // Drops the trailing comma, e.g. "'A','B'," becomes "'A','B'".
                m_strXmids = m_strXmids.Remove(m_strXmids.Length - 1);
                Common.m_lngGetDataBySQL(m_bytDbIndex, "select code,sum(round(nr,"+Common.m_intSumDigits+")) as nr from cost_tj_gcbl where xmid in (" + m_strXmids + ") group by code order by sortid", out m_tableData);
            }
            else
            {
                Common.m_lngGetDataBySQL(m_bytDbIndex, "select code,nr from cost_tj_gcbl where xmid = '" + m_strSqlText(xmidArr[0]) + "' and gcid = '" + m_strSqlText(gcid) + "' order by sortid", out m_tableData);
            }
            if (m_tableData != null && m_tableData.Rows.Count > 0)
            {
                System.Data.DataRow m_rowTemp = null;
                for (int i = 0; i < m_tableData.Rows.Count; i++)
                {
                    m_rowTemp = m_tableData.Rows[i];
                    // Codes are lowercased; two rows code "A" nr 10 and code "B" nr 3 give
                    // "a=10|b=3|", then "|a=10|b=3|".
                    m_strGCBL += m_rowTemp["code"].ToString().ToLower() + "=" + m_rowTemp["nr"].ToString() + "|";
                }
                if(m_strGCBL.Length>0)
                    m_strGCBL = "|" + m_strGCBL;
            }
            // The header is prefixed either way; with no rows the result ends "|gcid=5|", so every
            // entry is enclosed by pipes.
            if(m_strGCBL.Length>0)
                m_strGCBL = "|dbindex=" + m_bytDbIndex.ToString()+"|xmid=" + xmidArr[0] + "|gcid=" + gcid + "" + m_strGCBL;
            else
                m_strGCBL = "|dbindex=" + m_bytDbIndex.ToString() + "|xmid=" + xmidArr[0] + "|gcid=" + gcid + "|";


        }

        /// <summary>
        /// Counts non-overlapping occurrences, e.g. "aaaa" with "aa" gives 2; when blnCase is true
        /// both strings are lowercased first so case is ignored.
        /// </summary>
        static public int m_intContainCount(string str, string strFind, bool blnCase)
        {  
            if (string.IsNullOrEmpty(strFind))
                return 0;
            if (blnCase)
            {
                str = str.ToLower();
                strFind = strFind.ToLower();
            }
            int m_intCount = 0;
            int m_intIndex = 0;
            while ((m_intIndex = str.IndexOf(strFind, m_intIndex)) >=0)
            {
               m_intCount++;  
               // Advancing past the whole match is what prevents overlapping matches from being
               // counted.
               m_intIndex+=strFind.Length;
            }
            return m_intCount; 
        }

        /// <summary>
        /// 根据传入条件获取该单体未计价材料。
        /// </summary>
        static public string m_strGetUnpriceMaterial( byte bytDB, string xmid, string gcid)
        {
            // Builds an HTML fragment naming materials of type 2 or 5 whose scdj is 0, or returns
            // an empty string when there are none.
            string unprice = "";
            System.Data.DataTable m_tablaData = null;
            Common.m_lngGetDataBySQL(bytDB,
                @"select mc from cost_tj_hlb where xmid = '" + m_strSqlText(xmid) + "' and gcid = '" + m_strSqlText(gcid) + "'" +
                "and cjlb in ('2','5') and scdj = 0 order by cjid", out m_tablaData);
            if (m_tablaData.Rows.Count > 0)
            {
                unprice = "<b>请注意，检测到有如下" + m_tablaData.Rows.Count.ToString() + "项材料市场价为0：</b><br>";
                int index = 0;
                for (int i = 0; i < m_tablaData.Rows.Count; i++)
                {
                    unprice += m_tablaData.Rows[i]["mc"].ToString() + "、";
                    index++;
                    // At most 20 names are listed, separated by "、".
                    if (index==20)
                    {
                        break;
                    }
                }
                // Removes the last "、".
                unprice = unprice.Substring(0, unprice.Length - 1);
                // "<br>……" is appended once 20 names have been taken.
                if (index>=20)
                {
                    unprice += "<br>……";
                }
            }
            return unprice;
        }
    }
}
