/*
 * The main window: shows the user counts and weather found at start-up and opens the log-in, VIP
 * password and browser forms.
 */
namespace RenrenClicker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frm_Main : Form
    {
        private IContainer components = null;
        private Label label_main_cityInfos;
        private Label label_main_weather;
        private LinkLabel link_main_login;
        private LinkLabel link_main_modifyVipPass;
        private LinkLabel link_main_browser;
        private string weather;

        public frm_Main(string userCityInfos, string userWeather)
        {
            this.InitializeComponent();
            this.label_main_cityInfos.Text = userCityInfos;
            this.label_main_weather.Text = userWeather;
            this.weather = userWeather;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label_main_cityInfos = new Label();
            this.label_main_weather = new Label();
            this.link_main_login = new LinkLabel();
            this.link_main_modifyVipPass = new LinkLabel();
            this.link_main_browser = new LinkLabel();
            base.SuspendLayout();
            this.label_main_cityInfos.Location = new Point(20, 20);
            this.label_main_cityInfos.Name = "label_main_cityInfos";
            this.label_main_cityInfos.Size = new Size(340, 20);
            this.label_main_cityInfos.TabIndex = 0;
            this.label_main_weather.Location = new Point(20, 45);
            this.label_main_weather.Name = "label_main_weather";
            this.label_main_weather.Size = new Size(340, 20);
            this.label_main_weather.TabIndex = 1;
            this.link_main_login.AutoSize = true;
            this.link_main_login.LinkColor = Color.FromArgb(0, 94, 172);
            this.link_main_login.Location = new Point(20, 80);
            this.link_main_login.Name = "link_main_login";
            this.link_main_login.TabIndex = 2;
            this.link_main_login.Text = "登录人人网";
            this.link_main_login.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_main_login_LinkClicked);
            this.link_main_modifyVipPass.AutoSize = true;
            this.link_main_modifyVipPass.LinkColor = Color.FromArgb(0, 94, 172);
            this.link_main_modifyVipPass.Location = new Point(130, 80);
            this.link_main_modifyVipPass.Name = "link_main_modifyVipPass";
            this.link_main_modifyVipPass.TabIndex = 3;
            this.link_main_modifyVipPass.Text = "修改VIP密码";
            this.link_main_modifyVipPass.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_main_modifyVipPass_LinkClicked);
            this.link_main_browser.AutoSize = true;
            this.link_main_browser.LinkColor = Color.FromArgb(0, 94, 172);
            this.link_main_browser.Location = new Point(250, 80);
            this.link_main_browser.Name = "link_main_browser";
            this.link_main_browser.TabIndex = 4;
            this.link_main_browser.Text = "RalleFen.Net";
            this.link_main_browser.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_main_browser_LinkClicked);
            base.AutoScaleDimensions = new SizeF(8f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(240, 245, 248);
            base.ClientSize = new Size(380, 120);
            base.Controls.Add(this.label_main_cityInfos);
            base.Controls.Add(this.label_main_weather);
            base.Controls.Add(this.link_main_login);
            base.Controls.Add(this.link_main_modifyVipPass);
            base.Controls.Add(this.link_main_browser);
            this.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            base.Name = "frm_Main";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RenrenClicker";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void link_main_login_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            frm_LoginUser loginUser = new frm_LoginUser();
            loginUser.weather = this.weather;
            loginUser.ShowDialog(this);
        }

        private void link_main_modifyVipPass_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            new frm_ModifyVipPass().ShowDialog(this);
        }

        private void link_main_browser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            new frm_Browser().Show(this);
        }
    }
}
