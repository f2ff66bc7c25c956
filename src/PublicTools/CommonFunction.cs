using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NorlaLin.PublicTools
{
    /// <summary>
    /// 公共函数：数据库配置文件（config.sys）读取、提示框
    /// </summary>
    /// <remarks>
    /// config.sys is a plain UTF-8 text file beside APP.exe. Each database kind has its own
    /// sections named "[kind.section]", kind being the enmSecurityStringType name:
    /// <code>
    /// [SQLITE.bytConfig]
    /// Use=1
    /// DataSource=D:\data\config.db
    /// Version=3
    /// Password=
    /// [SQL_SERVER.bytConfig]
    /// Use=0
    /// server=192.168.0.1
    /// database=test
    /// userid=sa
    /// password=sa
    /// </code>
    /// Keys and section names ignore case; lines starting with ';' or '#' are comments; the value
    /// is everything after the first '=' (trimmed).
    /// </remarks>
    public static class CommonFunction
    {
        private const string ConfigFileName = "config.sys";

        /// <summary>
        /// 检查数据库配置文件是否存在
        /// </summary>
        public static bool s_blnCheckConfigExists()
        {
            return File.Exists(Path.Combine(Application.StartupPath, ConfigFileName));
        }

        /// <summary>
        /// 读取配置文件中某数据库类型的设置值，没有时返回null（DBService 的 Convert.ToSByte 把它读作 0）
        /// </summary>
        /// <param name="file">配置文件，""为程序目录下的config.sys</param>
        /// <param name="section">节（bytConfig/bytProject/bytQuota）</param>
        /// <param name="key">键（Use、DataSource、server...）</param>
        /// <param name="type">数据库类型</param>
        public static string s_strReadSecurityString(string file, string section, string key, enmSecurityStringType type)
        {
            string strFile = string.IsNullOrEmpty(file) ? ConfigFileName : file;
            if (!Path.IsPathRooted(strFile))
            {
                strFile = Path.Combine(Application.StartupPath, strFile);
            }
            if (!File.Exists(strFile))
            {
                return null;
            }
            string strSection = type.ToString() + "." + section;
            bool blnInSection = false;
            foreach (string strRaw in File.ReadAllLines(strFile, Encoding.UTF8))
            {
                string strLine = strRaw.Trim();
                if (strLine == "" || strLine.StartsWith(";") || strLine.StartsWith("#"))
                {
                    continue;
                }
                if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    blnInSection = string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int intPos = strLine.IndexOf('=');
                if (blnInSection && intPos > 0
                    && string.Equals(strLine.Substring(0, intPos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return strLine.Substring(intPos + 1).Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// 在窗体上显示提示框
        /// </summary>
        public static void m_mthShowMsgBox(string msg, Form owner)
        {
            if (owner != null && !owner.IsDisposed)
            {
                MessageBox.Show(owner, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
