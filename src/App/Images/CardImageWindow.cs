/*
 * A borderless, topmost window that shows a card image at its natural size, centered on the mouse
 * and kept on screen. It closes itself when the mouse leaves it. ShowImage must run before the
 * window is shown, because Shown and Paint both read the image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Images
{
	/// <summary>
	/// カード画像をマウス位置に表示するウィンドウ
	/// </summary>
	public class CardImageWindow : Form
	{
		private IContainer components;
		private Image image;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF( 6f, 12f );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new Size( 377, 221 );
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "CardImageWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "CardImageWindow";
			this.TopMost = true;
			this.Shown += new EventHandler( this.CardImageWindow_Shown );
			this.Paint += new PaintEventHandler( this.CardImageWindow_Paint );
			this.MouseLeave += new EventHandler( this.CardImageWindow_MouseLeave );
			this.ResumeLayout( false );
		}

		public CardImageWindow()
		{
			InitializeComponent();
		}

		public void ShowImage( Image img )
		{
			image = img;
			this.Width = image.Width;
			this.Height = image.Height;
			Point mouse = Control.MousePosition;
			this.Top = mouse.Y - this.Height / 2;
			this.Left = mouse.X - this.Width / 2;
			Rectangle bounds = Screen.GetBounds( this );
			// Pulls the window back by any overflow past the screen's bottom and right edges.
			// Example: for a 200-pixel-high image with the mouse at Y 1000 and the screen bottom
			// at 1080, Top is 900 and Bottom 1100, so Top becomes 880.
			this.Top = this.Top - ( bounds.Bottom < this.Bottom ? this.Bottom - bounds.Bottom : 0 );
			this.Left = this.Left - ( bounds.Right < this.Right ? this.Right - bounds.Right : 0 );
			// The clamp comes last, so when the image is larger than the screen its top-left
			// corner stays visible.
			this.Top = Math.Max( this.Top, bounds.Top );
			this.Left = Math.Max( this.Left, bounds.Left );
		}

		private void CardImageWindow_Shown( object sender, EventArgs e )
		{
			// Sets the size again once the window is shown.
			this.Width = image.Width;
			this.Height = image.Height;
		}

		private void CardImageWindow_Paint( object sender, PaintEventArgs e )
		{
			// The image is drawn at every paint, so the window's own first paint does not wipe it.
			e.Graphics.DrawImage( image, 0, 0, image.Width, image.Height );
		}

		private void CardImageWindow_MouseLeave( object sender, EventArgs e )
		{
			Close();
		}
	}
}
