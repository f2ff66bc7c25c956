using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace NorlaLin
{
    /// <summary>
    /// FTP客户端（升级文件服务器）：连接、登录并进入指定目录
    /// </summary>
    public class FTPClient
    {
        /// <summary>
        /// 控制连接
        /// </summary>
        private Socket socketControl;
        private int iReplyCode;

        /// <summary>
        /// 连接FTP服务器
        /// </summary>
        /// <param name="host">服务器地址</param>
        /// <param name="path">登录后进入的目录（空则不切换）</param>
        /// <param name="user">用户名</param>
        /// <param name="pwd">密码</param>
        /// <param name="port">端口</param>
        /// <param name="result">是否连接、登录、进入目录都成功</param>
        public FTPClient(string host, string path, string user, string pwd, int port, ref bool result)
        {
            result = false;
            try
            {
                socketControl = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socketControl.ReceiveTimeout = 10000;
                socketControl.SendTimeout = 10000;
                socketControl.Connect(ResolveHost(host), port);
                //欢迎信息
                ReadReply();
                if (iReplyCode != 220)
                {
                    Close();
                    return;
                }
                //登录：331要求再发密码，230直接登录成功
                SendCommand("USER " + user);
                if (iReplyCode == 331)
                {
                    SendCommand("PASS " + pwd);
                }
                if (iReplyCode != 230)
                {
                    Close();
                    return;
                }
                //进入目录
                if (!string.IsNullOrEmpty(path))
                {
                    SendCommand("CWD " + path);
                    if (iReplyCode != 250)
                    {
                        Close();
                        return;
                    }
                }
                result = true;
            }
            catch (Exception)
            {
                // A refused connection, a timeout or an unknown host only means "no FTP update";
                // the caller reads result and nothing is thrown out of here.
                Close();
                result = false;
            }
        }

        private static IPAddress ResolveHost(string host)
        {
            IPAddress ip;
            if (IPAddress.TryParse(host, out ip))
            {
                return ip;
            }
            foreach (IPAddress a in Dns.GetHostAddresses(host))
            {
                if (a.AddressFamily == AddressFamily.InterNetwork)
                {
                    return a;
                }
            }
            throw new SocketException((int)SocketError.HostNotFound);
        }

        /// <summary>
        /// 发送命令并读取应答
        /// </summary>
        private void SendCommand(string strCommand)
        {
            byte[] cmdBytes = Encoding.Default.GetBytes((strCommand + "\r\n").ToCharArray());
            socketControl.Send(cmdBytes, cmdBytes.Length, SocketFlags.None);
            ReadReply();
        }

        /// <summary>
        /// 读取一条应答（多行应答读到"代码+空格"开头的最后一行）
        /// </summary>
        private void ReadReply()
        {
            StringBuilder sb = new StringBuilder();
            byte[] buffer = new byte[512];
            string last = null;
            while (last == null)
            {
                int n = socketControl.Receive(buffer, buffer.Length, SocketFlags.None);
                if (n <= 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                sb.Append(Encoding.Default.GetString(buffer, 0, n));
                string[] lines = sb.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                // The last piece has no line end yet, so only the complete lines are checked.
                for (int i = 0; i < lines.Length - 1; i++)
                {
                    string l = lines[i];
                    if (l.Length >= 3 && char.IsDigit(l[0]) && char.IsDigit(l[1]) && char.IsDigit(l[2])
                        && (l.Length == 3 || l[3] == ' '))
                    {
                        last = l;
                        break;
                    }
                }
            }
            iReplyCode = int.Parse(last.Substring(0, 3));
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        private void Close()
        {
            if (socketControl != null)
            {
                try
                {
                    socketControl.Close();
                }
                catch
                {
                }
                socketControl = null;
            }
        }
    }
}
