/*
 * Checks the installed version against a published one on a background thread while a borderless
 * form shows progress. If they differ it sets needUpdate; otherwise it logs in and fills the city,
 * weather and user-count fields. Every path ends by hiding the form, which closes it through
 * VisibleChanged.
 */
using System;
using System.Xml;
using System.Text;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;


namespace RenrenClicker
{
	public class frm_Updater : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label_updater;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Updater));
			this.label_updater = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label_updater
			// 
			this.label_updater.Location = new System.Drawing.Point(12, 45);
			this.label_updater.Name = "label_updater";
			this.label_updater.Size = new System.Drawing.Size(192, 23);
			this.label_updater.TabIndex = 0;
			this.label_updater.Text = "正在检查版本信息...";
			this.label_updater.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Updater
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(216, 107);
			this.Controls.Add(this.label_updater);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Updater";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Updater";
			this.VisibleChanged += new System.EventHandler(this.Updater_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		PubCode pcode = new PubCode();

		public bool needUpdate = false;
		public string userCityInfos = "";
		public string userWeather = "";

		public frm_Updater()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// A background thread keeps the form painting during the blocking checks and does not
			// keep the process alive.
			Thread t = new Thread(new ThreadStart(CheckVersion));
			t.IsBackground = true;
			t.Name = "CheckVersion";
			t.Start();
		}

		private void CheckVersion()
		{
            string currentVersion = "";
            string onlineVersion = "";

			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the loader from fetching external resources such as DTDs.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(PubCode.UPDATEFILES);

			XmlNode xn = xmlDoc.DocumentElement;
			onlineVersion = xn.SelectSingleNode("//SOFTVERSION").InnerText;

			if(onlineVersion == "")
				onlineVersion = "1.0.0";

            currentVersion = pcode.ReadFromRegistry(@"SOFTWARE\RalleFen\", "Version");
            // Afterwards currentVersion always equals the compiled-in PubCode.currentVersion, and
            // the registry is written only when the stored value differs.
            if (currentVersion != PubCode.currentVersion)
            {
                currentVersion = PubCode.currentVersion;
                pcode.WriteToRegistry(@"RalleFen\", "Version", currentVersion);
            }

            // Plain string equality, so 1.0 and 1.0.0 count as different versions.
            if (currentVersion != onlineVersion)
            {
                pcode.SetTextWithDelegate(label_updater, "发现新版本，请及时升级。");
                needUpdate = true;
            }
            else
            {
                //Do agent login
                DoAgentLogin();
                //Get user city
                DoUserCity();
            }
            pcode.SetVisibleWithDelegate(this, false);
        }

        private void DoAgentLogin()
        {
            pcode.SetTextWithDelegate(label_updater, "正在连接服务器...");
            // A failed login is reported, but the caller still goes on to DoUserCity.
            if (!pcode.AgentLogin())
            {
                MessageBox.Show("软件初始化失败，请到论坛发帖说明情况，谢谢。", "错误提示");
                System.Diagnostics.Process.Start("http://bbs.rallefen.example");
            }
        }

        private void DoUserCity()
        {
            pcode.SetTextWithDelegate(label_updater, "正在获取城市信息...");

            PubCode.currentUserCity = new Weather().getCityName();
            userWeather = new Weather().getCityWeather();

            string userCounts = pcode.Transfer(PubCode.APIURL + "?Action=GetTotalUsers&userCity=" + HttpUtility.UrlEncode(PubCode.currentUserCity), "", "GET", "", null, Encoding.UTF8);
            // A reply such as 12:3400 yields 12 for the city and 3400 in total, while a null or
            // colon-free reply leaves userCityInfos empty.
            string[] infos = (userCounts ?? "").Split(':');

            if (infos.Length > 1)
                userCityInfos = "总用户" + infos[1] + "人，其中" + PubCode.currentUserCity + infos[0] + "人";
        }

		private void Updater_VisibleChanged(object sender, System.EventArgs e)
		{
			// Any hide, including the worker's final one, closes the form.
			if(!this.Visible) Close();
		}
	}
}
