// Stand-in for the company portal server the program talks to: sign-in and sessions, tasks,
// the app tree, messages, the SSO jump, the UserWService SOAP service (getAppInfo, check),
// download packages, icons, pages and the update list. Every reply is computed from the request
// and one JSON data file (portal-data.json beside the exe, or the second argument).
// Usage: mono Portal.exe [PORT (18080)] [DATA.json]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using MD5JJm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal
{
    public static class Program
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://service.portal/";

        private static readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        private static readonly object Gate = new object();
        private static JObject data;
        private static byte[] demoApp;

        private class Session
        {
            public JObject User;
            public string Token;
            public DateTime Started;
        }

        private class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public byte[] Body = new byte[0];
            public string Location;

            public static Reply Text(int status, string contentType, string text)
            {
                return new Reply { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
            }

            public static Reply Json(JToken json, int status = 200)
            {
                return Text(status, "application/json; charset=utf-8", json.ToString(Formatting.None));
            }
        }

        public static void Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            string file = args.Length > 1 ? args[1] : Path.Combine(home, "portal-data.json");
            data = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
            demoApp = File.ReadAllBytes(Path.Combine(home, "DemoApp.exe"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Portal on http://127.0.0.1:" + port + "/ data " + file);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        private static void Handle(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                lock (Gate)
                {
                    reply = Route(request);
                }
            }
            catch (Exception ex)
            {
                reply = Reply.Text(500, "text/plain; charset=utf-8", ex.Message);
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + reply.Status);
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                if (reply.Location != null)
                {
                    response.RedirectLocation = reply.Location;
                }
                response.ContentLength64 = reply.Body.Length;
                if (request.HttpMethod != "HEAD")
                {
                    response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                }
                response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("  reply failed: " + ex.Message);
            }
        }

        private static Reply Route(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            string method = request.HttpMethod == "HEAD" ? "GET" : request.HttpMethod;
            string root = "http://" + request.Url.Authority;
            Func<string, string> q = name => request.QueryString[name] ?? "";
            switch (method + " " + path)
            {
                case "POST /loginAction!login.action":
                    return Login(q("userId"), q("pwd"), root);
                case "POST /loginAction!logout.action":
                    return Logout(q("sessionId"), q("userUid"));
                case "GET /extend/userWAction!getMyTask.action":
                    return Reply.Json(UserList(q("userId"), "tasks"));
                case "GET /extend/userWAction!appIndexInfo.action":
                    return AppIndexInfo(q("userId"));
                case "GET /extend/userWAction!childTree.action":
                    return ChildTree(q("userId"), q("node"), q("belongUid"));
                case "GET /extend/msgAction!getMsg.action":
                    return Reply.Json(new JArray(UserList(q("userId"), "messages").Where(m => (bool?)m["read"] != true)));
                case "GET /extend/ssoAction!jump.action":
                    return Jump(q("clientkey"), q("ul"));
                case "POST /services/UserWService":
                    return Soap(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd(), root);
                case "GET /huanxin/index.html":
                    return Chat(q("userName"), q("companyUid"), q("userPwd"), request.Headers["Cookie"]);
                case "GET /pay/index.html":
                    return Pay(q("userId"), q("u"), q("p"));
                case "GET /register/index.html":
                    return Html("注册 / Register", new[] { "新账号由公司管理员开通。/ Accounts are opened by the company administrator." }
                        .Concat(Users().Select(u => (string)u["companyName"]).Distinct().Select(c => "公司 / Company: " + c)));
                case "GET /portal/home.html":
                    return Home(q("userId"));
                case "GET /update/LiveUpdate.xml":
                    return LiveUpdate(root);
            }
            if (method != "GET")
            {
                return Reply.Text(405, "text/plain", "method not allowed");
            }
            return Resource(path.TrimStart('/'), request.Url.Query.TrimStart('?'));
        }

        private static IEnumerable<JObject> Users()
        {
            return data["users"].Children<JObject>();
        }

        private static JObject User(string userId)
        {
            return Users().FirstOrDefault(u => (string)u["userId"] == userId);
        }

        private static JArray UserList(string userId, string key)
        {
            JObject user = User(userId);
            return user == null ? new JArray() : (JArray)user[key] ?? new JArray();
        }

        private static Session Live(string sessionId)
        {
            Session session;
            return Sessions.TryGetValue(sessionId, out session) ? session : null;
        }

        private static string NewId(int bytes)
        {
            byte[] b = new byte[bytes];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(b);
            }
            return BitConverter.ToString(b).Replace("-", "").ToLowerInvariant();
        }

        private static Reply Login(string userId, string pwd, string root)
        {
            JObject user = User(userId);
            if (user == null || (string)user["pwd"] != pwd)
            {
                return Reply.Json(new JObject { ["msg"] = "用户名或密码错误" }, 401);
            }
            Session session = new Session { User = user, Token = NewId(8), Started = DateTime.Now };
            string sessionId = NewId(16);
            Sessions[sessionId] = session;
            JObject msg = new JObject
            {
                ["id"] = user["id"],
                ["userId"] = user["userId"],
                ["companyId"] = user["companyId"],
                ["sessionId"] = sessionId,
                ["bzrq"] = session.Started.ToString("yyyy-MM-dd HH:mm:ss"),
                ["companyUid"] = user["companyUid"],
                ["userName"] = user["userName"],
                ["companyName"] = user["companyName"],
                ["subCompanyName"] = user["subCompanyName"],
                ["departName"] = user["departName"],
                ["data"] = DownloadList(root),
                ["baseUrl"] = root + "/download/",
                ["dateNum"] = user["dateNum"].ToString()
            };
            return Reply.Json(new JObject { ["msg"] = msg.ToString(Formatting.None) });
        }

        private static Reply Logout(string sessionId, string userUid)
        {
            Session session = Live(sessionId);
            if (session == null || (string)session.User["id"] != userUid)
            {
                return Reply.Json(new JObject { ["msg"] = "no such session" }, 404);
            }
            Sessions.Remove(sessionId);
            return Reply.Json(new JObject { ["msg"] = "ok" });
        }

        // The download list as JSON text; dpath and desUrl are made absolute (the client uses them as they are).
        private static string DownloadList(string root)
        {
            JArray list = new JArray();
            foreach (JObject app in data["apps"].Children<JObject>())
            {
                JObject item = (JObject)app.DeepClone();
                foreach (string key in new[] { "dpath", "desUrl" })
                {
                    string value = (string)item[key] ?? "";
                    if (value != "" && !value.StartsWith("http"))
                    {
                        item[key] = root + "/" + value;
                    }
                }
                list.Add(item);
            }
            return list.ToString(Formatting.None);
        }

        // First level only: folders carry node and belongUid with url "", leaves carry their url.
        private static Reply AppIndexInfo(string userId)
        {
            JArray result = new JArray();
            if (User(userId) != null)
            {
                foreach (JObject category in data["categories"].Children<JObject>())
                {
                    JArray children = new JArray();
                    foreach (JObject child in category["children"].Children<JObject>())
                    {
                        bool folder = child["children"] != null;
                        children.Add(new JObject
                        {
                            ["appName"] = child["appName"],
                            ["url"] = folder ? "" : "/admin/" + (string)child["url"],
                            ["node"] = child["node"] ?? "",
                            ["belongUid"] = child["belongUid"] ?? ""
                        });
                    }
                    result.Add(new JObject { ["categoryName"] = category["categoryName"], ["children"] = children });
                }
            }
            return Reply.Json(result);
        }

        private static Reply ChildTree(string userId, string node, string belongUid)
        {
            JObject folder = data["categories"].SelectTokens("$..children[*]").OfType<JObject>()
                .FirstOrDefault(c => (string)c["node"] == node && (string)c["belongUid"] == belongUid);
            if (User(userId) == null || folder == null)
            {
                return Reply.Json(new JArray(), 404);
            }
            return Reply.Json(Tree((JArray)folder["children"]));
        }

        private static JArray Tree(JArray nodes)
        {
            JArray result = new JArray();
            foreach (JObject n in nodes.Children<JObject>())
            {
                JObject item = new JObject { ["appName"] = n["appName"], ["url"] = n["children"] != null ? "" : (string)n["url"] };
                if (n["children"] != null)
                {
                    item["children"] = Tree((JArray)n["children"]);
                }
                result.Add(item);
            }
            return result;
        }

        private static Reply Jump(string clientKey, string ul)
        {
            if (Live(clientKey) == null)
            {
                return Reply.Text(403, "text/plain; charset=utf-8", "no live session");
            }
            string target;
            try
            {
                target = Des3.DecodeECB(ul.Replace('_', '+').Replace(' ', '+'));
            }
            catch (FormatException)
            {
                return Reply.Text(400, "text/plain; charset=utf-8", "bad ul");
            }
            catch (CryptographicException)
            {
                return Reply.Text(400, "text/plain; charset=utf-8", "bad ul");
            }
            return new Reply { Status = 302, ContentType = "text/plain", Location = target };
        }

        private static Reply Soap(string body, string root)
        {
            XElement call;
            try
            {
                call = XDocument.Parse(body).Descendants(XName.Get("Body", SoapNs)).Elements().First();
            }
            catch (Exception)
            {
                return Fault("soap:Client", "bad SOAP request");
            }
            string[] args = call.Elements().Select(e => e.Value).ToArray();
            string method = call.Name.LocalName;
            string result;
            if (method == "getAppInfo" && args.Length == 1)
            {
                string pwd;
                try
                {
                    pwd = Des3.DecodeECB(args[0]);
                }
                catch (Exception)
                {
                    return Fault("soap:Server", "credential cannot be read");
                }
                Session session = Sessions.Values.Where(s => (string)s.User["pwd"] == pwd).OrderByDescending(s => s.Started).FirstOrDefault();
                if (session == null)
                {
                    return Fault("soap:Server", "no signed-in user for this credential");
                }
                result = new JObject
                {
                    ["children"] = new JArray(new JObject { ["data"] = DownloadList(root) }),
                    ["baseUrl"] = root + "/download/",
                    ["dateNum"] = session.User["dateNum"].ToString(),
                    ["temP"] = session.Token
                }.ToString(Formatting.None);
            }
            else if (method == "check" && args.Length == 2)
            {
                JObject app = data["apps"].Children<JObject>().FirstOrDefault(a => (string)a["appid"] == args[1]);
                string appName = app == null ? args[1] : (string)app["appName"];
                result = new JObject
                {
                    ["pass"] = "0",
                    ["msg"] = args[0] + " 未获得 " + appName + " 的使用许可 / licence not granted",
                    ["beginDate"] = "",
                    ["endDate"] = "",
                    ["outDate"] = ""
                }.ToString(Formatting.None);
            }
            else
            {
                return Fault("soap:Server", "unknown method " + method + " with " + args.Length + " arguments");
            }
            XNamespace soap = SoapNs;
            XNamespace svc = ServiceNs;
            XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                new XElement(soap + "Body", new XElement(svc + (method + "Response"), new XAttribute("xmlns", ServiceNs), new XElement(svc + "return", result))));
            return Reply.Text(200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
        }

        private static Reply Fault(string code, string message)
        {
            XNamespace soap = SoapNs;
            XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                new XElement(soap + "Body", new XElement(soap + "Fault", new XElement("faultcode", code), new XElement("faultstring", message))));
            return Reply.Text(500, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
        }

        private static Reply Chat(string userId, string companyUid, string token, string cookies)
        {
            JObject user = User(userId);
            bool online = user != null && Sessions.Values.Any(s => s.User == user && s.Token == token);
            return Html("在线交流 / Chat", new[]
            {
                "用户 / User: " + (user == null ? "(未登录 / not signed in)" : user["userName"] + " (" + userId + ")"),
                "公司 / Company: " + companyUid,
                "状态 / Status: " + (online ? "在线 / online" : "离线 / offline"),
                "Cookie: " + (cookies ?? "")
            });
        }

        private static Reply Pay(string userId, string u, string p)
        {
            JObject user = User(userId);
            if (user == null)
            {
                return Html("购买 / Pay", new[] { "未知用户 / unknown user: " + userId }, 404);
            }
            bool verified = Decodes(u, userId) && Decodes(p, (string)user["pwd"]);
            return Html("购买 / Pay", new[]
            {
                "用户 / User: " + user["userName"] + " (" + userId + ")  " + user["companyName"],
                "身份 / Identity: " + (verified ? "已验证 / verified" : "未验证 / not verified"),
                "付费状态 / Billing: 未付费 / unpaid"
            });
        }

        private static bool Decodes(string cipher, string expected)
        {
            try
            {
                return Des3.DecodeECB(cipher.Replace(' ', '+')) == expected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static Reply Home(string userId)
        {
            JObject user = User(userId);
            return Html("门户首页 / Portal home", user == null
                ? new[] { "userId: " + userId, "未知用户 / unknown user" }
                : new[]
                {
                    "userId: " + userId,
                    "欢迎 / Welcome " + user["userName"] + "  " + user["companyName"] + "  " + user["departName"],
                    "待办 / Tasks: " + UserList(userId, "tasks").Count
                });
        }

        private static Reply LiveUpdate(string root)
        {
            JObject update = (JObject)data["update"];
            XElement app = new XElement("Application",
                new XAttribute("Company", (string)data["company"]),
                new XAttribute("Upurl", root + "/update"),
                new XAttribute("Date", (string)update["date"]));
            foreach (JObject f in update["files"].Children<JObject>())
            {
                app.Add(new XElement("File",
                    new XAttribute("Desc", (string)f["Desc"]),
                    new XAttribute("Name", (string)f["Name"]),
                    new XAttribute("RemotePath", (string)f["RemotePath"]),
                    new XAttribute("LocolPath", (string)f["LocolPath"]),
                    new XAttribute("Version", (string)f["Version"]),
                    new XAttribute("Size", UpdateFile(f).Length)));
            }
            app.Add(new XElement("Run", new XAttribute("RunFile", (string)update["runFile"])));
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", null), app);
            return Reply.Text(200, "text/xml; charset=utf-8", doc.Declaration + "\n" + doc.Root);
        }

        // An update file: the demo program for an .exe, otherwise a text naming the file and version.
        private static byte[] UpdateFile(JObject f)
        {
            string name = (string)f["Name"];
            return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? demoApp
                : Encoding.UTF8.GetBytes(name + " " + f["Version"] + "\r\n" + f["Desc"] + "\r\n");
        }

        // GET of anything else: update files, icons, app descriptions, download packages, pages.
        private static Reply Resource(string path, string query)
        {
            JObject app;
            if (path.StartsWith("update/"))
            {
                JObject f = data["update"]["files"].Children<JObject>().FirstOrDefault(x => "update/" + (string)x["RemotePath"] == path);
                if (f != null)
                {
                    return new Reply { ContentType = "application/octet-stream", Body = UpdateFile(f) };
                }
            }
            else if (path.StartsWith("icon/") && (app = App("imgUrl", path)) != null)
            {
                return new Reply { ContentType = "image/png", Body = Icon((string)app["appid"]) };
            }
            else if (path.StartsWith("app/") && (app = App("desUrl", path)) != null)
            {
                return Html((string)app["appName"], new[]
                {
                    "版本 / Version: " + app["version"], "大小 / Size: " + app["size"],
                    "更新日期 / Updated: " + app["docCreated"], (string)app["note"]
                });
            }
            else if (path.StartsWith("download/") && (app = App("dpath", path)) != null)
            {
                return new Reply { ContentType = "application/octet-stream", Body = Package(app) };
            }
            JObject page = data["pages"].Children<JObject>().FirstOrDefault(x => (string)x["path"] == path);
            if (page != null)
            {
                return Html((string)page["title"], new[] { (string)page["body"] }
                    .Concat(query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(WebUtility.UrlDecode)));
            }
            return Reply.Text(404, "text/plain", "not found: /" + path);
        }

        private static JObject App(string key, string value)
        {
            return data["apps"].Children<JObject>().FirstOrDefault(a => (string)a[key] == value);
        }

        // A 64x64 PNG in a colour taken from the app id.
        private static byte[] Icon(string appid)
        {
            int hash = appid.Aggregate(17, (h, c) => h * 31 + c) & 0xFFFFFF;
            Color colour = Color.FromArgb(60 + (hash & 0x7F), 60 + ((hash >> 8) & 0x7F), 60 + ((hash >> 16) & 0x7F));
            using (Bitmap bitmap = new Bitmap(64, 64))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(colour);
                g.FillEllipse(Brushes.White, 16, 16, 32, 32);
                g.FillRectangle(new SolidBrush(colour), 8 + hash % 24, 28, 24, 8);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        // Third-party .exe: the demo program. Type 5 (an add-on of its group): a zip with a data file.
        // Otherwise a zip with Mainsoft.ini, the app's exe and its icon.
        private static byte[] Package(JObject app)
        {
            string appid = (string)app["appid"];
            if (((string)app["dpath"]).EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                return demoApp;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    if ((string)app["type"] == "5")
                    {
                        Entry(zip, appid + ".dat", Encoding.UTF8.GetBytes(app["appName"] + "\r\n" + app["version"] + "\r\n" + app["note"] + "\r\n"));
                    }
                    else
                    {
                        string ini = "appname=" + app["appName"] + "\r\nappexe=" + appid + ".exe\r\nappico=" + appid + ".png\r\n";
                        Entry(zip, "Mainsoft.ini", new UTF8Encoding(false).GetBytes(ini));
                        Entry(zip, appid + ".exe", demoApp);
                        Entry(zip, appid + ".png", Icon(appid));
                    }
                }
                return stream.ToArray();
            }
        }

        private static void Entry(ZipArchive zip, string name, byte[] content)
        {
            using (Stream s = zip.CreateEntry(name).Open())
            {
                s.Write(content, 0, content.Length);
            }
        }

        private static Reply Html(string title, IEnumerable<string> lines, int status = 200)
        {
            StringBuilder html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>");
            html.Append(SecurityElement.Escape(title)).Append("</title></head><body><h1>").Append(SecurityElement.Escape(title)).Append("</h1>");
            foreach (string line in lines)
            {
                html.Append("<p>").Append(SecurityElement.Escape(line)).Append("</p>");
            }
            return Reply.Text(status, "text/html; charset=utf-8", html.Append("</body></html>").ToString());
        }
    }
}
