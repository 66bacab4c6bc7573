/*
 * Paints a one-pixel border in a chosen colour over a text box's single-line border, redrawing it
 * after each paint, erase or frame message the base control handles.
 */
namespace XPCtrl {
	using System.Windows.Forms;
	using System.Drawing;

	public class TextBoxer:TextBox{

		#region PARMS

		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_NCPAINT = 0x0085;

		private Color borderColor = Color.Wheat;

		#endregion 

		#region CONSTRUCTOR

		public TextBoxer()
			: base() {
			this.BorderStyle = BorderStyle.FixedSingle;
		}

		#endregion

		#region PROPERTY
		public Color BorderColor {
			set {
				this.borderColor = value;
				this.Invalidate();
			}

			get {
				return this.borderColor;
			}
		}
		#endregion

		protected override void WndProc(ref Message m) {
			base.WndProc (ref m);

			if (m.Msg == WM_PAINT || m.Msg == WM_ERASEBKGND || m.Msg == WM_NCPAINT) {
				if (this.BorderStyle == BorderStyle.FixedSingle) {
					using (Graphics g = Graphics.FromHwnd(this.Handle)) {
						using (Pen p = new Pen(this.BorderColor)) {
							// Subtracting one keeps the edges inside the window: a 100 by 20 box
							// draws from (0,0) to (99,19).
							g.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
						}
					}
				}
			}
		}



	}
}
