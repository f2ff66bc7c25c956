using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;


namespace NorlaLin
{
    /// <summary>
    /// Holds the updater's settings as shared static fields, loaded from and saved to an XML
    /// settings file, plus the file list parsed from an update XML file and a string cipher keyed
    /// by strkey.
    /// </summary>
    public class sysXML
    {
        /// <summary>
        /// Base directory joined with INIfile and the update list name by Path.Combine; left empty,
        /// Path.Combine("", "Update.ris") gives "Update.ris", which is relative to the current
        /// directory.
        /// </summary>
        public static string   AppPath            = "";             // Caller's executable file path
        public static string   AppName            = "在线更新";
        public static string   Company            = "示例公司";
        public static string   Strupurl="";            //中途升级路径
        public static string   Strupdate="";            //更新包日期
        public static string   ClientVersion      = "LiveUpdate";   // Client version
        public static string   WelcomeMsg         = "Live Update 将为你的程序检查有效的更新并安装。\r\n\r\n"
                                                  + "请确保你能连接到网络后再继续。\r\n\r\n"
                                                  + "单击 【下一步(&N)】 继续更新\r\n\r\n"
                                                  + "或者单击 【取消(&C)】 终止更新程序。"; // Welcome message
        public static string   LastChecked        = "";             // Last updated time (hint for users)
        public static string   ScriptURLPrim      = "http://update.example/Updata";  // Script to get update information.

        public static enumUpdateMode UpdateMode=enumUpdateMode.Web;

        /// <summary>
        /// Read and Create overwrite this field with the combined path, so later calls combine the
        /// stored value again; with an absolute AppPath the result stays the same, because
        /// Path.Combine returns a rooted second argument as is.
        /// </summary>
        public static string   INIfile     = "Update.ris";                       // Live Update settings file.

        /// <summary>
        /// Only the first 8 characters are used as the cipher key; a shorter key makes Substring
        /// throw, and Encrypt or Decrypt then returns null.
        /// </summary>
        public static string   strkey="";         //密钥
        public static string   FTPUser="";        //连接FTP用户名
        public static string   FTPPwd="";         //连接FTP密码
        public static string   FTPhost="";        //连接FTP主机

        /// <summary>
        /// Filled by ReadUpXML, one entry per File element in document order; it is cleared at the
        /// start of each parse.
        /// </summary>
        public static List<UpdateList> AppUdateList = new List<UpdateList>();        //必须更新文件列表

        public static int iUpdatesAvailable    = 0;
        public static int iUpdatesCompleted    = 0;
        public static string RunFile    = "";        //更新完成要运行的文件

        /// <summary>
        /// Streams the settings file and assigns each known element's text to its field; unknown
        /// elements are ignored, and any failure (missing file, malformed XML) is swallowed after
        /// closing the reader, so fields read before the error keep their new values and the rest
        /// keep their defaults.
        /// </summary>
        public static void Read()     
        {
            XmlTextReader r = null;
            try
            {
                // A Path.Combine failure, such as illegal path characters, leaves INIfile
                // unchanged rather than aborting the read.
                try 
                {
                    INIfile = Path.Combine( AppPath, INIfile );
                } 
                catch{}

                //using reader for easier structured data access.
                r = new XmlTextReader(INIfile);
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched.
                r.XmlResolver = null;

                while(r.Read()) 
                { 
                    if(r.NodeType == XmlNodeType.Document) 
                    { 
                        r.ReadString();
                    } 
                    if(r.NodeType == XmlNodeType.Element) 
                    {
                        // ReadString returns the element's text and advances the reader past it;
                        // WelcomeMsg, LastChecked and ScriptURLPrim are kept untrimmed so their
                        // spacing and line breaks survive.
                        switch(r.Name)
                        { 
                            case "AppName":        AppName = r.ReadString().Trim(); break;
                            case "FTPhost":        FTPhost = r.ReadString().Trim(); break;
                            case "FTPUser":        FTPUser = r.ReadString().Trim(); break;
                            case "FTPPwd":        FTPPwd = r.ReadString().Trim(); break;
                            case "Company":       Company = r.ReadString().Trim(); break;
                            case "Upurl":         Strupurl = r.ReadString().Trim(); break;
                            case "ClientVersion": ClientVersion = r.ReadString().Trim(); break;
                            case "WelcomeMsg":    WelcomeMsg = r.ReadString(); break;
                            case "LastChecked":   LastChecked = r.ReadString(); break;
                            case "ScriptURLPrim": ScriptURLPrim = r.ReadString(); break;
                        }
                    }
                } 
      
                r.Close();          
            }
            catch (Exception)
            {
                if (r != null)
                    r.Close();
            }
        }


