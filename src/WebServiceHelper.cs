/*
 * Talks to the portal over HTTP in two ways: plain GET pages, and SOAP 1.1 calls whose envelope is
 * built by hand, posted as UTF-8 and parsed from the reply. InvokeWebService wraps the arguments
 * as arg0, arg1 and so on inside the method element in the service namespace. It returns the text
 * of the first child of the first element under Body. A SOAP fault becomes an Exception with its
 * faultstring, whether it arrives in an HTTP error body (through ReadFault) or in a normal reply.
 * FindBody, FirstElement and FaultString serve both the success path and the fault path.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace NorlaLin
{
    /// <summary>
    /// 门户接口访问：普通网页读取与WebService(SOAP 1.1)调用
    /// </summary>
    public static class WebServiceHelper
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://service.portal/";

        /// <summary>
        /// 读取网页内容（GET，按UTF-8解码）
        /// </summary>
        /// <param name="url">网址</param>
        /// <returns>返回的文本</returns>
        public static string GetHtmlinfo(string url)
        {
            // Nothing is caught here, so an error status (404, 500) comes out of GetResponse as a
            // WebException to the caller.
            HttpWebRequest webreq = (HttpWebRequest)WebRequest.Create(url);
            // No proxy lookup: the portal is on the local network and the lookup only slows the
            // first request down.
            webreq.Proxy = null;
            webreq.Method = "GET";
            using (HttpWebResponse webres = (HttpWebResponse)webreq.GetResponse())
            using (StreamReader reader = new StreamReader(webres.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 调用WebService方法
        /// </summary>
        /// <param name="url">服务地址</param>
        /// <param name="className">类名（SOAP调用不需要，保留）</param>
        /// <param name="methodName">方法名</param>
        /// <param name="args">参数，按顺序作为arg0、arg1...</param>
        /// <returns>返回的文本（string）</returns>
        public static object InvokeWebService(string url, string className, string methodName, object[] args)
        {
            //组SOAP报文
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>");
            // methodName is written as the element name exactly as given, so it must be a valid
            // XML name; only argument values are escaped.
            sb.Append("<" + methodName + " xmlns=\"" + ServiceNs + "\">");
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // A null argument is sent as an empty element, so the positions stay the same.
                    string value = args[i] == null ? "" : SecurityElement.Escape(args[i].ToString());
                    // For example, args {"a&b", 5} give <arg0>a&amp;b</arg0><arg1>5</arg1>.
                    sb.Append("<arg" + i + ">" + value + "</arg" + i + ">");
                }
            }
            sb.Append("</" + methodName + "></soap:Body></soap:Envelope>");
            // ContentLength must be the byte count of this UTF-8 body, not the string length,
            // because each Chinese character takes three bytes.
            byte[] postData = Encoding.UTF8.GetBytes(sb.ToString());

            HttpWebRequest webreq = (HttpWebRequest)WebRequest.Create(url);
            webreq.Proxy = null;
            webreq.Method = "POST";
            webreq.ContentType = "text/xml; charset=utf-8";
            // SOAP 1.1 over HTTP expects a SOAPAction header; here it is sent as an empty quoted
            // string.
            webreq.Headers.Add("SOAPAction", "\"\"");
            webreq.ContentLength = postData.Length;
            using (Stream stream = webreq.GetRequestStream())
            {
                stream.Write(postData, 0, postData.Length);
            }

            string reply;
            try
            {
                using (WebResponse webres = webreq.GetResponse())
                using (StreamReader reader = new StreamReader(webres.GetResponseStream(), Encoding.UTF8))
                {
                    reply = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                // A SOAP fault comes back as HTTP 500 with the fault in the body: its faultstring
                // is the more useful message. Anything else is thrown as it is.
                string fault = ReadFault(ex.Response);
                if (fault != null)
                {
                    throw new Exception(fault, ex);
                }
                throw;
            }

            //取Body下第一个元素（方法名Response）的第一个子元素（return）
            XmlDocument doc = new XmlDocument();
            // With no resolver, any DTD or external entity referenced by the reply is not fetched.
            doc.XmlResolver = null;
            // A reply that is not well-formed XML throws XmlException here, and it reaches the
            // caller unchanged.
            doc.LoadXml(reply);
            XmlElement body = FindBody(doc);
            XmlElement response = body == null ? null : FirstElement(body);
            if (response == null)
            {
                throw new Exception("WebService返回内容无效：" + methodName);
            }
            // A fault can also arrive in a reply that has a success status, so it is checked here
            // as well as in the catch block.
            if (response.LocalName == "Fault")
            {
                throw new Exception(FaultString(response));
            }
            XmlElement ret = FirstElement(response);
            // For example, a Body holding <getTaskResponse><return>3</return></getTaskResponse>
            // gives "3", and a response element with no child element gives "". The result is
            // always a string, even though the return type is object.
            return ret == null ? "" : ret.InnerText;
        }

        /// <summary>
        /// 从错误响应中取faultstring，没有则返回null
        /// </summary>
        private static string ReadFault(WebResponse res)
        {
            // There is no response when the request never got an answer (such as a timeout or a
            // name lookup failure), so the caller rethrows the WebException.
            if (res == null)
            {
                return null;
            }
            try
            {
                // Disposing the reader also closes the error response stream.
                using (StreamReader reader = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(reader.ReadToEnd());
                    XmlElement body = FindBody(doc);
                    XmlElement fault = body == null ? null : FirstElement(body);
                    if (fault != null && fault.LocalName == "Fault")
                    {
                        return FaultString(fault);
                    }
                }
            }
            catch
            {
                // The error body is not SOAP XML: the caller throws the WebException instead.
            }
            return null;
        }

        private static XmlElement FindBody(XmlDocument doc)
        {
            // Matches the local name Body in the SOAP 1.1 envelope namespace under any prefix; a
            // Body in another namespace is not found.
            XmlNodeList list = doc.GetElementsByTagName("Body", SoapNs);
            return list.Count > 0 ? (XmlElement)list[0] : null;
        }

        private static XmlElement FirstElement(XmlNode node)
        {
            // Skips whitespace, text and comment nodes, so formatting between the tags does not
            // matter.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    return (XmlElement)child;
                }
            }
            return null;
        }

        private static string FaultString(XmlElement fault)
        {
            // In SOAP 1.1 faultstring carries no namespace.
            foreach (XmlNode child in fault.ChildNodes)
            {
                if (child is XmlElement && child.LocalName == "faultstring")
                {
                    return child.InnerText;
                }
            }
            // Fallback message used when the fault has no faultstring child.
            return "WebService调用失败";
        }
    }
}
