/*
 * Shows a login dialog that fills in the saved account, signs the user in on a background thread
 * and closes itself once login succeeds. The constructor restores the stored credentials. Submit
 * disables itself and starts UserLogin, which may first require registration, then logs in,
 * updates the stored credentials and asks the server whether the account is VIP. On success the
 * worker hides the form, and the VisibleChanged handler turns that hide into a Close.
 */
namespace RenrenClicker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using XPCtrl;

    public class frm_LoginUser : Form
    {
        private IContainer components = null;
        private Label label_login_cancel;
        private Label label_login_submit;
        private LinkLabel link_login_findPass;
        private CheckBox check_login_autoLogin;
        private Label label_login_passWord;
        private Label label_login_userName;
        private Label label_login_title;
        private PubCode pcode = new PubCode();
        private Panel panel_Main;
        private TextBoxer txt_login_userName = new TextBoxer();
        private TextBoxer txt_login_passWord = new TextBoxer();
        public string weather = "";

        public frm_LoginUser()
        {
            this.InitializeComponent();
            this.panel_Main.Anchor = AnchorStyles.None;
            // The hint string is compared again in txt_login_userName_Click, so both copies must
            // stay identical.
            this.pcode.DrawText(this.txt_login_userName, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 115, 70, 186, 24, "用户邮箱/手机号/用户名", this.panel_Main);
            this.pcode.DrawText(this.txt_login_passWord, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 115, 110, 186, 24, "", this.panel_Main);
            this.txt_login_userName.Click += new EventHandler(this.txt_login_userName_Click);
            this.txt_login_passWord.PasswordChar = '●';
            string userName = this.pcode.ReadFromRegistry(@"SOFTWARE\ClickAider\User\", "userName");
            string passWord = this.pcode.ReadFromRegistry(@"SOFTWARE\ClickAider\User\", "passWord");
            string autoLogin = this.pcode.ReadFromRegistry(@"SOFTWARE\ClickAider\User\", "autoLogin");
            this.txt_login_userName.Text = userName;
            // The password is restored only when a non-empty one was saved and the flag is exactly
            // "1"; otherwise the box stays empty and the check box unchecked, though the user name
            // is still filled in.
            if ((passWord != "") && (autoLogin == "1"))
            {
                // The password is kept protected for this Windows user; one saved in the clear before reads as it is.
                try
                {
                    passWord = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(passWord), null, DataProtectionScope.CurrentUser));
                }
                catch (FormatException)
                {
                }
                catch (CryptographicException)
                {
                }
                this.txt_login_passWord.Text = passWord;
                this.check_login_autoLogin.Checked = true;
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frm_LoginUser));
            this.panel_Main = new Panel();
            this.label_login_cancel = new Label();
            this.label_login_submit = new Label();
            this.link_login_findPass = new LinkLabel();
            this.check_login_autoLogin = new CheckBox();
            this.label_login_passWord = new Label();
            this.label_login_userName = new Label();
            this.label_login_title = new Label();
            this.panel_Main.SuspendLayout();
            base.SuspendLayout();
            this.panel_Main.BackColor = Color.FromArgb(240, 245, 248);
            this.panel_Main.Controls.Add(this.label_login_cancel);
            this.panel_Main.Controls.Add(this.label_login_submit);
            this.panel_Main.Controls.Add(this.link_login_findPass);
            this.panel_Main.Controls.Add(this.check_login_autoLogin);
            this.panel_Main.Controls.Add(this.label_login_passWord);
            this.panel_Main.Controls.Add(this.label_login_userName);
            this.panel_Main.Controls.Add(this.label_login_title);
            this.panel_Main.Dock = DockStyle.Fill;
            this.panel_Main.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.panel_Main.ForeColor = Color.FromArgb(51, 51, 51);
            this.panel_Main.Location = new Point(0, 0);
            this.panel_Main.Margin = new Padding(4);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new Size(398, 241);
            this.panel_Main.TabIndex = 2;
            this.panel_Main.Paint += new PaintEventHandler(this.panel_Border_Paint);
            this.label_login_cancel.BackColor = Color.FromArgb(0, 94, 172);
            this.label_login_cancel.Cursor = Cursors.Hand;
            this.label_login_cancel.ForeColor = Color.White;
            this.label_login_cancel.Location = new Point(215, 196);
            this.label_login_cancel.Margin = new Padding(4, 0, 4, 0);
            this.label_login_cancel.Name = "label_login_cancel";
            this.label_login_cancel.Size = new Size(80, 30);
            this.label_login_cancel.TabIndex = 6;
            this.label_login_cancel.Text = "取消";
            this.label_login_cancel.TextAlign = ContentAlignment.MiddleCenter;
            this.label_login_cancel.Paint += new PaintEventHandler(this.label_Paint);
            this.label_login_cancel.Click += new EventHandler(this.label_login_cancel_Click);
            this.label_login_cancel.MouseDown += new MouseEventHandler(this.label_MouseDown);
            this.label_login_cancel.MouseUp += new MouseEventHandler(this.label_MouseUp);
            this.label_login_submit.BackColor = Color.FromArgb(0, 94, 172);
            this.label_login_submit.Cursor = Cursors.Hand;
            this.label_login_submit.ForeColor = Color.White;
            this.label_login_submit.Location = new Point(115, 196);
            this.label_login_submit.Margin = new Padding(4, 0, 4, 0);
            this.label_login_submit.Name = "label_login_submit";
            this.label_login_submit.Size = new Size(80, 30);
            this.label_login_submit.TabIndex = 5;
            this.label_login_submit.Text = "登录";
            this.label_login_submit.TextAlign = ContentAlignment.MiddleCenter;
            this.label_login_submit.Paint += new PaintEventHandler(this.label_Paint);
            this.label_login_submit.Click += new EventHandler(this.label_login_submit_Click);
            this.label_login_submit.MouseDown += new MouseEventHandler(this.label_MouseDown);
            this.label_login_submit.MouseUp += new MouseEventHandler(this.label_MouseUp);
            this.link_login_findPass.AutoSize = true;
            this.link_login_findPass.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.link_login_findPass.LinkBehavior = LinkBehavior.HoverUnderline;
            this.link_login_findPass.LinkColor = Color.FromArgb(0, 94, 172);
            this.link_login_findPass.Location = new Point(262, 155);
            this.link_login_findPass.Margin = new Padding(4, 0, 4, 0);
            this.link_login_findPass.Name = "link_login_findPass";
            this.link_login_findPass.Size = new Size(55, 15);
            this.link_login_findPass.TabIndex = 4;
            this.link_login_findPass.TabStop = true;
            this.link_login_findPass.Text = "取回密码";
            this.link_login_findPass.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_login_findPass_LinkClicked);
            this.check_login_autoLogin.AutoSize = true;
            this.check_login_autoLogin.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.check_login_autoLogin.Location = new Point(118, 154);
            this.check_login_autoLogin.Margin = new Padding(4);
            this.check_login_autoLogin.Name = "check_login_autoLogin";
            this.check_login_autoLogin.Size = new Size(74, 19);
            this.check_login_autoLogin.TabIndex = 3;
            this.check_login_autoLogin.Text = "记住密码";
            this.check_login_autoLogin.UseVisualStyleBackColor = true;
            this.label_login_passWord.AutoSize = true;
            this.label_login_passWord.Location = new Point(72, 113);
            this.label_login_passWord.Margin = new Padding(4, 0, 4, 0);
            this.label_login_passWord.Name = "label_login_passWord";
            this.label_login_passWord.Size = new Size(40, 17);
            this.label_login_passWord.TabIndex = 2;
            this.label_login_passWord.Text = "密码:";
            this.label_login_userName.AutoSize = true;
            this.label_login_userName.Location = new Point(72, 72);
            this.label_login_userName.Margin = new Padding(4, 0, 4, 0);
            this.label_login_userName.Name = "label_login_userName";
            this.label_login_userName.Size = new Size(40, 17);
            this.label_login_userName.TabIndex = 1;
            this.label_login_userName.Text = "账号:";
            this.label_login_title.AutoSize = true;
            this.label_login_title.Font = new Font("宋体", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.label_login_title.Location = new Point(29, 25);
            this.label_login_title.Margin = new Padding(4, 0, 4, 0);
            this.label_login_title.Name = "label_login_title";
            this.label_login_title.Size = new Size(82, 14);
            this.label_login_title.TabIndex = 0;
            this.label_login_title.Text = "登录人人网";
            base.AutoScaleDimensions = new SizeF(8f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            base.ClientSize = new Size(398, 241);
            base.Controls.Add(this.panel_Main);
            this.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.Margin = new Padding(4);
            base.Name = "frm_LoginUser";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "登录人人网";
            base.VisibleChanged += new EventHandler(this.frm_LoginUser_VisibleChanged);
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// UserLogin hides the form from its worker thread after a successful login; this handler
        /// turns that hide into a Close, which ends the dialog.
        /// </summary>
        private void frm_LoginUser_VisibleChanged(object sender, EventArgs e)
        {
            if (!base.Visible)
            {
                base.Close();
            }
        }

        private void label_login_cancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void label_login_submit_Click(object sender, EventArgs e)
        {
            // Disabled first so a second click cannot start a parallel login; UserLogin re-enables
            // it on every failure path.
            this.label_login_submit.Enabled = false;
            // UserLogin shows modal dialogs on this thread, hence STA; as a background thread it
            // does not keep the process alive once the window closes.
            Thread thread = new Thread(new ThreadStart(this.UserLogin)) {
                ApartmentState = ApartmentState.STA,
                IsBackground = true,
                Name = "Login"
            };
            thread.Start();
        }

        private void label_MouseDown(object sender, MouseEventArgs e)
        {
            ((Label) sender).BackColor = Color.FromArgb(0, 77, 141);
        }

        private void label_MouseUp(object sender, MouseEventArgs e)
        {
            ((Label) sender).BackColor = Color.FromArgb(0, 94, 172);
        }

        /// <summary>
        /// Grey (236,233,216) marks the disabled look: a disabled label is painted grey, and the
        /// first paint after re-enabling swaps it back to blue. The border is light on the left and
        /// top and dark on the right and bottom, giving a raised button look.
        /// </summary>
        private void label_Paint(object sender, PaintEventArgs e)
        {
            Label label = (Label) sender;
            if (label.Enabled)
            {
                if (label.BackColor == Color.FromArgb(236, 233, 216))
                {
                    label.BackColor = Color.FromArgb(0, 94, 172);
                }
                ControlPaint.DrawBorder(e.Graphics, label.ClientRectangle, Color.FromArgb(184, 212, 232), 1, ButtonBorderStyle.Solid, Color.FromArgb(184, 212, 232), 1, ButtonBorderStyle.Solid, Color.FromArgb(18, 70, 128), 1, ButtonBorderStyle.Solid, Color.FromArgb(18, 70, 128), 1, ButtonBorderStyle.Solid);
            }
            else
            {
                label.BackColor = Color.FromArgb(236, 233, 216);
            }
        }

        private void link_login_findPass_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://safe.renren.com/findPass.do");
        }

        private void panel_Border_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, ((Panel) sender).ClientRectangle, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Clears the box only while it still holds the hint text, so a typed or restored user name
        /// survives the click.
        /// </summary>
        private void txt_login_userName_Click(object sender, EventArgs e)
        {
            if (this.txt_login_userName.Text == "用户邮箱/手机号/用户名")
            {
                this.txt_login_userName.Text = "";
            }
        }

        private void UserLogin()
        {
            string userId = this.txt_login_userName.Text;
            string passWord = this.txt_login_passWord.Text;
            if ((userId == "") || (passWord == ""))
            {
                MessageBox.Show("登录帐号或密码不能为空！", "错误提示");
                this.pcode.SetEnabledWithDelegate(this.label_login_submit, true);
            }
            else
            {
                bool checkRegistration = false;
                // The registration check runs when no timestamp is stored or the stored one is at
                // least five minutes old. Example: stored 10:00 and now 10:03 gives 3 minutes, so
                // the check is skipped; at 10:05 it runs.
                string lastVeryCode = this.pcode.ReadFromRegistry(@"SOFTWARE\ClickAider\", "lastVeryCode");
                if (lastVeryCode != "")
                {
                    if (DateTime.Now.Subtract(DateTime.Parse(lastVeryCode)).TotalMinutes >= 5)
                    {
                        checkRegistration = true;
                    }
                }
                else
                {
                    checkRegistration = true;
                }
                if (checkRegistration)
                {
                    if (!PubCode.isRegistered)
                    {
                        frm_RegUser regUser = new frm_RegUser();
                        // ShowDialog blocks this worker until the registration form closes;
                        // isRegistered is then read again to see whether registering succeeded.
                        regUser.ShowDialog();
                        regUser.Activate();
                    }
                    if (!PubCode.isRegistered)
                    {
                        this.pcode.SetEnabledWithDelegate(this.label_login_submit, true);
                        return;
                    }
                }
                this.pcode.SetEnabledWithDelegate(this.label_login_submit, false);
                if (this.pcode.UserLogin(userId, passWord))
                {
                    // When checked, the password is encrypted for the current Windows user and
                    // Base64-encoded, which the constructor reverses. When unchecked, only the
                    // password and flag are cleared, and any stored user name is kept.
                    if (this.check_login_autoLogin.Checked)
                    {
                        this.pcode.WriteToRegistry(@"ClickAider\User\", "userName", userId);
                        this.pcode.WriteToRegistry(@"ClickAider\User\", "passWord", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(passWord), null, DataProtectionScope.CurrentUser)));
                        this.pcode.WriteToRegistry(@"ClickAider\User\", "autoLogin", "1");
                    }
                    else
                    {
                        this.pcode.WriteToRegistry(@"ClickAider\User\", "passWord", "");
                        this.pcode.WriteToRegistry(@"ClickAider\User\", "autoLogin", "0");
                    }
                    // An empty reply counts as a connection failure. Otherwise a first '#'-field
                    // of "true" makes the user VIP and, unless already logged in as VIP, opens the
                    // VIP login dialog. Any other first field continues as a normal login.
                    string reply = this.pcode.Transfer(PubCode.APIURL + "?Action=CheckVip&userId=" + PubCode.currentUserId, "", "GET", "", null, Encoding.UTF8);
                    if (reply == "")
                    {
                        MessageBox.Show("服务器连接失败，请重试！", "错误提示");
                        this.pcode.SetEnabledWithDelegate(this.label_login_submit, true);
                        return;
                    }
                    else
                    {
                        string[] parts = reply.Split('#');
                        if (parts[0] == "true")
                        {
                            PubCode.userType = "VIP";
                            if (!PubCode.isVipLogin)
                            {
                                frm_LoginVip loginVip = new frm_LoginVip();
                                loginVip.ShowDialog();
                                loginVip.Activate();
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("登陆失败，用户名密码不匹配！", "错误提示");
                    this.pcode.SetEnabledWithDelegate(this.label_login_submit, true);
                    return;
                }
                // Reached only after a successful login; the hide fires
                // frm_LoginUser_VisibleChanged, which closes the form.
                this.pcode.SetVisibleWithDelegate(this, false);
            }
        }
    }
}
