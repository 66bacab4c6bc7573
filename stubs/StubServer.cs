/*
 * Stand-in, on 127.0.0.1, for the servers RenrenClicker calls and that can't be reached here:
 *   api.aspx      the program's own server (PubCode.APIURL), answering "true#..." / "false#...";
 *                 its licence check (RegUser) always refuses;
 *   update.xml    the published update file (PubCode.UPDATEFILES), read from update.xml;
 *   PLogin.do     Renren's sign-in (PubCode.LOGINURL), checked against accounts.txt;
 *   city.aspx, weather.aspx   the city and weather lookups (Weather), answered from cities.txt.
 * Usage: StubServer.exe PORT
 */
namespace StubServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Web;

    public class StubServer
    {
        private HttpListener listener = new HttpListener();
        private string dataDir = AppDomain.CurrentDomain.BaseDirectory;
        private Dictionary<string, string> vips = new Dictionary<string, string>();
        private Dictionary<string, int> cityUsers = new Dictionary<string, int>();

        public StubServer(int port)
        {
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new StubServer(int.Parse(args[0])).Start();
            Console.WriteLine("StubServer on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            this.listener.Start();
            Thread thread = new Thread(new ThreadStart(this.Serve)) { IsBackground = true, Name = "StubServer" };
            thread.Start();
        }

        // VIP membership is bought; only a caller of this stand-in (a test) makes one.
        public void MakeVip(string userId, string passWord)
        {
            lock (this.vips)
            {
                this.vips[userId] = passWord;
            }
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerRequest request = context.Request;
                string query = request.RawUrl.Contains("?") ? request.RawUrl.Substring(request.RawUrl.IndexOf('?') + 1) : "";
                NameValueCollection args = HttpUtility.ParseQueryString(query, Encoding.UTF8);
                if (request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8));
                    }
                }
                string reply;
                switch (Path.GetFileName(request.Url.AbsolutePath))
                {
                    case "api.aspx":
                        reply = this.Api(args);
                        break;
                    case "update.xml":
                        reply = File.ReadAllText(Path.Combine(this.dataDir, "update.xml"));
                        break;
                    case "PLogin.do":
                        reply = this.RenrenLogin(args["email"], args["password"], context.Response);
                        break;
                    case "city.aspx":
                        reply = this.Lookup(request.RemoteEndPoint.Address.ToString());
                        break;
                    case "weather.aspx":
                        reply = this.Lookup(args["city"]);
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        reply = "";
                        break;
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Api(NameValueCollection args)
        {
            string userId = args["userId"] ?? "";
            string vipPass;
            lock (this.vips)
            {
                bool isVip = this.vips.TryGetValue(userId, out vipPass);
                switch (args["Action"])
                {
                    case "AgentLogin":
                        return "true#欢迎使用";
                    case "GetTotalUsers":
                        string city = args["userCity"] ?? "";
                        int inCity;
                        this.cityUsers.TryGetValue(city, out inCity);
                        this.cityUsers[city] = inCity + 1;
                        int total = 0;
                        foreach (int n in this.cityUsers.Values)
                        {
                            total += n;
                        }
                        return (inCity + 1) + ":" + total;
                    case "CheckVip":
                        return isVip ? "true#VIP会员" : "false#不是VIP会员";
                    case "VipLogin":
                        return (isVip && vipPass == args["passWord"]) ? "true#VIP登录成功" : "false#VIP账号或密码错误！";
                    case "ModifyVipPass":
                        if (!isVip || vipPass != args["passWord"])
                        {
                            return "false#VIP账号或原始密码错误！";
                        }
                        this.vips[userId] = args["newPassWord"];
                        return "true#VIP密码修改成功！";
                    case "RegUser":
                        return "false#注册码无效！";
                    default:
                        return "false#未知操作";
                }
            }
        }

        private string RenrenLogin(string email, string passWord, HttpListenerResponse response)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(this.dataDir, "accounts.txt")))
            {
                string[] account = line.Split(' ');
                if (!line.StartsWith("#") && account.Length == 3 && account[0] == email && account[1] == passWord)
                {
                    response.AppendCookie(new Cookie("id", account[2], "/"));
                    return "ok";
                }
            }
            return "failed";
        }

        private string Lookup(string key)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(this.dataDir, "cities.txt"), Encoding.UTF8))
            {
                if (line.StartsWith(key + "="))
                {
                    return line.Substring(key.Length + 1);
                }
            }
            return "";
        }
    }
}
