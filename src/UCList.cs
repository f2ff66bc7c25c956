/*
 * Drives one list row that downloads, installs, upgrades and removes a single application, and
 * keeps that application's row in the cost_app_set table in step with what is on disk. The caption
 * of button1 acts as the state. A click on "删除" deletes the row. Any other caption runs a network
 * check, then downloads the archive from the URL in progressBar1.Tag to a file named after
 * this.Tag, extracts it, finds the executable and icon through Mainsoft.ini and RecursionShow, and
 * writes or updates the row. opentype chooses between the temp-folder branch ("3"), items that
 * need a folder named by the Tag prefix before '-' ("5"), and regular installs. All of this runs
 * on the UI thread, and Application.DoEvents keeps the row repainting during the long loops.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.ComponentModel.Design.Serialization;
using System.Data;

namespace NorlaLin
{
    public partial class UCList : UserControl
    {
        //判断是否联网

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        #region 参数定义

        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;

        /// <summary>
        /// button1_Click branches on this value. "3" takes the temp-folder path in XZJYDSF. "5"
        /// requires the prefix folder to exist first. "1" stores pathexe as the row's path with
        /// sgexe "exe". Any other value stores pathurl.
        /// </summary>
        public string opentype = ""; //1:exe 2:ie 3:api

        /// <summary>
        /// Written into the row's ver column. The upgrade branch compares it with the stored ver
        /// and downloads again only when the two differ.
        /// </summary>
        public string ver = "1.0.0.0"; //版本 
        /// <summary>
        /// Filled by RecursionShow with the full path of the file named by appexe in Mainsoft.ini.
        /// Before it is stored, the StartupPath prefix is stripped.
        /// </summary>
        public string pathexe = ""; //执行路径
        /// <summary>
        /// Set by RecursionShow to "/ico/&lt;name&gt;" once the icon file has been found and copied
        /// into the application's ico folder.
        /// </summary>
        public string pathico = ""; //图标路径
        /// <summary>
        /// Set to the extracted folder when Mainsoft.ini contains an appurl line. It is stored as
        /// the path for any opentype other than "1".
        /// </summary>
        public string pathurl = ""; //指向路径
        /// <summary>
        /// Appended to this.Tag to name the downloaded file. XZJY refuses an empty value, and
        /// XZJYDSF runs a ".exe" download directly instead of extracting it.
        /// </summary>
        public string fileType = ".zip";//下载文件类型
        /// <summary>
        /// Together with fileSize, scaled to bytes in DownloadFile. The progress bar is driven by
        /// the response's ContentLength, not by these values.
        /// </summary>
        public string fileUnit = "M";//文件单位，大小
        public double fileSize;
        public string note = ""; //简单说明
        /// <summary>
        /// Opened in a frmCost_AppIE window when the title label1 is clicked.
        /// </summary>
        public string desUrl = "http://baidu.com";//说明地址
        /// <summary>
        /// These two flags tell RecursionShow that the executable and the icon have been found.
        /// Once both are true, the scan stops updating pathexe and pathico. The flags stay set on
        /// the instance between calls.
        /// </summary>
        public bool blexe = false;
        public bool blico = false;

        private bool isUrl = false;
        #endregion 

        public UCList()
        {
            // The style flags below turn on owner painting with double buffering. This reduces
            // flicker while the DoEvents-driven progress updates repaint the row.
            InitializeComponent();
            //设置重绘 
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

        }

        /// <summary>
        /// Makes a value fit inside a '...' SQL literal by doubling each single quote, so "a'b"
        /// becomes "a''b". A null value becomes "", and any other object is passed through ToString
        /// first.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

       #region 下载并安装
        /// <summary>
        /// Downloads the archive to StartupPath/software/&lt;Tag&gt;&lt;fileType&gt;, extracts it
        /// into StartupPath/software/&lt;Tag&gt;, then deletes the archive. It returns true only
        /// when both the download and the extraction succeed. On any failure it shows a message and
        /// puts the button back to "下载" with the progress controls hidden, so callers only need to
        /// return.
        /// </summary>
        private bool XZJY()
        {
            bool blurl = true;
            try
            {

                // Without an extension there is no archive name to extract, so the method stops
                // before doing any network work.
                if (fileType == "")
                {
                    button1.Text = "无法解压";
                    return false;
                }
                // DownloadFile opens the target with FileMode.Create, which cannot create missing
                // folders. The software folder therefore has to exist before the download starts.
                if (!Directory.Exists(Application.StartupPath + "/software"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "/software");
                }
                if (DownloadFile(progressBar1.Tag.ToString(), Application.StartupPath + "/software/" + this.Tag.ToString() + fileType, progressBar1, label2))
                {
                    button1.Text = "正在安装";
                    // Lets the "正在安装" caption paint before UnZip blocks the UI thread.
                    Application.DoEvents();

                    if (Common.UnZip(Application.StartupPath + "/software/" + this.Tag.ToString() + fileType, Application.StartupPath + "/software/" + this.Tag.ToString(), "", progressBar1, label2))
                    {
                        // A black caption with "删除" marks the item as installed. button1_Click
                        // reads the caption text to choose its next action.
                        button1.ForeColor = Color.Black;
                        button1.Text = "删除";
                        button1.Enabled = true;
                        progressBar1.Visible = false;
                        label2.Visible = false;
                        blurl = true;
                    }
                    else
                    {
                        button1.ForeColor = Color.White;
                        button1.Text = "下载";
                        MessageBox.Show("安装失败，请联系管理员？", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        button1.Enabled = true;
                        progressBar1.Visible = false;
                        label2.Visible = false;
                        return false;
                    }

                    // The archive is deleted only after a successful extraction; on the failure
                    // branch above the method returns without deleting it.
                    if (System.IO.File.Exists(Application.StartupPath + "/software/" + this.Tag.ToString() + fileType))
                    {
                        System.IO.File.Delete(Application.StartupPath + "/software/" + this.Tag.ToString() + fileType);
                    }
                }
                else
                {
                    button1.ForeColor = Color.White;
                    button1.Text = "下载";
                    MessageBox.Show("下载失败，请联系管理员？", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    button1.Enabled = true;
                    progressBar1.Visible = false;
                    label2.Visible = false;
                    blurl = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                button1.ForeColor = Color.White;
                button1.Text = "下载";
                MessageBox.Show("安装失败，请联系管理员？", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                button1.Enabled = true;
                progressBar1.Visible = false;
                label2.Visible = false;
                blurl = false;
            }
            return blurl;
        }
        #endregion
        #region 下载第三方应用
        /// <summary>
        /// Handles opentype "3". It downloads into StartupPath/temp rather than software. A ".exe"
        /// download is started directly. Any other file is extracted into temp/&lt;Tag&gt;, and
        /// temp/&lt;Tag&gt;/&lt;Tag&gt;.exe is started if it exists. It returns true when the
        /// download succeeds and, for archives, the extraction succeeds too.
        /// </summary>
        private bool XZJYDSF()
        {
            bool blurl = true;
            try
            {
                button1.Text = "正在下载";
                string pathtemp = Application.StartupPath + "/temp/" + this.Tag.ToString() + fileType;

                if (DownloadFile(progressBar1.Tag.ToString(), pathtemp, progressBar1, label2))
                {
                    // For example, with Tag "app1" and fileType ".exe", the file temp/app1.exe is
                    // launched. With ".zip", the archive is extracted and temp/app1/app1.exe is
                    // launched.
                    if (fileType == ".exe")
                    {
                        if (System.IO.File.Exists(pathtemp))
                            Process.Start(pathtemp);
                    }
                    else//解压
                    {
                        button1.Text = "正在解压";
                        if (Common.UnZip(Application.StartupPath + "/temp/" + this.Tag.ToString() + fileType, Application.StartupPath + "/temp/" + this.Tag.ToString(), "", progressBar1, label2))
                        {
                            // On success the button goes back to "下载" here. button1_Click switches
                            // it to "删除" only after the database insert succeeds.
                            button1.ForeColor = Color.White;
                            button1.Text = "下载";
                            progressBar1.Visible = false;
                            label2.Visible = false;
                            blurl = true;
                        }
                        else
                        {
                            button1.ForeColor = Color.White;
                            button1.Text = "下载";
                            MessageBox.Show("安装失败？", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                            button1.Enabled = true;
                            progressBar1.Visible = false;
                            label2.Visible = false;
                            return false;
                        }
                        if (System.IO.File.Exists(Application.StartupPath + "/temp/" + this.Tag.ToString() + "/" + this.Tag.ToString() + ".exe"))
                            Process.Start(Application.StartupPath + "/temp/" + this.Tag.ToString() + "/" + this.Tag.ToString() + ".exe");
                    }
                }
                else
                {
                    button1.ForeColor = Color.White;
                    button1.Text = "下载";
                    button1.Enabled = true;
                    MessageBox.Show("下载不成功，请检查网络是否断开！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    progressBar1.Visible = false;
                    label2.Visible = false;
                    blurl = false;
                    return false;
                }
            }
            catch
            {
                button1.ForeColor = Color.White;
                button1.Text = "下载";
                MessageBox.Show("安装失败？", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                button1.Enabled = true;
                progressBar1.Visible = false;
                label2.Visible = false;
                blurl = false;
            }
            return blurl;
        }
        #endregion
        #region 开始操作
        /// <summary>
        /// Dispatches on the caption and on opentype. "删除" removes the database row. Otherwise the
        /// method checks the network and this.Tag, disables the button, and then takes one of four
        /// paths: the temp-folder download, a fresh install, a "5" update copied into the prefix
        /// folder, or a version upgrade. Every path either leaves the button enabled or has reset
        /// it. Any exception ends in the catch at the bottom, which restores the "下载" state.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                if (button1.Text == "删除")
                {
                    DialogResult result = MessageBox.Show("是否要删除程序？", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        button1.Text = "下载";
                        // Only the row is removed here; files under software/<Tag> are left on
                        // disk. Common.isys is set after the delete is issued, without checking
                        // its result.
                        Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "delete from cost_app_set where appid='" + SqlText(this.Tag.ToString()) + "'");
                        Common.isys = true;
                    }
                    return;
                }
                // The result of the ping is read back through Common.isUrl on the next line rather
                // than from a return value.
                Common.Ping(Common.domain);
                if (!Common.isUrl)
                {
                    MessageBox.Show("无法下载，请检查网络！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    return;
                }
                if (this.Tag == null)
                {
                    MessageBox.Show("应用无法下载！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    return;

                }
                // The button is disabled for the whole operation, so a second click cannot start a
                // parallel download while DoEvents is pumping messages.
                button1.ForeColor = Color.White;
                button1.Enabled = false;
                if (opentype == "3")
                {
                    if (XZJYDSF())
                    {
                        try
                        {

                            // The row is written with type '5', empty paths and sortid 0. This
                            // differs from the opentype-based values used by the install path
                            // below.
                            string strsql1 = "insert into cost_app_set (appid,mc,ico,path,sgexe,type,sortid,ver,pass,isweb,harddiskid) values('" + SqlText(this.Tag) + "','" + SqlText(label1.Text) + "','','','','5','0','" + SqlText(ver) + "','0','1','')";
                            if (Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, strsql1) > 0)
                            {
                                button1.ForeColor = Color.Black;
                                button1.Text = "删除";
                                progressBar1.Visible = false;
                                label2.Visible = false;
                                button1.Enabled = true;
                            }
                        }
                        catch
                        {
                        }
                    }

                }
                else
                {
                    // Type "5" items need the folder named by the Tag's text before the first '-'.
                    // For example, Tag "main-ext" requires software/main to exist. A Tag without
                    // '-' makes IndexOf return -1, so Substring throws and the outer catch shows
                    // the exception message.
                    if (opentype == "5" && !Directory.Exists(Application.StartupPath + "/software/" + this.Tag.ToString().Substring(0, this.Tag.ToString().IndexOf('-'))))
                    {
                        MessageBox.Show("主程序还未下载，请先下载主程序！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        button1.Enabled = true;
                        button1.ForeColor = Color.Black;
                        return;
                    }
                    DataTable dt = new DataTable();
                    // The lookup is keyed on both appid and this machine's harddiskid. An empty
                    // result means the item is not recorded for this machine and a full download
                    // is needed.
                    Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select mc from cost_app_set where appid='" + SqlText(this.Tag) + "' and harddiskid = '" + SqlText(Common.m_strHDid) + "'", out dt);
                    if (dt.Rows.Count == 0)//表中没有数据就表明是新增
                    {
                        Common.isload = false;
                        // On load a type "5" item shows "更新" instead of "下载", so it gets the
                        // "正在升级" caption here.
                        if (button1.Text == "下载")
                        {
                            button1.Text = "正在下载";
                        }
                        else
                        {
                            button1.Text = "正在升级";
                        }
                        progressBar1.Visible = true;
                        label2.Visible = true;
                        if (!XZJY())
                        {
                            return;//无法下载，返回
                        }//先下载，在检查
                        string selectpath = Application.StartupPath + "/software/" + this.Tag.ToString();

                        // The copy acts as a marker: the parsing branch runs only when
                        // Mainsoft1.ini exists, and that marker is deleted after parsing. When the
                        // archive has no Mainsoft.ini, the update branch below runs instead.
                        if (System.IO.File.Exists(selectpath + "/Mainsoft.ini"))
                        {
                            System.IO.File.Copy(selectpath + "/Mainsoft.ini", selectpath + "/Mainsoft1.ini", true);
                        }
                        StreamReader sr = null;
                        if (System.IO.File.Exists(selectpath + "/Mainsoft1.ini"))
                        {
                            sr = new StreamReader(selectpath + "/Mainsoft.ini", System.Text.Encoding.Default);
                        }
                        string line = "";
                        string dowico = "";
                        string dowexe = "";
                        string apptype = "";
                        if (sr != null)
                        {
                            // Each line is split on '='. For "appexe=run.exe", the key is "appexe"
                            // and the value is "run.exe". A value that itself contains '=' keeps
                            // only the text before its own first '='. Unknown keys are ignored.
                            while ((line = sr.ReadLine()) != null)
                            {
                                string[] mystrings = line.Split('=');
                                switch (mystrings[0].ToString())
                                {
                                    case "appico":
                                        dowico = mystrings[1].ToString();
                                        break;
                                    case "appexe":
                                        dowexe = mystrings[1].ToString();
                                        break;
                                    case "appurl":
                                        // An appurl line records the extraction folder itself,
                                        // whatever value follows the '='.
                                        pathurl = selectpath;
                                        break;
                                    case "ext":
                                        apptype = mystrings[1].ToString();
                                        break;
                                    case "appname":
                                        string appname = mystrings[1].ToString();
                                        break;
                                }
                            }
                            //删除文件
                            if (System.IO.File.Exists(selectpath + "/Mainsoft1.ini"))
                                System.IO.File.Delete(selectpath + "/Mainsoft1.ini");
                            sr.Close();
                            if (Directory.Exists(selectpath))
                            {
                                DirectoryInfo MyFileDirectory = new DirectoryInfo(selectpath);
                                // This walks the extracted tree for the appexe and appico file
                                // names, which sets pathexe and pathico.
                                RecursionShow(MyFileDirectory, dowexe, dowico);
                            }
                            string sortid = "0";
                            // New items are sorted after existing ones. A stored maximum of 4
                            // gives sortid 5 in the insert below, and an empty table yields ""
                            // which is treated as 0, giving 1.
                            Common.m_lngGetStringBySQL(Common.bytMainFormDBIndex, "select max(sortid) from cost_app_set", out sortid);
                            if (sortid == "")
                            {
                                sortid = "0";
                            }
                            // Any existing row for this appid is removed first, so the insert
                            // leaves exactly one row per appid whatever was there before.
                            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "delete from cost_app_set where appid='" + SqlText(this.Tag.ToString()) + "'");
                            string strsql = "insert into cost_app_set (appid,mc,ico,path,sgexe,type,sortid,ver,pass,isweb,harddiskid) values('" + SqlText(this.Tag) + "','" + SqlText(label1.Text) + "','" + SqlText(pathico.Replace(Application.StartupPath, "")) + "','" + SqlText(opentype == "1" ? pathexe.Replace(Application.StartupPath, "") : pathurl) + "','" + (opentype == "1" ? "exe" : "") + "','" + SqlText(opentype) + "','" + (Convert.ToInt32(sortid) + 1) + "','" + SqlText(ver) + "','0','1','" + SqlText(Common.m_strHDid) +"')";
                            if (Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, strsql) > 0)
                            {
                                Common.isys = true;
                            }
                            try
                            {

                                // Both steps are optional. If reg.bat is missing, or setting
                                // compatibility fails, the exception is swallowed here and the
                                // install still counts as done.
                                RunBat(selectpath + "/reg.bat");

                                // ext=WINXPSP2 in Mainsoft.ini asks for the executable under
                                // software/<Tag> to be registered to run in XP SP2 compatibility
                                // mode.
                                if (apptype == "WINXPSP2")
                                {
                                    SetCMPT(dowexe, this.Tag.ToString());
                                }

                            }
                            catch
                            {

                            }
                        }
                        else//升级动作
                        {
                            button1.Text = "正在更新";
                            button1.Enabled = false;
                            // For example, Tag "main-ext" gives cpath "main". The extracted
                            // software/main-ext tree is copied over software/main.
                            string cpath = this.Tag.ToString().Substring(0, this.Tag.ToString().IndexOf('-'));
                           
                            DirectoryInfo localpath = new DirectoryInfo(selectpath);
                            label8.Visible = true;
                            // label8 shows each file name as it is copied and is hidden again
                            // afterwards.
                            bool copied = CopyFile(localpath, cpath);//复制文件
                            label8.Visible = false;
                            if (!copied)//有文件没复制成功（如被运行中的程序占用）：保留下载的文件，不记录
                            {
                                button1.ForeColor = Color.White;
                                button1.Text = "下载";
                                MessageBox.Show("更新失败，请关闭正在运行的程序后重试！", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                                button1.Enabled = true;
                                return;
                            }
                            // The downloaded tree is removed only after every file was copied. On
                            // failure it stays in place and no row is written.
                            if (Directory.Exists(selectpath))
                            {
                                Directory.Delete(selectpath, true);
                            }
                            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "delete from cost_app_set where appid='" + SqlText(this.Tag.ToString()) + "'");
                            string strsql = "insert into cost_app_set (appid,mc,ico,path,sgexe,type,sortid,ver,pass,isweb,harddiskid) values('" + SqlText(this.Tag) + "','" + SqlText(label1.Text) + "','','','','" + SqlText(opentype) + "','0','" + SqlText(ver) + "','0','1','')";
                            if (Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, strsql) > 0)
                            {
                                button1.Text = "删除";
                                Common.isys = true;
                                button1.Enabled = true;
                            }

                        }
                    }
                    else //只做升级
                    {
                        // Finds a row for this machine whose stored version differs from ver. If
                        // none is found, the item is already current, and the else branch just
                        // shows "删除".
                        Common.m_lngGetDataBySQL(Common.bytMainFormDBIndex, "select mc from cost_app_set where appid='" + SqlText(this.Tag) + "' and ver<>'" + SqlText(ver) + "' and harddiskid = '" + SqlText(Common.m_strHDid) + "'", out dt);
                        if (dt.Rows.Count > 0)
                        {
                            progressBar1.Visible = true;
                            label2.Visible = true;
                            if (!XZJY())
                            {
                                return;//无法下载，返回
                            }
                            string inipath = Application.StartupPath + "/software/" + this.Tag.ToString() + "/Mainsoft.ini";
                            // A missing Mainsoft.ini yields an empty array, so the loop is
                            // skipped. In that case only ver is refreshed, and path is rewritten
                            // from the current pathexe or pathurl values.
                            foreach (string ini in File.Exists(inipath) ? File.ReadAllLines(inipath, System.Text.Encoding.Default) : new string[0])
                            {
                                // ini.Substring(7) drops the 7-character "appexe=" prefix. The
                                // empty icon name never equals a real file name, so only pathexe
                                // can change.
                                if (ini.StartsWith("appexe=")) RecursionShow(new DirectoryInfo(Path.GetDirectoryName(inipath)), ini.Substring(7), "");
                            }
                            Common.m_lngEditDataBySQL(Common.bytMainFormDBIndex, "update cost_app_set set path='" + SqlText(opentype == "1" ? pathexe.Replace(Application.StartupPath, "") : pathurl) + "',ver='" + SqlText(ver) + "' where appid='" + SqlText(this.Tag) + "'");
                        }
                        else
                        {
                            button1.ForeColor = Color.White;
                            button1.Text = "删除";
                            button1.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                button1.ForeColor = Color.White;
                button1.Text = "下载";
                MessageBox.Show(exp.Message);
                button1.Enabled = true;
                progressBar1.Visible = false;
                label2.Visible = false;
            }
        }
        #endregion
        #region 运行bat文件
        /// <summary>
        /// Runs the batch file with its own folder as the working directory, so relative paths
        /// inside it resolve against the extracted application. It blocks until the batch exits. A
        /// missing file or a start failure is silently ignored.
        /// </summary>
        private void RunBat(string batPath)
        {
            try
            {
                Process pro = new Process();
                FileInfo fileInfo = new FileInfo(batPath);

                pro.StartInfo.WorkingDirectory = fileInfo.Directory.FullName;
                pro.StartInfo.FileName = batPath;
                pro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                pro.Start();
                pro.WaitForExit();
            }
            catch
            {

            }
        }
        #endregion
        #region 兼容性写入

        /// <summary>
        /// 写入兼容性参数，可设置系统兼容性问题
        /// </summary>
        public void SetCMPT(string name, string dir)
        {
            // Applies only from OS major version 6 upward. On lower versions the method does
            // nothing.
            try
            {
                OperatingSystem os = Environment.OSVersion;
                int virsion = os.Version.Major;
                if (virsion >= 6)
                {
                    RegistryKey personalKey = null;
                    // Opening HKEY_LOCAL_MACHINE for writing can fail without administrator
                    // rights. The exception then goes to the catch below, which shows it only when
                    // a debugger is attached.
                    personalKey = Registry.LocalMachine.OpenSubKey(
                        @"Software\\Microsoft\\Windows NT\\CurrentVersion\\AppCompatFlags\\Layers", true);
                    //设置键值：值名是程序的完整路径，值是兼容模式
                    name = Path.GetFullPath(Application.StartupPath + "/software/" + dir + "/" + name);
                    string nameValue = "WINXPSP2";
                    if (personalKey == null)
                    {
                        personalKey = Registry.LocalMachine.CreateSubKey(
                        @"Software\\Microsoft\\Windows NT\\CurrentVersion\\AppCompatFlags\\Layers");
                    }

                    // An existing value with a different layer, compared case-insensitively, is
                    // removed before the write. An equal value is simply overwritten by SetValue.
                    if (personalKey.GetValue(name) != null)
                    {
                        string v = personalKey.GetValue(name).ToString();
                        if (v.ToLower() != nameValue.ToLower())
                        {
                            personalKey.DeleteValue(name);
                        }
                    }

                    personalKey.SetValue(name, nameValue);
                    personalKey.Close();
                }
            }
            catch (Exception exp)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }
        #endregion
        #region //下载文件

        /// <summary>
        /// Streams the HTTP response into filename in 1 KB reads, updating prog and lbljd after
        /// each read, and returns true only if the whole body was written. The proxy is set to
        /// null, so the request does not use any configured proxy. Any exception closes the open
        /// streams and returns false, which leaves a partly written file in place.
        /// </summary>
        public bool DownloadFile(string URL, string filename, ProgressBar prog, Label lbljd)
        {
            bool flag = false;
            float percent = 0;
            HttpWebResponse Myrp = null;
            Stream so = null;
            prog.Visible = true;
            lbljd.Visible = true;
            try
            {
                HttpWebRequest Myrq =(HttpWebRequest)HttpWebRequest.Create(URL); 
                Myrq.Proxy = null;
                Myrp = (HttpWebResponse)Myrq.GetResponse();
                if (fileUnit == "G")
                {
                        System.Convert.ToInt64((fileSize * 1024 * 1024 * 1024));
                }
                else if(fileUnit  =="M")
                {
                        System.Convert.ToInt64((fileSize * 1024 * 1024));
                }
                else
                {
                        System.Convert.ToInt64((fileSize * 1024));
                }
                Stream st = Myrp.GetResponseStream();
                so = new FileStream(filename, FileMode.Create, FileAccess.Write);
                if (prog != null)
                {
                    // ContentLength is -1 when the server sends no length. Clamping to 0 keeps
                    // Maximum valid, and values above int.MaxValue are capped.
                    prog.Maximum = (int)Math.Min(Math.Max(Myrp.ContentLength, 0), int.MaxValue);
                }
                long totalByte = Myrp.ContentLength;
                long totalDownloadByte = 0;
                byte[] by = new byte[1024];
                int osize = -1;
                while ((osize = st.Read(by, 0, by.Length)) > 0)
                {
                    // Common.isDown is false while reads are in progress and becomes true once the
                    // stream ends.
                    Common.isDown = false;
                    totalDownloadByte = osize + totalDownloadByte;
                    so.Write(by, 0, osize);
                    // Value is capped at Maximum, so a body longer than the advertised length, or
                    // an unknown length (Maximum 0), cannot push it out of range.
                    prog.Value = (int)Math.Min(totalDownloadByte, prog.Maximum);
                    // For example, 256000 of 512000 bytes gives 50 and the label reads "50%". With
                    // an unknown length the label stays at "0%".
                    percent = totalByte > 0 ? (float)totalDownloadByte / (float)totalByte * 100 : 0;
                    lbljd.Text = (Convert.ToInt32(percent)).ToString() + "%";
                    // Pumps pending UI messages so the bar and label repaint and the window stays
                    // responsive while the download runs on the UI thread.
                    System.Windows.Forms.Application.DoEvents();
                }
                Common.isDown = true;
                flag = true;
                so.Flush();
                so.Close();
                st.Close();
            }
            catch (Exception ex)
            {
                if (so != null) so.Close();
                if (Myrp != null) Myrp.Close();
                flag = false;
            }
            return flag;
        }
        //获取文件
        private void RecursionShow(DirectoryInfo objDirectory, string dowexe, string dowico)
        {
            // Depth first: the files of this folder are checked before its subfolders. Names match
            // case-insensitively against dowexe and dowico. The first match of each sets pathexe
            // or pathico and its flag.
            string objFullName = objDirectory.FullName;//获取文件夹全名
            DirectoryInfo[] objDirectContainer = objDirectory.GetDirectories();//获取文件夹内的文件夹
            FileInfo[] objFileContainer = objDirectory.GetFiles();//获取文件夹内的所有文件
            foreach (FileInfo fileItem in objFileContainer)
            {
                if (!blexe || !blico)
                {
                    if (fileItem.Name.ToLower() == dowexe.ToLower())
                    {
                        pathexe = objFullName + "/" + fileItem.Name;
                        blexe = true;
                    }
                    if (fileItem.Name.ToLower() == dowico.ToLower())
                    {
                        try
                        {
                            // The icon is copied into StartupPath/ico, overwriting any file of the
                            // same name. If the copy fails, pathico and blico are still set.
                            File.Copy(objFullName + "/" + fileItem.Name, Application.StartupPath + "/ico/" + fileItem.Name, true);
                        }
                        catch
                        {

                        }
                        pathico = "/ico/" + fileItem.Name;
                        blico = true;
                    }

                }
                else
                {
                    // Once both files are found, the remaining files of this folder and all its
                    // subfolders are skipped. Sibling folders still get called from the parent
                    // loop, but each one returns at its first file.
                    return;
                }
            }
            foreach (DirectoryInfo foldItem in objDirectContainer)
            {
                RecursionShow(foldItem, dowexe, dowico);//递归遍历文件夹
            }
        }
        //复制文件，有文件复制失败时返回false
        private bool CopyFile(DirectoryInfo objDirectory, string cpath)
        {
            // Mirrors the tree of objDirectory into the folder produced by replacing Tag with
            // cpath in each path. It keeps copying after a failure and reports false if any file
            // copy or folder listing failed. Every occurrence of the Tag text in the full path is
            // replaced, so the mapping relies on Tag appearing only as the download folder name.
            bool copied = true;
            try
            {
                string objFullName = objDirectory.FullName;//获取文件夹全名
                DirectoryInfo[] objDirectContainer = objDirectory.GetDirectories();//获取文件夹内的文件夹
                FileInfo[] objFileContainer = objDirectory.GetFiles();//获取文件夹内的所有文件
                foreach (FileInfo fileItem in objFileContainer)
                {
                    try
                    {
                        label8.Text = fileItem.Name;
                        // Overwrites existing files. A file held open by a running program throws
                        // here, which marks the whole copy as failed.
                        File.Copy(string.Format("{0}/{1}", objFullName, fileItem.Name), objFullName.Replace(this.Tag.ToString(), cpath) + "/" + fileItem.Name, true);//复制文件到指定目录下
                        Application.DoEvents();
                    }
                    catch
                    {
                        copied = false;
                    }
                }
                foreach (DirectoryInfo foldItem in objDirectContainer)
                {
                    if (!Directory.Exists(objFullName.Replace(this.Tag.ToString(), cpath) + "/" + foldItem.Name))
                    {
                        Directory.CreateDirectory(objFullName.Replace(this.Tag.ToString(), cpath) + "/" + foldItem.Name);
                    }
                    // The recursive call comes first so that it still runs after an earlier
                    // failure. With copied first, the && would skip the subfolder once copied was
                    // false.
                    copied = CopyFile(foldItem, cpath) && copied;//递归遍历文件夹

                }
            }
            catch
            {
                copied = false;
            }
            return copied;
        }
        #endregion
        #region 复制文件  按照流,带进度条显示     拷贝
        /* 
　　　　* 将一个文件按流拷贝到指定的路径下 
　　　　* fileRead源文件绝对路径 
　　　　* fileSave目标文件绝对路径 
　　　　* prop 为一个进度条控件 
　　　　* lbljd 进度条进度显示 
　　　　*/
        private void CopyFileStream(string fileRead, string fileSave, ProgressBar prop, Label lbljd)
        {
            // Copies the file on a thread-pool thread and returns at once. Exceptions inside the
            // worker are not caught by this try.
            try
            {

                prop.Value = 0;
                lbljd.Text = "0%";
                prop.Visible = true;
                lbljd.Visible = true;
                float percent = 0;

                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object o)
                {
                    using (Stream inStream = new FileStream(fileRead, FileMode.Open, FileAccess.Read))//Using引用操作
                    {
                        using (Stream outStream = new FileStream(fileSave, FileMode.Create, FileAccess.Write))//创建文件
                        {
                            int readLength = 0;
                            long leng = inStream.Length;
                            // The buffer is the whole file, up to 30 MB. For example, a 60 MB file
                            // uses a 30 MB buffer, cycCount 2 and countSize 50, so the bar goes
                            // from 50 to 100.
                            byte[] buff = new byte[leng > 1024 * 1024 * 30 ? 1024 * 1024 * 30 : leng];
                            int cycCount = (int)Math.Ceiling(leng * 1.00 / buff.Length);
                            double countSize = 100 * 1.0 / cycCount;
                            double schedule = 0;
                            int seconds = 1;

                            progressBar1.Maximum = 100;
                            do
                            {
                                DateTime startDate = System.DateTime.Now;
                                readLength = inStream.Read(buff, 0, buff.Length);
                                outStream.Write(buff, 0, readLength);
                                TimeSpan ts1 = System.DateTime.Now - startDate;
                                // Milliseconds is only the millisecond part of the elapsed time.
                                // When it reads 0, the previous value is kept, so seconds never
                                // becomes zero in the division below.
                                seconds = ts1.Milliseconds > 0 ? (System.DateTime.Now - startDate).Milliseconds : seconds;
                                double speeed = 0;
                                if (readLength == buff.Length)
                                {
                                    speeed = readLength * 1.00 / 1024 / seconds;
                                }
                                schedule += countSize;
                                if (readLength > 0)
                                {
                                    prop.Value = (int)schedule;
                                    percent = (float)schedule;
                                    lbljd.Text = (Convert.ToInt32(percent)).ToString() + "%";
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            } while (readLength > 0);
                        }
                    }
                    if (progressBar1.Value == 100)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }));
            }
            catch (Exception)
            {
                throw;
            }
        }
       #endregion
        #region 鼠标移动上
        /// <summary>
        /// These two hooks are called on mouse move and mouse leave over the panel and the title
        /// label. Their bodies are empty, so hovering has no effect beyond label1's colour change.
        /// </summary>
        private void mousemove()
        {
        }
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            mousemove();
        }
        private void mouseleave()
        {
        }
        private void panel1_MouseLeave(object sender, EventArgs e)
        {
            mouseleave();
        }
        #endregion
        #region 载入时事件
        private void UCList_Load(object sender, EventArgs e)
        {
            // Turns off the WinForms check on control access from other threads. The
            // CopyFileStream worker updates controls from the thread pool.
            CheckForIllegalCrossThreadCalls = false;
            progressBar1.Size = new System.Drawing.Size(120, 23);
            // Positions are measured from the control's width. With width 1054 and button1 width
            // 72, label2 goes to x 832, the 120-wide bar to x 702, and the button to x 954.
            label2.Location = new System.Drawing.Point(this.Width - 150 - button1.Width, 23);
            progressBar1.Location = new System.Drawing.Point(this.Width - 160 - button1.Width - progressBar1.Width, 17);
            button1.Location = new System.Drawing.Point(this.Width - 100, 19);
            // An uninstalled type "5" item is captioned "更新". button1_Click then shows "正在升级"
            // instead of "正在下载".
            if (opentype == "5" && button1.Text != "删除")
            {
                button1.Text = "更新";
            }
            mouseleave();
        }
        #endregion
        #region 进入应用
        private void label1_Click(object sender, EventArgs e)
        {
            // The description page opens in its own window owned by this control, which stays on
            // top and has no taskbar entry.
            frmCost_AppIE fieApp = new frmCost_AppIE();
            fieApp.BackColor = Common.pixelColor;
            fieApp.url = desUrl;
            fieApp.ShowInTaskbar = false;
            fieApp.TopMost = true;
            fieApp.Show(this);
        }
        #endregion
        #region 手移进
        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            // The blue hover colour is reset to black by label1_MouseLeave.
            label1.ForeColor = Color.DodgerBlue;
            mousemove();
        }
        #endregion
        #region 手移出
        private void label1_MouseLeave(object sender, EventArgs e)
        {
            label1.ForeColor = Color.Black;
            mouseleave();
        }
        #endregion
        private void label3_Click(object sender, EventArgs e)
        {

        }
        private void label7_MouseHover(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Repeats the layout from UCList_Load so the controls stay right-aligned when the panel is
        /// resized. It also places label8: with width 1054 it sits at x 662 and is 270 wide,
        /// spanning the progress area.
        /// </summary>
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            progressBar1.Size = new System.Drawing.Size(120, 23);
            label2.Location = new System.Drawing.Point(this.Width - 150 - button1.Width, 23);
            progressBar1.Location = new System.Drawing.Point(this.Width - 160 - button1.Width - progressBar1.Width, 17);
            button1.Location = new System.Drawing.Point(this.Width - 100, 19);
            label8.Location = new System.Drawing.Point(this.Width - 200 - button1.Width - progressBar1.Width, 17);
            label8.Size = new System.Drawing.Size(150 + progressBar1.Width, 14);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void UCList_BackgroundImageChanged(object sender, EventArgs e)
        {

        }
    }
}
