/*
 * Builds error text from exceptions and hands it to Logger. Each LogError and LogDetailError
 * overload that takes an exception joins the message, stack trace and source of the exception and
 * of every inner exception. Error text goes to Logger.Error, and the exception-based LogError
 * overloads also show it in a message box. LogDetailError can rethrow instead, and the string
 * overload only logs. Among the Log2File overloads, only the four-argument one reaches Logger
 * (Info); the rest return Log2FileInfo's result, which is true.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using System.EnterpriseServices;

namespace NorlaLin.PublicTools
{
    public class LogText
    {
        private static int m_intLogFileSetting = 1;
        public static int m_IntLogFileSetting
        {
            get { return LogText.m_intLogFileSetting; }
            set { LogText.m_intLogFileSetting = value; }
        }
        /// <summary>
        /// Only strText reaches Logger.Info here, and the method returns true regardless of the
        /// other arguments.
        /// </summary>
        public bool Log2File(string strFileName,bool blnAllWaysNew, string strText, string strTime)
        {
            Logger.Info(strText);
            return true;
        }
        public bool Log2File(string strFileName, string strText, string strTime)
        {
            return Log2FileInfo(strText);
        }
        public bool Log2File(string strFileName, bool blnAllWaysNew, string strText)
        {
            return Log2FileInfo(strText);
        }


        private bool Log2FileError(string strText)
        {
            Logger.Error(strText);
            return true;
        }
        private bool Log2FileInfo(string strText)
        {
            return true;
        }

        public bool Log2FileWarn(string strText)
        {
            Logger.Warn(strText);
            return true;
        }
 
        public bool Log2File(string strFileName, string strText)
        {
            return Log2FileInfo(strText);
        }
        public bool LogError(Exception objEx)
        {
            bool blnReturnValue = false;
            // Each exception adds three newline-terminated lines: message, stack trace and source.
            string strText = objEx.Message + Environment.NewLine + objEx.StackTrace + Environment.NewLine + objEx.Source + Environment.NewLine;
            // The loop follows InnerException until null. For example, an exception wrapping one
            // inner exception yields six lines.
            for (Exception objExInner = objEx.InnerException; objExInner != null; objExInner = objExInner.InnerException)
                strText += objExInner.Message + Environment.NewLine + objExInner.StackTrace + Environment.NewLine + objExInner.Source + Environment.NewLine;                
            blnReturnValue = Log2FileError(strText);
            // MessageBox.Show blocks the calling thread until the user closes it. A failing
            // GridOperationData call therefore waits here before it returns.
            MessageBox.Show(strText, "出现错误，已记录在Logerror.txt");
            return blnReturnValue ;

        }
        public bool LogDetailError(Exception objEx, bool p_blnIsThrowException)
        {
            bool blnReturnValue = false;
            string strText = objEx.Message + Environment.NewLine + objEx.StackTrace + Environment.NewLine + objEx.Source + Environment.NewLine;
            for (Exception objExInner = objEx.InnerException; objExInner != null; objExInner = objExInner.InnerException)
                strText += objExInner.Message + Environment.NewLine + objExInner.StackTrace + Environment.NewLine + objExInner.Source + Environment.NewLine;

            // The text is logged before the optional rethrow, so a record exists even if the
            // caller never catches the exception.
            blnReturnValue = Log2FileError(strText);
            if (p_blnIsThrowException)
                throw objEx;
            return blnReturnValue;

        }
        public bool LogError(Exception objEx, string strSQL)
        {
            bool blnReturnValue = false;
            string strText = objEx.Message + Environment.NewLine + objEx.StackTrace + Environment.NewLine + objEx.Source + Environment.NewLine;
            for (Exception objExInner = objEx.InnerException; objExInner != null; objExInner = objExInner.InnerException)
                strText += objExInner.Message + Environment.NewLine + objExInner.StackTrace + Environment.NewLine + objExInner.Source + Environment.NewLine;
            // The SQL is appended after the exception details, so the log and the message box show
            // the failing statement.
            strText += "\n执行语句是：\n" + strSQL;
            blnReturnValue = Log2FileError(strText);
            MessageBox.Show(strText, "出现错误，已记录在Logerror.txt");
            return blnReturnValue;

        }
        /// <summary>
        /// Unlike the exception overloads, this one logs the given text only and shows no message
        /// box.
        /// </summary>
        public bool LogError(String p_strMessage)
        {
            bool blnReturnValue = false;
            blnReturnValue = Log2FileError(p_strMessage);
            return blnReturnValue;

        }
        private void logthis(IOException e)
        {
            // File.CreateText overwrites any existing logfile.txt, so only the latest message
            // remains.
            StreamWriter sw = File.CreateText(m_strGetFilePath + "\\logfile.txt");
            sw.WriteLine(e.Message);
            sw.Close();
            sw.Dispose();
            sw = null;
        }

        public string m_strGetFilePath
        {
            get
            {
                // For example, a machine with a D: drive gets "D:\code". Otherwise the result is
                // the Personal folder plus "\code".
                if (Directory.Exists("D:\\"))
                {
                    return "D:\\code";
                }
                else
                {
                    return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\code";
                }
                
            }
        }

    }
}
