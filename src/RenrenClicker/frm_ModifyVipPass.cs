/*
 * Provides a dialog for changing a VIP password on the server. The submit click checks on the UI
 * thread that the account, old password and new password are all non-empty. It then starts
 * ModifyPassWord on a background thread, which reads the fields again, disables the button, sends
 * the request and shows the server's message. On failure the button is re-enabled for another try;
 * on success the form is hidden from the worker thread. For a user already marked VIP, the account
 * field is filled from the current user id and locked.
 */
namespace RenrenClicker
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;
    using XPCtrl;

    public class frm_ModifyVipPass : Form
    {
        private IContainer components = null;
        private Label label_newPassWord;
        private Label label_id;
        private Label label_passWord;
        private Label label_vip_submit;
        private LinkLabel link_extendVip;
        private PubCode pcode = new PubCode();
        private Panel panel_Main;
        private TextBoxer txt_vipId = new TextBoxer();
        private TextBoxer txt_vipPass = new TextBoxer();
        private TextBoxer txt_newVipPass = new TextBoxer();

        public frm_ModifyVipPass()
        {
            this.InitializeComponent();
            this.panel_Main.Anchor = AnchorStyles.None;
            this.pcode.DrawText(this.txt_vipId, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 130, 22, 140, 24, "", this.panel_Main);
            this.pcode.DrawText(this.txt_vipPass, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 130, 54, 140, 24, "", this.panel_Main);
            this.txt_vipPass.PasswordChar = '●';
            this.pcode.DrawText(this.txt_newVipPass, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 130, 86, 140, 24, "", this.panel_Main);
            this.txt_newVipPass.PasswordChar = '●';
            this.txt_vipId.TabIndex = 1;
            this.txt_vipPass.TabIndex = 2;
            this.txt_newVipPass.TabIndex = 3;
            if (PubCode.userType == "VIP")
            {
                this.txt_vipId.Text = PubCode.currentUserId;
                this.txt_vipId.Enabled = false;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frm_ModifyVipPass));
            this.panel_Main = new Panel();
            this.label_newPassWord = new Label();
            this.label_id = new Label();
            this.link_extendVip = new LinkLabel();
            this.label_vip_submit = new Label();
            this.label_passWord = new Label();
            this.panel_Main.SuspendLayout();
            base.SuspendLayout();
            this.panel_Main.BackColor = Color.FromArgb(240, 245, 248);
            this.panel_Main.Controls.Add(this.label_newPassWord);
            this.panel_Main.Controls.Add(this.label_id);
            this.panel_Main.Controls.Add(this.link_extendVip);
            this.panel_Main.Controls.Add(this.label_vip_submit);
            this.panel_Main.Controls.Add(this.label_passWord);
            this.panel_Main.Dock = DockStyle.Fill;
            this.panel_Main.Location = new Point(0, 0);
            this.panel_Main.Margin = new Padding(3, 4, 3, 4);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new Size(372, 146);
            this.panel_Main.TabIndex = 8;
            this.panel_Main.Paint += new PaintEventHandler(this.panel_Border_Paint);
            this.label_newPassWord.AutoSize = true;
            this.label_newPassWord.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label_newPassWord.Location = new Point(25, 88);
            this.label_newPassWord.Name = "label_newPassWord";
            this.label_newPassWord.Size = new Size(103, 17);
            this.label_newPassWord.TabIndex = 12;
            this.label_newPassWord.Text = "您的VIP新密码:";
            this.label_id.AutoSize = true;
            this.label_id.Location = new Point(39, 24);
            this.label_id.Name = "label_id";
            this.label_id.Size = new Size(89, 17);
            this.label_id.TabIndex = 11;
            this.label_id.Text = "您的VIP账号:";
            this.link_extendVip.AutoSize = true;
            this.link_extendVip.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.link_extendVip.LinkBehavior = LinkBehavior.HoverUnderline;
            this.link_extendVip.LinkColor = Color.FromArgb(0, 94, 172);
            this.link_extendVip.Location = new Point(246, 122);
            this.link_extendVip.Name = "link_extendVip";
            this.link_extendVip.Size = new Size(121, 15);
            this.link_extendVip.TabIndex = 10;
            this.link_extendVip.TabStop = true;
            this.link_extendVip.Text = "忘记VIP密码怎么办？";
            this.label_vip_submit.BackColor = Color.FromArgb(0, 94, 172);
            this.label_vip_submit.Cursor = Cursors.Hand;
            this.label_vip_submit.ForeColor = Color.White;
            this.label_vip_submit.Location = new Point(287, 83);
            this.label_vip_submit.Name = "label_vip_submit";
            this.label_vip_submit.Size = new Size(70, 30);
            this.label_vip_submit.TabIndex = 9;
            this.label_vip_submit.Text = "修改";
            this.label_vip_submit.TextAlign = ContentAlignment.MiddleCenter;
            this.label_vip_submit.Paint += new PaintEventHandler(this.label_Paint);
            this.label_vip_submit.Click += new EventHandler(this.label_vip_submit_Click);
            this.label_vip_submit.MouseDown += new MouseEventHandler(this.label_MouseDown);
            this.label_vip_submit.MouseUp += new MouseEventHandler(this.label_MouseUp);
            this.label_passWord.AutoSize = true;
            this.label_passWord.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label_passWord.Location = new Point(11, 57);
            this.label_passWord.Name = "label_passWord";
            this.label_passWord.Size = new Size(117, 17);
            this.label_passWord.TabIndex = 8;
            this.label_passWord.Text = "您的VIP原始密码:";
            base.AutoScaleDimensions = new SizeF(8f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            base.ClientSize = new Size(372, 146);
            base.Controls.Add(this.panel_Main);
            this.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.Margin = new Padding(3, 4, 3, 4);
            base.Name = "frm_ModifyVipPass";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "修改VIP密码";
            base.EnabledChanged += new EventHandler(this.frm_ModifyVipPass_EnabledChanged);
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Only disabling the whole form triggers this; disabling label_vip_submit in
        /// ModifyPassWord does not.
        /// </summary>
        private void frm_ModifyVipPass_EnabledChanged(object sender, EventArgs e)
        {
            if (!base.Enabled)
            {
                base.Close();
            }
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
        /// Grey (236,233,216) marks the disabled look and is swapped back to blue on the first
        /// paint after re-enabling, so the button shows grey while a request is in flight.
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

        private void label_vip_submit_Click(object sender, EventArgs e)
        {
            string vipId = this.txt_vipId.Text;
            string passWord = this.txt_vipPass.Text;
            string newPassWord = this.txt_newVipPass.Text;
            if (vipId == "")
            {
                MessageBox.Show("VIP账号不能为空！", "错误提示");
            }
            else if (passWord == "")
            {
                MessageBox.Show("请输入VIP原始密码！", "错误提示");
            }
            else if (newPassWord == "")
            {
                MessageBox.Show("请输入VIP新密码！", "错误提示");
            }
            else
            {
                // This worker shows only message boxes, so it is not made STA; as a background
                // thread it does not hold the process open.
                Thread thread = new Thread(new ThreadStart(this.ModifyPassWord)) {
                    IsBackground = true,
                    Name = "ModifyPassWord"
                };
                thread.Start();
            }
        }

        private void ModifyPassWord()
        {
            string vipId = this.txt_vipId.Text;
            string passWord = this.txt_vipPass.Text;
            string newPassWord = this.txt_newVipPass.Text;
            // Stays disabled for the whole request so repeated clicks cannot send it twice; the
            // failure paths re-enable it.
            this.pcode.SetEnabledWithDelegate(this.label_vip_submit, false);
            // Each value is URL-encoded so characters such as '&' or '=' stay inside their own
            // parameter; for example, "a&b" is sent as "a%26b".
            string reply = this.pcode.Transfer(PubCode.APIURL + "?Action=ModifyVipPass&userId=" + HttpUtility.UrlEncode(vipId) + "&passWord=" + HttpUtility.UrlEncode(passWord) + "&newPassWord=" + HttpUtility.UrlEncode(newPassWord), "", "GET", "", null, Encoding.UTF8);
            if (reply == "")
            {
                MessageBox.Show("服务器连接失败，请重试！", "错误提示");
                this.pcode.SetEnabledWithDelegate(this.label_vip_submit, true);
            }
            else
            {
                // The first '#'-field decides success, and the last field is the message shown in
                // both outcomes. For "false#text" the test fails and "text" is shown; a reply with
                // no '#' is a single field used as both status and message.
                string[] parts = reply.Split('#');
                if (parts[0] != "true")
                {
                    MessageBox.Show(parts[parts.Length - 1], "错误提示");
                    this.pcode.SetEnabledWithDelegate(this.label_vip_submit, true);
                }
                else
                {
                    MessageBox.Show(parts[parts.Length - 1], "成功提示");
                    // Mono ignores Close on a disabled form; hiding ends the dialog.
                    this.pcode.SetVisibleWithDelegate(this, false);
                }
            }
        }

        private void panel_Border_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, ((Panel) sender).ClientRectangle, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid);
        }
    }
}