        /// <summary>
        /// Rewrites the settings file from the current field values under an Application root with
        /// a Company attribute and one Info child; Strupurl, Strupdate and strkey are not written,
        /// so they do not round-trip through this file. A failure here is not caught.
        /// </summary>
        public static void Create()     
        {
            INIfile = Path.Combine( AppPath, INIfile );

            // A null encoding makes XmlTextWriter write UTF-8.
            XmlTextWriter w = new XmlTextWriter( INIfile, null );
            w.Formatting = Formatting.Indented;
            w.WriteStartDocument();

            // Setttings
            w.WriteStartElement("Application");
                w.WriteAttributeString("Company", Company);

                w.WriteStartElement("Info");
                w.WriteElementString("AppName",  AppName);            
                w.WriteElementString("Company",  Company);
                w.WriteElementString("ClientVersion", ClientVersion);
            w.WriteElementString("FTPhost", FTPhost);
                w.WriteElementString("FTPUser", FTPUser);
            w.WriteElementString("FTPPwd", FTPPwd);
                w.WriteElementString("WelcomeMsg",  WelcomeMsg);
                w.WriteElementString("LastChecked", LastChecked);
                w.WriteElementString("ScriptURLPrim", ScriptURLPrim);
                w.WriteEndElement();
                        
            // Closes the Application element, which is still open after Info ends.
            w.WriteEndDocument();
            w.Flush();           
            w.Close();
        }

        public enum enumUpdateMode
        {
            Web,
            FTP
        }

        /// <summary>
        /// Parses an update list file: the Application element sets Company, Strupurl and Strupdate
        /// from its attributes, each File element appends an UpdateList, and Run sets RunFile.
        /// Unlike Read, errors reach the caller once finally has closed the reader.
        /// </summary>
        public static  void ReadUpXML( string XMLfile)     
        {
            string upXMLfile = "";
            try 
            {
                upXMLfile = Path.Combine( AppPath, XMLfile );
            } 
            catch{}


            // Every attribute read below is required: a missing one returns null, Trim throws, and
            // the list keeps only the entries added before that element.
            AppUdateList.Clear();
            //using reader for easier structured data access.
            XmlTextReader r = new XmlTextReader(upXMLfile);
            r.XmlResolver = null;
            try
            {
                while(r.Read()) 
                { 
                    if(r.NodeType == XmlNodeType.Document) 
                    { 
                        r.ReadString();
                    } 
                    if(r.NodeType == XmlNodeType.Element) 
                    {
                        switch(r.Name)
                        { 
                            case "Application":   
                            Company         = r["Company"].Trim();   
                            Strupurl        = r["Upurl"].Trim();  
                            Strupdate       = r["Date"].Trim();
                                break;
                            case "File":  
                            string desc,name,remotePath,localPath,version;
                            long size;
                            desc           = r["Desc"].Trim();
                            name           = r["Name"].Trim();
                            remotePath     = r["RemotePath"].Trim();
                            localPath      = r["LocolPath"].Trim();
                            // An empty LocolPath means the file installs at the same relative path
                            // as RemotePath.
                            if (localPath == "")
                                localPath = remotePath;
                            version      =r["Version"].Trim();    
                            // Thousands separators are removed before parsing, so "1,048,576"
                            // becomes 1048576; any other non-digit text makes long.Parse throw.
                            size         = long.Parse(r["Size"].Trim().Replace(",",""));

                         UpdateList updateList=new UpdateList(desc,name,remotePath,localPath,version,size);
                            AppUdateList.Add(updateList);
                                break;
                            case "Run":
                                RunFile = r["RunFile"].Trim();
                                break;

                        }
                    }
                } 
            }
            finally
            {
                r.Close();
            }
        }


        #region //加密解密
        /// <summary>
        /// Encrypts with the shared strkey; the result is Base64, or null on failure.
        /// </summary>
        public static string EncryptText(string strText)
        {
            return Encrypt(strText, strkey);
        }

        /// <summary>
        /// Reverses EncryptText only when strkey has the same first 8 characters as at encryption
        /// time.
        /// </summary>
        public static string DecryptText(string strText)
        {
            return Decrypt(strText, strkey);
        }

        /// <summary>
        /// Encodes the text as UTF-8, encrypts it with DES using the key's first 8 characters as
        /// UTF-8 bytes, and returns Base64. The default padding rounds up to whole 8-byte blocks: 5
        /// bytes of text give 8 bytes and 12 Base64 characters, and 8 bytes give 16 bytes and 24
        /// characters. A key character outside ASCII yields more than 8 key bytes, so DES rejects
        /// the key and null is returned.
        /// </summary>
        private static string Encrypt(string strText, string strEncrKey)
        {
            byte[] bykey = new byte[0];
            // Must match the IV in Decrypt, or decryption fails or yields wrong text.
            byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            try
            {
                bykey = System.Text.Encoding.UTF8.GetBytes(strEncrKey.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = Encoding.UTF8.GetBytes(strText);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(bykey, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Writes the padded final block into ms; without it ms.ToArray would miss the last
                // block.
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Decodes Base64, decrypts with the same key derivation and IV as Encrypt, and returns the
        /// UTF-8 text; invalid Base64, a wrong key or bad padding throws inside the try and yields
        /// null.
        /// </summary>
        private static string Decrypt(string strText, string sDecrKey)
        {
            byte[] bykey = new byte[0];
            byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            byte[] inputByteArray = new Byte[strText.Length];
            try
            {
                bykey = System.Text.Encoding.UTF8.GetBytes(sDecrKey.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                inputByteArray = Convert.FromBase64String(strText);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(bykey, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Unpadding happens here, so a mismatched key usually fails at this step rather
                // than at Write.
                cs.FlushFinalBlock();
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                return encoding.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }

   
}
