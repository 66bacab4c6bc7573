/*
 * What the tests share: the stand-in server started in-process with the program's settings pointed
 * at it, and ways to drive the forms as a user would and to answer their message boxes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RenrenClicker;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenrenClicker.Tests
{
    internal static class Ui
    {
        private static StubServer.StubServer stub;

        // Starts the stand-in once and points the program's server addresses at it.
        public static StubServer.StubServer StartStub()
        {
            if (stub != null)
            {
                return stub;
            }
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint) free.LocalEndpoint).Port;
            free.Stop();
            stub = new StubServer.StubServer(port);
            stub.Start();
            string url = "http://127.0.0.1:" + port + "/";
            PubCode.APIURL = url + "api.aspx";
            PubCode.UPDATEFILES = url + "update.xml";
            PubCode.LOGINURL = url + "PLogin.do";
            Weather.CITYURL = url + "city.aspx";
            Weather.WEATHERURL = url + "weather.aspx";
            return stub;
        }

        public static T Get<T>(object form, string field)
        {
            return (T) form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        // Calls a form's event handler as its control would.
        public static void Raise(object form, string handler, EventArgs e = null)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, e ?? EventArgs.Empty });
        }

        // Pumps this thread's messages until done() holds, for ten seconds at most.
        public static bool PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return new Form[0];
            }
        }

        // Runs act, then answers the message box that it leads to, on this thread or a worker's,
        // and gives the box's text.
        public static string Answer(Action act)
        {
            string text = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    Form box = OpenForms().FirstOrDefault(f => f.GetType().DeclaringType == typeof(MessageBox));
                    if (text == null && box != null)
                    {
                        text = Get<string>(box, "msgbox_text");
                        box.BeginInvoke(new MethodInvoker(box.Close));
                    }
                };
                timer.Start();
                act();
                Assert.True(PumpUntil(() => text != null), "no message box");
            }
            return text;
        }

        // Shows a form that should close by itself; fails, closing it, after ten seconds.
        public static void ShowDialogUntilClosed(Form form)
        {
            bool timedOut = false;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 10000 })
            {
                timer.Tick += delegate { timedOut = true; form.Close(); };
                timer.Start();
                form.ShowDialog();
            }
            Assert.False(timedOut, form.Name + " did not close by itself");
        }
    }
}
