/*
 * VIP sign-in after CheckVip: the signed-in user's id and the VIP password go to the program's
 * server; "true#..." signs the VIP in and closes the form, "false#message" is shown.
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

    public class frm_LoginVip : Form
    {
        private IContainer components = null;
        private Label label_id;
        private Label label_passWord;
        private Label label_vip_submit;
        private PubCode pcode = new PubCode();
        private Panel panel_Main;
        private TextBoxer txt_vipId = new TextBoxer();
        private TextBoxer txt_vipPass = new TextBoxer();

        public frm_LoginVip()
        {
            this.InitializeComponent();
            this.panel_Main.Anchor = AnchorStyles.None;
            this.pcode.DrawText(this.txt_vipId, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 130, 22, 140, 24, PubCode.currentUserId, this.panel_Main);
            this.pcode.DrawText(this.txt_vipPass, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 130, 54, 140, 24, "", this.panel_Main);
            this.txt_vipPass.PasswordChar = '●';
            this.txt_vipId.Enabled = false;
            this.txt_vipPass.TabIndex = 1;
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
            this.panel_Main = new Panel();
            this.label_id = new Label();
            this.label_vip_submit = new Label();
            this.label_passWord = new Label();
            this.panel_Main.SuspendLayout();
            base.SuspendLayout();
            this.panel_Main.BackColor = Color.FromArgb(240, 245, 248);
            this.panel_Main.Controls.Add(this.label_id);
            this.panel_Main.Controls.Add(this.label_vip_submit);
            this.panel_Main.Controls.Add(this.label_passWord);
            this.panel_Main.Dock = DockStyle.Fill;
            this.panel_Main.Location = new Point(0, 0);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new Size(372, 110);
            this.panel_Main.TabIndex = 8;
            this.panel_Main.Paint += new PaintEventHandler(this.panel_Border_Paint);
            this.label_id.AutoSize = true;
            this.label_id.Location = new Point(39, 24);
            this.label_id.Name = "label_id";
            this.label_id.TabIndex = 11;
            this.label_id.Text = "您的VIP账号:";
            this.label_vip_submit.BackColor = Color.FromArgb(0, 94, 172);
            this.label_vip_submit.Cursor = Cursors.Hand;
            this.label_vip_submit.ForeColor = Color.White;
            this.label_vip_submit.Location = new Point(287, 51);
            this.label_vip_submit.Name = "label_vip_submit";
            this.label_vip_submit.Size = new Size(70, 30);
            this.label_vip_submit.TabIndex = 9;
            this.label_vip_submit.Text = "登录";
            this.label_vip_submit.TextAlign = ContentAlignment.MiddleCenter;
            this.label_vip_submit.Click += new EventHandler(this.label_vip_submit_Click);
            this.label_passWord.AutoSize = true;
            this.label_passWord.Location = new Point(39, 57);
            this.label_passWord.Name = "label_passWord";
            this.label_passWord.TabIndex = 8;
            this.label_passWord.Text = "您的VIP密码:";
            base.AutoScaleDimensions = new SizeF(8f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            base.ClientSize = new Size(372, 110);
            base.Controls.Add(this.panel_Main);
            this.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            base.Name = "frm_LoginVip";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "VIP登录";
            base.VisibleChanged += new EventHandler(this.frm_LoginVip_VisibleChanged);
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            base.ResumeLayout(false);
        }

        private void frm_LoginVip_VisibleChanged(object sender, EventArgs e)
        {
            if (!base.Visible)
            {
                base.Close();
            }
        }

        private void label_vip_submit_Click(object sender, EventArgs e)
        {
            if (this.txt_vipId.Text == "")
            {
                MessageBox.Show("VIP账号不能为空！", "错误提示");
            }
            else if (this.txt_vipPass.Text == "")
            {
                MessageBox.Show("请输入VIP密码！", "错误提示");
            }
            else
            {
                Thread thread = new Thread(new ThreadStart(this.VipLogin)) {
                    IsBackground = true,
                    Name = "VipLogin"
                };
                thread.Start();
            }
        }

        private void VipLogin()
        {
            this.pcode.SetEnabledWithDelegate(this.label_vip_submit, false);
            string reply = this.pcode.Transfer(PubCode.APIURL + "?Action=VipLogin&userId=" + HttpUtility.UrlEncode(this.txt_vipId.Text) + "&passWord=" + HttpUtility.UrlEncode(this.txt_vipPass.Text), "", "GET", "", null, Encoding.UTF8);
            string[] parts = reply.Split('#');
            if (reply == "")
            {
                MessageBox.Show("服务器连接失败，请重试！", "错误提示");
            }
            else if (parts[0] == "true")
            {
                PubCode.isVipLogin = true;
                this.pcode.SetVisibleWithDelegate(this, false);
                return;
            }
            else
            {
                MessageBox.Show(parts[parts.Length - 1], "错误提示");
            }
            this.pcode.SetEnabledWithDelegate(this.label_vip_submit, true);
        }

        private void panel_Border_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, ((Panel) sender).ClientRectangle, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid);
        }
    }
}
