/*
 * Fetches an update list either over HTTP, saving the downloaded XML as LiveUpdate.xml under
 * sysXML.AppPath, or by building an FTP client. Each static method reports success as a bool and
 * hands a new client back through its ref parameter.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace NorlaLin
{
    internal class Update
    {
        public static bool GetUpdateList(ref WebClient myWebClient, string strURI)
        {
            // Starts true and turns false on any exception from the request, the load or the save,
            // so callers get no error detail.
            bool bResult = true;
            myWebClient = new WebClient();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strURI);
                // Timeout is in milliseconds, so the request gives up after 5 seconds.
                request.Timeout = 5000;
                using (WebResponse response = request.GetResponse())
                {
                    Stream responseStream = response.GetResponseStream();
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities named in the
                    // document.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(responseStream);
                    // Overwrites any earlier LiveUpdate.xml at that path.
                    xmlDoc.Save(sysXML.AppPath + "\\LiveUpdate.xml");
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        public static bool GetUpdateList(ref FTPClient myFtpClient, string strUser, string strPwd, string ftpHost, string strPath)
        {
            bool bResult = false;
            // Port is fixed at 21, and the constructor reports success through bResult, which
            // stays false unless it sets it.
            myFtpClient = new FTPClient(ftpHost, strPath, strUser, strPwd, 21, ref bResult);
            return bResult;
        }

        public Update()
        {
        }
    }
}
