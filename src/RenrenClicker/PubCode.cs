/*
 * What the forms share: the server addresses from the settings, the signed-in state, the registry
 * store under HKEY_CURRENT_USER\SOFTWARE, cross-thread control updates and the HTTP requests to
 * the program's server and to Renren.
 */
namespace RenrenClicker
{
    using System;
    using System.Configuration;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using XPCtrl;

    public class PubCode
    {
        public static string APIURL = ConfigurationManager.AppSettings["APIURL"];
        public static string UPDATEFILES = ConfigurationManager.AppSettings["UPDATEFILES"];
        public static string LOGINURL = ConfigurationManager.AppSettings["LOGINURL"];
        public static string currentVersion = "1.0.0";
        public static string currentUserId = "";
        public static string currentUserCity = "";
        public static string userType = "";
        public static bool isRegistered = false;
        public static bool isVipLogin = false;
        public static CookieContainer cookies = null;

        public void DrawText(TextBoxer box, Color borderColor, Color foreColor, int x, int y, int width, int height, string text, Control parent)
        {
            box.BorderColor = borderColor;
            box.ForeColor = foreColor;
            box.SetBounds(x, y, width, height);
            box.Text = text;
            parent.Controls.Add(box);
        }

        public string ReadFromRegistry(string key, string name)
        {
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(key))
            {
                return (regKey == null) ? "" : Convert.ToString(regKey.GetValue(name, ""));
            }
        }

        // Callers name the key below SOFTWARE\, where ReadFromRegistry finds it again.
        public void WriteToRegistry(string key, string name, string value)
        {
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + key))
            {
                regKey.SetValue(name, value);
            }
        }

        public void SetEnabledWithDelegate(Control control, bool enabled)
        {
            this.RunOnControl(control, delegate { control.Enabled = enabled; });
        }

        public void SetVisibleWithDelegate(Control control, bool visible)
        {
            this.RunOnControl(control, delegate { control.Visible = visible; });
        }

        public void SetTextWithDelegate(Control control, string text)
        {
            this.RunOnControl(control, delegate { control.Text = text; });
        }

        // A worker can finish before its form is shown: it waits for the window, so that a hide
        // still reaches the shown form and closes it.
        private void RunOnControl(Control control, MethodInvoker action)
        {
            while (!control.IsHandleCreated && !control.IsDisposed)
            {
                Thread.Sleep(20);
            }
            if (control.IsDisposed)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        // One request; the body as text, or "" when the server can't be reached.
        public string Transfer(string url, string postData, string method, string referer, CookieContainer cookieContainer, Encoding encoding)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
                request.Method = method;
                request.Referer = referer;
                request.CookieContainer = cookieContainer;
                if (method == "POST")
                {
                    byte[] data = encoding.GetBytes(postData);
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = data.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return "";
            }
        }

        // Renren answers a good pair with the user's id in the cookie "id".
        public bool UserLogin(string userId, string passWord)
        {
            CookieContainer container = new CookieContainer();
            this.Transfer(LOGINURL, "email=" + HttpUtility.UrlEncode(userId) + "&password=" + HttpUtility.UrlEncode(passWord), "POST", "", container, Encoding.UTF8);
            Cookie id = container.GetCookies(new Uri(LOGINURL))["id"];
            if (id == null)
            {
                return false;
            }
            cookies = container;
            currentUserId = id.Value;
            return true;
        }

        public bool AgentLogin()
        {
            string reply = this.Transfer(APIURL + "?Action=AgentLogin&version=" + currentVersion, "", "GET", "", null, Encoding.UTF8);
            return reply.Split('#')[0] == "true";
        }
    }
}
