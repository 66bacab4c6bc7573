/*
 * Hosts a web browser under a toolbar of back, forward and refresh buttons and an address box.
 * Enter or refresh navigates to the box's text after expanding the short home-site prefix; each
 * finished page writes its URL back, which TextChanged shortens again. Back and forward follow
 * history events hooked in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RenrenClicker {
	public class frm_Browser:System.Windows.Forms.Form {
		public System.Windows.Forms.WebBrowser web_main;
		private System.Windows.Forms.ToolStrip toolStrip_bar;
		private System.Windows.Forms.ToolStripButton toolButton_back;
		private System.Windows.Forms.ToolStripButton toolButton_next;
		public System.Windows.Forms.ToolStripTextBox toolText_Url;
		private System.Windows.Forms.ToolStripButton toolButton_refresh;
    
    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Browser));
      this.web_main = new System.Windows.Forms.WebBrowser();
      this.toolStrip_bar = new System.Windows.Forms.ToolStrip();
      this.toolButton_back = new System.Windows.Forms.ToolStripButton();
      this.toolButton_next = new System.Windows.Forms.ToolStripButton();
      this.toolText_Url = new System.Windows.Forms.ToolStripTextBox();
      this.toolButton_refresh = new System.Windows.Forms.ToolStripButton();
      this.toolStrip_bar.SuspendLayout();
      this.SuspendLayout();
      // 
      // web_main
      // 
      this.web_main.Dock = System.Windows.Forms.DockStyle.Fill;
      this.web_main.Location = new System.Drawing.Point(0, 25);
      this.web_main.MinimumSize = new System.Drawing.Size(20, 20);
      this.web_main.Name = "web_main";
      this.web_main.Size = new System.Drawing.Size(456, 232);
      this.web_main.TabIndex = 1;
      this.web_main.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.web_main_DocumentCompleted);
      // 
      // toolStrip_bar
      // 
      this.toolStrip_bar.BackColor = System.Drawing.SystemColors.ControlLight;
      this.toolStrip_bar.CanOverflow = false;
      this.toolStrip_bar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip_bar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolButton_back,
            this.toolButton_next,
            this.toolText_Url,
            this.toolButton_refresh});
      this.toolStrip_bar.Location = new System.Drawing.Point(0, 0);
      this.toolStrip_bar.Name = "toolStrip_bar";
      this.toolStrip_bar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      this.toolStrip_bar.Size = new System.Drawing.Size(456, 25);
      this.toolStrip_bar.TabIndex = 2;
      this.toolStrip_bar.Text = "工具栏";
      // 
      // toolButton_back
      // 
      this.toolButton_back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolButton_back.Enabled = false;
      this.toolButton_back.Image = ((System.Drawing.Image)(resources.GetObject("toolButton_back.Image")));
      this.toolButton_back.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolButton_back.Name = "toolButton_back";
      this.toolButton_back.Size = new System.Drawing.Size(23, 22);
      this.toolButton_back.Text = "后退";
      this.toolButton_back.Click += new System.EventHandler(this.toolButton_back_Click);
      // 
      // toolButton_next
      // 
      this.toolButton_next.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolButton_next.Enabled = false;
      this.toolButton_next.Image = ((System.Drawing.Image)(resources.GetObject("toolButton_next.Image")));
      this.toolButton_next.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolButton_next.Name = "toolButton_next";
      this.toolButton_next.Size = new System.Drawing.Size(23, 22);
      this.toolButton_next.Text = "前进";
      this.toolButton_next.Click += new System.EventHandler(this.toolButton_next_Click);
      // 
      // toolText_Url
      // 
      this.toolText_Url.AutoSize = false;
      this.toolText_Url.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.toolText_Url.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
      this.toolText_Url.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.toolText_Url.Name = "toolText_Url";
      this.toolText_Url.Size = new System.Drawing.Size(200, 14);
      this.toolText_Url.Text = "about:blank";
      this.toolText_Url.ToolTipText = "RalleFen浏览器：请输入网址";
      this.toolText_Url.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolText_Url_KeyDown);
      this.toolText_Url.TextChanged += new System.EventHandler(this.toolText_Url_TextChanged);
      // 
      // toolButton_refresh
      // 
      this.toolButton_refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolButton_refresh.Image = ((System.Drawing.Image)(resources.GetObject("toolButton_refresh.Image")));
      this.toolButton_refresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolButton_refresh.Name = "toolButton_refresh";
      this.toolButton_refresh.Size = new System.Drawing.Size(23, 22);
      this.toolButton_refresh.Text = "刷新";
      this.toolButton_refresh.Click += new System.EventHandler(this.toolButton_refresh_Click);
      // 
      // frm_Browser
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(456, 257);
      this.Controls.Add(this.web_main);
      this.Controls.Add(this.toolStrip_bar);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "frm_Browser";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "RalleFen.Net";
      this.Resize += new System.EventHandler(this.frm_Browser_Resize);
      this.toolStrip_bar.ResumeLayout(false);
      this.toolStrip_bar.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private System.ComponentModel.IContainer components = null;

    public frm_Browser() {
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			web_main.CanGoBackChanged += new System.EventHandler(web_main_CanGoBackChanged);
			web_main.CanGoForwardChanged += new System.EventHandler(web_main_CanGoForwardChanged);
		}

		private void frm_Browser_Resize(object sender, System.EventArgs e) {
			// Leaves 80 pixels of the form's outer width for the buttons and frame; before the
			// first resize the box keeps its designed width of 200.
			toolText_Url.Width = this.Width - 80;
		}

		private void toolButton_back_Click(object sender, System.EventArgs e) {
			web_main.GoBack();
			// A placeholder shown until DocumentCompleted writes the real URL.
			toolText_Url.Text = "RalleFen WebBrowser Redirecting...";
		}

		private void toolButton_next_Click(object sender, System.EventArgs e) {
			web_main.GoForward();
			toolText_Url.Text = "RalleFen WebBrowser Redirecting...";
		}

		private void web_main_CanGoBackChanged(object sender, System.EventArgs e) {
			toolButton_back.Enabled = web_main.CanGoBack;
		}

		private void web_main_CanGoForwardChanged(object sender, System.EventArgs e) {
			toolButton_next.Enabled = web_main.CanGoForward;
		}

		private void toolButton_refresh_Click(object sender, System.EventArgs e) {
			// Undoes the shortening done in TextChanged so Navigate gets a full address.
			string url = toolText_Url.Text.Replace("RalleFen : ", "http://www.rallefen.example/");
			Cursor.Current=Cursors.WaitCursor;
			this.web_main.Navigate(url);
			Cursor.Current=Cursors.Default;
		}

		private void web_main_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			toolText_Url.Text = web_main.Url.ToString();
		}

		private void toolText_Url_KeyDown(object sender, KeyEventArgs e) {
			// Passes nulls since the refresh handler reads neither argument.
			if (e.KeyCode == Keys.Return) toolButton_refresh_Click(null,null);
		}

		private void toolText_Url_TextChanged(object sender, System.EventArgs e) {
			// Runs on every edit, so typed or pasted home-site addresses are shortened at once
			// too.
			toolText_Url.Text = toolText_Url.Text.Replace("http://www.rallefen.example/", "RalleFen : ");
		}

	}
}
