/*
 * The software's registration check: the registration code goes to the program's server, and only
 * its "true#..." reply registers this copy and stamps lastVeryCode; any other reply is shown.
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

    public class frm_RegUser : Form
    {
        private IContainer components = null;
        private Label label_reg_code;
        private Label label_reg_submit;
        private Label label_reg_title;
        private PubCode pcode = new PubCode();
        private Panel panel_Main;
        private TextBoxer txt_regCode = new TextBoxer();

        public frm_RegUser()
        {
            this.InitializeComponent();
            this.panel_Main.Anchor = AnchorStyles.None;
            this.pcode.DrawText(this.txt_regCode, Color.FromArgb(189, 199, 216), Color.FromArgb(136, 136, 136), 100, 60, 200, 24, "", this.panel_Main);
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
            this.label_reg_title = new Label();
            this.label_reg_code = new Label();
            this.label_reg_submit = new Label();
            this.panel_Main.SuspendLayout();
            base.SuspendLayout();
            this.panel_Main.BackColor = Color.FromArgb(240, 245, 248);
            this.panel_Main.Controls.Add(this.label_reg_title);
            this.panel_Main.Controls.Add(this.label_reg_code);
            this.panel_Main.Controls.Add(this.label_reg_submit);
            this.panel_Main.Dock = DockStyle.Fill;
            this.panel_Main.Location = new Point(0, 0);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new Size(372, 146);
            this.panel_Main.TabIndex = 0;
            this.panel_Main.Paint += new PaintEventHandler(this.panel_Border_Paint);
            this.label_reg_title.AutoSize = true;
            this.label_reg_title.Font = new Font("宋体", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.label_reg_title.Location = new Point(29, 25);
            this.label_reg_title.Name = "label_reg_title";
            this.label_reg_title.TabIndex = 0;
            this.label_reg_title.Text = "软件注册";
            this.label_reg_code.AutoSize = true;
            this.label_reg_code.Location = new Point(30, 63);
            this.label_reg_code.Name = "label_reg_code";
            this.label_reg_code.TabIndex = 1;
            this.label_reg_code.Text = "注册码:";
            this.label_reg_submit.BackColor = Color.FromArgb(0, 94, 172);
            this.label_reg_submit.Cursor = Cursors.Hand;
            this.label_reg_submit.ForeColor = Color.White;
            this.label_reg_submit.Location = new Point(146, 100);
            this.label_reg_submit.Name = "label_reg_submit";
            this.label_reg_submit.Size = new Size(80, 30);
            this.label_reg_submit.TabIndex = 3;
            this.label_reg_submit.Text = "注册";
            this.label_reg_submit.TextAlign = ContentAlignment.MiddleCenter;
            this.label_reg_submit.Click += new EventHandler(this.label_reg_submit_Click);
            base.AutoScaleDimensions = new SizeF(8f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            base.ClientSize = new Size(372, 146);
            base.Controls.Add(this.panel_Main);
            this.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
            base.Name = "frm_RegUser";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "软件注册";
            base.VisibleChanged += new EventHandler(this.frm_RegUser_VisibleChanged);
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            base.ResumeLayout(false);
        }

        private void frm_RegUser_VisibleChanged(object sender, EventArgs e)
        {
            if (!base.Visible)
            {
                base.Close();
            }
        }

        private void label_reg_submit_Click(object sender, EventArgs e)
        {
            if (this.txt_regCode.Text == "")
            {
                MessageBox.Show("请输入注册码！", "错误提示");
            }
            else
            {
                Thread thread = new Thread(new ThreadStart(this.Register)) {
                    IsBackground = true,
                    Name = "Register"
                };
                thread.Start();
            }
        }

        private void Register()
        {
            this.pcode.SetEnabledWithDelegate(this.label_reg_submit, false);
            string reply = this.pcode.Transfer(PubCode.APIURL + "?Action=RegUser&regCode=" + HttpUtility.UrlEncode(this.txt_regCode.Text), "", "GET", "", null, Encoding.UTF8);
            string[] parts = reply.Split('#');
            if (reply == "")
            {
                MessageBox.Show("服务器连接失败，请重试！", "错误提示");
            }
            else if (parts[0] == "true")
            {
                PubCode.isRegistered = true;
                this.pcode.WriteToRegistry(@"ClickAider\", "lastVeryCode", DateTime.Now.ToString());
                this.pcode.SetVisibleWithDelegate(this, false);
                return;
            }
            else
            {
                MessageBox.Show(parts[parts.Length - 1], "错误提示");
            }
            this.pcode.SetEnabledWithDelegate(this.label_reg_submit, true);
        }

        private void panel_Border_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, ((Panel) sender).ClientRectangle, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid, Color.FromArgb(0, 94, 172), 1, ButtonBorderStyle.Solid);
        }
    }
}
